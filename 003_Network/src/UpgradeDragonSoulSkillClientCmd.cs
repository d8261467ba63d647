/// <summary>
/// Pairs a ushort this_id with a uint type.
/// </summary>
public struct UpgradeDragonSoulSkillClientCmd
{
	public ushort this_id;

	public uint type;
}
