/// <summary>
/// Holds a skill id, caster, target and status key, preallocated.
/// </summary>
public class ClearStateSkillClientCmd
{
    public ushort skill_id = 0;
    public SkillTarget caster = new SkillTarget();
    public SkillTarget target = new SkillTarget();
    public StatusKey key = new StatusKey();
}
