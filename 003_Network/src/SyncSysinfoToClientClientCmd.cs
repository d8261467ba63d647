using Network;

/// <summary>
/// A system notice: its id and up to three text parameters, each a length-prefixed UTF-8 string.
/// </summary>
public class SyncSysinfoToClientClientCmd
{
    public uint id;
    public string param1_str = "";
    public string param2_str = "";
    public string param3_str = "";

    public void ReadMessage(Message msg)
    {
        id = msg.Reader.ReadUInt32();
        param1_str = ReadString(msg);
        param2_str = ReadString(msg);
        param3_str = ReadString(msg);
    }

    static string ReadString(Message msg)
    {
        ushort len = msg.Reader.ReadUInt16();
        return Utf8Util.String(msg.Reader.ReadBytes(len));
    }
}
