/// <summary>
/// How a skill is loaded (SkillEntry.PassiveLoadType): initiative skills are cast by the player.
/// </summary>
public enum SkillType
{
    SkillType_Initiative = 0,
}
