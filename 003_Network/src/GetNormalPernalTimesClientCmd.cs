/// <summary>
/// Carries one uint fb_id as the whole request.
/// </summary>
public struct GetNormalPernalTimesClientCmd
{
	public uint fb_id;
}
