// 公会商店表
public class GuildShopConfig
{
    /// <summary>
    /// Each row pairs an item id and count with a Merit value.
    /// </summary>
    public ushort Id;
    public uint ItemId;
    public uint ItemNum;
    public uint Merit;
}
