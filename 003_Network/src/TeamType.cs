/// <summary>
/// Internal types starting at 100: Team is 100 and Group is 101.
/// </summary>
internal enum TeamType
{
	TeamType_Team = 100,
	TeamType_Group,
}
