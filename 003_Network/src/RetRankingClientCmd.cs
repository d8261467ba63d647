using Network;

/// <summary>
/// One ranking (type is a RANKINGTYPE): the player's own rank (0 when not ranked) and entry, a
/// count, then each entry.
/// </summary>
public class RetRankingClientCmd
{
    public uint type;
    public uint rank;
    public RankingCache my_rank_cache = new RankingCache();
    public uint num;
    public RankingCache[] data;

    public void ReadMessage(Message msg)
    {
        type = msg.Reader.ReadUInt32();
        rank = msg.Reader.ReadUInt32();
        msg.ReadClass(my_rank_cache);
        num = msg.Reader.ReadUInt32();
        data = new RankingCache[num];
        for (int i = 0; i < num; ++i)
        {
            data[i] = new RankingCache();
            msg.ReadClass(data[i]);
        }
    }
}
