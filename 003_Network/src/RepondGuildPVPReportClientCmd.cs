using Network;

/// <summary>
/// The guild battle report: a count, then each entry.
/// </summary>
public class RepondGuildPVPReportClientCmd
{
    public uint num;
    public GUILDPVP_REPORT[] data;

    public void ReadMessage(Message msg)
    {
        num = msg.Reader.ReadUInt32();
        data = new GUILDPVP_REPORT[num];
        for (int i = 0; i < num; ++i)
        {
            data[i] = new GUILDPVP_REPORT();
            msg.ReadClass(data[i]);
        }
    }
}
