using Network;

/// <summary>
/// Drops of a killed NPC: the money, then a count and each dropped item.
/// </summary>
public class InstanceNpcLostClientCmd
{
    public uint money;
    public uint num;
    public ItemLost[] lost = new ItemLost[0];

    public void ReadFromMessage(Message msg)
    {
        money = msg.Reader.ReadUInt32();
        num = msg.Reader.ReadUInt32();
        lost = new ItemLost[num];
        for (int i = 0; i < num; ++i)
        {
            lost[i] = new ItemLost();
            msg.ReadClass(lost[i]);
        }
    }
}
