using Network;

/// <summary>
/// A page of the guild log, newest first: a count, then each record.
/// </summary>
public class RetGuildLogCmd
{
    public uint num;
    public GuildLogRecod[] data;

    public void ReadMessage(Message msg)
    {
        num = msg.Reader.ReadUInt32();
        data = new GuildLogRecod[num];
        for (int i = 0; i < num; ++i)
        {
            data[i] = new GuildLogRecod();
            msg.ReadClass(data[i]);
        }
    }
}
