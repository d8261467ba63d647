/*
 * Drives the guild battle screen: it works out from the server clock and the GuildPvp config
 * whether today is a battle day, whether the battle window is open, and how long remains. It also
 * relays guild PvP network results to three sub panels for bidding, the map and reports. Each
 * handler caches its command and returns early while the panel has no gameObject. WantShowPanel
 * then replays the cached commands, so sub panels get data that arrived before the panel loaded.
 * The time properties share the dayTimes field, which holds start hour, start minute, end hour and
 * end minute.
 */
using System;
using Network;
using Network.MsgDataHolder;
using UnityEngine;

public class GuildBattlePanel : PanelBase
{
    /// <summary>
    /// Set in the constructor, so it refers to the most recently constructed panel.
    /// </summary>
    public static GuildBattlePanel Me = null;

    GameObject m_SubPanel_BidObj = null;
    GameObject m_SubPanel_MapObj = null;
    GameObject m_SubPanel_ReportObj = null;

    GuildBattleSubPanel_Bid SubPanelBid = null;
    GuildBattleSubPanel_Map SubPanelMap = null;
    GuildBattleSubPanel_Report SubPanelReport = null;

    /// <summary>
    /// Last commands received from the server, kept so that WantShowPanel can replay them to the
    /// sub panels.
    /// </summary>
    ResultSyncCastleBidInfoClientCmd castleBidInfo = null;
    ResultSyncCastleInfoClientCmd castleInfo = null;
    RetGuildPvpDailyAwardInfoClientCmd pvpDailyFlagInfo = null;
    RepondGuildPVPReportClientCmd pvpReportsInfo = null;
    GameObject m_TestObj = null;
    /// <summary>
    /// Filled from GuildPvp.DayTime by each time property that reads it; GuildBattleLastTime relies
    /// on IsGuildBattleTime having just set it.
    /// </summary>
    uint[] dayTimes;
    /// <summary>
    /// True when today's weekday number appears in GuildPvp.WeekDay. The config numbers Monday as 1
    /// through Sunday as 7, unlike DayOfWeek, where Sunday is 0.
    /// </summary>
    public bool IsGuildBattleDay
    {
        get {

            bool result = false;
            GuildPvp guildPvp = RCD.GuildPvp();
            DateTime serverTime = TSingleton<TimeMsg>.Me.GetServerTime();
            UInt32[] weekday = guildPvp.WeekDay;
            uint weekcount = 0;
            // Sunday is remapped from 0 to 7. For example, Sunday matches a config entry of 7, and
            // Monday keeps 1.
            if (serverTime.DayOfWeek == DayOfWeek.Sunday)
            {
                weekcount = 7;
            }
            else
            {
                weekcount = (uint)serverTime.DayOfWeek;
            }

            for (int i = 0, imax = weekday.Length; i < imax; ++i)
            {
                if (weekcount == weekday[i])
                {
                    result = true; 
                }
            }
            return result;
        }
    }

    /// <summary>
    /// A status of 0 in the cached flag info means the award can be claimed. Once the panel is
    /// loaded, the map sub panel's own flag is used instead.
    /// </summary>
    public bool IsDailyAwardCanGet
    {
        get {
            if (null == gameObject)
            {
                if (null == pvpDailyFlagInfo) return false;
                else return (uint)0 == pvpDailyFlagInfo.status; 
            }
            else {
                return SubPanelMap.m_IsDailyAwardCanGet; }
        }
    }

