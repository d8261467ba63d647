/// <summary>
/// Welfare categories numbered 1 to 6; none of them has the value zero.
/// </summary>
public enum WelfareType
{
	WelfareType_Activeness = 1,
	WelfareType_NewServer,
	WelfareType_SignContinuous,
	WelfareType_SignTotal,
	WelfareType_OnlineTime,
	WelfareType_Level,
}
