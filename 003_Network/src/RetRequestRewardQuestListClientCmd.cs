/*
 * Reads the reward quest board: five 32-bit counters for refresh hour, finished count, refresh
 * cost, refresh times and free refreshes. These are followed by a count and that many award
 * records. A zero count leaves an empty array, not null.
 */
using Network;

public class RetRequestRewardQuestListClientCmd
{
    public uint next_refresh_hour;
    public uint today_finish_num;
    public uint next_fresh_cost_stone_num;
    public uint refresh_times;
    public uint free_refresh_times;

    public uint num;
    public QuestAwardRecord[] data;

    public void ReadFromMessage(Message msg)
    {
        next_refresh_hour = msg.Reader.ReadUInt32();
        today_finish_num = msg.Reader.ReadUInt32();
        next_fresh_cost_stone_num = msg.Reader.ReadUInt32();
        refresh_times = msg.Reader.ReadUInt32();
        free_refresh_times = msg.Reader.ReadUInt32();
        num = msg.Reader.ReadUInt32();
        data = new QuestAwardRecord[num];

        if (num > 0)
        {
            Message.ReadArray(msg.Reader, data);
        }
    }
}
