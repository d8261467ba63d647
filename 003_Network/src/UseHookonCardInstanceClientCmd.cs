/// <summary>
/// Carries a single uint type and nothing else.
/// </summary>
public struct UseHookonCardInstanceClientCmd
{
	public uint type;
}
