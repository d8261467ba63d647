/*
 * Reads a skill cast in a fixed order: id, level, caster, caster position, destination, timestamp
 * and verify key, then a one-byte count and that many targets. SetTargets instead builds the
 * targets from entity ids.
 */
using Network;

public class NewAttackSkillClientCmd
{
    public SkillTarget caster = new SkillTarget();
    public Coordinate3D caster_pos = new Coordinate3D();
    public Coordinate3D des_pos = new Coordinate3D();
    public ushort skill_id;
    public ushort skill_level;
    public uint time_stamp;
    public uint verify_key;
    public byte target_num;
    public SkillTarget[] target;

    public void ReadFromMessage(Network.Message msg)
    {
        skill_id = msg.Reader.ReadUInt16();
        skill_level = msg.Reader.ReadUInt16();
        msg.ReadStruct(ref caster);
        msg.ReadStruct(ref caster_pos);
        msg.ReadStruct(ref des_pos);
        time_stamp = msg.Reader.ReadUInt32();
        verify_key = msg.Reader.ReadUInt32();
        target_num = msg.Reader.ReadByte();
        // Always allocated, so a zero count gives an empty array rather than null.
        target = new SkillTarget[target_num];
        Message.ReadArray(msg.Reader, target);
    }
    public void SetTargets(ulong[] targets)
    {
        // The length is cast to byte, so 256 ids give a count of 0.
        target_num = (byte)targets.Length;
        target = new SkillTarget[target_num];
        for (int i = 0; i < target_num; ++i)
        {
            target[i].FromEntityID(targets[i]);
        }
    }
}
