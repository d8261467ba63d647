/// <summary>
/// Holds a uint id with two byte fields, type and tag.
/// </summary>
public struct TeamTagInfo
{
	public uint id;

	public byte type;

	public byte tag;
}
