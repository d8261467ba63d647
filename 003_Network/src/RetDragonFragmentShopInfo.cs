/// <summary>
/// The dragon fragment shop: the six goods (DragonFragmentShop ids), a bit a sold slot, the free
/// refreshes left of the day's total and the seconds to the next free refresh.
/// </summary>
public class RetDragonFragmentShopInfo
{
    public uint[] item_id = new uint[6];
    public uint flag;
    public uint free_fresh_times;
    public uint total_fresh_times;
    public uint next_fresh_seconds;
}
