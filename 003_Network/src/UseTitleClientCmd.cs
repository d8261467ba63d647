/// <summary>
/// Carries a single ushort title_id.
/// </summary>
public struct UseTitleClientCmd
{
	public ushort title_id;
}
