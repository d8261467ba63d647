/// <summary>
/// Carries a uint player_id and a one-byte flag.
/// </summary>
public struct UpdatePlayerNameColorClientCmd
{
	public uint player_id;

	public byte flag;
}
