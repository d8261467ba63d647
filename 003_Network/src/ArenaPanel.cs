/*
 * Hosts the arena hub and toggles which of its four child pages (mode list, single arena, ancient
 * battlefield, 3v3) is active. Server replies can arrive before the panel's GameObject exists, so
 * the reply handlers cache their commands in fields, and the show methods record the wanted page
 * in m_WantShowPanelType. Once loading finishes, WantShowPanel reads that value and calls the
 * matching show method again, which then applies the cached data. The open-time strings from the
 * Some record are parsed at construction into flat start/end lists for the time-window properties,
 * and are formatted into labels after attach. ClosePanel works as a back step: it hides the active
 * child page and only closes the whole panel from the list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The UI display Process include[ArenaList, 3V3Arena, Ancient Battle Field]
/// </summary>
public class ArenaPanel : PanelBase
{
    #region public data
    public static ArenaPanel Me;

    #endregion

    #region SubPage logic

    /// <summary>
    /// This enmu is use for solveing the problem when before panel show, we already get infomation from server.
    /// So we need to cache the info before panel show.
    /// </summary>
    private enum WantShowPanelType
    {
        Default_ArenaList = 0,
        Arena,
        AncientBattleField,
        ArenaThree,
    }
    /// <summary>
    /// Page to open once the panel has loaded. Show methods set it after calling ShowPanel, because
    /// ShowPanel, OnDisable and the null-object branch of ClosePanel all reset it to
    /// Default_ArenaList.
    /// </summary>
    WantShowPanelType m_WantShowPanelType;

    /// <summary>
    /// Cache some data from server
    /// </summary>
    #region cache infomation
    public uint m_AncientLastTime = 0;
    /// <summary>
    /// Last 3v3 team reply. RetArena3v3Team stores it and ShowArenaThree passes it back in; it is
    /// cleared on disable and on every close.
    /// </summary>
    public Arena3v3TeamClientCmd m_3v3TeamInfo = null;
    #endregion

    #region Local SubPage 
    /// <summary>
    /// The Sub Panel.
    /// Local page
    /// </summary>
    private GameObject m_ArenaList = null;
    private GameObject m_Arena = null;
    private GameObject m_AncientBattleField = null;
    private GameObject m_ArenaThree = null;
    #endregion
    #region sub pages UI
    /// <summary>
    /// These components are added in OnPanelAttach, so they are null until the panel has loaded.
    /// </summary>
    private SubPanelArena_ArenaList SubPanelArenaList = null;
    private SubPanelArena_Arena SubPanelArenaArena = null;
    private SubPanelArena_AncientBattleField SubPanelArenaAncient = null;
    private SubPanelArena_ArenaThree SubPanelArenaThree = null;
    #endregion

    #region common info

    /// <summary>
    /// Replaced as a whole by SetPlayerArenaInfo. OnArenaModeSelected pushes this cached copy to
    /// the arena page, and LastPvpHonorTimes reads it.
    /// </summary>
    public RepondArenaInfoClientCmd pvpCountInfo = new RepondArenaInfoClientCmd();
    /// <summary>
    /// Latest 3v3 info reply, handed to the 3v3 page by ShowArenaThree.
    /// </summary>
    public RetArena3v3InfoClientCmd m_3v3Info = new RetArena3v3InfoClientCmd();


    /// <summary>
    /// Honor-rewarded matches left: the allowed count minus the used count, so 5 allowed and 2 used
    /// gives 3. ArenaResultPanel grants honor only while this is above zero.
    /// </summary>
    public uint LastPvpHonorTimes
    {
        get
        {
            return (uint)pvpCountInfo.info.can_got_prise_times - (uint)pvpCountInfo.info.used_times;
        }
    }
    /// <summary>
    /// True when the server time falls inside any ancient battlefield window. Only hours and
    /// minutes are compared, so the date stored in the list plays no part. The list is read in
    /// start/end pairs with the end exclusive: for [10:00, 12:00, 20:00, 21:00], 11:30 gives 690
    /// minutes, which lies in 600..719 and returns true, while 12:00 (720) does not.
    /// </summary>
    public bool IsAncientTime
    {
        get
        {
            System.DateTime timenow = TSingleton<Network.MsgDataHolder.TimeMsg>.Me.GetServerTime();
            int iTimeNow = timenow.Hour * 60 + timenow.Minute;
            for (int i = 0, count = m_AncientOpenTime.Count; i < count; i += 2)
            {

                // An unpaired trailing start entry ends the search as not open.
                if (i + 1 >= count)
                {
                    return false;
                }


                int iTime = m_AncientOpenTime[i].Hour * 60 + m_AncientOpenTime[i].Minute;


                int iTime2 = m_AncientOpenTime[i + 1].Hour * 60 + m_AncientOpenTime[i + 1].Minute;
                if (iTimeNow >= iTime && iTimeNow < iTime2)
                {
                    return true;
                }

            }
            return false;
        }
    }
    /// <summary>
    /// Same pairwise window test as IsAncientTime, run over the 3v3 list.
    /// </summary>
    public bool IsArenaThreeTime
    {
        get
        {
            System.DateTime timenow = TSingleton<Network.MsgDataHolder.TimeMsg>.Me.GetServerTime();
            int iTimeNow = timenow.Hour * 60 + timenow.Minute;
            for (int i = 0, count = m_ArenaThreeOpenTime.Count; i < count; i += 2)
            {

                if (i + 1 >= count)
                {
                    return false;
                }


                int iTime = m_ArenaThreeOpenTime[i].Hour * 60 + m_ArenaThreeOpenTime[i].Minute;


                int iTime2 = m_ArenaThreeOpenTime[i + 1].Hour * 60 + m_ArenaThreeOpenTime[i + 1].Minute;
                if (iTimeNow >= iTime && iTimeNow < iTime2)
                {
                    return true;
                }

            }
            return false;
        }
    }

    /// <summary>
    /// The global file contain the time of ancient and 3v3
    /// </summary>
    public List<DateTime> m_AncientOpenTime = new List<DateTime>();
    /// <summary>
    /// Both lists are flat pairs: each even index holds a window start, and the odd index after it
    /// holds the matching end, in the order the parse methods add them.
    /// </summary>
    public List<DateTime> m_ArenaThreeOpenTime = new List<DateTime>();

    #endregion 
    #endregion

    #region system logic
    /// <summary>
    /// Sets the static Me, which ArenaResultPanel reads. Both schedules are parsed here, before any
    /// UI exists, so the time properties work even while the panel is not loaded.
    /// </summary>
    public ArenaPanel()
    {
        Me = this;
        
        ParseAncientOpenTime();
        ParseArenaThreeOpenTime();

    }

    /// <summary>
    /// Each sub page object gets its controller component here. The open-time labels are filled
    /// here rather than in the constructor because they are looked up under gameObject.
    /// </summary>
    protected override void OnPanelAttach()
    {
        IsNeedAdjustPanelDepth = true;
        IsNeedCullColliderEvent = true;
        IsCoverPanelStack = true;
        IsNeedShowPlayerCurrency = true;

        base.OnPanelAttach();

        m_ArenaList = CoreUtility.findGameObject(this.gameObject, "ArenaList");
        SubPanelArenaList = m_ArenaList.AddComponent<SubPanelArena_ArenaList>();

        m_Arena = CoreUtility.findGameObject(this.gameObject, "Arena");
        SubPanelArenaArena = m_Arena.AddComponent<SubPanelArena_Arena>();

        m_AncientBattleField = CoreUtility.findGameObject(this.gameObject, "AncientBattlefield");
        SubPanelArenaAncient = m_AncientBattleField.AddComponent<SubPanelArena_AncientBattleField>();

        m_ArenaThree = CoreUtility.findGameObject(this.gameObject, "ArenaThree");
        SubPanelArenaThree = m_ArenaThree.AddComponent<SubPanelArena_ArenaThree>();

       

        SetAncientOpenTime();
        SetArenaThreeOpenTime();
    }


    // The player may open this panel from the shortcut menu: m_WantShowPanelType is default(0) then.
    /// There are four cases each case may only one of three step:[BeginShowPanel](include logic or data fetch),[Callback after data get](or other activite), [Show Sub Page.]
    protected override void WantShowPanel()
    {
        // Copied before ShowPanel, which resets m_WantShowPanelType to Default_ArenaList;
        // switching on the field itself would always open the list.
        WantShowPanelType tempShow = m_WantShowPanelType;
        ShowPanel();

        switch (tempShow)
        {
            case WantShowPanelType.Default_ArenaList:
                m_Arena.SetActive(false);
                m_AncientBattleField.SetActive(false);
                m_ArenaThree.SetActive(false);

                m_ArenaList.SetActive(true);
                break;
            // The non-default cases call again the show method that deferred itself; that method
            // now finds gameObject set and applies the cached data.
            case WantShowPanelType.Arena:
                OnArenaModeSelected();
                break;
            case WantShowPanelType.AncientBattleField:
                ShowAncientBattlefield();
                break;
            case WantShowPanelType.ArenaThree:
                ShowArenaThree();
                break;
            default:
                break;
            
        }

    }

    public override void OnEnable()
    {
        base.OnEnable();
    	// This process can make sure that we reopen the panel.
        ShowArenaList();
    
    }


    public override void OnDisable()
    {
        base.OnDisable();
        // Clearing the cached team and the pending page means a later open starts from the list
        // without old 3v3 data.
        m_3v3TeamInfo = null;

        m_WantShowPanelType = WantShowPanelType.Default_ArenaList;

    }

    public void ShowArenaList()
    {
        m_Arena.SetActive(false);
        m_AncientBattleField.SetActive(false);
        m_ArenaThree.SetActive(false);

        m_ArenaList.SetActive(true);
    }
    /// <summary>
    /// Every explicit show resets the pending page. Callers that want a sub page therefore set
    /// m_WantShowPanelType after this call, as OnArenaModeSelected, ShowAncientBattlefield and
    /// ShowArenaThree do.
    /// </summary>
    public override void ShowPanel()
    {
        m_WantShowPanelType = WantShowPanelType.Default_ArenaList;

        base.ShowPanel();
    }

    public override void ClosePanel()
    {
        // The panel may be hidden first and closed later, so OnDisable may never be called.
        if (gameObject == null)
        {
            m_3v3TeamInfo = null;
            base.ClosePanel();
            m_WantShowPanelType = WantShowPanelType.Default_ArenaList;
            return;
        }

        // The list is activated first so that it is what remains once a sub page is hidden. The
        // checks below run in the order arena, ancient battlefield, 3v3, and only the first active
        // page is hidden; the panel really closes only when none of them is active.
        m_ArenaList.SetActive(true);
		
        if (m_Arena.activeInHierarchy == true)
        {
            m_Arena.SetActive(false);
        }
        else if (m_AncientBattleField.activeInHierarchy == true)
        {
            m_AncientBattleField.SetActive(false);
        }
        else if (m_ArenaThree.activeInHierarchy == true)
        {
            // The 3v3 page is told to finish before its object is hidden.
            SubPanelArena_ArenaThree.Me.FinishArenaThree();
            m_ArenaThree.SetActive(false);
        }
        else
        {
            base.ClosePanel();
            
        }
      
        m_3v3TeamInfo = null;
    }
    
    /// <summary>
    /// Closes in one step, skipping the sub page back navigation that ClosePanel does.
    /// </summary>
    public void CloseDirectly()
    {
        base.ClosePanel();
    }

    /// <summary>
    /// Fills m_ArenaThreeOpenTime from the record's ArenaThreeOpenTime string, split on "|" into
    /// windows, then on "-" and ":". For example, "10:00-12:00|20:00-21:00" adds 10:00, 12:00,
    /// 20:00 and 21:00, each on today's date. Empty pieces are dropped, a window whose start or end
    /// has fewer than two numbers is skipped, and a window that starts after it ends, such as
    /// 23:00-01:00, is skipped as well.
    /// </summary>
    private void ParseAncientOpenTime()
    {
        m_ArenaThreeOpenTime.Clear();

        Some data = RCD.Some();
        if (data == null)
        {
            return;

        }
        string openTime = data.ArenaThreeOpenTime;

        string[] s1 = openTime.Split(new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0, count = s1.Length; i < count; ++i)
        {
            string[] s2 = s1[i].Split(new string[] { "-" }, StringSplitOptions.RemoveEmptyEntries);
            int[] start = CoreStringTools.StringToInts(s2[0], ':');
            if (start.Length < 2)
            {
                continue;
            }
            int[] end = CoreStringTools.StringToInts(s2[1], ':');
            if (end.Length < 2)
            {
                continue;
            }
            DateTime startTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, start[0], start[1], 0);
            DateTime endTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, end[0], end[1], 0);
            if (startTime > endTime)
            {
                continue;
            }

            m_ArenaThreeOpenTime.Add(startTime);
            m_ArenaThreeOpenTime.Add(endTime);
        }
    }
    
    /// <summary>
    /// Fills m_AncientOpenTime from the AncientOpenTime string, with the same splitting and
    /// skipping rules as ParseAncientOpenTime.
    /// </summary>
    private void ParseArenaThreeOpenTime()
    {
        m_AncientOpenTime.Clear();
        
        Some data = RCD.Some();
        if (data == null)
        {
            return;
        }        
        string openTime = data.AncientOpenTime;

        string[] s1 = openTime.Split(new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0, count = s1.Length; i < count; ++i)
        {
            string[] s2 = s1[i].Split(new string[] { "-" }, StringSplitOptions.RemoveEmptyEntries);
            int[] start = CoreStringTools.StringToInts(s2[0], ':');
            if (start.Length < 2)
            {
                continue;
            }
            int[] end = CoreStringTools.StringToInts(s2[1], ':');
            if (end.Length < 2)
            {
                continue;
            }
            DateTime startTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, start[0], start[1], 0);
            DateTime endTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, end[0], end[1], 0);
            if (startTime > endTime)
            {
                continue;
            }

            m_AncientOpenTime.Add(startTime);
            m_AncientOpenTime.Add(endTime);
        }
    }

    /// <summary>
    /// Writes each valid ancient window into the labels OpenTime0, OpenTime1 and so on under
    /// Arena_2. It uses the localized AncientBattle_TimeFormat, with start hour, start minute, end
    /// hour and end minute as arguments 0 to 3. The label index advances only for windows that pass
    /// the same checks as the parser, so skipped windows leave no gaps.
    /// </summary>
    private void SetAncientOpenTime()
    {
        string formateTime = Localization.Get("AncientBattle_TimeFormat");

        Some data = RCD.Some();
        if (data == null)
        {
            return;
        }
        string openTime = data.AncientOpenTime;

        int openTimeLabelIndex = 0;

        string[] s1 = openTime.Split(new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0, count = s1.Length; i < count; ++i)
        {
            string[] s2 = s1[i].Split(new string[] { "-" }, StringSplitOptions.RemoveEmptyEntries);
            int[] start = CoreStringTools.StringToInts(s2[0], ':');
            if (start.Length < 2)
            {
                continue;
            }
            int[] end = CoreStringTools.StringToInts(s2[1], ':');
            if (end.Length < 2)
            {
                continue;
            }
            DateTime startTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, start[0], start[1], 0);
            DateTime endTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, end[0], end[1], 0);
            if (startTime > endTime)
            {
                continue;
            }

            string tempString = string.Format(formateTime, start[0], start[1], end[0], end[1]);
            GameObject temp = CoreUtility.findGameObject(gameObject, "Arena_2");
            UIControlUtil.SetLabelText(temp, "OpenTime" + openTimeLabelIndex.ToString(), tempString);
            openTimeLabelIndex++;
        }
    }

    /// <summary>
    /// Same as SetAncientOpenTime but for the 3v3 windows, writing under Arena_3 with the same
    /// format key.
    /// </summary>
    private void SetArenaThreeOpenTime()
    {
        string formateTime = Localization.Get("AncientBattle_TimeFormat");

        Some data = RCD.Some();
        if (data == null)
        {
            return;
        }
        string openTime = data.ArenaThreeOpenTime;

        int openTimeLabelIndex = 0;

        string[] s1 = openTime.Split(new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0, count = s1.Length; i < count; ++i)
        {
            string[] s2 = s1[i].Split(new string[] { "-" }, StringSplitOptions.RemoveEmptyEntries);
            int[] start = CoreStringTools.StringToInts(s2[0], ':');
            if (start.Length < 2)
            {
                continue;
            }
            int[] end = CoreStringTools.StringToInts(s2[1], ':');
            if (end.Length < 2)
            {
                continue;
            }
            DateTime startTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, start[0], start[1], 0);
            DateTime endTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, end[0], end[1], 0);
            if (startTime > endTime)
            {
                continue;
            }

            string tempString = string.Format(formateTime, start[0], start[1], end[0], end[1]);
            GameObject temp = CoreUtility.findGameObject(gameObject, "Arena_3");
            UIControlUtil.SetLabelText(temp, "OpenTime" + openTimeLabelIndex.ToString(), tempString);
            openTimeLabelIndex++;
        }
    }
    #endregion

    #region SubPage interaction

    #region overrides
    /// <summary>
    /// ShowPanel resets the pending page first, and ShowAncientBattlefield sets it again if the
    /// panel is still loading.
    /// </summary>
    public void ShowAncientPanel()
    {
        ShowPanel();

        ShowAncientBattlefield();
    }
    /// <summary>
    /// Shows the given sub page.
    /// </summary>
    /// <param name="subPage"></param>
    public override void ShowPanelSubPage(int subPage)
    {
        // Index 0 opens the arena, 1 the ancient battlefield, and 2 the 3v3 page through its time
        // and level checks; any other index only reaches the base call. The panel is shown only
        // when not yet visible, so an open panel is not shown a second time.
        base.ShowPanelSubPage(subPage);
        if (subPage == 0)
        {
            if (!visible)
            {
                ShowPanel();
            }
            OnArenaModeSelected();
        }
        else if (1 == subPage)
        {
            if (!visible)
            {
                ShowPanel();
            }
            ShowAncientBattlefield();
        }
        else if (2 == subPage)
        {
            if (!visible)
            {
                ShowPanel();
            }
            ClickShowArenaThree();
        }
    }

    #endregion

    #region Responses
    // Arena mode slection swith
    private void OnArenaModeSelected()
    {
        // Without a player component the level stays 0, so the page is refused whenever
        // SingleOpenLevel is above 0. A missing Some record returns without any message.
        MainPlayerBaseComponent mainPlayer = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();
        uint iPlayerLevel = 0;

        if (null != mainPlayer)
        {
            iPlayerLevel = mainPlayer.GetValueT<uint>("Level", 0);
        }
        Some pSomeTable = RCD.Some();
        if (pSomeTable == null)
        {
            return;
        }

        // Below the open level, the player gets a system chat line naming the required level, and
        // nothing is shown.
        if (iPlayerLevel < pSomeTable.SingleOpenLevel)
        {
            string strTempText = Localization.Get("Some_OpenLevel");
            strTempText = string.Format(strTempText, pSomeTable.SingleOpenLevel);
            TSingleton<ChatManager>.Me.AddSystemChannelMessage("[C9AC80]" + strTempText);
            return;
        }


        // If the panel is not loaded yet, show it first and remember the wanted sub page.
        if (null == gameObject)
        {
            // ShowPanel resets the pending page, so Arena is stored after it; WantShowPanel then
            // calls this method again.
            ShowPanel();
            m_WantShowPanelType = WantShowPanelType.Arena;
            return;
        }

        m_ArenaList.SetActive(false);
        m_Arena.SetActive(true);
        m_ArenaThree.SetActive(false);

        // Passes the cached arena info into the arena page, which is now active.
        SetPlayerArenaInfo(pvpCountInfo);
    }

    private void ShowAncientBattlefield()
    {
        // Same level gate as the arena page, using AcientOpenLevel.
        MainPlayerBaseComponent mainPlayer = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();
        uint iPlayerLevel = 0;
        if (null != mainPlayer)
        {
            iPlayerLevel = mainPlayer.GetValueT<uint>("Level", 0);
        }


        Some pSomeTable = RCD.Some();
        if (pSomeTable == null)
        {
            return;
        }
        if (iPlayerLevel < pSomeTable.AcientOpenLevel)
        {
            string strTempText = Localization.Get("Some_OpenLevel");
            strTempText = string.Format(strTempText, pSomeTable.AcientOpenLevel);
            TSingleton<ChatManager>.Me.AddSystemChannelMessage("[C9AC80]" + strTempText);
            return;
        }
        // The request for today's ancient battlefield info is sent on every call, including both
        // the deferred first call and the later one from WantShowPanel.
        GetTodayAncientFieldInfoClientCmd def = new GetTodayAncientFieldInfoClientCmd();
        Network.Message.SendCommand(ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.GET_TODAY_ANCIENT_FIELD_INFO_CLIENT_C, def);


        // If the panel is not loaded yet, show it first and remember the wanted sub page.
        if (null == gameObject)
        {
            ShowPanel();
            m_WantShowPanelType = WantShowPanelType.AncientBattleField;
            return;
        }


        m_AncientBattleField.SetActive(true);
        m_ArenaList.SetActive(false);
        m_ArenaThree.SetActive(false);

        // Shows the last known count at once; OnRetTodayAncientFieldInfo stores and shows a new
        // one when it is called again.
        OnRetTodayAncientFieldInfo(m_AncientLastTime);
    }

    /// <summary>
    /// Has no time or level checks; ClickShowArenaThree holds those. It leaves m_WantShowPanelType
    /// at ArenaThree afterwards, so each later RetArena3v3Info call runs this method again.
    /// </summary>
    public void ShowArenaThree()
    {
        ShowPanel();
        m_WantShowPanelType = WantShowPanelType.ArenaThree;


        if (null == gameObject)
        {
            return;
        }

        EnableArenaThree();


        // With the page active in the hierarchy, RetArena3v3Team takes its ResetTeamData branch
        // instead of sending a request.
        RetArena3v3Team(m_3v3TeamInfo);

        SubPanelArenaThree.RetArena3v3Info(m_3v3Info);


    }
    public void EnableArenaThree()
    {
        if (null == gameObject)
        {
            return;
        }
        m_AncientBattleField.SetActive(false);
        m_ArenaList.SetActive(false);
        m_ArenaThree.SetActive(true);
    }

    /// <summary>
    /// Checks the open time window first, then the level. A missing Some record makes the needed
    /// level 0, so any player passes, while a missing player component returns silently. It does
    /// not activate the 3v3 object itself: it hides the list and the ancient page, marks the
    /// pending page and hands the rest to the page's ClickToShow.
    /// </summary>
    void ClickShowArenaThree()
    {
        if (!Me.IsArenaThreeTime)
        {
            TSingleton<ChatManager>.Me.AddSystemChannelMessage(ColorStringUtil.Red + Localization.Get("ArenaThree_NotOpenTime"));

            return;
        }

        // Open level from the Some table
        Some somedatTable = RCD.Some();
        uint levelNeeded = 0;
        if(somedatTable != null)
        {
            levelNeeded = somedatTable.ArenaThreeOpenLevel;
        }

        EntityBaseComponent self = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
        if (null == self)
        {
            return;
        }
        uint playerLevel = self.GetValueT<uint>("Level", 0);
        if (playerLevel < levelNeeded)
        {
            string strTempText = Localization.Get("ArenaThree_OpenLevel");
            strTempText = string.Format(strTempText, levelNeeded);
            TSingleton<ChatManager>.Me.AddSystemChannelMessage(ColorStringUtil.Red + strTempText);
            return;
        }
        if (null == gameObject)
        {
            return;
        }

        m_AncientBattleField.SetActive(false);
        m_ArenaList.SetActive(false);
        m_WantShowPanelType = WantShowPanelType.ArenaThree;

        SubPanelArenaThree.ClickToShow();
    }
    #endregion

    #region Request Response for Arena
    /// <summary>
    /// Caches the reply even before the arena page exists. The Unity bool test on the component is
    /// false while it is null, and OnArenaModeSelected passes the cache in later.
    /// </summary>
    public void SetPlayerArenaInfo(RepondArenaInfoClientCmd cmd)
    {
        pvpCountInfo = cmd;
        if (SubPanelArenaArena)
        {
            SubPanelArenaArena.SetPlayerArenaInfo(cmd);
        }
    }

    public void StartFight()
    {
        SubPanelArenaArena.StartFight();
    }

    public void CancelFight()
    {
        if (null == gameObject)
        {
            return;
        }

        SubPanelArenaArena.CancelFight();
    }

    /// <summary>
    /// Shown only while the arena page is visible; the box gets
    /// SubPanelArenaArena.OnStartFightClicked as its first callback.
    /// </summary>
    public void ShowTimeOutTips()
    {
        if (null == gameObject)
        {
            return;
        }

        if (m_Arena.activeInHierarchy == false)
        {
            return;
        }

        ShowMessageBox("", Localization.Get("MatchOutTips"), SubPanelArenaArena.OnStartFightClicked, null);
    }
    #endregion

    #region Response for ancient battle field

    /// <summary>
    /// Enter ancient battle field with teamID = 9999
    /// </summary>
    private void OnEnterAncientBattle()
    {
        // The open window is checked before the remaining count. m_AncientLastTime is unsigned, so
        // the second test fails only at zero.
        if (!IsAncientTime)
        {
            TSingleton<ChatManager>.Me.AddSystemChannelMessage(ColorStringUtil.Red + Localization.Get("AncientBattle_NotOpenTime"));

            return;
        }
        if (m_AncientLastTime <= 0)
        {
            TSingleton<ChatManager>.Me.AddSystemChannelMessage(ColorStringUtil.Red + Localization.Get("AncientBattle_Notimes"));
            return;
        }

        InstanceUtil.RequestIntoInstance(9999);

    }
    #endregion
    #region Response for 3v3
    /// <summary>
    /// Stores the team reply. If the panel is not loaded or the 3v3 page is inactive, it marks 3v3
    /// as pending and requests the 3v3 info; the gameObject test comes first, so the page component
    /// is not touched before loading. RetArena3v3Info then calls ShowArenaThree because of that
    /// pending mark.
    /// </summary>
    public void RetArena3v3Team(Arena3v3TeamClientCmd cmd)
    {
        m_3v3TeamInfo = cmd;
        if (gameObject == null || SubPanelArenaThree.gameObject.activeInHierarchy == false )
        {
            // The SubPanelArenaThree maybe not active yet.
            m_WantShowPanelType = WantShowPanelType.ArenaThree;

            // invite member upadte and get back is member ship.
            GetArena3v3InfoClientCmd def = new GetArena3v3InfoClientCmd();
            Network.Message.SendCommand(ClientCmdFirstNumber.BATTLEFIELD_CLIENTCMD, battlefield_command.GET_ARENA_3V3_INFO_CLIENTCMD_C, def);
            return;
        }
        SubPanelArenaThree.ResetTeamData();
    }

    /// <summary>
    /// Opens the 3v3 page only when it is the pending page; replies that arrive while another page
    /// is wanted just update the cache.
    /// </summary>
    public void RetArena3v3Info(RetArena3v3InfoClientCmd cmd)
    {
        m_3v3Info = cmd;
        if (WantShowPanelType.ArenaThree == m_WantShowPanelType)
        {
            ShowArenaThree();
        }
    }
    #endregion


    #endregion
    #region global message response
    #region ancient

    /// <summary>
    /// Send over everyday.
    /// </summary>
    /// <param name="times"></param>
    public void OnRetTodayAncientFieldInfo(uint times)
    {
        // The count is kept even while the panel is not loaded, and ShowAncientBattlefield passes
        // it back in to fill the label later.
        m_AncientLastTime = times;
        if ( gameObject == null)
        {
            
            return;
        }

        string strTemp = Localization.Get("AncientBattle_LastTimes");
        strTemp = string.Format(strTemp, times);
        UIControlUtil.SetLabelText(m_AncientBattleField, "AncientTimes", strTemp);
    }
    #endregion
    #endregion
}
