/// <summary>
/// Pairs today_honor with day_max_honor, both unsigned 32-bit counts.
/// </summary>
public struct SyncAncientTodayHonorClientCmd
{
	public uint day_max_honor;

	public uint today_honor;
}
