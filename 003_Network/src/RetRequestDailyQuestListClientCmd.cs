/*
 * Reads a 32-bit count and that many daily quest entries; a zero count leaves an empty, non-null
 * array.
 */
using Network;

public class RetRequestDailyQuestListClientCmd
{
    //一列表信息
    public uint num;
    public QuestDailyInfoToClient[] data;

    //读取数据
    public void ReadFromMessage(Message msg)
    {
        num = msg.Reader.ReadUInt32();
        data = new QuestDailyInfoToClient[num];

        if (num > 0)
        {
            Message.ReadArray(msg.Reader, data);
        }
    }
}
