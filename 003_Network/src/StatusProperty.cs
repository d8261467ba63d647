/// <summary>
/// One status (buff) shown on an entity as the skill commands carry it: the status, who cast it,
/// the milliseconds left and in all, and the stack count.
/// </summary>
public class StatusProperty
{
    public StatusKey status_key = new StatusKey();
    public SkillTarget caster = new SkillTarget();
    public uint time;
    public uint max_time;
    public byte num;
}
