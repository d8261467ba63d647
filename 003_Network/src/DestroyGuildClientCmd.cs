/// <summary>
/// Carries only the uint id of the guild to destroy.
/// </summary>
public struct DestroyGuildClientCmd
{
	public uint guild_id;
}
