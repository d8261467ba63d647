/// <summary>
/// Holds the username and password text entered for registration.
/// </summary>
public class RigisterData
{
    public string username = "";
    public string password = "";
}
