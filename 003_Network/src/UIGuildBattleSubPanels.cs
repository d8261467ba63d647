/*
 * Three parts of the guild battle UI are here, and other code drives them by passing in network
 * results. GuildBattleSubPanel_Map keeps one CastleInfo for each configured castle id, filled from
 * castle and bid sync messages. It draws castle owners, bid markers, button states and a countdown
 * to the next battle, using flags cached from GuildBattlePanel when the map is shown.
 * GuildBattleSubPanel_Report stores battle reports, draws up to 50 rows from a template and
 * recycles entries and their rows through a spare list. GuildBattleResultPanel fills the
 * end-of-battle screen with both guilds and per-player scores. A result that arrives before its
 * gameObject exists is held until the panel is next shown.
 */
using System;
using UnityEngine;
using Network;
using Network.MsgDataHolder;
using System.Collections.Generic;
using System.Linq;


//地图界面
public class GuildBattleSubPanel_Map : SubPanelBase
{
    /// <summary>
    /// Pairs the castle state and the bid state of one castle. Both are created with the castle id
    /// set before any server data arrives, so neither is null once an entry exists.
    /// </summary>
    public class CastleInfo
    {
        public GUILDPVP_CASTLE_INFO castleInfo;
        public GUILDPVP_BID_INFO bidInfo;
    }

    /// <summary>
    /// Keyed by castle id. Entries are added only for ids in the GuildPvp config and the map is
    /// cleared in OnPanelDisable, so it must be synced again after the panel is re-enabled.
    /// </summary>
    private Dictionary<UInt32, CastleInfo> m_CastleInfo = new Dictionary<UInt32, CastleInfo>();

    //缓存的各种时间
    bool CacheIsGuildBattleTime = false;
    /// <summary>
    /// Like the flag above, this is copied from GuildBattlePanel only in ShowGuildBattleMap; the
    /// drawing methods read these copies, not the live values.
    /// </summary>
    bool CacheIsGuildDay = false;
    bool CacheIsGuildOccupyTime = false;

    //公会战每日奖励是否可以领取
    public bool m_IsDailyAwardCanGet = true;


    UILabel m_LastTimeLabel;

    #region 属性访问
    /// <summary>
    /// True only when battle time was cached as active and some castle lists my guild in one of its
    /// two bidder slots.
    /// </summary>
    public bool IsMeCanEnterBattle
    {
        get
        {
            if (!CacheIsGuildBattleTime)
                return false;

            return (null != MyGuildCastle);
        }
    }

    public CastleInfo MyGuildCastle
    {
        get
        {
            // Returns the first match in the dictionary's value order; if my guild bid on more
            // than one castle, that order decides which one is returned.
            CastleInfo[] castleInfos = m_CastleInfo.Values.ToArray();
            for (int i=0,icnt=castleInfos.Length; i<icnt; i++)
            {
                if (IsThisCastleBidByMe(castleInfos[i]))
                    return castleInfos[i];
            }

            return null;
        }
    }

    /// <summary>
    /// Works out the next battle start from the server clock and the GuildPvp schedule. DayTime
    /// must have exactly four entries, of which only the first two, hour and minute, are used;
    /// otherwise the current server time is returned unchanged. Seconds are set to zero.
    /// </summary>
    public DateTime NextGuildBattleTime
    {
        get
        {
            GuildPvp pvp = RCD.GuildPvp();
            DateTime time = TSingleton<TimeMsg>.Me.GetServerTime();
            DateTime ret = time;

            // 根据服务器配置
            UInt32[] WeekDay = pvp.WeekDay;
            uint[] DayTime = pvp.DayTime;
            if (DayTime == null || DayTime.Length != 4)
                return ret;
            ret = new DateTime(time.Year, time.Month, time.Day, (int)DayTime[0], (int)DayTime[1], 0);
                
            // 计算时分秒
            bool isBeyondTodayStart = time > ret;

            // 计算天  (Monday=0,Sunday=7)
            UInt32 week = 0;
            // DayOfWeek numbers Sunday as 0, so it is moved to 7 to match the 1-to-7 numbering of
            // WeekDay.
            if (time.DayOfWeek == DayOfWeek.Sunday)
                week = 7;
            else
                week = (uint)time.DayOfWeek;

            int dayOfAdd = 0;
            // Scans today plus the next seven days. Today counts only if its start time has not
            // passed yet. Example: WeekDay {2,4}, start 20:00, now Tuesday 21:00. Day 2 has
            // passed, day 3 is not listed, day 4 matches, so the result is Thursday 20:00. If no
            // day qualifies, dayOfAdd stays 0 and today's start time is returned.
            for (int i = 0; i < 8; i++ )
            {
                // Wraps into the 1-to-7 range. From Saturday (6) with i 1, (1+6)%7 is 0, which
                // becomes 7, Sunday. From Sunday (7) with i 1, 8%7 gives 1, Monday.
                UInt32 today = ((UInt32)i + week) % 7;
                if (today == 0)
                    today = 7;

                if (!WeekDay.Contains(today))
                    continue;

                if (i == 0)
                {
                    if (isBeyondTodayStart)
                        continue;
                    dayOfAdd = 0;
                    break;
                }

                dayOfAdd = i;
                break;
            }

            // AddDays keeps the hour and minute set earlier, so only the date moves.
            ret = ret.AddDays(dayOfAdd );

            return ret;
        }
    }
    #endregion

