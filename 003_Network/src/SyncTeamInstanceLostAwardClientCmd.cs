using Network;

/// <summary>
/// What a team instance dropped for the player: exp, money, then the items.
/// </summary>
public class SyncTeamInstanceLostAwardClientCmd
{
    public uint exp;
    public uint money;
    public uint num;
    public AwardItem[] lost_item;

    public void ReadMessage(Message msg)
    {
        exp = msg.Reader.ReadUInt32();
        money = msg.Reader.ReadUInt32();
        num = msg.Reader.ReadUInt32();
        lost_item = new AwardItem[num];
        for (int i = 0; i < num; ++i)
        {
            lost_item[i] = new AwardItem();
            msg.ReadClass(lost_item[i]);
        }
    }
}
