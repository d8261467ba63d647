/// <summary>
/// Skill effect record holding caster and target, skill id and level, value, flag, effect id and
/// time stamp.
/// </summary>
public struct EffectStateSkillClientCmd
{
	public SkillTarget caster;
	public SkillTarget target;
	public ushort skill_id;
	public ushort skill_level;
	public uint value;
	public uint flag;
	public uint effect_id;
	public uint time_stamp;
}
