/// <summary>
/// Carries the old and new leader ids, then the new leader's job as a byte.
/// </summary>
public struct ChangeLeaderGuildGuildClientCmd
{
    public uint old_leader;
    public uint new_leader;
    public byte new_job;
}
