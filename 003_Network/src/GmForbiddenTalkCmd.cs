/// <summary>
/// Carries one uint time value for a talk ban.
/// </summary>
public struct GmForbiddenTalkCmd
{
	public uint time;
}
