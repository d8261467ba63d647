/// <summary>
/// The server's notice of a mail that has just arrived: its head.
/// </summary>
public class NoticeNewMailclientCmd
{
    public MailHeadInfo data = new MailHeadInfo();
}
