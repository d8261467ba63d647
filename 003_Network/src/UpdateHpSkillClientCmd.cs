/// <summary>
/// Pairs a SkillTarget with uint hp and hp_max values.
/// </summary>
public struct UpdateHpSkillClientCmd
{
	public SkillTarget target;

	public uint hp;

	public uint hp_max;
}
