/// <summary>
/// Buff subtypes with explicit values that leave gaps: 5 to 7 and 14 to 48 are unassigned. _1Max
/// (50) and _Max (51) sit past SpecialRide at 49.
/// </summary>
public enum StatusBuffSubType
{
	StatusBuffSubType_None,
	StatusBuffSubType_AddPhyAttack = 1,
	StatusBuffSubType_AddMagicAttack = 2,
	StatusBuffSubType_AddPhyDef = 3,
	StatusBuffSubType_AddMagicDef = 4,
	StatusBuffSubType_Counterattack = 8,
	StatusBuffSubType_Reflection = 9,
	StatusBuffSubType_MagicReduceHurt = 10,
	StatusBuffSubType_MagicPoint = 11,
	StatusBuffSubType_BeastMasterPoint = 12,
	StatusBuffSubType_ReduceHurt = 13,
	StatusBuffSubType_SpecialRide = 49,
	StatusBuffSubType_1Max = 50,
	StatusBuffSubType_Max = 51,
}
