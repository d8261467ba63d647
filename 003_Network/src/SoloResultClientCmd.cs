/// <summary>
/// Carries one field, is_win, stored as a four-byte uint rather than a bool.
/// </summary>
public struct SoloResultClientCmd
{
	public uint is_win;
}
