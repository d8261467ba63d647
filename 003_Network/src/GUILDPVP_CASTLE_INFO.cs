using Network;

/// <summary>
/// A castle and the guild that holds it (0 when nobody does).
/// </summary>
public class GUILDPVP_CASTLE_INFO
{
    public uint castle_id;
    public uint winer_guild_id;
    public byte[] winner_guild_name = new byte[type_define.MAX_NAMESIZE];

    public string winner_guild_name_str
    {
        get { return Utf8Util.String(winner_guild_name); }
    }
}
