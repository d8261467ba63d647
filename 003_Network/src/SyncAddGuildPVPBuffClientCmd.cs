/// <summary>
/// Carries a single uint idx and no other data.
/// </summary>
public struct SyncAddGuildPVPBuffClientCmd
{
	public uint idx;
}
