/// <summary>
/// Holds four uint fields: vip_level, vip_exp, gift_flag and daily_gift_date.
/// </summary>
public struct UpdateVipClientCmd
{
	public uint vip_level;

	public uint vip_exp;

	public uint gift_flag;

	public uint daily_gift_date;
}
