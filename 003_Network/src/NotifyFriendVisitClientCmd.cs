/// <summary>
/// A friend-visit notice whose only field is fid, a uint.
/// </summary>
public struct NotifyFriendVisitClientCmd
{
    public uint fid;
}
