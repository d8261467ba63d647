using Network;

/// <summary>
/// One member of a 3v3 arena team: name, head icon (role), level and power.
/// </summary>
public class Arena3v3PlayerInfo
{
    public byte[] name = new byte[type_define.MAX_NAMESIZE];
    public byte icon;
    public ushort level;
    public uint power;

    public string name_str
    {
        get { return Utf8Util.String(name); }
    }
}
