/// <summary>
/// Creates a guild, paid in coin (is_cost_coin 1) or in stones (0).
/// </summary>
public class CreateGuildClientCmd
{
    public uint leader_id;
    public byte[] name = new byte[type_define.MAX_NAMESIZE];
    public byte icon;
    public byte is_cost_coin;

    public void SetUserName(string guildName)
    {
        Utf8Util.CopyStringToByteArray(guildName, ref name);
    }
}