    /// <summary>
    /// True on a battle day when the current minute of the day falls inside the configured window,
    /// with both ends included.
    /// </summary>
    public bool IsGuildBattleTime
    {
        get
        {
            if (!IsGuildBattleDay) return false;

            GuildPvp guildPvp = RCD.GuildPvp();
            DateTime serverTime = TSingleton<TimeMsg>.Me.GetServerTime();
            dayTimes = guildPvp.DayTime;
            if (dayTimes == null || dayTimes.Length != 4)
            {
                return false;
            }
            // Times are compared as minutes since midnight. With DayTime {20,0,21,30}, 20:15 gives
            // 1215, which lies inside 1200..1290. Both 21:30 and 20:00 also count as inside.
            if ((uint)(serverTime.Hour * 60 + serverTime.Minute) >= dayTimes[0] * 60 + dayTimes[1]
                && (uint)(serverTime.Hour * 60 + serverTime.Minute) <= dayTimes[2] * 60 + dayTimes[3])
            {
                return true;
            }
            return false;
        }
    }
    /// <summary>
    /// Today's date combined with the configured start hour and minute. If the config does not hold
    /// exactly four values, the current server time is returned instead.
    /// </summary>
    public DateTime GuildBattleStartTime
    {
        get
        {
            GuildPvp guildPvp = RCD.GuildPvp();
            DateTime serverTime = TSingleton<TimeMsg>.Me.GetServerTime();
            dayTimes = guildPvp.DayTime;
            if (dayTimes == null || dayTimes.Length != 4)
            {
                return serverTime;
            }
            DateTime startTime = new DateTime(serverTime.Year, serverTime.Month, serverTime.Day, (int)dayTimes[0], (int)dayTimes[1], 0, 0);

            return startTime;
        }
    }
    /// <summary>
    /// Same as GuildBattleStartTime, but built from the end hour and minute in dayTimes[2] and
    /// dayTimes[3].
    /// </summary>
    public DateTime GuildBattleEndTime
    {
        get
        {
            GuildPvp guildPvp = RCD.GuildPvp();
            DateTime serverTime = TSingleton<TimeMsg>.Me.GetServerTime();
            dayTimes = guildPvp.DayTime;
            if (dayTimes == null || dayTimes.Length != 4)
            {
                return serverTime;
            }
            DateTime endTime = new DateTime(serverTime.Year, serverTime.Month, serverTime.Day, (int)dayTimes[2], (int)dayTimes[3], 0, 0);

            return endTime;
        }
    }

    /// <summary>
    /// DateTime.MinValue until the panel is loaded; after that, the value comes from the map sub
    /// panel.
    /// </summary>
    public DateTime NextGuildBattleTime
    {
        get
        {
            if (null == gameObject)
            {
                return DateTime.MinValue;
            }
            else
            {
                return SubPanelMap.NextGuildBattleTime;
            }
        }
    }

    /// <summary>
    /// Seconds left until today's configured end, or 0 outside the window. For example, at 21:00:00
    /// with an end of 21:30 it returns 1800.
    /// </summary>
    public float GuildBattleLastTime
    {
        get
        {
            if (IsGuildBattleTime)
            {
                DateTime serverTime = TSingleton<TimeMsg>.Me.GetServerTime();
                // Reads dayTimes without checking it, relying on IsGuildBattleTime above having
                // just refreshed and validated it.
                DateTime endTime = new DateTime(serverTime.Year, serverTime.Month, serverTime.Day, (int)dayTimes[2], (int)dayTimes[3], 0);
                return (float)((endTime - serverTime).TotalSeconds);
            }
            return 0.0f;
        }
    }
    /// <summary>
    /// True on any non-battle day, and on a battle day only after the end minute has passed. With
    /// an end of 21:30, the result is false at 21:30 and true at 21:31. A malformed config gives
    /// false.
    /// </summary>
    public bool IsGuildOccupyTime
    {
        get
        {
            if (!IsGuildBattleDay) return true;

            GuildPvp guildPvp = RCD.GuildPvp();
            DateTime serverTime = TSingleton<TimeMsg>.Me.GetServerTime();
            
            dayTimes = guildPvp.DayTime;
            if (dayTimes == null || dayTimes.Length != 4)
            {
                return false;
            }
            if (serverTime.Hour > dayTimes[2])
            {
                return true;
            }
            else if (serverTime.Hour == dayTimes[2] && serverTime.Minute > dayTimes[3])
            {
                return true;
            }
            return false;
        }
    }
    public GuildBattleSubPanel_Map.CastleInfo MyGuildCastle
    {
        get
        {
            if (null == gameObject)
            {
                return null;
            }
            else
            {
                return SubPanelMap.MyGuildCastle; }
        }
    }
	public GuildBattlePanel()
	{
        Me = this;
	}

