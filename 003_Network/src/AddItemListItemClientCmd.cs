using Network;

/// <summary>
/// The item list sent on login: a count, then each item's serialized data.
/// </summary>
public class AddItemListItemClientCmd
{
    public ushort item_num;
    public ItemSerialize[] Data;

    public void ReadFromMessage(Message msg)
    {
        item_num = msg.Reader.ReadUInt16();
        Data = new ItemSerialize[item_num];
        for (int i = 0; i < item_num; ++i)
        {
            Data[i] = new ItemSerialize();
            msg.ReadClass(Data[i]);
        }
    }
}
