/// <summary>
/// Buff kinds numbered 1 to 4; no member has the value zero.
/// </summary>
public enum StatusBuffType
{
	StatusBuffType_Plus = 1,
	StatusBuffType_Minus,
	StatusBuffType_Dot,
	StatusBuffType_Hot,
}