    public override void Awake()
    {
        base.Awake();

        m_LastTimeLabel = CoreUtility.findGameObjectComponent<UILabel>(gameObject, "FightLastTime");
    }

    public override void OnPanelDisable()
    {
        m_CastleInfo.Clear();
        
        base.OnPanelDisable();
    }

   

    private void ResetCastleData()
    {
        GameObject obj = CoreUtility.findGameObject(gameObject, "House");
        if (null == obj)
            return;

        // Each castle widget carries its castle id in NGUIX_UIUserData.IntValue. An id with no
        // entry gives null info, and _ResetCastleData then leaves that widget unchanged.
        NGUIX_UIUserData[] userData = obj.GetComponentsInChildren<NGUIX_UIUserData>();
        for (int i=0,icnt=userData.Length; i<icnt; i++)
        {
            //查找对应城堡id的信息
            CastleInfo info = null;
            m_CastleInfo.TryGetValue((uint)userData[i].IntValue, out info);

            _ResetCastleData(userData[i].gameObject, info);
        }
    }

    private void OnCastleClick(GameObject obj)
    {
        //请求同步竞价信息
        RequestSyncCastleBidInfoClientCmd cmd = new RequestSyncCastleBidInfoClientCmd();
        // The sync request goes out on every click, before the lookup, so it is sent even for a
        // castle that has no entry.
        Network.Message.SendCommand(ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.REQUEST_SYNC_CASTLE_BID_INFO_C, cmd);

        //根据城堡id查找对应城堡
        NGUIX_UIUserData userData = obj.GetComponent<NGUIX_UIUserData>();
        if (null != userData)
        {
            CastleInfo info = null;
            m_CastleInfo.TryGetValue((uint)userData.IntValue, out info);
            if (null == info)
                return;

            //直接打开竞拍面板，不再提供竞拍
            if (null != GuildBattlePanel.Me)
                GuildBattlePanel.Me.ShowThisCastleBidInfo(info.castleInfo.castle_id);
        }
    }

    //返回城堡信息同步
    public void OnResultSyncCastleInfoClient(ResultSyncCastleInfoClientCmd cmd)
    {
        // Every configured castle first gets a blank entry, so later bid and castle messages find
        // a slot for it. Castle data replaces the whole castleInfo of known ids and is dropped for
        // ids outside the config. Nothing is redrawn here.
        GuildPvp pvp = RCD.GuildPvp();
        if (null == pvp)
            return;

        List<UInt32> CastleIds = pvp.CastleIds;
        for (int i = 0, icnt=CastleIds.Count; i < icnt; i++)
        {
            if (!m_CastleInfo.ContainsKey(CastleIds[i]))
            {
                CastleInfo info = new CastleInfo();
                info.castleInfo = new GUILDPVP_CASTLE_INFO();
                info.bidInfo = new GUILDPVP_BID_INFO();
                info.castleInfo.castle_id = CastleIds[i];
                info.bidInfo.castle_id = CastleIds[i];

                m_CastleInfo.Add(CastleIds[i], info);
            }
        }

        if (cmd.num > 0)
        {
            // When num is positive, the loop walks the full castle_info array, not just num
            // entries.
            for (int i = 0, icnt = cmd.castle_info.Length; i < icnt; i++)
            {
                if (m_CastleInfo.ContainsKey(cmd.castle_info[i].castle_id))
                    m_CastleInfo[cmd.castle_info[i].castle_id].castleInfo = cmd.castle_info[i];
            }
        }
    }

