/// <summary>
/// Pairs two uint ids, dest_this_id and src_this_id, for one compose step.
/// </summary>
public struct ComposePair
{
	public uint dest_this_id;
	public uint src_this_id;
}
