/// <summary>
/// States numbered from 1; StateType_Max equals 3, one past the last state.
/// </summary>
public enum StateType
{
	StateType_Battle = 1,
	StateType_CanNotFight,
	StateType_Max,
}