    //返回竞拍信息同步
    public void OnRequestSyncCastleBidInfoClient(ResultSyncCastleBidInfoClientCmd cmd)
    {
        // Sets up slots the same way as the castle sync; then each bid_info entry replaces the
        // bidInfo of its castle.
        GuildPvp pvp = RCD.GuildPvp();
        if (null == pvp)
            return;

        List<UInt32> CastleIds = pvp.CastleIds;
        for (int i = 0, icnt = CastleIds.Count; i < icnt; i++)
        {
            if (!m_CastleInfo.ContainsKey(CastleIds[i]))
            {
                CastleInfo info = new CastleInfo();
                info.castleInfo = new GUILDPVP_CASTLE_INFO();
                info.bidInfo = new GUILDPVP_BID_INFO();
                info.castleInfo.castle_id = CastleIds[i];
                info.bidInfo.castle_id = CastleIds[i];

                m_CastleInfo.Add(CastleIds[i], info);
            }
        }

        if (cmd.num > 0)
        {
            for (int i = 0, icnt = cmd.bid_info.Length; i < icnt; i++)
            {
                if (m_CastleInfo.ContainsKey(cmd.bid_info[i].castle_id))
                    m_CastleInfo[cmd.bid_info[i].castle_id].bidInfo = cmd.bid_info[i];
            }
        }
    }

    /// <summary>
    /// Updates only a castle already in the map; a result for an unknown id is ignored, and nothing
    /// is redrawn.
    /// </summary>
    public void OnResultBidCastleClient(ResultBidCastleClientCmd cmd)
    {
        CastleInfo info = null;
        m_CastleInfo.TryGetValue(cmd.castle_id, out info);
        if (null != info)
        {
            m_CastleInfo[cmd.castle_id].bidInfo = cmd.info;
        }
    }

    public void ShowGuildBattleMap()
    {
        gameObject.SetActive(true);

        // The flags must be cached before ResetCastleData and ResetButtonState run, because both
        // read only the cached copies.
        CacheIsGuildBattleTime = GuildBattlePanel.Me.IsGuildBattleTime;
        CacheIsGuildDay = GuildBattlePanel.Me.IsGuildBattleDay;
        CacheIsGuildOccupyTime = GuildBattlePanel.Me.IsGuildOccupyTime;

        //设置城堡信息
        ResetCastleData();
        //设置按钮状态
        ResetButtonState();

        // During battle time the countdown label is blanked and no timer is started.
        if (CacheIsGuildBattleTime)
        {
            m_LastTimeLabel.text = "";

            return;
        }

        // Removing before adding keeps a single OnTimer30Second registration when the map is shown
        // again. The direct call fills the label without waiting the first 30 seconds.
        UtilGlobalTimer._RemoveTimer(OnTimer30Second);
        UtilGlobalTimer._AddTimer(30, OnTimer30Second, false);

        OnTimer30Second();
    }
    //查询城堡是否被我公会占领
    private bool IsThisCastleOccupyByMe(CastleInfo info)
    {
        // Compares my guild id with the castle's winner id; no info or no guild gives false.
        if (null == info)
            return false;

        if (TSingleton<GuildManager>.Me.m_MyGuildInfo != null && TSingleton<GuildManager>.Me.m_MyGuildInfo.gid == info.castleInfo.winer_guild_id)
            return true;

        return false;
    }

    //查询城堡是否由我公会竞价
    private bool IsThisCastleBidByMe(CastleInfo info)
    {
        // Checks only the two bidder slots, guild_id[0] and guild_id[1]. The info argument is
        // dereferenced without a check, so callers must pass an existing entry.
        if (TSingleton<GuildManager>.Me.m_MyGuildInfo != null)
        {
            if (TSingleton<GuildManager>.Me.m_MyGuildInfo.gid == info.bidInfo.guild_id[0] ||
                TSingleton<GuildManager>.Me.m_MyGuildInfo.gid == info.bidInfo.guild_id[1])
                return true;
        }

        return false;
    }

