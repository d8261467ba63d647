using Network;

/// <summary>
/// The end of a dragon tower floor: result, score and score level, time taken and hp left in
/// percent, the first-clear award (item_id, num), then the award items.
/// </summary>
public class DragonTowerInstanceScoreClientCmd
{
    public uint result;
    public uint score;
    public uint score_level;
    public uint use_times;
    public uint hp_percent;
    public uint item_id;
    public uint num;
    public uint item_num;
    public AwardItem[] items;

    public void ReadMessage(Message msg)
    {
        result = msg.Reader.ReadUInt32();
        score = msg.Reader.ReadUInt32();
        score_level = msg.Reader.ReadUInt32();
        use_times = msg.Reader.ReadUInt32();
        hp_percent = msg.Reader.ReadUInt32();
        item_id = msg.Reader.ReadUInt32();
        num = msg.Reader.ReadUInt32();
        item_num = msg.Reader.ReadUInt32();
        items = new AwardItem[item_num];
        for (int i = 0; i < item_num; ++i)
        {
            items[i] = new AwardItem();
            msg.ReadClass(items[i]);
        }
    }
}
