/// <summary>
/// Results of a skill command.
/// </summary>
public enum SkillOpResult
{
    SKILL_OP_SUCCESS = 0,
}