    /// <summary>
    /// 刷新城堡信息
    /// </summary>
    /// <param name="obj">城堡对应的GameObject</param>
    /// <param name="info">城堡信息</param>
    private void _ResetCastleData(GameObject obj, CastleInfo info)
    {
        // During battle time, an unowned castle shows the State marker only when my guild is one
        // of its two bidders, and its name and icon are cleared. In every other case the State
        // marker is hidden. The name and icon then show the winner's name and a fixed logo sprite,
        // or are blank when there is no winner.
        if (null == info || null == obj)
            return;

        if (CacheIsGuildBattleTime && info.castleInfo.winer_guild_id == 0)
        {
            //城堡拥有者为空//是否竞拍

            bool IsMyBidCastle = false;
            if (CacheIsGuildBattleTime && TSingleton<GuildManager>.Me.m_MyGuildInfo != null)
            {
                if (TSingleton<GuildManager>.Me.m_MyGuildInfo.gid == info.bidInfo.guild_id[0] ||
                    TSingleton<GuildManager>.Me.m_MyGuildInfo.gid == info.bidInfo.guild_id[1])
                    IsMyBidCastle = true;
            }

            UISprite bid = CoreUtility.findGameObjectComponent<UISprite>(obj, "State");
            if (IsMyBidCastle)
            {
                bid.enabled = true;
            }
            else
            {
                bid.enabled = false;
            }

            //设置
            UILabel name = CoreUtility.findGameObjectComponent<UILabel>(obj, "Name");
            UISprite icon = CoreUtility.findGameObjectComponent<UISprite>(obj, "GuildIcon");
            name.text = "";
            icon.enabled = false;
        }
        else
        {
            //有拥有者
            UILabel name = CoreUtility.findGameObjectComponent<UILabel>(obj, "Name");
            UISprite icon = CoreUtility.findGameObjectComponent<UISprite>(obj, "GuildIcon");

            if (info.castleInfo.winer_guild_id != 0)
            {
                name.text = info.castleInfo.winner_guild_name_str;
                icon.enabled = true;
                icon.spriteName = "guild_logo_02";
            }
            else
            {
                name.text = "";
                icon.enabled = false;
                icon.spriteName = "";
            }

            UISprite bid = CoreUtility.findGameObjectComponent<UISprite>(obj, "State");
            bid.enabled = false;
        }
    }

    private void ResetButtonState()
    {
        UISprite AwardSprite = CoreUtility.findGameObjectComponent<UISprite>(gameObject, "AwardBtn");
        // Uses the same sprite pair as the other buttons: button_01 when the action is allowed,
        // button_04 when it is not.
        AwardSprite.spriteName = m_IsDailyAwardCanGet ? "button_01" : "button_04";
        
        //进入按钮只有在可以进入战斗时可以点击
        UISprite EnterSprite = CoreUtility.findGameObjectComponent<UISprite>(gameObject, "EnterBtn");

        if (IsMeCanEnterBattle)
        {
            EnterSprite.spriteName = "button_01";
        }
        else
        {
            EnterSprite.spriteName = "button_04";
        }
    }

    public override void OnDisable()
    {
        // Stops the countdown whenever the map is disabled; ShowGuildBattleMap registers it again.
        UtilGlobalTimer._RemoveTimer(OnTimer30Second);

        base.OnDisable();
    }

    private void OnTimer30Second()
    {
        // Example: the next battle is Thursday 20:00 and server time is Tuesday 21:00. The span is
        // 1 day, 23 hours and 0 minutes, passed to the format string in that order; seconds are
        // dropped.
        TimeSpan span = NextGuildBattleTime - TSingleton<TimeMsg>.Me.GetServerTime();

        string text = Localization.Get("GuildBattle_LastTime");
        m_LastTimeLabel.text = string.Format(text, span.Days, span.Hours, span.Minutes);
    }

    #region 按键响应
    private void OnEnterGuildBattle()
    {
        //查找我们公会竞拍的城堡
        CastleInfo castleInfo = MyGuildCastle;
        // With no castle bid on by my guild, no enter request is sent.
        if (null == castleInfo)
            return;

        EffectResourceDatabase.Me.RequestResource("jidi_wudi", null, null, true);

        //进入公会战
        RequestIntoGuildPvpInstanceClientCmd cmd = new RequestIntoGuildPvpInstanceClientCmd();
        cmd.castle_id = castleInfo.castleInfo.castle_id;
        Network.Message.SendCommand(ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.REQUEST_INTO_GUILD_PVP_INSTANCE_CLIENTCMD_C, cmd);

        // Marks GuildPanel as the BackTownShowPanelUtil panel type right after the enter request
        // is sent.
        BackTownShowPanelUtil.PanelType = BackTownShowPanelType.GuildPanel;
    }
    #endregion

