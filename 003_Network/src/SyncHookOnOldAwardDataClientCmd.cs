using Network;

/// <summary>
/// Hook-on income earned while the player was away: a count, then each round.
/// </summary>
public class SyncHookOnOldAwardDataClientCmd
{
    public uint num;
    public OnHookAward[] data;

    public void ReadMessage(Message msg)
    {
        num = msg.Reader.ReadUInt32();
        data = new OnHookAward[num];
        for (int i = 0; i < num; ++i)
        {
            data[i] = new OnHookAward();
            msg.ReadClass(data[i]);
        }
    }
}
