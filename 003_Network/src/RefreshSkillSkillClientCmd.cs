/// <summary>
/// Reads a 16-bit skill count and a flag byte, then creates and fills that many SkillProperty
/// entries. With a zero count, skill_pro stays null.
/// </summary>
public class RefreshSkillSkillClientCmd
{
    public ushort num;
    public byte flag;
    public SkillProperty[] skill_pro;
    public void ReadFromMessage(Network.Message msg)
    {
        num = msg.Reader.ReadUInt16();
        flag = msg.Reader.ReadByte();
        if (num != 0)
        {
            skill_pro = new SkillProperty[num];
            for (int i = 0; i < num; ++i)
            {
                skill_pro[i] = new SkillProperty();
                msg.ReadClass(skill_pro[i]);
            }
        }
    }
}
