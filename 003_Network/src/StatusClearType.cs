/// <summary>
/// Clear conditions as bit flags, with 512 unassigned. StatusClearType_Max is int.MinValue, which
/// is only the top sign bit.
/// </summary>
public enum StatusClearType
{
	StatusClearType_Invalid,
	StatusClearType_Active,
	StatusClearType_Death,
	StatusClearType_Relive = 4,
	StatusClearType_Logout = 8,
	StatusClearType_Attack = 16,
	StatusClearType_Attacked = 32,
	StatusClearType_Move = 64,
	StatusClearType_AtZeroTime = 128,
	StatusClearType_UseSkill = 256,
	StatusClearType_TalkWithNpc = 1024,
	StatusClearType_Max = int.MinValue,
}
