using Network;

/// <summary>
/// The regions the player may go to: a count, then each region id.
/// </summary>
public class SyncToRegionListClientCmd
{
    public uint num;
    public uint[] region;

    public void ReadFromMessage(Message msg)
    {
        num = msg.Reader.ReadUInt32();
        region = new uint[num];
        Message.ReadArray(msg.Reader, region);
    }
}
