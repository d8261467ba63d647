/// <summary>
/// A status change holding the status, a BuffOpFlag, the skill id and 64-bit caster and target ids.
/// </summary>
public struct EntityStatusChangeInfo
{
	public uint status;
	public BuffOpFlag flag;
	public ushort skill_id;
	public ulong casterId;
	public ulong targetId;
}
