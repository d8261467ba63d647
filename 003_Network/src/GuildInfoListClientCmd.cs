using Network;

/// <summary>
/// A page of the guild list: a count, then each guild.
/// </summary>
public class GuildInfoListClientCmd
{
    public ushort num;
    public GuildBasicInfo[] info;

    public void ReadMessage(Message msg)
    {
        num = msg.Reader.ReadUInt16();
        info = new GuildBasicInfo[num];
        for (int i = 0; i < num; ++i)
        {
            info[i] = new GuildBasicInfo();
            msg.ReadClass(info[i]);
        }
    }
}
