/// <summary>
/// Declares no fields at all, so it holds no data.
/// </summary>
public struct GetGuildInstanceCountCmd
{
}
