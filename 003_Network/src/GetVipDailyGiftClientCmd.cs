/// <summary>
/// An empty struct with no fields, so it carries no data.
/// </summary>
public struct GetVipDailyGiftClientCmd
{
}
