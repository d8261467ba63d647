/*
 * Reads a skill message in a fixed order: id, level, caster, destination, timestamp, effect id and
 * verify key, then a one-byte count and that many targets. Unlike NewAttackSkillClientCmd, it
 * carries an effect id and no caster position.
 */
using Network;

public class NewSubAttackSkillClientCmd
{
    public SkillTarget caster = new SkillTarget();
    public Coordinate3D des_pos = new Coordinate3D();
    public ushort skill_id;
    public ushort skill_level;
    public uint time_stamp;
    public uint effect_id;
    public uint verify_key;
    public byte target_num;
    public SkillTarget[] target;

    public void ReadFromMessage(Network.Message msg)
    {
        skill_id = msg.Reader.ReadUInt16();
        skill_level = msg.Reader.ReadUInt16();
        msg.ReadStruct(ref caster);
        msg.ReadStruct(ref des_pos);
        time_stamp = msg.Reader.ReadUInt32();
        effect_id = msg.Reader.ReadUInt32();
        verify_key = msg.Reader.ReadUInt32();
        target_num = msg.Reader.ReadByte();
        target = new SkillTarget[target_num];
        Message.ReadArray(msg.Reader, target);
    }
    public void SetTargets(ulong[] targets)
    {
        // Lengths above 255 wrap in the byte cast, so 300 ids give 44 targets.
        target_num = (byte)targets.Length;
        target = new SkillTarget[target_num];
        for (int i = 0; i < target_num; ++i)
        {
            target[i].FromEntityID(targets[i]);
        }
    }
}
