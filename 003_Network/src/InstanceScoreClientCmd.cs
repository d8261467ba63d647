using Network;

/// <summary>
/// The end of a personal instance: result, score level and time taken, the star goals and
/// whether they were met, the first-clear award (item_id, item_num), then num award items.
/// </summary>
public class InstanceScoreClientCmd
{
    public uint result;
    public uint score_level;
    public uint use_times;
    public uint hp_request;
    public uint time_request;
    public uint got_hp_request;
    public uint got_time_request;
    public uint item_id;
    public uint item_num;
    public uint num;
    public AwardItem[] items;

    public void ReadMessage(Message msg)
    {
        result = msg.Reader.ReadUInt32();
        score_level = msg.Reader.ReadUInt32();
        use_times = msg.Reader.ReadUInt32();
        hp_request = msg.Reader.ReadUInt32();
        time_request = msg.Reader.ReadUInt32();
        got_hp_request = msg.Reader.ReadUInt32();
        got_time_request = msg.Reader.ReadUInt32();
        item_id = msg.Reader.ReadUInt32();
        item_num = msg.Reader.ReadUInt32();
        num = msg.Reader.ReadUInt32();
        items = new AwardItem[num];
        for (int i = 0; i < num; ++i)
        {
            items[i] = new AwardItem();
            msg.ReadClass(items[i]);
        }
    }
}
