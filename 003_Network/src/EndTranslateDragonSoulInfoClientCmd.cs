/// <summary>
/// Identifies a player and one dragon soul by its this_id and base_id.
/// </summary>
public struct EndTranslateDragonSoulInfoClientCmd
{
	public uint player_id;
	public ushort this_id;
	public ushort base_id;
}
