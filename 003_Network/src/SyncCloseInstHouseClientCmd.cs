/// <summary>
/// Identifies one house by a uint house_id and has no other field.
/// </summary>
public struct SyncCloseInstHouseClientCmd
{
	public uint house_id;
}
