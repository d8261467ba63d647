/// <summary>
/// Names an item by thisid, gives a count num, and gives a destination location.
/// </summary>
public struct SplitItemClientCmd
{
	public uint thisid;

	public uint num;

	public ItemLocation dst;
}
