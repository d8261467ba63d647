/*
 * Reads a 32-bit count and that many legend quest records; a zero count leaves an empty, non-null
 * array.
 */
using Network;

public class RetRequestLegendQuestListClientCmd
{
    //列表信息
    public uint num;
    public QuestLegendRecord[] data;

    //读取数据
    public void ReadFromMessage(Network.Message msg)
    {
        num = msg.Reader.ReadUInt32();
        data = new QuestLegendRecord[num];

        if (num > 0)
        {
            Network.Message.ReadArray(msg.Reader, data);
        }
    }
}
