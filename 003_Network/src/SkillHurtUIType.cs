/// <summary>
/// Display bits of a hit computed by SkillHurt; the same bits as HurtTypeProperty (see there).
/// </summary>
public enum SkillHurtUIType : uint
{
	SkillHurtUIType_Crit = HurtTypeProperty.critical,
	SkillHurtUIType_Resist = HurtTypeProperty.backattack,
	SkillHurtUIType_SuckHp = HurtTypeProperty.absorb,
	SkillHurtUIType_AntiHp = HurtTypeProperty.rebound,
	SkillHurtUIType_Treat = HurtTypeProperty.hurt,
}
