/*
 * Declares shop replies. One wraps an ArenaShop; the other holds a shop type, time, flag and three
 * six-slot arrays of item ids, counts and prices.
 */
using Network;

public class RepondHonorShopClientCmd
{
    public ArenaShop shop_info = new ArenaShop();
}

public class RetShopInfoByTypeClientCmd
{
    public uint type;
    public uint time;
    public uint got_flag;
    public uint[] item_id = new uint[(int)shop_define.MaxItemNumInShop];
    public uint[] item_num = new uint[(int)shop_define.MaxItemNumInShop];
    public uint[] price = new uint[(int)shop_define.MaxItemNumInShop];
}
