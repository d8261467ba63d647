/// <summary>
/// Holds a skill attack result: direction, caster, skill key and a result byte.
/// </summary>
public class AttackResultSkillClientCmd
{
    public ushort dir;
    public SkillTarget caster = new SkillTarget();
    public SkillKey skill_key = new SkillKey();
    public byte result;
}
