/// <summary>
/// Carries the uint id of the activeness gift being claimed.
/// </summary>
public struct GetActivenessGiftClientCmd
{
	public uint id;
}
