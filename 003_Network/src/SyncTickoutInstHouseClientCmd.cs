/// <summary>
/// Wraps one HouseMemberChange, with the same layout as SyncQuitInstHouseClientCmd.
/// </summary>
public struct SyncTickoutInstHouseClientCmd
{
	public HouseMemberChange change;
}
