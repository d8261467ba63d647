/// <summary>
/// Broad kind of an item (item_define.getGeneralType of its sub type).
/// </summary>
public enum ItemGeneralType
{
	ItemGeneType_Consumable,
	ItemGeneType_UnConsumable,
	ItemGeneType_Equip,
	ItemGeneType_Weapon,
}