    /// <summary>
    /// The display flags are set before base.OnPanelAttach runs. The method then finds each sub
    /// panel object by child name, adds its component and links it back to this panel.
    /// </summary>
    protected override void OnPanelAttach()
    {
        IsNeedAdjustPanelDepth = true;
        IsNeedCullColliderEvent = true;
        IsCoverPanelStack = true;
        IsNeedShowPanelEffect = true;
        IsNeedShowPlayerCurrency = true;

        base.OnPanelAttach();

        m_SubPanel_BidObj = CoreUtility.findGameObject(gameObject, "GuildBattleSubPanel_Bid");
        SubPanelBid = m_SubPanel_BidObj.AddComponent<GuildBattleSubPanel_Bid>();
        SubPanelBid.Parent = this;
        m_SubPanel_MapObj = CoreUtility.findGameObject(gameObject, "GuildBattleSubPanel_Map");
        SubPanelMap = m_SubPanel_MapObj.AddComponent<GuildBattleSubPanel_Map>();
        SubPanelMap.Parent = this;
        m_SubPanel_ReportObj = CoreUtility.findGameObject(gameObject, "GuildBattleSubPanel_Report");
        SubPanelReport = m_SubPanel_ReportObj.AddComponent<GuildBattleSubPanel_Report>();
        SubPanelReport.Parent = this;

        // Passing true includes inactive children, so grids under hidden sub panels are also
        // converted. Each one copies its agent's setup and shows temporary tips when clicked.
        UIItemGridAgent[] grids = gameObject.GetComponentsInChildren<UIItemGridAgent>(true);
        for (int i = 0, imax = grids.Length; i < imax; ++i)
        {
            UIItemGrid grid = CoreUtility.AttachUniqueComponent<UIItemGrid>(grids[i].gameObject);
            if (null != grid)
            {
                grid.CopyFromAgent();
                grid.ClickCallBack = UIItemGrid.ItemGridClickCallback_ShowTempTips;
            }
        }
        m_TestObj = CoreUtility.findGameObject(gameObject, "Test");
        m_TestObj.SetActive(false);
    }
    /// <summary>
    /// Pushes every cached command back through the handlers now that the panel is showing. Any of
    /// them may still be null if it never arrived.
    /// </summary>
    protected override void WantShowPanel()
    {
        base.WantShowPanel();
        // OnRepondGuildPVPReportClient is called last because it calls ShowPanel itself.
        OnRequestSyncCastleBidInfoClient(castleBidInfo);
        OnResultSyncCastleInfoClient(castleInfo);
        OnRetGuildPvpDailyAwardFlagInfoClient(pvpDailyFlagInfo);
        OnRepondGuildPVPReportClient(pvpReportsInfo);
    }

    /// <summary>
    /// Closes the bid and report sub panels when this panel is disabled. The gameObject check skips
    /// this if the panel was never loaded.
    /// </summary>
    public override void OnDisable()
    {
        base.OnDisable();

        if (null == gameObject)
        {
            return;
        }
        if (null != SubPanelBid)
        {
            SubPanelBid.CloseBidPanel();
        }
        if (null != SubPanelReport)
        {
            SubPanelReport.CloseReportPanel();
        }
    }

    void CloseChildPanel()
    {
        if (null == gameObject)
        {
            return;
        }
        m_SubPanel_BidObj.SetActive(false);
        m_SubPanel_MapObj.SetActive(false);
        m_SubPanel_ReportObj.SetActive(false);
    }
    void OnShowReportPanel()
    {
        if (null == gameObject)
        {
            return;
        }
        SubPanelReport.OnShowReportPanel();
    }

    public void WantToOpenPanel()
    { 
        TSingleton<ChatManager>.Me.AddSystemChannelMessage(ColorStringUtil.Red + Localization.Get("Game_NotOpenTips"));
    }

    /// <summary>
    /// This handler alone calls ShowPanel, so a report response opens the panel. It then shows the
    /// map and passes the reports to the report sub panel.
    /// </summary>
    public void OnRepondGuildPVPReportClient(RepondGuildPVPReportClientCmd cmd)
    {
        pvpReportsInfo = cmd;
        ShowPanel();
        if (null == gameObject)
        {
            return;
        }
        SubPanelMap.ShowGuildBattleMap();
        SubPanelReport.OnRepondGuildPVPReportClient(cmd);
    }