    #region 每日奖励响应
    public void OnRetGuildPvpDailyAwardFlagInfoClient(ref RetGuildPvpDailyAwardInfoClientCmd cmd)
    {
        // Status 0 means the award can still be claimed; any other value marks it as unavailable.
        if (cmd.status == 0)
            m_IsDailyAwardCanGet = true;
        else
            m_IsDailyAwardCanGet = false;

        ResetDailyAwardButton();
    }

    private void ResetDailyAwardButton()
    {
        UISprite aspSprite = CoreUtility.findGameObjectComponent<UISprite>(gameObject, "AwardBtn");
        BoxCollider bc = CoreUtility.findGameObjectComponent<BoxCollider>(gameObject, "AwardBtn");
        // Turning off the collider blocks clicks while the award cannot be claimed; the sprite and
        // the AwardFlag object follow the same flag.
        bc.enabled = m_IsDailyAwardCanGet;
        if (m_IsDailyAwardCanGet) aspSprite.spriteName = "button_01";
        else aspSprite.spriteName = "button_04";

        CoreUtility.findGameObject(gameObject, "AwardFlag").SetActive(m_IsDailyAwardCanGet);
    }

    /// <summary>
    /// 领取公会战每日奖励
    /// </summary>
    private void GetGuildBattleDailyAward()
    {
        // Sends no claim when the last status said the award is unavailable. The flag is changed
        // only by the status message, not here.
        if (!m_IsDailyAwardCanGet)
            return;

        GetGuildPvpDailyAwardClientCmd cmd = new GetGuildPvpDailyAwardClientCmd();
        Network.Message.SendCommand(ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.GET_GUILD_PVP_DAILY_AWARD_C, cmd);
    }

    public void OnRetGuildPvpDailyAwardClient(RetGuildPvpDailyAwardClientCmd cmd)
    {
        // Repackages the award items as a gift result with ret set to 1 and hands it to
        // GiftResultPanel.OnOpenGiftResultClient. cmd.items must hold at least cmd.num entries.
        OpenGiftResultClientCmd showData = new OpenGiftResultClientCmd();
        showData.ret = 1;
        showData.count = cmd.num;
        showData.item = new OpenGiftResultItem[cmd.num];
        for (uint i = 0, icnt = cmd.num; i < icnt; i++)
        {
            showData.item[i].item_base_id = cmd.items[i].item_id;
            showData.item[i].item_num = cmd.items[i].item_num;
        }
        GiftResultPanel.Me.OnOpenGiftResultClient(showData);

        // The guild HUD flag is refreshed only when a GuildPanel instance exists.
        if (null != GuildPanel.Me)
            GuildPanel.Me.ResetHudFunctionFlag();
    }
    #endregion


}

/// <summary>
/// 战报界面
/// </summary>
public class GuildBattleSubPanel_Report : SubPanelBase
{
    //战报集合
    private List<ReportInfo> m_ReportInfo = new List<ReportInfo>();
    /// <summary>
    /// Spare entries moved out of m_ReportInfo by RemoveAllReport. Their rows stay attached but
    /// hidden, so GenerateReportInfo hands them back with a row ready to reuse.
    /// </summary>
    private List<ReportInfo> m_DeadReportInfo = new List<ReportInfo>();
    //战报最大显示条目数量
    public const UInt32 MaxReportNum = 50;

    //跑马灯GameObject
    private GameObject m_ReportGridObj = null;
    /// <summary>
    /// The table that report rows are cloned under; its layout and scroll view are reset after rows
    /// change.
    /// </summary>
    private GameObject m_ReportParentObj = null;
   
    public override void Awake()
    {
        base.Awake();

        m_ReportGridObj = CoreUtility.findGameObject(gameObject, "ReportGrid");
        m_ReportParentObj = CoreUtility.findGameObjectX(gameObject, "Background.Panel.Table");
    }

    //打开战报面板
    public void OnShowReportPanel()
    {
        gameObject.SetActive(true);
        // Rows are drawn only here and, while the panel is active, for live reports, so reports
        // received while hidden appear on the next show.
        ResetBattleReportData();
    }

    public void CloseReportPanel()
    {
        gameObject.SetActive(false);
    }

    //战报相关功能
    public void OnRepondGuildPVPReportClient(RepondGuildPVPReportClientCmd cmd)
    {
        // A full report list replaces the old one. Old rows are hidden and their entries moved to
        // the spare list, and the new entries are drawn only when the panel is shown.
        RemoveAllReport();

        if (cmd.num > 0)
        {
            for (int i = 0; i < cmd.num; i++)
            {
                ReportInfo info = GenerateReportInfo();
                info.report = cmd.data[i];

                m_ReportInfo.Add(info);
            }
        }
    }

