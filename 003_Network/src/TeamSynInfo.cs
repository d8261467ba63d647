/// <summary>
/// Holds hp and mp, each with its maximum, all as uints.
/// </summary>
public struct TeamSynInfo
{
	public uint hp;

	public uint hp_max;

	public uint mp;

	public uint mp_max;
}
