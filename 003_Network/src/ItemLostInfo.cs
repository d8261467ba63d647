/// <summary>
/// An item dropped in an instance: its base id and count.
/// </summary>
public struct ItemLostInfo
{
    public uint item_baseid;
    public uint item_num;
}
