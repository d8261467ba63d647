/// <summary>
/// Release modes numbered 1 to 6, with Skill_PreTouch taking 6.
/// </summary>
public enum SkillReleaseType
{
	SkillReleaseType_Self = 1,
	SkillReleaseType_Target,
	SkillReleaseType_Grid,
	SkillReleaseType_Passive,
	SkillReleaseType_Front,
	Skill_PreTouch,
}
