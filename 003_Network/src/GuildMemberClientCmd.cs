using Network;

/// <summary>
/// One guild member added or changed.
/// </summary>
public class GuildMemberClientCmd
{
    public GuildPlayerInfo info = new GuildPlayerInfo();

    public void ReadMessage(Message msg)
    {
        msg.ReadClass(info);
    }
}
