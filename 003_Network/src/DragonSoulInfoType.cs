/// <summary>
/// Reasons for a dragon soul info update, numbered 0 to 14: GetDragonSoulInfoType_All at 0, then
/// single changes such as active, level, quality, slot and skill updates, stone equip, unequip and
/// dismiss, inherit, chip use and sacrifice.
/// </summary>
public enum DragonSoulInfoType
{
    GetDragonSoulInfoType_All = 0,
    GetDragonSoulInfoType_Active = 1,
    GetDragonSoulInfoType_AddLevel = 2,
    GetDragonSoulInfoType_AddQualityExp = 3,
    GetDragonSoulInfoType_AddQuality = 4,
    GetDragonSoulInfoType_UpdateSlot = 5,
    GetDragonSoulInfoType_UpdateSkill = 6,
    GetDragonSoulInfoType_RefreshSkill = 7,
    GetDragonSoulInfoType_DragonSoulStoneProcedutype = 8,
    GetDragonSoulInfoType_DragonSoulInherit = 9,
    GetDragonSoulInfoType_DragonSoulStoneEquip = 10,
    GetDragonSoulInfoType_DragonSoulStoneUnequip = 11,
    GetDragonSoulInfoType_DragonSoulStoneDismiss = 12,
    GetDragonSoulInfoType_UseDragonSoulChip = 13,
    GetDragonSoulInfoType_SacrificeDragonSoul = 14,
}
