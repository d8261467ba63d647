/// <summary>
/// Declares no fields, so every value of it holds nothing.
/// </summary>
public struct GetTodayAncientFieldInfoClientCmd
{
}
