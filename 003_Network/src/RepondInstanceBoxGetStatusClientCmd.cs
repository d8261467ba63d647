using Network;

/// <summary>
/// Which boxes of an instance group have been taken: the group, a count, then each box id.
/// </summary>
public class RepondInstanceBoxGetStatusClientCmd
{
    public uint group_id;
    public uint num;
    [VaryArrayLength("num")]
    public uint[] inst_box_id;
}
