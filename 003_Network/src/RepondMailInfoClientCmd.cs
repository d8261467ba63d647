/// <summary>
/// The content of one mail, asked for by id.
/// </summary>
public class RepondMailInfoClientCmd
{
    public uint mail_id;
    public byte err_code;
    public MailInfo mail_info = new MailInfo();
}
