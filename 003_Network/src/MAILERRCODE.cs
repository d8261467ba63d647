/// <summary>
/// Result codes of mail commands.
/// </summary>
public enum MAILERRCODE
{
    MAILERR_OK = 0,
    MAILERR_PACKAGEFULL = 1,
    MAILERR_NOTMAILITEM = 2,
    MAILERR_NOTTOPLAYER = 3,
}
