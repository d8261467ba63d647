using Network;

/// <summary>
/// A chat line on a public channel, both ways. Data holds num bytes: the UTF-8 text, or the item
/// payload when flag says an item is attached.
/// </summary>
public class CommonChatClientCmd
{
    public ushort type;
    public byte pos;
    public byte camp;
    public uint flag;
    public ushort num;
    public byte[] Data;

    public string Message
    {
        get { return Utf8Util.String(Data); }
        set { Data = Utf8Util.Bytes(value); num = (ushort)Data.Length; }
    }

    public void ReadFromMessage(Network.Message msg)
    {
        type = msg.Reader.ReadUInt16();
        pos = msg.Reader.ReadByte();
        camp = msg.Reader.ReadByte();
        flag = msg.Reader.ReadUInt32();
        num = msg.Reader.ReadUInt16();
        Data = msg.Reader.ReadBytes(num);
    }
}
