/// <summary>
/// Has no fields at all, so a value carries no data.
/// </summary>
public struct GetMonthCardStoneClientCmd
{
}
