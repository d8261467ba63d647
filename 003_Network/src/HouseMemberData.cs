/// <summary>
/// A player who joined an instance house.
/// </summary>
public struct HouseMemberData
{
	public uint player_id;
}
