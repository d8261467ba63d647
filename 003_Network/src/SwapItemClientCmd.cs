/// <summary>
/// Names the source and destination items by thisid, each with its own location.
/// </summary>
public struct SwapItemClientCmd
{
	public uint src_thisid;

	public uint dest_thisid;

	public ItemLocation src_pos;

	public ItemLocation dest_pos;
}
