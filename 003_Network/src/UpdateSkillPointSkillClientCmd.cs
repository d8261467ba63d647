/// <summary>
/// Carries a single uint skill_point count.
/// </summary>
public struct UpdateSkillPointSkillClientCmd
{
	public uint skill_point;
}
