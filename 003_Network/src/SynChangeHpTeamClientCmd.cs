/// <summary>
/// Carries a des_id with its current hp and hp_max as uints.
/// </summary>
public struct SynChangeHpTeamClientCmd
{
	public uint des_id;

	public uint hp;

	public uint hp_max;
}
