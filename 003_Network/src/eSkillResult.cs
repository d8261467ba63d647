/// <summary>
/// Display flag of a status's effect on HP (EffectStateSkillClientCmd.flag), in the bits of
/// HurtTypeProperty: damage over time shows as a plain damage number, a heal as a treat.
/// </summary>
public enum eSkillResult : uint
{
    SKILL_DOT_DAMAGE = HurtTypeProperty.miss,
    SKILL_HEAL = HurtTypeProperty.hurt,
}
