/// <summary>
/// Values 1, 2, 4 and 8 are distinct bits, and SkillHurtType_Treat takes 2 implicitly from the
/// value before it.
/// </summary>
public enum SkillHurtType
{
	SkillHurtType_None = 0,
	SkillHurtType_Hurt = 1,
	SkillHurtType_Treat,
	SkillHurtType_Help = 4,
	SkillHurtType_Harm = 8,
}
