/// <summary>
/// Holds one skill logic value, fixed at 1 rather than the default zero.
/// </summary>
public enum SkillLogicType
{
	SkillLogicType_FlashMove = 1,
}
