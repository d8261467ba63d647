/// <summary>
/// Holds a skill id, flag, caster, target and status key, preallocated.
/// </summary>
public class SetStateSkillClientCmd
{
    public ushort skill_id;
    public byte flag;
    public SkillTarget caster = new SkillTarget();
    public SkillTarget target = new SkillTarget();
    public StatusKey key = new StatusKey();
}
