/// <summary>
/// Holds a caster, a target and a status key, each preallocated.
/// </summary>
public class CancelStateIcoListSkillClientCmd
{
    public SkillTarget caster = new SkillTarget();
    public SkillTarget target = new SkillTarget();
    public StatusKey key = new StatusKey();
}
