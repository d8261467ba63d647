/// <summary>
/// Identifies source panels by implicit values from 0 (None) to 21 (DragonSoulSlot). Inserting a
/// member shifts every later value, which changes what any stored number means.
/// </summary>
public enum SourcePanelType
{
	SourcePanel_Type_None,
	SourcePanel_Type_CharacterBag,
	SourcePanel_Type_Equip,
	SourcePanel_Type_Storage,
	SourcePanel_Type_ShortCut,
	SourcePanel_Type_NormalShop,
	SourcePanel_Type_RideUI,
	SourcePanel_Type_Wing,
	SourcePanel_Type_WingStone,
	SourcePanel_Type_EquipStrengthenUI,
	SourcePanel_Type_AutoAssi,
	SourcePanel_Type_GemBagList,
	SourcePanel_Type_RideEquip,
	SourcePanel_Type_RingUI,
	SourcePanel_Type_KingSkill,
	SourcePanel_Type_KingUsedSkill,
	SourcePanel_Type_MedalEquip,
	SourcePanel_Type_MedalBag,
	SourcePanel_Type_DragonStonePackage,
	SourcePanel_Type_DragonStoneSlot,
	SourcePanel_Type_DragonSoulPackage,
	SourcePanel_Type_DragonSoulSlot
}
