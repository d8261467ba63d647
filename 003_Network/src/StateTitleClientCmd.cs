/// <summary>
/// Pairs a ushort select_id with a uint player_id.
/// </summary>
public struct StateTitleClientCmd
{
	public ushort select_id;

	public uint player_id;
}
