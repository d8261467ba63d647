using Network;

/// <summary>
/// The dragon tower hall of fame: a count, then the best player of each floor from floor 1 on.
/// </summary>
public class RetDragonTowerHalloffameClientCmd
{
    public uint num;
    public RankingCache[] data;

    public void ReadMessage(Message msg)
    {
        num = msg.Reader.ReadUInt32();
        data = new RankingCache[num];
        for (int i = 0; i < num; ++i)
        {
            data[i] = new RankingCache();
            msg.ReadClass(data[i]);
        }
    }
}
