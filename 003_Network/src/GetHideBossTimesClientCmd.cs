/// <summary>
/// An empty struct: it declares no fields and holds nothing.
/// </summary>
public struct GetHideBossTimesClientCmd
{
}
