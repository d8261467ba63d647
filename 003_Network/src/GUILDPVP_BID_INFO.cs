using Network;

/// <summary>
/// The bids for a castle: the two contending guilds (index 0 and 1) and each one's bid, and the
/// leading price.
/// </summary>
public class GUILDPVP_BID_INFO
{
    public uint castle_id;
    public uint[] guild_id = new uint[2];
    public byte[] guild_name1 = new byte[type_define.MAX_NAMESIZE];
    public byte[] guild_name2 = new byte[type_define.MAX_NAMESIZE];
    public uint[] guild_icon = new uint[2];
    public uint[] guild_level = new uint[2];
    public uint[] guild_cur_player_num = new uint[2];
    public uint[] guild_max_player_num = new uint[2];
    public uint[] bid_num = new uint[2];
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
