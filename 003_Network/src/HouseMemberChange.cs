/// <summary>
/// A player who left or was removed from an instance house.
/// </summary>
public struct HouseMemberChange
{
	public uint player_id;
}
