/// <summary>
/// Requests the ranks from first to last, both given as uint.
/// </summary>
public struct GetRankShadowCmd
{
	public uint first;
	public uint last;
}
