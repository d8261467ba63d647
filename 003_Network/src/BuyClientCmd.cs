/// <summary>
/// Purchase payload: a ushort shop_id, a ushort goods_id and a uint item_num.
/// </summary>
public struct BuyClientCmd
{
    public ushort shop_id;
    public ushort goods_id;
    public uint item_num;
}
