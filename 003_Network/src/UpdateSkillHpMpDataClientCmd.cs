/// <summary>
/// Links a caster SkillTarget and a ushort skill_id to uint hp and mp.
/// </summary>
public struct UpdateSkillHpMpDataClientCmd
{
	public SkillTarget caster;

	public ushort skill_id;

	public uint hp;

	public uint mp;
}
