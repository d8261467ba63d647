using Network;

/// <summary>
/// The result of a bid on a castle, with the castle's bids as they now stand.
/// </summary>
public class ResultBidCastleClientCmd
{
    public uint castle_id;
    public bool result;
    public GUILDPVP_BID_INFO info = new GUILDPVP_BID_INFO();

    public void ReadMessage(Message msg)
    {
        castle_id = msg.Reader.ReadUInt32();
        result = msg.Reader.ReadBoolean();
        msg.ReadClass(info);
    }
}
