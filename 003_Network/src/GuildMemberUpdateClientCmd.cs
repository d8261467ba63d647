/// <summary>
/// Holds gid and pid ids, a byte type and a uint value.
/// </summary>
public struct GuildMemberUpdateClientCmd
{
	public uint gid;
	public uint pid;
	public byte type;
	public uint value;
}
