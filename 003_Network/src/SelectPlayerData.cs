/*
 * One character of the select list, with its name kept as fixed MAX_NAMESIZE bytes.
 */
using Network;

/// <summary>
/// One character in the select list.
/// </summary>
public class SelectPlayerData
{
    public uint charid;
    public byte[] name = new byte[type_define.MAX_NAMESIZE];
    public byte race;
    public byte role;
    public byte sex;
    public byte country;
    public uint sceneid;
    public uint level;
    public SelectPlayerEquip equip;

    public string name_str
    {
        // Converts the bytes through Utf8Util on every read; nothing is cached.
        get { return Utf8Util.String(name); }
    }
}
