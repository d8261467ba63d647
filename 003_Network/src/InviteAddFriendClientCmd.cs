/// <summary>
/// Asks to add a player, by id and name, as a friend.
/// </summary>
public class InviteAddFriendClientCmd
{
    public uint fid;
    public byte[] fname = new byte[type_define.MAX_NAMESIZE];
}
