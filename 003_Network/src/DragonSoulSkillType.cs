/// <summary>
/// The three skill slots of a dragon soul; Invalid marks a slot without a skill.
/// </summary>
public enum DragonSoulSkillType
{
    Invalid = 0,
    DragonSoulSkillType_Combo = 1,
    DragonSoulSkillType_Uncombo = 2,
    DragonSoulSkillType_Big = 3,
}
