/// <summary>
/// Holds hp, max hp, a target and a 32-byte signed name buffer.
/// </summary>
public class DoubleSelectedEntity
{
    public uint hp;
    public uint max_hp;
    public SkillTarget target = new SkillTarget();
    public sbyte[] name = new sbyte[32];
}
