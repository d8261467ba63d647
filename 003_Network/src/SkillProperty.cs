/// <summary>
/// One skill of a player as the skill commands carry it: its id and level.
/// </summary>
public class SkillProperty
{
    public SkillKey skill_key = new SkillKey();
}
