using Network;

/// <summary>
/// The answer to a whisper: an error code (ChatErrorCode) and the name it was sent to.
/// </summary>
public class RetCommonNameChatClientCmd
{
    public uint error_code;
    public byte[] name = new byte[type_define.MAX_NAMESIZE];

    public string data_msg
    {
        get { return Utf8Util.String(name); }
    }

    public void ReadFromMessage(Message msg)
    {
        error_code = msg.Reader.ReadUInt32();
        name = msg.Reader.ReadBytes(type_define.MAX_NAMESIZE);
    }
}
