/// <summary>
/// Internal modes: TeamMode_Normal is 0 and TeamMode_Honor is 1.
/// </summary>
internal enum TeamMode
{
	TeamMode_Normal,
	TeamMode_Honor,
}
