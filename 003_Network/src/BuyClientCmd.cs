public struct BuyClientCmd
{
    public ushort shop_id;
    public uint goods_id;
    public uint item_num;
}
