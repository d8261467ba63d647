using Network;

/// <summary>
/// The buffs laid out in an instance: a count, then each buff with its slot (idx).
/// </summary>
public class RepondSyncInstanceBuffLayoutClientCmd
{
    public uint num;
    public InstBuff[] buff;

    public void ReadMessage(Message msg)
    {
        num = msg.Reader.ReadUInt32();
        buff = new InstBuff[num];
        for (int i = 0; i < num; ++i)
        {
            buff[i] = new InstBuff();
            msg.ReadStruct(ref buff[i]);
        }
    }
}
