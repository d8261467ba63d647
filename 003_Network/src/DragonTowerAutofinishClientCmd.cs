/// <summary>
/// Sends a single uint level for the dragon tower auto-finish.
/// </summary>
public struct DragonTowerAutofinishClientCmd
{
	public uint level;
}
