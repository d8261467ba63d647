/// <summary>
/// Carries a single ushort id, limited to 0 through 65535.
/// </summary>
public struct TranslateDragonSoulInfoClientCmd
{
	public ushort id;
}
