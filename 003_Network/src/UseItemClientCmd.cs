/// <summary>
/// Names an item by thisid with a uint num count.
/// </summary>
public struct UseItemClientCmd
{
	public uint thisid;

	public uint num;
}
