using System.Collections.Generic;

/// <summary>
/// The client's copy of the player's mail: the heads of the mail list and the bodies read so far.
/// </summary>
public class MailDataManager
{
    public List<MailHeadInfo> MailData = new List<MailHeadInfo>();
    Dictionary<uint, MailInfo> m_MailContent = new Dictionary<uint, MailInfo>();

    /// <summary>
    /// Unread mail first, then the newest first.
    /// </summary>
    public static int MailCompare(MailHeadInfo left, MailHeadInfo right)
    {
        bool leftRead = 2 == left.state;
        bool rightRead = 2 == right.state;
        if (leftRead != rightRead)
            return leftRead ? 1 : -1;
        return right.sendtime.CompareTo(left.sendtime);
    }

    public void RequestMailData()
    {
        Network.Message.SendCommand(ClientCmdFirstNumber.MAIL_CLIENTCMD, mail_command.REQUEST_MAILLIST_CLIENTCMD_C, null);
    }

    public void SetMailData(RepondMailListClientCmd cmd)
    {
        MailData.Clear();
        for (int i = 0; i < cmd.num; ++i)
            MailData.Add(cmd.data[i]);
    }

    public void AddNewMail(MailHeadInfo info)
    {
        MailData.RemoveAll(m => m.mailid == info.mailid);
        MailData.Insert(0, info);
    }

    public MailHeadInfo GetMailHeadInfo(uint mailid)
    {
        return MailData.Find(m => m.mailid == mailid);
    }

    public MailInfo GetMailContent(uint mailid)
    {
        MailInfo info = null;
        m_MailContent.TryGetValue(mailid, out info);
        return info;
    }

    public void SetMailContent(uint mailid, MailInfo info)
    {
        m_MailContent[mailid] = info;
    }

    public void DeleteMail(uint mailid)
    {
        MailData.RemoveAll(m => m.mailid == mailid);
        m_MailContent.Remove(mailid);
    }

    /// <summary>
    /// Drops every read mail that carries no items (what the server deletes for "delete read").
    /// </summary>
    public void DeleteReadedMail()
    {
        foreach (MailHeadInfo info in MailData.FindAll(m => 2 == m.state && 0 == m.haveitem))
            DeleteMail(info.mailid);
    }

    public int MailUnReadNum()
    {
        return MailData.FindAll(m => 2 != m.state).Count;
    }

    public bool HaveUnReadMail()
    {
        return MailUnReadNum() > 0;
    }

    public void Clear()
    {
        MailData.Clear();
        m_MailContent.Clear();
    }
}
