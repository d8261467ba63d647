/// <summary>
/// Holds before and after values of rank and score, plus dan in a byte.
/// </summary>
public struct SyncArenaOutComeClientCmd
{
	public bool is_win;

	public uint result;

	public uint old_rank;

	public uint old_score;

	public uint rank;

	public uint score;

	public byte old_dan;

	public byte dan;
}
