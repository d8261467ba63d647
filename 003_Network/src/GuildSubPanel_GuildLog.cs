/*
 * Shows the guild event log, loaded page by page from the server. WantToShowPanel requests the
 * first 15 entries with time 0 and keeps the log panel hidden until the reply arrives. AppendLog
 * converts each reply into GuildLogInfo entries appended to the list, rebuilds every row, and
 * rescales the scroll position. Rebuilding caps the list at 200 entries and adds a date header
 * whenever the day changes between neighbouring entries. When the scroll bar reaches the bottom,
 * OnGuildLogDraging asks for the next page using the last entry's time as the cursor. Two flags
 * stop duplicate requests and stop requests after a short page.
 */
using Network;
using System;
using System.Collections.Generic;
using UnityEngine;

public class GuildSubPanel_GuildLog : SubPanelBase
{
    /// <summary>
    /// One log entry converted from a network record. It also keeps references to the header row
    /// and event row built for it.
    /// </summary>
    private class GuildLogInfo
    {
        public uint time;

        public GuildOp op;

        public UnityEngine.GameObject eventObj;

        public UnityEngine.GameObject dataObj;

        public string name = "";

        public string targetName = "";

        /// <summary>
        /// Converts the stored second count on every read, so each access to data does the
        /// conversion again.
        /// </summary>
        public DateTime data
        {
            get
            {
                DateTime dt = new DateTime();
                Util.GreenwichSecond_2_DataTime(time, ref dt);
                return dt;
            }
        }
    }

    [HideInInspector]
    public const int MaxGuildLogNum = 200;

    /// <summary>
    /// Page size. A reply with fewer entries than this marks the end of the log.
    /// </summary>
    private const int PerGuildLogNum = 15;

    /// <summary>
    /// Entries are kept in the order received. The last entry's time is the cursor for the next
    /// page request.
    /// </summary>
    private List<GuildLogInfo> m_GuildLogList = new List<GuildLogInfo>();

    // UI Path
    private UnityEngine.GameObject m_GuildLogPanelObj;
    private UnityEngine.GameObject m_GuildLogParentObj;
    private UnityEngine.GameObject m_GuildLogDataGridObj;
    private UnityEngine.GameObject m_GuildLogEventGridObj;

    //公會Log参数
    private bool bGuildLogOver = false;
    /// <summary>
    /// True from sending a request until its reply, which blocks further scroll-triggered requests.
    /// </summary>
    private bool bLogRequireSend = false;

    // 工会Log 滚动条
    private UIScrollView m_GuildLogView;

    public override void Awake()
    {
        base.Awake();

        m_GuildLogPanelObj = CoreUtility.findGameObject(base.gameObject, "GuildLogPanel");
        m_GuildLogParentObj = CoreUtility.findGameObject(base.gameObject, "MemberParent");
        m_GuildLogDataGridObj = CoreUtility.findGameObject(base.gameObject, "GuildLogDataGrid");
        m_GuildLogEventGridObj = CoreUtility.findGameObject(base.gameObject, "GuildLogEventGrid");
        m_GuildLogView = CoreUtility.findGameObjectComponent<UIScrollView>(m_GuildLogPanelObj, "MemberContent");
        if (null != m_GuildLogView && null != m_GuildLogView.verticalScrollBar)
        {
            // Every change to the vertical scroll bar runs the drag handler, which may request the
            // next page.
            m_GuildLogView.verticalScrollBar.onChange.Add(new EventDelegate(OnGuildLogDraging));
        }
    }

    // 显示公会日志面板
    public void WantToShowPanel()
    {
        base.gameObject.SetActive(true);
        // The log panel stays hidden until the first reply; AppendLog activates it.
        m_GuildLogPanelObj.SetActive(false);
        GetGuildLogCmd cmd = new GetGuildLogCmd();
        // Both flags are reset so a fresh open can page again from the start.
        bLogRequireSend = true;
        bGuildLogOver = false;
        cmd.num = PerGuildLogNum;
        // Time 0 asks for the first page; later pages send the last entry's time.
        cmd.time = 0;
        Network.Message.SendCommand((byte)ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.GET_GUILD_LOG_CLIENT_C, cmd);
    }

    public void ShowLogPanel()
    {
        m_GuildLogPanelObj.SetActive(true);
    }

    public void OnCloseGuildLogBtnClick(UnityEngine.GameObject obj)
    {
        // Closing clears both the rows and the list, so the next open starts from an empty log.
        CoreUtility.DestroyAllChildrenImmediate(m_GuildLogParentObj);
        m_GuildLogList.Clear();
        m_GuildLogPanelObj.SetActive(false);
        base.gameObject.SetActive(false);
    }



