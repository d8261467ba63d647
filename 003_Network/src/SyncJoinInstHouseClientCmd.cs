/// <summary>
/// Wraps a single HouseMemberData value named member.
/// </summary>
public struct SyncJoinInstHouseClientCmd
{
	public HouseMemberData member;
}
