using Network;

/// <summary>
/// One entry of the guild log: the operation (GuildOp), who did it, to whom, and when.
/// </summary>
public class GuildLogRecod
{
    public byte op;
    public byte[] name = new byte[type_define.MAX_NAMESIZE];
    public byte[] target_name = new byte[type_define.MAX_NAMESIZE];
    public uint time;
}
