/// <summary>
/// Run phases numbered 0 to 3, in the order Load, Reload, Timer, Unload.
/// </summary>
public enum StatusRunType
{
	StatusRun_Load,
	StatusRun_Reload,
	StatusRun_Timer,
	StatusRun_Unload,
}
