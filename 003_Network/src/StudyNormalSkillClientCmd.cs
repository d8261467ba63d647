/// <summary>
/// Pairs a ushort skill_id with a ushort level, each capped at 65535.
/// </summary>
public struct StudyNormalSkillClientCmd
{
	public ushort skill_id;

	public ushort level;
}
