/// <summary>
/// Report stages 0 to 3: none, bid win, fight start and fight end.
/// </summary>
public enum GPVP_REPORT_TYPE
{
	GPVP_NONE						=	0,
	GPVP_BIDWIN						=	1,
	GPVP_BEGIN_FIGHT				=	2,		// 正式开始战斗，确认2边都到为止
	GPVP_END_FIGHT					=	3,		// 战斗结束
};
