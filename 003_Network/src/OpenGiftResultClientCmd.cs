using Network;

/// <summary>
/// What opening a gift gave: the result, a count, then each item.
/// </summary>
public class OpenGiftResultClientCmd
{
    public uint ret;
    public uint count;
    public OpenGiftResultItem[] item;

    public void ReadMessage(Message msg)
    {
        ret = msg.Reader.ReadUInt32();
        count = msg.Reader.ReadUInt32();
        item = new OpenGiftResultItem[count];
        Message.ReadArray(msg.Reader, item);
    }
}
