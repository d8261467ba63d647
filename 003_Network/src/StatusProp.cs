/// <summary>
/// Status properties numbered 1 to 9 in declaration order; none of them takes zero.
/// </summary>
public enum StatusProp
{
	StatusProp_MaxNum = 1,
	StatusProp_UpdateTime,
	StatusProp_MaxContinusTime,
	StatusProp_Dot_Value,
	StatusProp_Dot_Percent,
	StatusProp_Hot_Value,
	StatusProp_Hot_Percent,
	StatusProp_Clear_Type,
	StatusProp_CounterDispelPercent,
}
