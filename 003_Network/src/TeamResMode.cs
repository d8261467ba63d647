/// <summary>
/// Internal modes 0 to 2, with TeamResMode_Normal as the default.
/// </summary>
enum TeamResMode
{
	TeamResMode_Normal,
	TeamResMode_RefuseAll,
	TeamResMode_AcceptAll,
}
