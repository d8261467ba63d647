using Network;

/// <summary>
/// Who holds every castle: a count, then each castle.
/// </summary>
public class ResultSyncCastleInfoClientCmd
{
    public uint num;
    public GUILDPVP_CASTLE_INFO[] castle_info;

    public void ReadMessage(Message msg)
    {
        num = msg.Reader.ReadUInt32();
        castle_info = new GUILDPVP_CASTLE_INFO[num];
        for (int i = 0; i < num; ++i)
        {
            castle_info[i] = new GUILDPVP_CASTLE_INFO();
            msg.ReadClass(castle_info[i]);
        }
    }
}
