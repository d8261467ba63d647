/// <summary>
/// Where a look at another player's info was opened from; decides the buttons shown.
/// </summary>
public enum CheckInfoFrom
{
    CheckInfo_Normal = 0,
    CkeckInfo_FromNormal = CheckInfo_Normal,
    CheckInfo_FromFriend = 1,
    CheckInfo_FromGuild = 2,
    CheckInfo_FromMulInstance = 3,
}
