/// <summary>
/// A sign-in platform's addresses, SdkPlatfromsInfo.csv keyed by the platform id.
/// </summary>
public class GamePlatformInfo
{
    public int id;
    public string OauthNotifyUri = "";
    public string PayNotifyUri = "";
}
