/// <summary>
/// Names the source and destination dragon soul by ushort id.
/// </summary>
public struct DragonSoulInheritClientCmd
{
	public ushort src_id;
	public ushort dest_id;
}