    #region 公会日志
    // 添加网路返回数据
    public void AppendLog(RetGuildLogCmd cmd)
    {
        // Cleared first, so even an empty reply releases the request lock.
        bLogRequireSend = false;
        if (cmd.num < PerGuildLogNum)
        {
            // For example, a reply of 15 entries leaves paging open, while a reply of 7 ends it.
            bGuildLogOver = true;
        }
        if (false == m_GuildLogPanelObj.activeInHierarchy)
        {
            // The first reply of an open makes the panel visible, even when it holds no entries.
            ShowLogPanel();
        }
        if (cmd.num <= 0)
        {
            // An empty page skips the rebuild and leaves the scroll position as it was.
            return;
        }
        foreach (GuildLogRecod log in cmd.data)
        {
            // Each record is appended at the tail. Records with an unlisted op add no entry.
            OnAddGuildLog(log, false);
        }
        // Keeps the view near the rows the user was looking at after the list grows. For example,
        // 15 entries with the bar at 1.0, followed by a page of 15, gives 1.0 * (30 - 15) / 30 =
        // 0.5.
        float nr = m_GuildLogView.verticalScrollBar.value;
        // Rebuilds every row from the list, not just the new page.
        CreateGuildLogGrid();
        GuildPanel.ResetPosition(m_GuildLogParentObj);
        m_GuildLogView.verticalScrollBar.value = nr * (m_GuildLogList.Count - cmd.num) / m_GuildLogList.Count;
    }

    // 添加新的log grid
    private void AppendLogGameobject(GuildLogInfo info, int i)
    {
        // Rows past the cap are not built.
        if (i >= MaxGuildLogNum)
        {
            return;
        }
        GuildLogInfo preInfo = null;
        if ((i - 1) >= 0)
        {
            preInfo = m_GuildLogList[i - 1];
        }
        // A date header is added before the first entry and before any entry whose day of month
        // differs from the previous entry's. For example, a previous entry on the 3rd followed by
        // this one on the 4th gives a header.
        if (null == preInfo || preInfo.data.Day != info.data.Day)
        {
            UnityEngine.GameObject dataObj = NGUITools.AddChild(m_GuildLogParentObj, m_GuildLogDataGridObj);
            info.dataObj = dataObj;
            if (null != dataObj)
            {
                dataObj.SetActive(true);
                string sContent = Localization.Get("Guild_Data");
                // The Guild_Data text is formatted with month and day. If the key yields an empty
                // string, that empty string is set on the label unformatted.
                if (!string.IsNullOrEmpty(sContent))
                {
                    sContent = string.Format(sContent, info.data.Month, info.data.Day);
                }
                UIControlUtil.SetLabelText(dataObj, "Data", sContent);
            }
        }

        // Every entry gets an event row, placed after its optional header.
        UnityEngine.GameObject eventObj = NGUITools.AddChild(m_GuildLogParentObj, m_GuildLogEventGridObj);
        info.eventObj = eventObj;
        if (null != eventObj)
        {
            eventObj.SetActive(true);
            _SetGuildEventObjData(eventObj, info);
        }
    }

