/// <summary>
/// Wraps a single PlayerMainData value named data.
/// </summary>
public struct UpdatePlayerMainDataClientCmd
{
	public PlayerMainData data;
}
