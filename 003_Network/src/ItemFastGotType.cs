/// <summary>
/// Ids of the "how to get it" rows (ItemFastGotRecord). The three dragon skill books follow each
/// other in skill slot order.
/// </summary>
public enum ItemFastGotType
{
    None = 0,
    Gold = 1,
    SkillPoint = 2,
    SkillReset = 3,
    EquipRebuild = 4,
    EquipFuMo = 5,
    DragonExpBall = 6,
    DragonStone = 7,
    DragonComboSkillBook = 8,
    DragonUncomboSkillBook = 9,
    DragonBigSkillBook = 10,
    OnHookCard = 11,
    RefreshScroll = 12,
    GuildMoney = 13,
    BronzeKey2 = 14,
    SilverKey2 = 15,
    GlodKey2 = 16,
}
