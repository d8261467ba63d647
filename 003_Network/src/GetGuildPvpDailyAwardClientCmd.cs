/// <summary>
/// An empty struct with no fields, so it carries nothing.
/// </summary>
public struct GetGuildPvpDailyAwardClientCmd
{
}