    private void _SetGuildEventObjData(UnityEngine.GameObject eventOjb, GuildLogInfo info)
    {
        string sContent = Localization.Get("Guild_Time");
        if (!string.IsNullOrEmpty(sContent))
        {
            // Hour and minute are zero-padded, so 9:05 becomes "09" and "05". The time label is
            // left unset when the key is empty.
            sContent = string.Format(sContent, info.data.Hour.ToString("D2"), info.data.Minute.ToString("D2"));
            UIControlUtil.SetLabelText(eventOjb, "Time", sContent);
        }
        // Each op sets the Name label and an Event text. The appoint and unappoint texts are
        // formatted with targetName. An op that isn't listed leaves the row showing only its time.
        switch (info.op)
        {
            case GuildOp.GuildOp_Create:
                UIControlUtil.SetLabelText(eventOjb, "Name", info.name);
                sContent = Localization.Get("Guild_GuildOp_Create");
                if (!string.IsNullOrEmpty(sContent))
                {
                    UIControlUtil.SetLabelText(eventOjb, "Event", sContent);
                }
                break;
            case GuildOp.GuildOp_Attend:
                UIControlUtil.SetLabelText(eventOjb, "Name", info.name);
                sContent = Localization.Get("Guild_GuildOp_Attend");
                if (!string.IsNullOrEmpty(sContent))
                {
                    UIControlUtil.SetLabelText(eventOjb, "Event", sContent);
                }
                break;
            case GuildOp.GuildOp_Leave:
                UIControlUtil.SetLabelText(eventOjb, "Name", info.name);
                sContent = Localization.Get("Guild_GuildOp_Leave");
                if (!string.IsNullOrEmpty(sContent))
                {
                    UIControlUtil.SetLabelText(eventOjb, "Event", sContent);
                }
                break;
            case GuildOp.GuildOp_AppointLeader:
                UIControlUtil.SetLabelText(eventOjb, "Name", info.name);
                sContent = Localization.Get("Guild_GuildOp_AppointLeader");
                if (!string.IsNullOrEmpty(sContent))
                {
                    sContent = string.Format(sContent, info.targetName);
                    UIControlUtil.SetLabelText(eventOjb, "Event", sContent);
                }
                break;
            case GuildOp.GuildOp_AppointSubLeader:
                UIControlUtil.SetLabelText(eventOjb, "Name", info.name);
                sContent = Localization.Get("Guild_GuildOp_AppointSubLeader");
                if (!string.IsNullOrEmpty(sContent))
                {
                    sContent = string.Format(sContent, info.targetName);
                    UIControlUtil.SetLabelText(eventOjb, "Event", sContent);
                }
                break;
            case GuildOp.GuildOp_AppointOfficer:
                UIControlUtil.SetLabelText(eventOjb, "Name", info.name);
                sContent = Localization.Get("Guild_GuildOp_AppointOfficer");
                if (!string.IsNullOrEmpty(sContent))
                {
                    sContent = string.Format(sContent, info.targetName);
                    UIControlUtil.SetLabelText(eventOjb, "Event", sContent);
                }
                break;
            case GuildOp.GuildOp_UnAppoint:
                // This case shows targetName as the Name and also formats it into the event text.
                UIControlUtil.SetLabelText(eventOjb, "Name", info.targetName);
                sContent = Localization.Get("Guild_GuildOp_UnAppoint");
                if (!string.IsNullOrEmpty(sContent))
                {
                    sContent = string.Format(sContent, info.targetName);
                    UIControlUtil.SetLabelText(eventOjb, "Event", sContent);
                }
                break;
            case GuildOp.GuildOp_UpdateGuild:
                UIControlUtil.SetLabelText(eventOjb, "Name", info.name);
                sContent = Localization.Get("Guild_GuildOp_UpdateGuild");
                if (!string.IsNullOrEmpty(sContent))
                {
                    UIControlUtil.SetLabelText(eventOjb, "Event", sContent);
                }
                break;
            case GuildOp.GuildOp_GuildAddLevel:
                // This case sets no Name label, only the event text; GuildWarEnd below does the
                // same.
                sContent = Localization.Get("Guild_GuildOp_GuildAddLevel");
                if (!string.IsNullOrEmpty(sContent))
                {
                    UIControlUtil.SetLabelText(eventOjb, "Event", sContent);
                }
                break;
            case GuildOp.GuildOp_GuildSign:
                UIControlUtil.SetLabelText(eventOjb, "Name", info.name);
                sContent = Localization.Get("Guild_GuildOp_GuildSign");
                if (!string.IsNullOrEmpty(sContent))
                {
                    UIControlUtil.SetLabelText(eventOjb, "Event", sContent);
                }
                break;
            case GuildOp.GuildOp_GuildDistribute:
                UIControlUtil.SetLabelText(eventOjb, "Name", info.name);
                sContent = Localization.Get("Guild_GuildOp_GuildDistribute");
                if (!string.IsNullOrEmpty(sContent))
                {
                    UIControlUtil.SetLabelText(eventOjb, "Event", sContent);
                }
                break;
            case GuildOp.GuildOp_GuildWarStart:
                UIControlUtil.SetLabelText(eventOjb, "Name", info.name);
                sContent = Localization.Get("Guild_GuildOp_GuildWarStart");
                if (!string.IsNullOrEmpty(sContent))
                {
                    UIControlUtil.SetLabelText(eventOjb, "Event", sContent);
                }
                break;
            case GuildOp.GuildOp_GuildWarEnd:
                sContent = Localization.Get("Guild_GuildOp_GuildWarEnd");
                if (!string.IsNullOrEmpty(sContent))
                {
                    UIControlUtil.SetLabelText(eventOjb, "Event", sContent);
                }
                break;
            case GuildOp.GuildOp_GuildInstance:
                UIControlUtil.SetLabelText(eventOjb, "Name", info.name);
                sContent = Localization.Get("Guild_GuildOp_GuildInstance");
                if (!string.IsNullOrEmpty(sContent))
                {
                    UIControlUtil.SetLabelText(eventOjb, "Event", sContent);
                }
                break;
            case GuildOp.GuildOp_GuildUsurp:
                UIControlUtil.SetLabelText(eventOjb, "Name", info.name);
                sContent = Localization.Get("Guild_GuildOp_Usurp");
                if (!string.IsNullOrEmpty(sContent))
                {
                    UIControlUtil.SetLabelText(eventOjb, "Event", sContent);
                }
                break;
            case GuildOp.GuildOp_GuildUsurpSuc:
                UIControlUtil.SetLabelText(eventOjb, "Name", info.name);
                sContent = Localization.Get("Guild_GuildOp_UsurpSuccess");
                if (!string.IsNullOrEmpty(sContent))
                {
                    UIControlUtil.SetLabelText(eventOjb, "Event", sContent);
                }
                break;
            case GuildOp.GuildOp_guildUsurpFail:
                UIControlUtil.SetLabelText(eventOjb, "Name", info.name);
                sContent = Localization.Get("Guild_GuildUsurpFail");
                if (!string.IsNullOrEmpty(sContent))
                {
                    UIControlUtil.SetLabelText(eventOjb, "Event", sContent);
                }
                break;
            default:
                break;
        }
    }

