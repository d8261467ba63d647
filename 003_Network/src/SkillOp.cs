/// <summary>
/// Operations of a skill command.
/// </summary>
public enum SkillOp
{
    SKILL_OP_USE = 1,
}
