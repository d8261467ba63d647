/// <summary>
/// Lists skill element properties with implicit values counting up from zero, so inserting a member
/// renumbers every later one.
/// </summary>
public enum SkillElementProperty
{
	MaxHP,
	MaxRage,
	MoveSpeed,
	Attack,
	Critical,
	Resist,
	HpSuck,
	Anti,
	SuperArmor,
	Power,
	HpSuckMax,
	Treat,
	BeTreated,
	CastAcceleration,
	BeCritical,
	Exp,
	AvoidInjury,
}
