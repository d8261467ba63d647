/// <summary>
/// Claims the VIP gift for the given uint vip_level.
/// </summary>
public struct GetVipGiftClientCmd
{
	public uint vip_level;
}
