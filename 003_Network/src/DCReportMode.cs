/// <summary>
/// Report modes numbered from 1, so 0 matches no named member.
/// </summary>
public enum DCReportMode
{
    DC_DEFAULT = 1,
    DC_AFTER_LOGIN = 2,
}
