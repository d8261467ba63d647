/// <summary>
/// An item and a count given as a reward.
/// </summary>
public class AwardItem
{
    public uint item_id;
    public uint item_num;

    public ItemDataEntry Entry
    {
        get { return RCD.ItemDataEntry(item_id); }
    }
}
