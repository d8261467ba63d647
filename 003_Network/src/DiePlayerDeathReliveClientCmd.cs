/// <summary>
/// Matches the NPC death message and also adds scene_type and dead_time.
/// </summary>
public struct DiePlayerDeathReliveClientCmd
{
	public uint tempid;
	public ushort skill_id;
	public byte scene_type;
	public uint dead_time;
	public SkillTarget killer;
}
