using Network;

/// <summary>
/// One guild battle report: its kind (GuildPvpBattleStatType), the castle, the two names and a
/// number.
/// </summary>
public class GUILDPVP_REPORT
{
    public uint type;
    public uint castle_id;
    public uint time;
    public byte[] name1 = new byte[type_define.MAX_NAMESIZE];
    public byte[] name2 = new byte[type_define.MAX_NAMESIZE];
    public uint param1;

    public string name1_str
    {
        get { return Utf8Util.String(name1); }
    }

    public string name2_str
    {
        get { return Utf8Util.String(name2); }
    }
}