    private void CreateGuildLogGrid()
    {
        // The whole grid is rebuilt from the list, so old rows are destroyed first.
        CoreUtility.DestroyAllChildrenImmediate(m_GuildLogParentObj);
        if (m_GuildLogList.Count > MaxGuildLogNum)
        {
            // For example, 210 entries lose the 10 from index 200 onward.
            m_GuildLogList.RemoveRange(MaxGuildLogNum, m_GuildLogList.Count - MaxGuildLogNum);
        }
        for (int i = 0, count = m_GuildLogList.Count; i < count; ++i)
        {
            AppendLogGameobject(m_GuildLogList[i], i);
        }
    }

    // 添加工会log, isFront 是否插入头部
    private void OnAddGuildLog(GuildLogRecod log, bool isFront)
    {
        // Only the listed op codes become entries; any other byte value is dropped without an
        // entry. The isFront flag picks insertion at the head or the tail, and the call shown here
        // passes false.
        GuildLogInfo info = null;
        switch (log.op)
        {
            case (byte)GuildOp.GuildOp_Create:
            case (byte)GuildOp.GuildOp_Attend:
            case (byte)GuildOp.GuildOp_Leave:
            case (byte)GuildOp.GuildOp_AppointLeader:
            case (byte)GuildOp.GuildOp_AppointSubLeader:
            case (byte)GuildOp.GuildOp_AppointOfficer:
            case (byte)GuildOp.GuildOp_UnAppoint:
            case (byte)GuildOp.GuildOp_UpdateGuild:
            case (byte)GuildOp.GuildOp_GuildAddLevel:
            case (byte)GuildOp.GuildOp_GuildSign:
            case (byte)GuildOp.GuildOp_GuildDistribute:
            case (byte)GuildOp.GuildOp_GuildWarStart:
            case (byte)GuildOp.GuildOp_GuildWarEnd:
            case (byte)GuildOp.GuildOp_GuildInstance:
            case (byte)GuildOp.GuildOp_GuildUsurp:
            case (byte)GuildOp.GuildOp_GuildUsurpSuc:
            case (byte)GuildOp.GuildOp_guildUsurpFail:
                info = new GuildLogInfo();
                info.op = (GuildOp)log.op;
                // Both names are decoded from their raw bytes with Utf8Util.
                info.name = Utf8Util.String(log.name);
                info.targetName = Utf8Util.String(log.target_name);
                info.time = log.time;
                if (isFront)
                {
                    m_GuildLogList.Insert(0, info);
                }
                else
                {
                    m_GuildLogList.Add(info);
                }
                break;
            default:
                break;
        }
    }

    private int GuildLogInfoCompare(GuildLogInfo left, GuildLogInfo right)
    {
        if (null == left || null == right)
        {
            return 0;
        }
        // Orders entries by their converted date and time; null arguments compare as equal.
        return left.data.CompareTo(right.data);
    }

    public void OnGuildLogDraging()
    {
        // No request is made once the end of the log was reached or while a request is still
        // pending.
        if (bGuildLogOver)
        {
            return;
        }
        if (bLogRequireSend)
        {
            return;
        }
        // Counts as the bottom when the bar value is within 0.001 of 1, for example 0.9995.
        if ((1f - m_GuildLogView.verticalScrollBar.value) < 0.001)
        {
            // With no entries there is no time to use as a cursor.
            if (m_GuildLogList.Count <= 0)
            {
                return;
            }
            // Set before sending so that further scroll changes during the wait return early.
            bLogRequireSend = true;
            GuildLogInfo info = m_GuildLogList[m_GuildLogList.Count - 1];
            GetGuildLogCmd cmd = new GetGuildLogCmd();
            cmd.num = PerGuildLogNum;
            // The last stored entry's time is the cursor for the next page.
            cmd.time = info.time;
            Network.Message.SendCommand((byte)ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.GET_GUILD_LOG_CLIENT_C, cmd);
        }
    }
    #endregion
}
