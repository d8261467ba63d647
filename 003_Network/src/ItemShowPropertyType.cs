/// <summary>
/// Lines of an item's tooltip (UIEntity).
/// </summary>
public enum ItemShowPropertyType
{
	ISP_PropName,
	ISP_PropIcon,
	ISP_PropDescription,
	ISP_PropBind,
	ISP_StackNum,
	ISP_SellPrice,
	ISP_RepairPrice,
	ISP_RequestLevel,
	ISP_RequestSex,
	ISP_RequestProfession,
	ISP_EquipPosition,
	ISP_EquipMaterial,
	ISP_EquipDurable,
	ISP_Endurance,
	ISP_HP,
	ISP_Toughness,
}
