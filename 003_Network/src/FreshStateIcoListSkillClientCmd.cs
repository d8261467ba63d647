/// <summary>
/// Reads a target, then a 16-bit count, then creates and fills one StatusProperty per entry. With a
/// zero count, state_list stays null rather than empty.
/// </summary>
public class FreshStateIcoListSkillClientCmd
{
    public SkillTarget target = new SkillTarget();
    public ushort num;
    public StatusProperty[] state_list;

    public void ReadFromMessage(Network.Message msg)
    {
        msg.ReadStruct(ref target);
        num = msg.Reader.ReadUInt16();
        if (num != 0)
        {
            state_list = new StatusProperty[num];
            for (int i = 0; i < num; ++i)
            {
                state_list[i] = new StatusProperty();
                msg.ReadClass(state_list[i]);
            }
        }
    }
}
