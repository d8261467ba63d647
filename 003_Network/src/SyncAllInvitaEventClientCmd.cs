using Network;

/// <summary>
/// Every pending invitation: a count, then each event.
/// </summary>
public class SyncAllInvitaEventClientCmd
{
    public uint num;
    public InvitaEvent[] et;

    public void ReadMessage(Message msg)
    {
        num = msg.Reader.ReadUInt32();
        et = new InvitaEvent[num];
        for (int i = 0; i < num; ++i)
        {
            et[i] = new InvitaEvent();
            msg.ReadClass(et[i]);
        }
    }
}
