/// <summary>
/// Wraps one TeamPlayerInfo, created up front so info is never null.
/// </summary>
public class SyncTeamMemberInfoClientCmd
{
    public TeamPlayerInfo info = new TeamPlayerInfo();
}
