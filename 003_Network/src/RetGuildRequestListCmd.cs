using Network;

/// <summary>
/// The players asking to join the guild: a count, then each request.
/// </summary>
public class RetGuildRequestListCmd
{
    public uint num;
    public GuildRequestPlayer[] data;

    public void ReadMessage(Message msg)
    {
        num = msg.Reader.ReadUInt32();
        data = new GuildRequestPlayer[num];
        for (int i = 0; i < num; ++i)
        {
            data[i] = new GuildRequestPlayer();
            msg.ReadClass(data[i]);
        }
    }
}
