/// <summary>
/// Pairs a SkillTarget entry with a uint bool_status value.
/// </summary>
public struct UpdateBoolStatusClientCmd
{
	public SkillTarget entry;

	public uint bool_status;
}
