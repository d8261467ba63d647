/// <summary>
/// Three uint ids: the dragon soul this-id, the skill type and the book this-id.
/// </summary>
public struct EquipDragonSkillBook
{
	public uint dragon_soul_this_id;
	public uint skill_type;
	public uint book_this_id;
}
