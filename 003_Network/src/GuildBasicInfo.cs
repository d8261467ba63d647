/// <summary>
/// A guild as the guild list and guild info commands carry it.
/// </summary>
public class GuildBasicInfo
{
    public uint gid;
    /// <summary>
    /// A fixed MAX_NAMESIZE-byte buffer created with each instance; name_str decodes it with
    /// Utf8Util.String on every read.
    /// </summary>
    public byte[] name = new byte[type_define.MAX_NAMESIZE];
    public byte[] leaderName = new byte[type_define.MAX_NAMESIZE];
    public byte icon;
    public byte open_flag;
    public uint level;
    public uint exp;
    public uint money;
    public uint size;
    public uint max_size;
    public uint create_time;
    public byte[] desc = new byte[type_define.MAX_GUILD_DESC_SIZE];

    /// <summary>
    /// Read-only: the name can be changed only through the byte array.
    /// </summary>
    public string name_str
    {
        get { return Utf8Util.String(name); }
    }

    public string leaderName_str
    {
        get { return Utf8Util.String(leaderName); }
    }

    public string desc_str
    {
        get { return Utf8Util.String(desc); }
        // desc goes by ref, so CopyStringToByteArray is free to put a new array in its place.
        set { Utf8Util.CopyStringToByteArray(value, ref desc); }
    }
}
