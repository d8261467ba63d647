/// <summary>
/// Names the source and destination items by thisid, plus a uint num.
/// </summary>
public struct UnionItemClientCmd
{
	public uint src_thisid;

	public uint dst_thisid;

	public uint num;
}
