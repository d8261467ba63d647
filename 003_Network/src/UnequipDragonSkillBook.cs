/// <summary>
/// Pairs a uint dragon_soul_this_id with a uint skill_type.
/// </summary>
public struct UnequipDragonSkillBook
{
	public uint dragon_soul_this_id;

	public uint skill_type;
}
