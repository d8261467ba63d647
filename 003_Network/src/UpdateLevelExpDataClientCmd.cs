/// <summary>
/// Holds five uint fields: level, exp and three add_ amounts.
/// </summary>
public struct UpdateLevelExpDataClientCmd
{
	public uint level;

	public uint exp;

	public uint add_hp;

	public uint add_attack;

	public uint add_skill_point;
}
