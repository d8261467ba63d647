/// <summary>
/// The player's answer to a guild invite (flag 1) or a leader's answer to a join request
/// (flag 2); ok says accept or refuse.
/// </summary>
public class ClientResGuildClientCmd
{
    public uint flag;
    public uint ok;
    public uint guild_id;
    public uint player_id;
    public byte[] player_name = new byte[type_define.MAX_NAMESIZE];

    public void SetPlayerName(string name)
    {
        Utf8Util.CopyStringToByteArray(name, ref player_name);
    }
}
