/// <summary>
/// The kind of an NPC, NpcData.Type. NpcType_MAX stands for an entity that has no kind.
/// </summary>
public enum NpcType
{
	NpcType_Normal,
	NpcType_Monster,
	NpcType_Func,
	NpcType_Quest,
	NpcType_Resource,
	NpcType_Organ,
	NpcType_Plot,
	NpcType_Patrol,
	NpcType_Missile,
	NpcType_PkPet,
	NpcType_NonPkPet,
	NpcType_MAX,
}
