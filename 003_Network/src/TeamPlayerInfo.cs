using Network;

/// <summary>
/// One team member. state bit 1 is dead, bit 2 offline.
/// </summary>
public class TeamPlayerInfo
{
    public uint pid;
    public byte[] name = new byte[type_define.MAX_NAMESIZE];
    public byte role;
    public byte sex;
    public ushort level;
    public byte state;

    public string name_str
    {
        get { return Utf8Util.String(name); }
    }
}
