using Network;

/// <summary>
/// The bids on every castle: a count, then each castle's bids.
/// </summary>
public class ResultSyncCastleBidInfoClientCmd
{
    public uint num;
    public GUILDPVP_BID_INFO[] bid_info;

    public void ReadMessage(Message msg)
    {
        num = msg.Reader.ReadUInt32();
        bid_info = new GUILDPVP_BID_INFO[num];
        for (int i = 0; i < num; ++i)
        {
            bid_info[i] = new GUILDPVP_BID_INFO();
            msg.ReadClass(bid_info[i]);
        }
    }
}
