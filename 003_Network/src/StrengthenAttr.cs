/// <summary>
/// Strengthen attributes numbered 1 to 11. The enum is internal to its assembly because no access
/// modifier is given.
/// </summary>
enum StrengthenAttr
{
	StrengthenAttr_HpMax = 1,
	StrengthenAttr_Attack,
	StrengthenAttr_PhyAegis,
	StrengthenAttr_MagicAegis,
	StrengthenAttr_PhyCrit,
	StrengthenAttr_PhyHit,
	StrengthenAttr_PhyAccu,
	StrengthenAttr_PhyReduceCrit,
	StrengthenAttr_PhyJouk,
	StrengthenAttr_PhyParry,
	StrengthenAttr_Speed,
}
