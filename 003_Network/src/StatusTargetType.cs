/// <summary>
/// Target categories as single-bit flags from 0x1 to 0x200, so several categories can be OR-ed into
/// one mask.
/// </summary>
public enum StatusTargetType
{
	StatusTargetType_Self = 1,
	StatusTargetType_Player = 2,
	StatusTargetType_DiedEntry = 4,
	StatusTargetType_NormalNpc = 8,
	StatusTargetType_QuestNPC = 0x10,
	StatusTargetType_FunctionNPC = 0x20,
	StatusTargetType_MonsterNPC = 0x40,
	StatusTargetType_ResNPC = 0x80,
	StatusTargetType_BattleNPC = 0x100,
	StatusTargetType_PetNPC = 0x200,
}
