using Network;

/// <summary>
/// A player who applied to join the guild.
/// </summary>
public class GuildRequestPlayer
{
    public uint pid;
    public byte[] name = new byte[type_define.MAX_NAMESIZE];
    public byte role;
    public ushort level;
    public uint power;

    public string name_str
    {
        get { return Utf8Util.String(name); }
    }
}
