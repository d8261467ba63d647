/// <summary>
/// The growth entries of IntensifyPanel: a way button's NGUIX_UIUserData.IntValue, and the number of
/// its CheckShowUpFlag_N.
/// </summary>
public enum IntensifyType
{
    EquipStrength = 1,
    EquipEat = 2,
    EquipRebuild = 3,
    EquipAddProperty = 4,
    DragonUpLevel = 5,
    DragonFeed = 6,
    DragonRealize = 7,
    DragonExchange = 8,
    DragonStone = 9,
    SkillUpLevel = 11,
    Wish = 12,
    UpLevel_Level = 13,
}
