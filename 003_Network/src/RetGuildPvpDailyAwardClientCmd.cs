using Network;

/// <summary>
/// The guild battle daily award just taken: a count, then each item.
/// </summary>
public class RetGuildPvpDailyAwardClientCmd
{
    public uint num;
    public AwardItem[] items;

    public void ReadMessage(Message msg)
    {
        num = msg.Reader.ReadUInt32();
        items = new AwardItem[num];
        for (int i = 0; i < num; ++i)
        {
            items[i] = new AwardItem();
            msg.ReadClass(items[i]);
        }
    }
}
