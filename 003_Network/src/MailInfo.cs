using Network;

/// <summary>
/// The body of one mail: its text and up to three items attached to it.
/// </summary>
public class MailInfo
{
    public byte[] text = new byte[512];
    public MailItem[] item_list = new MailItem[] { new MailItem(), new MailItem(), new MailItem() };

    public string Text
    {
        get { return Utf8Util.String(text); }
    }

    public class MailItem
    {
        public uint item_baseid;
        public uint item_num;
        public uint customization_id;
    }
}
