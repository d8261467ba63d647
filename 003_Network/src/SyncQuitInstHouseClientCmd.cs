/// <summary>
/// Wraps one HouseMemberChange, the same payload type that SyncTickoutInstHouseClientCmd uses.
/// </summary>
public struct SyncQuitInstHouseClientCmd
{
	public HouseMemberChange change;
}