    public void ShowThisCastleBidInfo(UInt32 castlid)
    {
        if (null == gameObject)
        {
            return;
        }
        SubPanelBid.ShowThisCastleBidInfo(castlid);
    }
    /// <summary>
    /// Caches the bid info and hands it to both the bid and map sub panels.
    /// </summary>
    public void OnRequestSyncCastleBidInfoClient(ResultSyncCastleBidInfoClientCmd cmd)
    {
        castleBidInfo = cmd;
        if (null == gameObject)
        {
            return;
        }
        SubPanelBid.OnRequestSyncCastleBidInfoClient(cmd);
        SubPanelMap.OnRequestSyncCastleBidInfoClient(cmd);
    }
    public void OnResultSyncCastleInfoClient(ResultSyncCastleInfoClientCmd cmd)
    {
        castleInfo = cmd;
        if (null == gameObject)
        {
            return;
        }
        SubPanelMap.OnResultSyncCastleInfoClient(cmd);
    }
    /// <summary>
    /// Bid results are not cached, so they reach the sub panels only while the panel is loaded.
    /// </summary>
    public void OnResultBidCastleClient(ResultBidCastleClientCmd cmd)
    {
        if (null == gameObject)
        {
            return;
        }
        SubPanelBid.OnResultBidCastleClient(cmd);
        SubPanelMap.OnResultBidCastleClient(cmd);
    }

    /// <summary>
    /// After a successful claim, a flag info with status 1 is built and sent to the map sub panel
    /// so it treats the award as taken. The cached pvpDailyFlagInfo is left as it was.
    /// </summary>
    public void OnRetGuildPvpDailyAwardClient(RetGuildPvpDailyAwardClientCmd cmd)
    {
        if (null == gameObject)
        {
            return;
        }
        RetGuildPvpDailyAwardInfoClientCmd info = new RetGuildPvpDailyAwardInfoClientCmd();
        info.status = 1u;

        SubPanelMap.OnRetGuildPvpDailyAwardFlagInfoClient(ref info);
        SubPanelMap.OnRetGuildPvpDailyAwardClient(cmd);
    }

    public void OnRetGuildPvpDailyAwardFlagInfoClient(RetGuildPvpDailyAwardInfoClientCmd cmd)
    {
        pvpDailyFlagInfo = cmd;
        if (null == gameObject)
        {
            return;
        }
        SubPanelMap.OnRetGuildPvpDailyAwardFlagInfoClient(ref cmd);
    }
    public void OnSyncGuildPVPReportClient(SyncGuildPVPReportClientCmd cmd)
    {
        if (null == gameObject)
        {
            return;
        }
        SubPanelReport.OnSyncGuildPVPReportClient(cmd);
    }
    void SetStateBid()
    {

    }
    void SetStateFight()
    {

    }
    /// <summary>
    /// Takes the map's next battle time plus five minutes and sends it as two chat command strings
    /// that differ only in their command name. For example, 20:00 becomes 20:05.
    /// </summary>
    void StartGuildBattleFight()
    {
		DateTime setTime = SubPanelMap.NextGuildBattleTime;
        setTime = setTime.AddMinutes(5);

        // The fields are joined with ':' without zero padding, and the seconds field is fixed at
        // 0.
        string timeStr = "rs_systime time={0}:{1}:{2}:{3}:{4}:0";
        timeStr = string.Format(timeStr, setTime.Year, setTime.Month, setTime.Day, setTime.Hour, setTime.Minute);
        string timeStrTemp = "systime time={0}:{1}:{2}:{3}:{4}:0";
        timeStrTemp = string.Format(timeStrTemp, setTime.Year, setTime.Month, setTime.Day, setTime.Hour, setTime.Minute);

        // Splits at the first space: the part before it becomes the command name, and the rest
        // becomes the parameter text.
        int index = timeStr.IndexOf(' ');
        if (index != -1)
        {
            GMChatClientCmd cmd = new GMChatClientCmd();
            byte[] cmdname = Utf8Util.Bytes(timeStr.Substring(0, index));
            byte[] param = Utf8Util.Bytes(timeStr.Substring(index + 1));

            // Each UTF-8 byte array is copied into the command's fixed-size buffer, up to the
            // shorter of the two lengths. Longer text is cut off.
            Array.Copy(cmdname, cmd.cmd_data.command, Mathf.Min(cmd.cmd_data.command.Length, cmdname.Length));
            Array.Copy(param, cmd.cmd_data.data, Mathf.Min(cmd.cmd_data.data.Length, param.Length));
            Message.SendCommand(ClientCmdFirstNumber.CHAT_CLIENTCMD, chat_command.GM_CHAT_CLIENTCMD_C, cmd);
        }
        index = timeStrTemp.IndexOf(' ');
        if (index != -1)
        {
            GMChatClientCmd cmd = new GMChatClientCmd();
            byte[] cmdname = Utf8Util.Bytes(timeStrTemp.Substring(0, index));
            byte[] param = Utf8Util.Bytes(timeStrTemp.Substring(index + 1));

            Array.Copy(cmdname, cmd.cmd_data.command, Mathf.Min(cmd.cmd_data.command.Length, cmdname.Length));
            Array.Copy(param, cmd.cmd_data.data, Mathf.Min(cmd.cmd_data.data.Length, param.Length));
            Message.SendCommand(ClientCmdFirstNumber.CHAT_CLIENTCMD, chat_command.GM_CHAT_CLIENTCMD_C, cmd); 
        }
    }

