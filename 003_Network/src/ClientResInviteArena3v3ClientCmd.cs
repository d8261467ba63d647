/// <summary>
/// Reply to a 3v3 arena invite, holding the invite id and an ok value, both uint.
/// </summary>
public struct ClientResInviteArena3v3ClientCmd
{
	public uint invite_id;
	public uint ok;
}
