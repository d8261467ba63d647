/// <summary>
/// Single-bit state flags from 1 to 65536, which can be OR-ed into one integer. StateBoolType_Max,
/// 65537, is one above the highest bit.
/// </summary>
public enum StateBoolType
{
	StateBoolType_CannotMove = 1,
	StateBoolType_CannotUseSkill = 2,
	StateBoolType_CannotUseItem = 4,
	StateBoolType_God = 8,
	StateBoolType_Hide = 16,
	StateBoolType_Battle = 32,
	StateBoolType_ShowStatueEffect = 64,
	StateBoolType_ShowHide = 128,
	StateBoolType_SeeHide = 256,
	StateBoolType_AutoAttack = 512,
	StateBoolType_CannotRide = 1024,
	StateBoolType_ICanMoveAsIWish = 2048,
	StateBoolType_ICanUseSkillAsIWish = 4096,
	StateBoolType_IAmAwakeAsIWish = 8192,
	StateBoolType_ICanTurnDemonAsIWish = 16384,
	StateBoolType_CanNotTurnDemon = 32768,
	StateBoolType_DontSubHp = 65536,
	StateBoolType_Max = 65537,
}