    /// <summary>
    /// Same two-command sequence as StartGuildBattleFight, but the time sent is one day before the
    /// next battle time.
    /// </summary>
    void StartGuildBattleBid()
    {
        DateTime setTime = SubPanelMap.NextGuildBattleTime;
        setTime = setTime.AddDays(-1);

        string timeStr = "rs_systime time={0}:{1}:{2}:{3}:{4}:0";
        timeStr = string.Format(timeStr, setTime.Year, setTime.Month, setTime.Day, setTime.Hour, setTime.Minute);
        string timeStrTemp = "systime time={0}:{1}:{2}:{3}:{4}:0";
        timeStrTemp = string.Format(timeStrTemp, setTime.Year, setTime.Month, setTime.Day, setTime.Hour, setTime.Minute);
        int index = timeStr.IndexOf(' ');
        if (index != -1)
        {
            GMChatClientCmd cmd = new GMChatClientCmd();
            byte[] cmdname = Utf8Util.Bytes(timeStr.Substring(0, index));
            byte[] param = Utf8Util.Bytes(timeStr.Substring(index + 1));

            Array.Copy(cmdname, cmd.cmd_data.command, Mathf.Min(cmd.cmd_data.command.Length, cmdname.Length));
            Array.Copy(param, cmd.cmd_data.data, Mathf.Min(cmd.cmd_data.data.Length, param.Length));
            Message.SendCommand(ClientCmdFirstNumber.CHAT_CLIENTCMD, chat_command.GM_CHAT_CLIENTCMD_C, cmd);
        }
        index = timeStrTemp.IndexOf(' ');
        if (index != -1)
        {
            GMChatClientCmd cmd = new GMChatClientCmd();
            byte[] cmdname = Utf8Util.Bytes(timeStrTemp.Substring(0, index));
            byte[] param = Utf8Util.Bytes(timeStrTemp.Substring(index + 1));

            Array.Copy(cmdname, cmd.cmd_data.command, Mathf.Min(cmd.cmd_data.command.Length, cmdname.Length));
            Array.Copy(param, cmd.cmd_data.data, Mathf.Min(cmd.cmd_data.data.Length, param.Length));
            Message.SendCommand(ClientCmdFirstNumber.CHAT_CLIENTCMD, chat_command.GM_CHAT_CLIENTCMD_C, cmd);
        }
    }

    /// <summary>
    /// Sends a single chat command with a fixed money parameter of 3000, split at the first space
    /// like the time commands.
    /// </summary>
    void FetchGuildMoney()
    {
        string baseStr = "rs_add_guild_money money=3000";
        int index = baseStr.IndexOf(' ');
        {
            GMChatClientCmd cmd = new GMChatClientCmd();
            byte[] cmdname = Utf8Util.Bytes(baseStr.Substring(0, index));
            byte[] param = Utf8Util.Bytes(baseStr.Substring(index + 1));

            Array.Copy(cmdname, cmd.cmd_data.command, Mathf.Min(cmd.cmd_data.command.Length, cmdname.Length));
            Array.Copy(param, cmd.cmd_data.data, Mathf.Min(cmd.cmd_data.data.Length, param.Length));
            Message.SendCommand(ClientCmdFirstNumber.CHAT_CLIENTCMD, chat_command.GM_CHAT_CLIENTCMD_C, cmd);
        }

    }
}