    public void OnSyncGuildPVPReportClient(SyncGuildPVPReportClientCmd cmd)
    {
        if (null != cmd && null != cmd.data)
        {
            ReportInfo info = GenerateReportInfo();
            info.report = cmd.data;

            m_ReportInfo.Add(info);

            // While hidden, the report is only stored; ResetBattleReportData draws it on the next
            // show.
            if (gameObject.activeInHierarchy)
            {
                AddOneReport(info);
                ResetClipPosition(m_ReportParentObj);
            }
        }
    }

    private void ResetBattleReportData()
    {
        // Drops the oldest entries beyond 50, then draws the rest in stored order.
        while (m_ReportInfo.Count > (int)MaxReportNum)
        {
            if (null != m_ReportInfo[0].reportGrid)
                m_ReportInfo[0].reportGrid.SetActive(false);
            m_ReportInfo.RemoveAt(0);
        }
        int nNum = System.Math.Min(m_ReportInfo.Count, (int)MaxReportNum);
        for (int i = 0; i < nNum; i++)
        {
            AddOneReport(m_ReportInfo[i]);
        }

        ResetClipPosition(m_ReportParentObj);
    }

    private void AddOneReport(ReportInfo info)
    {
        //显示文字
        string strTime = Localization.Get("GuildBattle_ReportTime_" + info.report.type);
        // Both texts come from localization keys ending in the report type and are filled per
        // type. Attack won uses both names and param1, attack lost uses both names, and occupation
        // uses one name. Any other type keeps the unformatted localized text.
        string strContent = Localization.Get("GuildBattle_Report_" + info.report.type);

        DateTime time = info.ReportTime;
        switch (info.report.type)
        {
            case (UInt32)GuildPvpBattleStatType.GPVPBS_ATTACKWON:
                {
                    strTime = string.Format(strTime, time.Hour, time.Minute, info.CastleName);
                    strContent = string.Format(strContent, info.report.name1_str, info.report.param1, info.report.name2_str);
                }
                break;
            case (UInt32)GuildPvpBattleStatType.GPVPBS_ATTACKLOST:
                {
                    strTime = string.Format(strTime, time.Hour, time.Minute, info.CastleName);
                    strContent = string.Format(strContent, info.report.name1_str, info.report.name2_str);
                }
                break;
            case (UInt32)GuildPvpBattleStatType.GPVPBS_OCUPPATION:
                {
                    strTime = string.Format(strTime, time.Hour, time.Minute, info.CastleName);
                    strContent = string.Format(strContent, info.report.name1_str);
                }
                break;
        }

        //显示行
        if (null == info.reportGrid)
            info.reportGrid = NGUITools.AddChild(m_ReportParentObj, m_ReportGridObj);

        // A reused row may have been hidden by RemoveAllReport or by trimming, so it is switched
        // on every time.
        info.reportGrid.SetActive(true);
        UIControlUtil.SetLabelText(info.reportGrid, "Event", strTime);
        UIControlUtil.SetLabelText(info.reportGrid, "Content", strContent);

        //存留超过最大个数，将最早的战报清除掉
        if (m_ReportInfo.Count > (int)MaxReportNum)
        {
            // Entries trimmed here are dropped rather than moved to the spare list, so their
            // hidden rows are not reused.
            m_ReportInfo[0].reportGrid.SetActive(false);
            m_ReportInfo.RemoveAt(0);
        }
    }

    //刷新坐标
    private void ResetClipPosition(GameObject tableObj)
    {
        if (null == tableObj)
            return;
        // The table is repositioned before the parent scroll view is reset, so the new rows are
        // laid out before the view position is recalculated. Without a UITable nothing happens.
        UITable table = tableObj.GetComponent<UITable>();
        if ((bool)table)
        {
            table.Reposition();

            UIScrollView sv = tableObj.GetComponentInParent<UIScrollView>();

            if ((bool)sv)
            {
                sv.ResetPosition();
            }
        }
    }

    //清除战报
    private void RemoveAllReport()
    {
        // Only hides the rows; the objects stay in the scene so the spare entries can reuse them.
        for (int i = 0, icnt = m_ReportInfo.Count; i < icnt; i++)
        {
            if (null != m_ReportInfo[i].reportGrid)
                m_ReportInfo[i].reportGrid.SetActive(false);
        }

        //将集合中的缓存清除
        m_DeadReportInfo.AddRange(m_ReportInfo);
        m_ReportInfo.Clear();
    }

