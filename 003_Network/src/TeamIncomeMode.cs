/// <summary>
/// Income modes 0 to 5; TeamIncome_Max is 5, one past NpcThreat.
/// </summary>
public enum TeamIncomeMode
{
	TeamIncome_None,
	TeamIncome_Free,
	TeamIncome_Leader,
	TeamIncome_Team,
	TeamIncome_NpcThreat,
	TeamIncome_Max,
}
