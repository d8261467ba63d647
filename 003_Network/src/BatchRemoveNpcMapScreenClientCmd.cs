using Network;

/// <summary>
/// A count, then that many ids.
/// </summary>
public class BatchRemoveNpcMapScreenClientCmd
{
    public ushort num;
    public uint[] id = new uint[0];

    public void ReadFromMessage(Message msg)
    {
        num = msg.Reader.ReadUInt16();
        id = new uint[num];
        Message.ReadArray(msg.Reader, id);
    }
}
