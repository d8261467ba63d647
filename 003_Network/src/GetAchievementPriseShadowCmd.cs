/// <summary>
/// Carries the uint id of one achievement for this shadow command.
/// </summary>
public struct GetAchievementPriseShadowCmd
{
	public uint id;
}
