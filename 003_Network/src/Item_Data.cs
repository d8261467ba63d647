
/// <summary>
/// Equip sex and equip slots; Face (7) and Hair (8) sit past EquipPostion_Max (6), so any loop
/// bounded by Max skips them.
/// </summary>
internal enum EquipSex
{
    EquipSex_None = 0,
    EquipSex_Male = 1,
    EquipSex_Female = 2,
}

enum EquipPostion
{
    EquipPostion_Clothes = 0,
    EquipPostion_MainWeapon = 1,
    EquipPostion_Ornament = 2,
    EquipPosition_Ring = 3,
    EquipPosition_Cuff = 4,
    EquipPosition_Belt = 5,
    EquipPostion_Max = 6,

    // 美容
    EquipPostion_Face = 7,
    EquipPostion_Hair = 8,
}
