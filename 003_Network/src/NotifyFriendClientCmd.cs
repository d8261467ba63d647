/// <summary>
/// A friend added or changed.
/// </summary>
public class NotifyFriendClientCmd
{
    public FriendInfo info = new FriendInfo();
}
