/// <summary>
/// Names one item by its uint thisid only.
/// </summary>
public struct UseReelClientCmd
{
	public uint thisid;
}
