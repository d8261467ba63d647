/// <summary>
/// Changes the guild's notice, icon and open flag.
/// </summary>
public class UpdateGuildInfoClientCmd
{
    public uint gid;
    public byte icon;
    public byte open_flag;
    public byte[] desc = new byte[type_define.MAX_GUILD_DESC_SIZE];

    public void SetMessage(string text)
    {
        Utf8Util.CopyStringToByteArray(text, ref desc);
    }
}
