/// <summary>
/// Mixes a byte vip_level, a 64-bit vip_time and three ushort counters.
/// </summary>
public struct VIPInfoClientCmd
{
	public byte vip_level;

	public ulong vip_time;

	public ushort relive_origin;

	public ushort relive_origin_dup;

	public ushort hook_on_times;
}
