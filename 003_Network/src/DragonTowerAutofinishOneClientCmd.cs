using Network;

/// <summary>
/// One dragon tower floor cleared automatically: ret (0 done, 1 and 2 stop reasons), the floor,
/// then the award items.
/// </summary>
public class DragonTowerAutofinishOneClientCmd
{
    public uint ret;
    public uint level;
    public uint item_num;
    public AwardItem[] items;

    public void ReadMessage(Message msg)
    {
        ret = msg.Reader.ReadUInt32();
        level = msg.Reader.ReadUInt32();
        item_num = msg.Reader.ReadUInt32();
        items = new AwardItem[item_num];
        for (int i = 0; i < item_num; ++i)
        {
            items[i] = new AwardItem();
            msg.ReadClass(items[i]);
        }
    }
}
