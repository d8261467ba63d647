/// <summary>
/// An entity as commands carry it: its id and its scene entry type.
/// </summary>
public struct SkillTarget
{
    public uint target_id;
    public byte target_type;

    public void FromEntityID(ulong entity_id)
    {
        target_id = EntityUtil.GetEntityId(entity_id);
        target_type = (byte)EntityUtil.GetEntityType(entity_id);
    }

    public ulong GetEntityID()
    {
        return EntityUtil.MakeEntityID((SceneEntryType)target_type, target_id);
    }
}
