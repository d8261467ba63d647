/// <summary>
/// Ids of the UIControlEnable rows of the social panel's tabs.
/// </summary>
public enum EUIControlID
{
    SOCIAL_MAIL_PANEL = 130,
    SOCIAL_FRIEND_PANEL = 131,
    TITLE_PANEL = 132,
}
