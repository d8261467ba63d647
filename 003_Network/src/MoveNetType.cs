/// <summary>
/// Kind of a move sync delayed until an animation event (DelayMovingInfo.type).
/// </summary>
public enum MoveNetType
{
	MoveNetType_BeatBack = 1,
	MoveNetType_SnapeBack = 2,
}