    //生产战报条目
    private ReportInfo GenerateReportInfo()
    {
        //优先使用缓存
        ReportInfo info = null;
        // Takes the oldest spare entry first. It may still hold an old report and row; the caller
        // overwrites the report and AddOneReport reuses the row.
        if (m_DeadReportInfo.Count > 0)
        {
            info = m_DeadReportInfo[0];
            m_DeadReportInfo.RemoveAt(0);
        }
        else
        {
            info = new ReportInfo();
        }

        return info;
    }

    private class ReportInfo
    {
        public GUILDPVP_REPORT report;
        public GameObject reportGrid;

        /// <summary>
        /// Converted from report.time on every read rather than stored.
        /// </summary>
        public DateTime ReportTime
        {
            get
            {
                DateTime ret = new DateTime();
                Util.GreenwichSecond_2_DataTime(report.time, ref ret);

                return ret;
            }
        }

        public String CastleName
        {
            get
            {
                // Castle display names come from localization keys ending in the castle id.
                return Localization.Get("GuildBattle_House_" + report.castle_id.ToString());
            }
        }
    }
}


//结算界面
public class GuildBattleResultPanel : PanelBase
{
    public static GuildBattleResultPanel Me = null;

    //记分器GameObject
    private GameObject m_FeatsGridObj = null;
    private GameObject m_SucceedFeatsParentObj = null;
    private GameObject m_FailFeatsParentObj = null;

    /// <summary>
    /// A result that arrived while the panel had no gameObject; WantShowPanel replays it once and
    /// then clears it.
    /// </summary>
    private ResultGuildPvpInstanceClientCmd m_tempCmd;

    public GuildBattleResultPanel()
    {
        Me = this;
    }

