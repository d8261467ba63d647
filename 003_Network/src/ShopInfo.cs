/// <summary>
/// Holds shop constants and two lookup tables that share one currency index. MaxItemNumInShop also
/// sizes the item, count and price arrays of RetShopInfoByTypeClientCmd.
/// </summary>
class shop_define
{
    public const uint MAX_BUY_BACK = 6;
    public const int MaxItemNumInShop = 6;

    /// <summary>
    /// The table has 30 entries. Index 0 and index 29 are empty, indices 1 through 6 each hold
    /// their own name, and indices 7 through 28 all hold the same diamond name.
    /// </summary>
    public static string[] CurrencyName = new string[]
    {
        "",
        "currency_honour_03",
        "currency_honour_01",
        "currency_honour_02",
        "currency_feat_01",
        "currency_feat_03",
        "currency_feat_02",
        "currency_diamond_01", "currency_diamond_01", "currency_diamond_01", "currency_diamond_01", "currency_diamond_01",
        "currency_diamond_01", "currency_diamond_01", "currency_diamond_01", "currency_diamond_01", "currency_diamond_01",
        "currency_diamond_01", "currency_diamond_01", "currency_diamond_01", "currency_diamond_01", "currency_diamond_01",
        "currency_diamond_01", "currency_diamond_01", "currency_diamond_01", "currency_diamond_01", "currency_diamond_01",
        "currency_diamond_01", "currency_diamond_01",
        "",
    };

    /// <summary>
    /// Must keep the same length and order as CurrencyName: 30 entries, None at both ends and Real
    /// for indices 7 through 28.
    /// </summary>
    public static MoneyKind[] CurrencyMoneyKind = new MoneyKind[]
    {
        MoneyKind.MoneyKind_None,
        MoneyKind.MoneyKind_Honor,
        MoneyKind.MoneyKind_1v1,
        MoneyKind.MoneyKind_3v3,
        MoneyKind.MoneyKind_Guild,
        MoneyKind.MoneyKind_Shadow,
        MoneyKind.MoneyKind_DragonTower,
        MoneyKind.MoneyKind_Real, MoneyKind.MoneyKind_Real, MoneyKind.MoneyKind_Real, MoneyKind.MoneyKind_Real, MoneyKind.MoneyKind_Real,
        MoneyKind.MoneyKind_Real, MoneyKind.MoneyKind_Real, MoneyKind.MoneyKind_Real, MoneyKind.MoneyKind_Real, MoneyKind.MoneyKind_Real,
        MoneyKind.MoneyKind_Real, MoneyKind.MoneyKind_Real, MoneyKind.MoneyKind_Real, MoneyKind.MoneyKind_Real, MoneyKind.MoneyKind_Real,
        MoneyKind.MoneyKind_Real, MoneyKind.MoneyKind_Real, MoneyKind.MoneyKind_Real, MoneyKind.MoneyKind_Real, MoneyKind.MoneyKind_Real,
        MoneyKind.MoneyKind_Real, MoneyKind.MoneyKind_Real,
        MoneyKind.MoneyKind_None,
    };
}

/// <summary>
/// Holds a last time value and eight shop item node slots, which is more than MaxItemNumInShop.
/// </summary>
public class ArenaShop
{
    public uint last_time;
    public ShopItemNode[] item_node = new ShopItemNode[8];
}
