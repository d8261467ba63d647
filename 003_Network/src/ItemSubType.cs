/// <summary>
/// The Type column of the item table. Weapons, then equipment, then things used from the bag,
/// then dragon soul things.
/// </summary>
public enum ItemSubType
{
    ItemSubType_Knife = 1,
    ItemSubType_Katana = 2,

    ItemSubType_Clothes = 10,
    ItemSubType_Ornament = 11,

    ItemSubType_PlayerUseCommItem = 20,
    ItemSubType_AutoFinishCard = 21,
    ItemSubType_LegendQuestScroll = 22,
    ItemSubType_DragonSoulExpPill = 23,
    ItemSubType_Gift = 24,

    ItemSubType_DragonSoulPiece = 30,
    ItemSubType_DragonBall = 31,
    ItemSubType_DragonSoulStone1 = 32,
    ItemSubType_DragonSkillBook1 = 33,
}
