/// <summary>
/// Reply to a friend invite, holding the invite id and an ok value, both uint.
/// </summary>
public struct ClientResInviteAddFriendClientCmd
{
	public uint invite_id;
	public uint ok;
}
