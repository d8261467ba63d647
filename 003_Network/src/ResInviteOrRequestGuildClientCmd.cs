using Network;

/// <summary>
/// The answer to a guild invite or join request: what was asked (as in
/// InviteOrRequestGuildClientCmd) and the result.
/// </summary>
public class ResInviteOrRequestGuildClientCmd
{
    public uint flag;
    public uint des_guild_id;
    public uint des_player_id;
    public uint result;

    public void ReadMessage(Message msg)
    {
        flag = msg.Reader.ReadUInt32();
        des_guild_id = msg.Reader.ReadUInt32();
        des_player_id = msg.Reader.ReadUInt32();
        result = msg.Reader.ReadUInt32();
    }
}
