/// <summary>
/// The growth entries of IntensifyPanel.
/// </summary>
public enum IntensifyType
{
    UpLevel_Level = 1,
    EquipStrength,
    EquipEat,
    EquipRebuild,
    EquipAddProperty,
    SkillUpLevel,
    DragonUpLevel,
    DragonFeed,
    DragonRealize,
    DragonStone,
    DragonExchange,
    Wish,
}
