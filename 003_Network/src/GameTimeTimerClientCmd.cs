/// <summary>
/// Pairs a 64-bit game_time with a uint tmp_id.
/// </summary>
public struct GameTimeTimerClientCmd
{
	public ulong game_time;
	public uint tmp_id;
}
