using Network;

/// <summary>
/// The mailbox: a count, then the head of each mail.
/// </summary>
public class RepondMailListClientCmd
{
    public uint num;
    public MailHeadInfo[] data;

    public void ReadFromMessage(Message msg)
    {
        num = msg.Reader.ReadUInt32();
        data = new MailHeadInfo[num];
        for (int i = 0; i < num; ++i)
        {
            data[i] = new MailHeadInfo();
            msg.ReadClass(data[i]);
        }
    }
}
