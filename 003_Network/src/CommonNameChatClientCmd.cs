/*
 * Sends or reads one whisper; ReadFromMessage takes its fields in wire order: type, kind, sender
 * id, a fixed-size name, a byte count, then that many bytes of UTF-8 text.
 */
using Network;

/// <summary>
/// A whisper, both ways. kind 1 on the way back means the local player was the sender.
/// </summary>
public class CommonNameChatClientCmd
{
    public uint type;
    public byte kind;
    public uint user_id;
    public byte[] user_name = new byte[type_define.MAX_NAMESIZE];
    public ushort num;
    public byte[] data;

    public string data_msg
    {
        get { return Utf8Util.String(data); }
    }

    public void SetUserName(string name)
    {
        Utf8Util.CopyStringToByteArray(name, ref user_name);
    }

    public void SetMessage(string message)
    {
        data = Utf8Util.Bytes(message);
        // num counts encoded bytes, not characters: "hé" gives 3, since é takes two bytes.
        num = (ushort)data.Length;
    }

    public void ReadFromMessage(Message msg)
    {
        type = msg.Reader.ReadUInt32();
        kind = msg.Reader.ReadByte();
        user_id = msg.Reader.ReadUInt32();
        // The name always takes exactly MAX_NAMESIZE bytes, padding included.
        user_name = msg.Reader.ReadBytes(type_define.MAX_NAMESIZE);
        num = msg.Reader.ReadUInt16();
        data = msg.Reader.ReadBytes(num);
    }
}
