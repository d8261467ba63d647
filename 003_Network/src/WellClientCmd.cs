/// <summary>
/// Carries a single uint id and no other field.
/// </summary>
public struct WellClientCmd
{
	public uint id;
}
