/// <summary>
/// Asks for a guild's info by id, or by name when gid is 0; flag is a GuildInfoFlag or the
/// sync flags.
/// </summary>
public class RequestGuildInfoClientCmd
{
    public uint flag;
    public uint gid;
    public byte[] guild_name = new byte[type_define.MAX_NAMESIZE];

    public void SetName(string name)
    {
        Utf8Util.CopyStringToByteArray(name, ref guild_name);
    }
}
