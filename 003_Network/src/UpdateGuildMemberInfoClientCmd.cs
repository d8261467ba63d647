/// <summary>
/// Holds uint gid and pid, plus a byte-sized job.
/// </summary>
public struct UpdateGuildMemberInfoClientCmd
{
	public uint gid;

	public uint pid;

	public byte job;
}
