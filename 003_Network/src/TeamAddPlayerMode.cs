/// <summary>
/// Internal modes 0 to 2; a field left at its default reads as TeamNoMode.
/// </summary>
enum TeamAddPlayerMode
{
	TeamNoMode,
	TeamInvite,
	TeamRequest,
}
