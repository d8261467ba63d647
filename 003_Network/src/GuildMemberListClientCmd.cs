using Network;

/// <summary>
/// The guild's members: a count, then each member.
/// </summary>
public class GuildMemberListClientCmd
{
    public uint num;
    public GuildPlayerInfo[] info;

    public void ReadMessage(Message msg)
    {
        num = msg.Reader.ReadUInt32();
        info = new GuildPlayerInfo[num];
        for (int i = 0; i < num; ++i)
        {
            info[i] = new GuildPlayerInfo();
            msg.ReadClass(info[i]);
        }
    }
}
