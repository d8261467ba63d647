/// <summary>
/// Carries only the uint player_id of one player.
/// </summary>
public struct TickOutInstHouseClientCmd
{
	public uint player_id;
}
