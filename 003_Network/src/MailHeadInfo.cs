using Network;

/// <summary>
/// The head of one mail as the mail list sends it. type 1 is a system mail (it may carry items),
/// type 2 a player's mail; state 2 means read.
/// </summary>
public class MailHeadInfo
{
    public uint mailid;
    public byte type;
    public byte state;
    public byte haveitem;
    public uint sendtime;
    public byte[] from = new byte[type_define.MAX_NAMESIZE];
    public byte[] title = new byte[64];

    public string From
    {
        get { return 1 == type ? Localization.Get("Mail_FromSystem") : Utf8Util.String(from); }
    }

    public string MailTitle
    {
        get { return Utf8Util.String(title); }
    }

    public string MailIcon
    {
        get { return 2 == state ? "mail_open" : "mail_close"; }
    }
}
