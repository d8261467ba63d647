/// <summary>
/// NPC death notice holding its tempid, the ushort skill id and the killer as a SkillTarget.
/// </summary>
public struct DieNpcDeathReliveClientCmd
{
	public uint tempid;
	public ushort skill_id;
	public SkillTarget killer;
}
