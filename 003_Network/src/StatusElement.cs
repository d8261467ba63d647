/// <summary>
/// Pairs a ushort id with two uint fields, space and value.
/// </summary>
public struct StatusElement
{
	public ushort id;

	public uint space;

	public uint value;
}
