using Network;

/// <summary>
/// A chat line the server relays with its sender. With flag 1, data holds the item payload;
/// otherwise data_msg is the text.
/// </summary>
public class RetCommonChatClientCmd
{
    public ushort type;
    public byte pos;
    public uint flag;
    public uint pid;
    public byte[] name = new byte[type_define.MAX_NAMESIZE];
    public ushort num;
    public byte[] data;
    public string data_msg = string.Empty;

    public void ReadFromMessage(Message msg)
    {
        type = msg.Reader.ReadUInt16();
        pos = msg.Reader.ReadByte();
        flag = msg.Reader.ReadUInt32();
        pid = msg.Reader.ReadUInt32();
        name = msg.Reader.ReadBytes(type_define.MAX_NAMESIZE);
        num = msg.Reader.ReadUInt16();
        data = msg.Reader.ReadBytes(num);
        data_msg = Utf8Util.String(data);
    }
}