    protected override void OnPanelAttach()
    {
        IsNeedAdjustPanelDepth = true;
        IsNeedCullColliderEvent = true;
        IsNeedShowPlayerCurrency = false;
        IsNeedShowPanelEffect = false;
        base.OnPanelAttach();

        m_FeatsGridObj = CoreUtility.findGameObject(gameObject, "FeatsGrid");
        m_SucceedFeatsParentObj = CoreUtility.findGameObjectX(gameObject, "FeatsSucceed.Panel.Table");
        m_FailFeatsParentObj = CoreUtility.findGameObjectX(gameObject, "FeatsFaild.Panel.Table");
    }
    protected override void WantShowPanel()
    {
        if (m_tempCmd != null)
        {
            OnResultGuildPvpInstanceClient(m_tempCmd);
            m_tempCmd = null;
        }
    }
    public void OnResultGuildPvpInstanceClient(ResultGuildPvpInstanceClientCmd cmd)
    {
        // ShowPanel runs first. If it leaves gameObject null, the command is kept for
        // WantShowPanel instead of being drawn.
        ShowPanel();

        if (null == gameObject)
        {
            m_tempCmd = cmd;
            return;
        }            

        //最后一张占领城池的贴图
        GameObject houseObj = CoreUtility.findGameObject(gameObject, "HouseBg");
        string desc = Localization.Get("GuildBattle_House_" + cmd.castle_id);
        UIControlUtil.SetLabelText(houseObj, "Type", desc);

        //根据城堡类型让星星亮
        GuildPvp pvp = RCD.GuildPvp();
        if (null != pvp)
        {
            // Stars 0 to 2 are lit while i is below the castle type. Type 2 lights Star_0 and
            // Star_1, type 0 lights none, and any type of 3 or more lights all three.
            uint type = pvp.GetCastleType(cmd.castle_id);

            for (int i = 0; i < 3; i++)
            {
                GameObject starObj = CoreUtility.findGameObject(houseObj, "Star_" + i);
                if (null != starObj)
                    starObj.SetActive(i < type);
            }
        }

        //胜利公会信息
        GameObject WinObj = CoreUtility.findGameObject(gameObject, "GuildInfoSucceed");
        UIControlUtil.SetLabelText(WinObj, "Name", cmd.winer_guild_name_str);
        UIControlUtil.SetLabelText(WinObj, "Level", "Lv." + cmd.winer_guild_level);
        UIControlUtil.SetLabelText(WinObj, "Num", cmd.winer_guild_cur_player + "/" + cmd.winer_guild_max_player);
        UISprite icon = CoreUtility.findGameObjectComponent<UISprite>(WinObj, "Icon");
        if (null != icon)
            icon.spriteName = GuildIcon.GetGuildIcon((int)cmd.winer_guild_icon);

        //失败公会信息
        GameObject LoserObj = CoreUtility.findGameObject(gameObject, "GuildInfoFaild");
        UIControlUtil.SetLabelText(LoserObj, "Name", cmd.loser_guild_name_str);
        UIControlUtil.SetLabelText(LoserObj, "Level", "Lv." + cmd.loser_guild_level);
        UIControlUtil.SetLabelText(LoserObj, "Num", cmd.loser_guild_cur_player + "/" + cmd.loser_guild_max_player);
        icon = CoreUtility.findGameObjectComponent<UISprite>(LoserObj, "Icon");
        if (null != icon)
            icon.spriteName = GuildIcon.GetGuildIcon((int)cmd.winer_guild_icon);

        //设置个人战绩
        CoreUtility.DestroyAllChildrenImmediate(m_FailFeatsParentObj);
        // Rows from an earlier result are destroyed before the new ones are added.
        CoreUtility.DestroyAllChildrenImmediate(m_SucceedFeatsParentObj);

        string PlayerName = string.Empty;
        EntityBaseComponent playComponent = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
        if (null != playComponent)
        {
            // The local player's name is used to pick out their own row among the scores.
            PlayerName = playComponent.GetValueT<string>("EntityName", string.Empty);
        }

        if (cmd.num > 0)
        {
            // When num is positive, the loop walks the full m_scores array. Each row is cloned
            // from the FeatsGrid template into the winner table if its guild id equals the
            // winner's id, and into the loser table otherwise.
            for (int i = 0, icnt = cmd.m_scores.Length; i < icnt; i++)
            {
                GameObject feasObj = null;
                if (cmd.winer_guild_id == cmd.m_scores[i].guild_id)
                {
                    //成功
                    feasObj = NGUITools.AddChild(m_SucceedFeatsParentObj, m_FeatsGridObj);
                }
                else
                {
                    //失败
                    feasObj = NGUITools.AddChild(m_FailFeatsParentObj, m_FeatsGridObj);
                }

                feasObj.SetActive(true);

                if (String.Equals(PlayerName, cmd.m_scores[i].player_name_str))
                {
                    GameObject myObj = CoreUtility.findGameObject(feasObj, "IsMe");
                    if (null != myObj)
                        myObj.SetActive(true);

                    UIControlUtil.SetLabelText(feasObj, "Name", cmd.m_scores[i].player_name_str);
                    UIControlUtil.SetLabelText(feasObj, "FeatsNum", cmd.m_scores[i].score.ToString());
                }
                else
                {
                    // Other players' names and scores get an NGUI colour tag prefix; the player's
                    // own row is shown without it and with its IsMe marker enabled.
                    UIControlUtil.SetLabelText(feasObj, "Name", "[4C4C4C]" + cmd.m_scores[i].player_name_str);
                    UIControlUtil.SetLabelText(feasObj, "FeatsNum", "[4C4C4C]" + cmd.m_scores[i].score.ToString());
                }

            }

            //刷新坐标
            ResetPosition(m_FailFeatsParentObj);
            ResetPosition(m_SucceedFeatsParentObj);
        }
    }

    public override void OnDisable()
    {
        // The score rows are cleared whenever the panel is disabled.
        CoreUtility.DestroyAllChildrenImmediate(m_FailFeatsParentObj);
        CoreUtility.DestroyAllChildrenImmediate(m_SucceedFeatsParentObj);

        base.OnDisable();
    }

    /// <summary>
    /// Same layout reset as the report panel's ResetClipPosition: the table first, then the
    /// enclosing scroll view.
    /// </summary>
    public static void ResetPosition(GameObject tableObj)
    {
        if (null == tableObj)
            return;
        UITable table = tableObj.GetComponent<UITable>();
        if ((bool)table)
        {
            table.Reposition();

            UIScrollView sv = tableObj.GetComponentInParent<UIScrollView>();

            if ((bool)sv)
            {
                sv.ResetPosition();
            }
        }
    }

    //返回雄关要塞
    private void ReturnTown()
    {
        // Closes the result panel before exiting the instance, in the same order as the success
        // panel's RetCityMap.
        ClosePanel();

        InstanceUtil.ExitInstance();
    }
}
