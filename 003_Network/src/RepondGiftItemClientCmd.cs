using Network;

/// <summary>
/// What a gift gave: a count, then that many item ids.
/// </summary>
public class RepondGiftItemClientCmd
{
    public uint num;
    public uint[] data;

    public void ReadFromMessage(Message msg)
    {
        num = msg.Reader.ReadUInt32();
        data = new uint[num];
        Message.ReadArray(msg.Reader, data);
    }
}
