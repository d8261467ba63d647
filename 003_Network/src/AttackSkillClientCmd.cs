/*
 * A struct holds a skill attack's id, caster, target, destination position, level and a list of
 * target ids behind properties. A class reads the matching reply from a Message in a fixed order,
 * ending with a 16-bit count and that many targets.
 */
using Network;

public struct AttackSkillClientCmd
{
    public ushort skill_id;
    public SkillTarget caster;
    public SkillTarget target;
    public Coordinate3D des_pos;
    private ulong[] m_Targets;
    private ushort skill_level;
    public ulong[] Targets
    {
        get { return m_Targets; }
        set { m_Targets = value; }
    }
    public ushort SkillLevel
    {
        get { return skill_level; }
        set { skill_level = value; }
    }
}

public class RetAttackSkillClientCmd
{
    public SkillKey skill_key = new SkillKey();
    public SkillTarget caster = new SkillTarget();
    public Coordinate3D des_pos = new Coordinate3D();
    public uint flag; /* 功能启动标识 */
    public ushort num;
    public SkillTarget[] target;
    public void ReadFromMessage(Network.Message msg)
    {
        msg.ReadClass(skill_key);
        msg.ReadStruct(ref caster);
        msg.ReadStruct(ref des_pos);
        flag = msg.Reader.ReadUInt32();
        num = msg.Reader.ReadUInt16();
        // With a zero count, target stays null rather than becoming an empty array.
        if (num != 0)
        {
            target = new SkillTarget[num];
            Message.ReadArray(msg.Reader, target);
        }
    }
}
