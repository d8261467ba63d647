/// <summary>
/// Leaves the 3v3 team led by the player named host_name.
/// </summary>
public class Arena3v3LeaveTeamClientCmd
{
    public byte[] host_name = new byte[type_define.MAX_NAMESIZE];
}
