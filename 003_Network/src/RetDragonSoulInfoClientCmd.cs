using Network;

/// <summary>
/// Dragon soul data: what changed (flag, a DragonSoulInfoType), the three equipped souls, the
/// stone procedure step and skill points, then num souls.
/// </summary>
public class RetDragonSoulInfoClientCmd
{
    public uint flag;
    public ushort cur_dragon_sourl_1;
    public ushort cur_dragon_sourl_2;
    public ushort cur_dragon_sourl_3;
    public uint dragon_soul_stone_procedu_type;
    public uint skill_point;
    public uint num;
    public DragonSoulInfo[] info;

    public void ReadFromMessage(Message msg)
    {
        flag = msg.Reader.ReadUInt32();
        cur_dragon_sourl_1 = msg.Reader.ReadUInt16();
        cur_dragon_sourl_2 = msg.Reader.ReadUInt16();
        cur_dragon_sourl_3 = msg.Reader.ReadUInt16();
        dragon_soul_stone_procedu_type = msg.Reader.ReadUInt32();
        skill_point = msg.Reader.ReadUInt32();
        num = msg.Reader.ReadUInt32();
        info = new DragonSoulInfo[num];
        for (int i = 0; i < num; ++i)
        {
            info[i] = new DragonSoulInfo();
            msg.ReadClass(info[i]);
        }
    }
}
