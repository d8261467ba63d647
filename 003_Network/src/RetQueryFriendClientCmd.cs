/// <summary>
/// The player a friend search found.
/// </summary>
public class RetQueryFriendClientCmd
{
    public PlayerRoleInfo player = new PlayerRoleInfo();
}
