using Network;

/// <summary>
/// One row of a ranking: the player's or guild's id, name, icon and the ranked value.
/// </summary>
public class RankingCache
{
    public uint id;
    public byte[] name = new byte[type_define.MAX_NAMESIZE];
    public byte icon;
    public uint value;

    public string name_str
    {
        get { return Utf8Util.String(name); }
    }
}
