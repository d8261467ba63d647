/// <summary>
/// Has no fields, so it carries no data beyond its type.
/// </summary>
public struct RequestSyncCastleBidInfoClientCmd
{
}
