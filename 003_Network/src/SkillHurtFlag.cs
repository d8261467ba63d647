/// <summary>
/// Bits of a skill's HurtFlag column: which damage effects the skill may cause.
/// </summary>
public enum SkillHurtFlag
{
    SkillHurtFlag_Crit = 0x1,
    SkillHurtFlag_Bang = 0x2,
    SkillHurtFlag_Suck = 0x4,
    SkillHurtFlag_Resurrection = 0x8,
}
