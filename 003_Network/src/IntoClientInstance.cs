/// <summary>
/// Starts a client-run instance: its id, level, entry time and the drop percentages.
/// </summary>
public class IntoClientInstance
{
    public uint instance_id;
    public uint instance_level;
    public uint enter_time;
    public ushort lost_num;
    [Network.VaryArrayLength("lost_num")]
    public ushort[] lost_percent_table = new ushort[0];
}
