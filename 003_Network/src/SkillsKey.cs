/// <summary>
/// Skill shortcut keys; the shortcuts are keys 1 to Skill_MAX - 2.
/// </summary>
public enum SkillsKey
{
    Skill_Normal = 0,
    Skill_MAX = 5,
}
