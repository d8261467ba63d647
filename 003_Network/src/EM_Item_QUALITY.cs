/// <summary>
/// An item's quality (ClientData.Quality), lowest first.
/// </summary>
public enum EM_Item_QUALITY : byte
{
	Quality_white = 0,
	Quality_green = 1,
	Quality_blue = 2,
	Quality_purplish = 3,
	Quality_orange = 4,
}
