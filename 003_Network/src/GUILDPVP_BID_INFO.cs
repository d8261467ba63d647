using Network;

/// <summary>
/// The leading bid for a castle: the guild that made it and the price.
/// </summary>
public class GUILDPVP_BID_INFO
{
    public uint castle_id;
    public uint guild_id;
    public byte[] guild_name1 = new byte[type_define.MAX_NAMESIZE];
    public byte[] guild_name2 = new byte[type_define.MAX_NAMESIZE];
    public uint guild_icon;
    public uint guild_level;
    public uint guild_cur_player_num;
    public uint guild_max_player_num;
    public uint bid_num;
    public uint MaxBidPrice;

    public string guild_name_str1
    {
        get { return Utf8Util.String(guild_name1); }
    }

    public string guild_name_str2
    {
        get { return Utf8Util.String(guild_name2); }
    }
}
