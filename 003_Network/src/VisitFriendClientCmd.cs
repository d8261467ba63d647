/// <summary>
/// A client command whose only content is one friend id, fid.
/// </summary>
public struct VisitFriendClientCmd
{
    public uint fid;
}
