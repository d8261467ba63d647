using Network;

/// <summary>
/// One guild's info; flag (a GuildInfoFlag) says why it was sent.
/// </summary>
public class GuildInfoClientCmd
{
    public uint flag;
    public GuildBasicInfo info = new GuildBasicInfo();

    public void ReadMessage(Message msg)
    {
        flag = msg.Reader.ReadUInt32();
        msg.ReadClass(info);
    }
}
