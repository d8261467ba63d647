/// <summary>
/// Carries one uint, next_level, as the auto-finish result.
/// </summary>
public struct DragonTowerAutofinishResultClientCmd
{
	public uint next_level;
}
