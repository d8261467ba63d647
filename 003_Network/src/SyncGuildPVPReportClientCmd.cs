/// <summary>
/// One new entry of the guild battle report.
/// </summary>
public class SyncGuildPVPReportClientCmd
{
    public GUILDPVP_REPORT data = new GUILDPVP_REPORT();
}
