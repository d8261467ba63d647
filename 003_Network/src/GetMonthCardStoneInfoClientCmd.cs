/// <summary>
/// An empty struct; with no fields, each instance holds nothing.
/// </summary>
public struct GetMonthCardStoneInfoClientCmd
{
}
