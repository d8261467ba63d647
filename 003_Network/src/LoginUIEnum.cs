/// <summary>
/// Which screen LoginHandler.ShowLoginUI opens on entering the login state.
/// </summary>
public enum LoginUIEnum
{
	LoginUI,
	NetworkErrorLoginUI,
	CreateSelectUI,
}
