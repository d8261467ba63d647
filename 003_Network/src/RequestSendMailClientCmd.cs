/// <summary>
/// Sends a mail: the receiver's name, a subject and the text, each a zero-padded UTF-8 field.
/// </summary>
public class RequestSendMailClientCmd
{
    public byte[] to_name = new byte[type_define.MAX_NAMESIZE];
    public byte[] subject = new byte[type_define.MAX_NAMESIZE];
    public byte[] message = new byte[type_define.MAX_MAIL_TEXTSIZE];

    public void SetToName(string name)
    {
        Utf8Util.CopyStringToByteArray(name, ref to_name);
    }

    public void SetSubject(string text)
    {
        Utf8Util.CopyStringToByteArray(text, ref subject);
    }

    public void SetMessage(string text)
    {
        Utf8Util.CopyStringToByteArray(text, ref message);
    }
}
