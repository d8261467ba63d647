using Network;

/// <summary>
/// A player left the 3v3 team.
/// </summary>
public class RetArena3v3LeaveTeamClientCmd
{
    public byte[] name = new byte[type_define.MAX_NAMESIZE];

    public string name_str
    {
        get { return Utf8Util.String(name); }
    }
}
