/// <summary>
/// Invites a player, by name, into the 3v3 team.
/// </summary>
public class Arena3v3InviteClientCmd
{
    public byte[] name = new byte[type_define.MAX_NAMESIZE];

    public string name_str
    {
        get { return Utf8Util.String(name); }
        set { Utf8Util.CopyStringToByteArray(value, ref name); }
    }
}
