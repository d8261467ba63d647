using Network;

/// <summary>
/// A page of the shadow arena ranking: the player's own rank, a count, then each entry.
/// </summary>
public class RetRankShadowCmd
{
    public uint my_rank;
    public uint num;
    public ShadowRankInfo[] rank;

    public void ReadMessage(Message msg)
    {
        my_rank = msg.Reader.ReadUInt32();
        num = msg.Reader.ReadUInt32();
        rank = new ShadowRankInfo[num];
        for (int i = 0; i < num; ++i)
        {
            rank[i] = new ShadowRankInfo();
            msg.ReadClass(rank[i]);
        }
    }
}
