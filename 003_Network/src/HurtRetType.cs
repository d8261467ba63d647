/// <summary>
/// Result bits of a hit computed by the client-run server (SkillHurt); the same bits as
/// HurtTypeProperty: a hit that takes HP.
/// </summary>
public enum HurtRetType : uint
{
	HurtRet_Damage = HurtTypeProperty.miss,
}
