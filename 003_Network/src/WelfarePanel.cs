/*
 * Drives a tabbed reward panel with five tabs: activeness tiers plus a daily task list, new-server
 * login gifts, continuous sign-in with a total sign-in tier box, online-time gifts and level
 * gifts. WantToShowPanel collects the player's activeness tasks and calls
 * RequireWelfareServerData, which fills per-type dictionaries from RCD.m_Welfare and sends two
 * requests; the replies arrive in OnRetActivenessInfoClient (stores activenessInfo and opens the
 * panel) and OnRetActivenessValueInfoClient (per-task daily counts). Each tab clones a template
 * grid per entry and writes the welfare Id into the clone's NGUIX_UIUserData.IntValue. The
 * Reset*State methods read that Id back to restyle each grid from a *State method. Those methods
 * compare server counters with the entry's threshold and test bit GotFlag-1 of a gift flag word.
 * Claim handlers send GetActivenessGiftClientCmd only for CanGet, and ClosePanel clears caches,
 * grids, temporary preview items and timers.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Overrides ShowPanel, ShowPanelSubPage, ClosePanel, OnEnable and OnDisable from PanelBase; all
/// state lives in instance fields, and outside code reaches the instance through the static Me.
/// </summary>
public class WelfarePanel : PanelBase
{
    // 每页最多显示4种物品
    public const int MaxLevelShowNum = 4;
    // 每页3种新服活动
    public const int NewServerShowNum = 3;
    /// <summary>
    /// Login count from the latest server reply, or 0 before any reply; ShowNewServerWelfare passes
    /// it as both format arguments of the header text.
    /// </summary>
    protected uint NewServerSignNum
    {
        get
        {
            if (null == activenessInfo)
                return 0;
            return activenessInfo.m_login_times;
        }
    }
    /// <summary>
    /// Accumulated activeness value from the latest reply, 0 before any reply; compared with each
    /// tier's activeness threshold in ActiveWelfareState and used as the progress bar numerator.
    /// </summary>
    protected uint MyActivenessNum
    {
        get
        {
            if (null == activenessInfo)
                return 0;
            return activenessInfo.m_activeness_value;
        }
    }
    /// <summary>
    /// Server-reported online seconds at sync time plus the server time elapsed since
    /// m_SyncInfoTime, truncated to whole minutes. Example: m_online_seconds 100 and 50 s elapsed
    /// give 150 s, so 2 minutes. Because it grows without a new reply, the 500 ms timer can flip
    /// online tiers to claimable on its own.
    /// </summary>
    protected uint OnlineTimeMinute
    {
        get
        {
            if (null == activenessInfo)
                return 0;

            TimeSpan timePass = TSingleton<Network.MsgDataHolder.TimeMsg>.Me.GetServerTime() - m_SyncInfoTime;
            // The sum is formed as a double and then cast, so fractional seconds are dropped
            // before the division below.
            var seconds = (uint)(activenessInfo.m_online_seconds + timePass.TotalSeconds);
            return seconds / 60;
        }
    }
    /// <summary>
    /// Same elapsed-time sum as OnlineTimeMinute but kept in seconds; only _ResetCurOnlineTime uses
    /// it, to build the countdown to the next online tier.
    /// </summary>
    protected uint OnlineSeconds
    {
        get
        {
            TimeSpan timePass = TSingleton<Network.MsgDataHolder.TimeMsg>.Me.GetServerTime() - m_SyncInfoTime;
            // Elapsed seconds are truncated to a whole number before the stored seconds are added.
            return (uint)timePass.TotalSeconds + activenessInfo.m_online_seconds;
        }
    }

    /// <summary>
    /// Wraps one Welfare config row; each tab dictionary keys these by the row's Id cast to int,
    /// and that same Id is written into the grid's NGUIX_UIUserData.IntValue.
    /// </summary>
    public class WelfareData
    {
        public Welfare welfare;
    }

    /// <summary>
    /// One daily activeness task: its config row and hadNum, the number of times the server says it
    /// was done today (0 when the server record is from another day).
    /// </summary>
    public class ActivenessData
    {
        public Activeness activeness;
        /// <summary>
        /// Compared with activeness.limit in SetActiveGridData to decide whether the task counts as
        /// done.
        /// </summary>
        public uint hadNum;
    }

    protected enum AwardType
    {
        AwardType_Item = 1,     // 道具
        AwardType_Money = 2,    // 金钱
        AwardType_RealMoney = 3,// 水晶
    }

    /// <summary>
    /// Display state shared by all reward tabs. NotSign is produced only by SignContinuousState,
    /// for sign-in days before the current sign index that have no claimed bit.
    /// </summary>
    protected enum WelfareGetState
    {
        WelfareGetState_NotComplete = 0,     // 未完成
        WelfareGetState_GetAlread = 1,       // 已领取
        WelfareGetState_CanGet = 2,          // 可领取
        WelfareGetState_NotSign = 3,         // 补签按钮
    }

    protected delegate WelfareGetState WelfareStateCheck(WelfareData welfareData);


    /// <summary>
    /// Assigned in the constructor, so it refers to the most recently constructed panel; other
    /// panels and network handlers reach this one through it.
    /// </summary>
    public static WelfarePanel Me;

    /// <summary>
    /// Tab root objects, found by name in OnPanelAttach; HideAllTab and ShowCurTap toggle them, and
    /// other lookups search under them.
    /// </summary>
    protected GameObject m_ActiveWelfareObj = null;
    protected GameObject m_NewServerWelfareObj = null;
    protected GameObject m_SignContinuousWelfareObj = null;
    protected GameObject m_OnlineWelfareObj = null;
    protected GameObject m_LevelWelfareObj = null;
    protected GameObject m_NewServerDayObj = null;
    /// <summary>
    /// Template objects (this and the other *GridObj fields, plus m_NewServerDayObj) are cloned
    /// with NGUITools.AddChild under the matching *ParentObj when a tab is built.
    /// </summary>
    protected GameObject m_NewServerGridObj = null;
    protected GameObject m_SignGridObj = null;
    protected GameObject m_OnlineGridObj = null;
    protected GameObject m_GetBagGridObj = null;
    protected GameObject m_PackageGridObj = null;
    /// <summary>
    /// Parent containers whose children are destroyed and recreated each time the tab is shown, and
    /// also destroyed in ClosePanel.
    /// </summary>
    protected GameObject m_NewServerParentObj = null;
    protected GameObject m_SignContinuousParentObj = null;
    protected GameObject m_OnlineTimeParentObj = null;
    protected GameObject m_ButtonsObj = null;
    protected GameObject m_SignTotalBgObj = null;
    protected GameObject m_ActiveGridObj = null;
    protected GameObject m_ActiveResultGridObj = null;
    protected GameObject m_ActiveParentObj = null;
    protected GameObject m_ActiveResultParentObj = null;
    protected GameObject m_LevelGridObj = null;
    protected GameObject m_LevelParentObj = null;

    /// <summary>
    /// Ids of temporary items created through ItemManager for reward previews. Every grid rebuild
    /// appends new ids, and they are released only when ClosePanel removes each one and clears the
    /// list.
    /// </summary>
    protected List<uint> m_WatchItemThisIds = new List<uint>();
    /// <summary>
    /// Latest info reply, null until the first one arrives; each of the six *State methods returns
    /// NotComplete while it is null.
    /// </summary>
    protected RetActivenessInfoClientCmd activenessInfo = null;
    /// <summary>
    /// Server time at which activenessInfo was received; the online-time properties measure elapsed
    /// time from it, and OnTimer30Second compares its day with the current day.
    /// </summary>
    protected DateTime m_SyncInfoTime = new DateTime();

    /// <summary>
    /// Current tab; its integer value doubles as the ShowCurTap case number and the N in button
    /// names Button_N. ShowCurTap overwrites it, and ClosePanel resets it to Activeness.
    /// </summary>
    private WelfareType m_CurWelfareType = WelfareType.WelfareType_Activeness;
    /// <summary>
    /// Keyed by activeness task id; WantToShowPanel adds only ids not yet present, and ClosePanel
    /// clears it.
    /// </summary>
    protected Dictionary<int, ActivenessData> m_ActivenessData = new Dictionary<int, ActivenessData>();
    /// <summary>
    /// The welfare dictionaries are filled by PreGetState only while empty, so they are rebuilt
    /// from RCD after ClosePanel clears them.
    /// </summary>
    protected Dictionary<int, WelfareData> m_ActiveWelfareData = new Dictionary<int, WelfareData>();
    protected Dictionary<int, WelfareData> m_NewServerWelfareData = new Dictionary<int, WelfareData>();
    protected Dictionary<int, WelfareData> m_SignContinuousWelfareData = new Dictionary<int, WelfareData>();
    protected Dictionary<int, WelfareData> m_SignTotalWelfareData = new Dictionary<int, WelfareData>();
    protected Dictionary<int, WelfareData> m_OnlineTimeWelfareData = new Dictionary<int, WelfareData>();
    /// <summary>
    /// ClosePanel does not clear this dictionary, so PreGetState fills it only on the first
    /// request.
    /// </summary>
    protected Dictionary<int, WelfareData> m_LevelWelfareData = new Dictionary<int, WelfareData>();
    /// <summary>
    /// First online tier, in grid order, whose LoginTime in minutes is still above the current
    /// online minutes; chosen by ResetOnlineWelfareState and null when every tier is reached.
    /// </summary>
    private WelfareData m_OnlineData = null;
    /// <summary>
    /// Total sign-in tier shown in the SignTotalBg box; picked by ResetSignTotalWelfare and claimed
    /// through GetTotalWelfare.
    /// </summary>
    private WelfareData m_TotalData = null;
    /// <summary>
    /// Set by WantToShowPanel so that the next info reply opens the panel; ShowPanel,
    /// ShowPanelSubPage and ClosePanel clear it.
    /// </summary>
    private bool m_WantToShowPanel = false;

    public WelfarePanel()
    {
        Me = this;
    }

    /// <summary>
    /// The panel flags are set before base.OnPanelAttach so the base can apply them. The item-grid
    /// agents are then converted, and named children are cached. Tab roots must be found before the
    /// lookups that search beneath them.
    /// </summary>
    protected override void OnPanelAttach()
    {
        IsNeedAdjustPanelDepth = true;
        IsNeedCullColliderEvent = false;
        IsNeedShowPlayerCurrency = false;
        IsNeedShowPanelEffect = true;
        base.OnPanelAttach();

        // Passing true includes inactive children, so agents inside hidden tabs are converted too.
        var itemGridAgents = gameObject.GetComponentsInChildren<UIItemGridAgent>(true);
        UIItemGrid itemGrid;
        foreach (var agent in itemGridAgents)
        {
            // Adds a UIItemGrid to the agent's object, unless it already has one, and copies the
            // agent's settings into it.
            itemGrid = CoreUtility.AttachUniqueComponent<UIItemGrid>(agent.gameObject);
            if (itemGrid)
            {
                itemGrid.CopyFromAgent();
            }
        }
        m_ActiveWelfareObj = CoreUtility.findGameObject(gameObject, "ActiveWelfare");
        m_NewServerWelfareObj = CoreUtility.findGameObject(gameObject, "NewServerWelfare");
        m_SignContinuousWelfareObj = CoreUtility.findGameObject(gameObject, "SignContinuousWelfare");
        m_OnlineWelfareObj = CoreUtility.findGameObject(gameObject, "OnlineWelfare");
        m_LevelWelfareObj = CoreUtility.findGameObject(gameObject, "LevelWelfare");
        // Searched under tab roots found above, so reordering these lookups before the root
        // lookups would leave them searching a null root.
        m_NewServerGridObj = CoreUtility.findGameObject(m_NewServerWelfareObj, "NewServerGrid");
        m_NewServerDayObj = CoreUtility.findGameObject(m_NewServerWelfareObj, "DayGrid");
        m_SignGridObj = CoreUtility.findGameObject(m_SignContinuousWelfareObj, "SignGrid");
        m_OnlineGridObj = CoreUtility.findGameObject(m_OnlineWelfareObj, "OnlineGrid");
        m_GetBagGridObj = CoreUtility.findGameObject(gameObject, "GetBagGrid");
        m_PackageGridObj = CoreUtility.findGameObject(gameObject, "PackageBagGrid");
        // findGameObjectX takes a dot-separated path, so these containers depend on the exact
        // hierarchy Background.<Tab>.Panel.Parent.
        m_NewServerParentObj = CoreUtility.findGameObjectX(gameObject, "Background.NewServerWelfare.Panel.Parent");
        m_SignContinuousParentObj = CoreUtility.findGameObjectX(gameObject, "Background.SignContinuousWelfare.Panel.Parent");
        m_OnlineTimeParentObj = CoreUtility.findGameObjectX(gameObject, "Background.OnlineWelfare.Panel.Parent");
        
        m_ActiveGridObj = CoreUtility.findGameObject(m_ActiveWelfareObj, "ActiveGrid");
        m_ActiveResultGridObj = CoreUtility.findGameObject(m_ActiveWelfareObj, "ActiveResultGrid");
        m_ActiveParentObj = CoreUtility.findGameObjectX(m_ActiveWelfareObj, "ActiveGetBg.Panel.Parent");
        m_ActiveResultParentObj = CoreUtility.findGameObjectX(m_ActiveWelfareObj, "ActiveResultBg.Panel.Parent");
        m_ButtonsObj = CoreUtility.findGameObject(gameObject, "Buttons");
        m_SignTotalBgObj= CoreUtility.findGameObject(m_SignContinuousWelfareObj, "SignTotalBg");
        m_LevelGridObj = CoreUtility.findGameObject(m_LevelWelfareObj, "LevelGrid");
        m_LevelParentObj = CoreUtility.findGameObjectX(m_LevelWelfareObj, "Panel.Parent");
    }

    /// <summary>
    /// Entry point for opening the panel. The panel is not shown here: the flag makes
    /// OnRetActivenessInfoClient show it once the server reply arrives.
    /// </summary>
    public void WantToShowPanel()
    {
        List<Activeness> actives = GetMyActiveness();
        for (int i = 0, icount = actives.Count; i < icount; ++i)
        {
            // Skips ids already present, because Dictionary.Add throws on a duplicate key and this
            // method can run again before ClosePanel clears the dictionary.
            if (!m_ActivenessData.ContainsKey((int)actives[i].id))
            {
                ActivenessData data = new ActivenessData();
                data.activeness = actives[i];
                m_ActivenessData.Add((int)actives[i].id, data);
            }
        }
        m_WantToShowPanel = true;
        RequireWelfareServerData();
    }

    /// <summary>
    /// Shows the panel and rebuilds the current tab. Hiding must come before showing (tabs, then
    /// button highlights) so that only the current tab and its button stay active.
    /// </summary>
    public override void ShowPanel()
    {
        m_WantToShowPanel = false;
        base.ShowPanel();

        // Nothing below can run without the panel's object, because every step looks up its
        // children.
        if (null == gameObject)
            return;

        // Both calls return or do nothing harmful before a reply: ResetButtonState returns while
        // activenessInfo is null, and each state check then yields NotComplete.
        ResetButtonState();
        ResetRedTips();
        HideAllTab();
        ShowCurTap((int)m_CurWelfareType);
        HideButtonSelect();
        ShowButtonSelect(m_CurWelfareType);
    }

    /// <summary>
    /// Resets the panel so the next open starts fresh. Caches are cleared so PreGetState reloads
    /// from RCD, cloned grids are destroyed, preview items released, timers removed and the tab
    /// reset to Activeness before the base closes the panel.
    /// </summary>
    public override void ClosePanel()
    {
        m_ActivenessData.Clear();
        m_ActiveWelfareData.Clear();
        m_NewServerWelfareData.Clear();
        m_SignContinuousWelfareData.Clear();
        m_SignTotalWelfareData.Clear();
        m_OnlineTimeWelfareData.Clear();
        CoreUtility.DestroyAllChildrenImmediate(m_ActiveParentObj);
        CoreUtility.DestroyAllChildrenImmediate(m_ActiveResultParentObj);
        CoreUtility.DestroyAllChildrenImmediate(m_NewServerParentObj);
        CoreUtility.DestroyAllChildrenImmediate(m_SignContinuousParentObj);
        CoreUtility.DestroyAllChildrenImmediate(m_OnlineTimeParentObj);

        // Each preview item id is removed from ItemManager; the list is cleared only after the
        // loop so no id is skipped.
        var count = m_WatchItemThisIds.Count;
        for (var i = 0; i < count; ++i)
        {
            TSingleton<ItemManager>.Me.RemoveTempItem(m_WatchItemThisIds[i]);
        }

        m_WatchItemThisIds.Clear();

        UtilGlobalTimer._RemoveTimer(OnTimer30Second);
        UtilGlobalTimer._RemoveTimer(OnTimer500ms);

        m_CurWelfareType = WelfareType.WelfareType_Activeness;
        m_WantToShowPanel = false;

        base.ClosePanel();
    }

    /// <summary>
    /// subPage is zero-based while tab values start at 1, so subPage 4 selects value 5
    /// (OnlineTime). A value with no case in ShowCurTap leaves every tab hidden.
    /// </summary>
    public override void ShowPanelSubPage(int subPage)
    {
        m_WantToShowPanel = false;
        base.ShowPanelSubPage(subPage);
        m_CurWelfareType = (WelfareType)(subPage+1);
        if (null == gameObject)
            return;

        HideAllTab();
        ShowCurTap(subPage + 1);
        HideButtonSelect();
        ShowButtonSelect(m_CurWelfareType);
    }

	/// <summary>
	/// Hides the HUD when no other panel is on VisiblePanelStack, then registers the 30 s and 0.5 s
	/// timer callbacks that ClosePanel later removes.
	/// </summary>
	public override void OnEnable()
	{
        if (VisiblePanelStack.Count <= 0)
        {
            HUDPanel.Me.ClosePanel();
        }
		base.OnEnable ();
		TSingletonX<UtilGlobalTimer>.Me.AddTimer(30f, OnTimer30Second, false);
		TSingletonX<UtilGlobalTimer>.Me.AddTimer(0.5f, OnTimer500ms, false);
	}

    /// <summary>
    /// Loads each tab's Welfare rows from the config table, only for dictionaries that are still
    /// empty. Two rows of the same type with the same Id would make Dictionary.Add throw.
    /// </summary>
    private void PreGetState()
    {
        if (m_ActiveWelfareData.Count == 0)
        {
            List<Welfare> welfares = GetActiveWelfares(WelfareType.WelfareType_Activeness);
            // Activeness tiers are inserted in ascending threshold order, which
            // ResetMyActivenessNum relies on when it stops at the first unreached tier.
            welfares.Sort(ActiveWelfareCompare);
            for (int i = 0, icount = welfares.Count; i < icount; ++i)
            {
                WelfareData newData = new WelfareData();
                newData.welfare = welfares[i];
                m_ActiveWelfareData.Add((int)welfares[i].Id, newData);
            }
        }
        if (m_NewServerWelfareData.Count == 0)
        {
            List<Welfare> welfares = GetActiveWelfares(WelfareType.WelfareType_NewServer);
            for (int i = 0, icount = welfares.Count; i < icount; ++i)
            {
                WelfareData newData = new WelfareData();
                newData.welfare = welfares[i];
                m_NewServerWelfareData.Add((int)welfares[i].Id, newData);
            }
        }

        if (m_SignContinuousWelfareData.Count == 0)
        {
            // 连续签到
            List<Welfare> welfares = GetActiveWelfares(WelfareType.WelfareType_SignContinuous);
            for (int i = 0, icount = welfares.Count; i < icount; ++i)
            {
                WelfareData newData = new WelfareData();
                newData.welfare = welfares[i];
                m_SignContinuousWelfareData.Add((int)welfares[i].Id, newData);
            }
        }
        if (m_OnlineTimeWelfareData.Count == 0)
        {
            // 在线时间段福利
            List<Welfare> welfares = GetActiveWelfares(WelfareType.WelfareType_OnlineTime);
            for (int i = 0, icount = welfares.Count; i < icount; ++i)
            {
                WelfareData newData = new WelfareData();
                newData.welfare = welfares[i];
                m_OnlineTimeWelfareData.Add((int)welfares[i].Id, newData);
            }
        }
        if (m_SignTotalWelfareData.Count == 0)
        {
            // 总的签到次数
            List<Welfare> welfares = GetActiveWelfares(WelfareType.WelfareType_SignTotal);
            for (int i = 0, icount = welfares.Count; i < icount; ++i)
            {
                WelfareData newData = new WelfareData();
                newData.welfare = welfares[i];
                m_SignTotalWelfareData.Add((int)welfares[i].Id, newData);
            }
        }
        if (m_LevelWelfareData.Count == 0)
        {
            // 等级福利
            List<Welfare> welfares = GetActiveWelfares(WelfareType.WelfareType_Level);
            for (int i = 0, icount = welfares.Count; i < icount; ++i)
            {
                WelfareData newData = new WelfareData();
                newData.welfare = welfares[i];
                m_LevelWelfareData.Add((int)welfares[i].Id, newData);
            }
        }
    }

    /// <summary>
    /// Assigned as ClickCallBack on reward grids and called by claim handlers for unclaimable
    /// rewards; does nothing when the tooltip panel is absent.
    /// </summary>
    private void ShowItemTips(ClientItemData data)
    {
        if (ToolTipPanel.Me != null)
        {
            ToolTipPanel.Me.ShowItemTipsPanel(data, NeedTipsSourceType.NeedTipsSourceType_WatchPlayer,
                ItemToolTipsLayout.Middle);
        }
    }

    /// <summary>
    /// Brings the HUD back, mirroring OnEnable, which may have hidden it.
    /// </summary>
    public override void OnDisable()
    {
        base.OnDisable();
        HUDPanel.Me.ShowPanel();
    }

    /// <summary>
    /// Turns off the Select highlight under Button_1 through Button_6; buttons or highlights that
    /// are missing are skipped.
    /// </summary>
    private void HideButtonSelect()
    {
        for (int i = 1, icount = 6; i <= icount; ++i)
        {
            var btn = CoreUtility.findGameObject(m_ButtonsObj, "Button_"+i.ToString());
            if (null != btn)
            {
                var go = CoreUtility.findGameObject(btn, "Select");
                if (null != go)
                {
                    go.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Builds the button name from the enum value, so WelfareType_OnlineTime (5) highlights
    /// Button_5.
    /// </summary>
    private void ShowButtonSelect(WelfareType welfareType)
    {
        var btn = CoreUtility.findGameObject(m_ButtonsObj, "Button_" + ((int)welfareType).ToString());
        if (null != btn)
        {
            var go = CoreUtility.findGameObject(btn, "Select");
            if (null != go)
            {
                go.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Same Button_N lookup as ShowButtonSelect, toggling the RedTips child instead of the
    /// highlight.
    /// </summary>
    private void SetButtonRedOn(WelfareType welfareType, bool isOn)
    {
        var btn = CoreUtility.findGameObject(m_ButtonsObj, "Button_" + ((int)welfareType).ToString());
        if (null != btn)
        {
            var go = CoreUtility.findGameObject(btn, "RedTips");
            if (null != go)
            {
                go.SetActive(isOn);
            }
        }
    }

    /// <summary>
    /// The tab button carries its target WelfareType value in NGUIX_UIUserData.IntValue; buttons
    /// without that component are ignored.
    /// </summary>
    private void OnTabValueChange(GameObject obj)
    {
        var userdata = obj.GetComponent<NGUIX_UIUserData>();
        if (null == userdata)
            return;
        _OnTabValueChange((WelfareType)userdata.IntValue);
    }

    /// <summary>
    /// ShowCurTap updates m_CurWelfareType, so ShowButtonSelect must run after it to highlight the
    /// new tab rather than the old one.
    /// </summary>
    private void _OnTabValueChange(WelfareType value)
    {
        HideAllTab();
        ShowCurTap((int)value);
        HideButtonSelect();
        ShowButtonSelect(m_CurWelfareType);
    }

    /// <summary>
    /// PreGetState runs first so the dictionaries exist when the replies arrive. The two requests
    /// produce the replies taken by OnRetActivenessValueInfoClient (per-task counts) and
    /// OnRetActivenessInfoClient (counters and gift flags).
    /// </summary>
    public void RequireWelfareServerData()
    {
        PreGetState();
        GetActivenessValueInfoClientCmd cmd = new GetActivenessValueInfoClientCmd();
        Network.Message.SendCommand(ClientCmdFirstNumber.ACTIVITY_CLIENTCMD, activity_command.GET_ACTIVENESS_VALUE_INFO_CLIENTCMD_C, cmd);

        GetActivenessInfoClientCmd cmd1 = new GetActivenessInfoClientCmd();
        Network.Message.SendCommand(ClientCmdFirstNumber.ACTIVITY_CLIENTCMD, activity_command.GET_ACTIVENESS_INFO_CLIENTCMD_C, cmd1);
    }

    #region 显示和共用函数

    /// <summary>
    /// Activates one tab root, rebuilds its grids and records the tab as current. Value 4 has no
    /// case, so it shows nothing and leaves m_CurWelfareType unchanged.
    /// </summary>
    private void ShowCurTap(int val)
    {
        switch(val)
        {
            case 1:
                m_ActiveWelfareObj.SetActive(true);
                ShowActiveWelfare();
                m_CurWelfareType = WelfareType.WelfareType_Activeness;
                break;
            case 2:
                m_NewServerWelfareObj.SetActive(true);
                ShowNewServerWelfare();
                m_CurWelfareType = WelfareType.WelfareType_NewServer;
                break;
            case 3:
                m_SignContinuousWelfareObj.SetActive(true);
                ShowSignContinuousfare();
                m_CurWelfareType = WelfareType.WelfareType_SignContinuous;
                break;
            case 5:
                m_OnlineWelfareObj.SetActive(true);
                ShowOnlineTimeWelfare();
                m_CurWelfareType = WelfareType.WelfareType_OnlineTime;
                break;
            case 6:
                m_LevelWelfareObj.SetActive(true);
                ShowLevelWelfare();
                m_CurWelfareType = WelfareType.WelfareType_Level;
                break;
        }
    }

    private void HideAllTab()
    {
        m_ActiveWelfareObj.SetActive(false);
        m_NewServerWelfareObj.SetActive(false);
        m_SignContinuousWelfareObj.SetActive(false);
        m_OnlineWelfareObj.SetActive(false);
        m_LevelWelfareObj.SetActive(false);
    }

    /// <summary>
    /// Re-lays out the UITable, then resets the enclosing scroll view so the list starts from its
    /// initial position; does nothing if the object has no UITable.
    /// </summary>
    private void ResetPosition(GameObject tableObj)
    {
        if (null == tableObj)
            return;

        var uiTable = tableObj.GetComponent<UITable>();
        if (uiTable)
        {
            uiTable.Reposition();
            var scrollView = tableObj.GetComponentInParent<UIScrollView>();
            if (scrollView)
            {
                scrollView.ResetPosition();
            }
        }
    }

    /// <summary>
    /// Compares only DateTime.Day (day of month) of current server time and sync time. Once the
    /// reply updates m_SyncInfoTime, the days match again and the resend stops; before any reply
    /// the default sync time can trigger it.
    /// </summary>
    private void OnTimer30Second()
    {
        if (TSingleton<Network.MsgDataHolder.TimeMsg>.Me.GetServerTime().Day != m_SyncInfoTime.Day)
        {
            // 如果不是同一天就重发网络指令
            GetActivenessInfoClientCmd cmd = new GetActivenessInfoClientCmd();
            Network.Message.SendCommand(ClientCmdFirstNumber.ACTIVITY_CLIENTCMD, activity_command.GET_ACTIVENESS_INFO_CLIENTCMD_C, cmd);
        }
    }

    /// <summary>
    /// Only the online tab changes with time alone, so only it is refreshed: countdown text first,
    /// then grid states.
    /// </summary>
    private void OnTimer500ms()
    {
        if (WelfareType.WelfareType_OnlineTime == m_CurWelfareType)
        {
            _ResetCurOnlineTime();
            ResetWelfareState(m_CurWelfareType);
        }
    }

    /// <summary>
    /// Stores the reply and its server timestamp, and updates the HUD flag even when the panel is
    /// closed. The panel is then shown only if WantToShowPanel asked for it or it is already
    /// active, and the button states and red tips are refreshed.
    /// </summary>
    public void OnRetActivenessInfoClient(RetActivenessInfoClientCmd cmd)
    {
        activenessInfo = cmd;
        m_SyncInfoTime = TSingleton<Network.MsgDataHolder.TimeMsg>.Me.GetServerTime();

        if (HUDPanel.Me != null)
        {
            HUDPanel.Me.EnableWelfareFlag(HaveWelfareCanGet());
        }

        // Without a panel object, the panel is shown only if a request is pending; no refresh
        // follows here.
        if (null == this.gameObject)
        {
            if (m_WantToShowPanel)
                ShowPanel();
            return;
        }

        // A reply that arrives while the panel is neither requested nor on screen only updates the
        // stored data and the HUD flag.
        if (!m_WantToShowPanel && !gameObject.activeInHierarchy)
            return;

        if (!visible)
        {
            ShowPanel();
        }

        ResetButtonState();
        ResetRedTips();
    }

    /// <summary>
    /// Updates hadNum for known tasks from the server's per-task records. A record counts only if
    /// its day equals today's zero-based day of year: server date 1 February gives DayOfYear 32, so
    /// today is 31. Any other day resets the count to 0, and records for ids not in
    /// m_ActivenessData are ignored.
    /// </summary>
    public void OnRetActivenessValueInfoClient(RetActivenessValueInfoClientCmd cmd)
    {
        if (null == cmd || cmd.num <= 0)
            return;

        DateTime now = TSingleton<Network.MsgDataHolder.TimeMsg>.Me.GetServerTime();
        ushort today = (ushort)(now.DayOfYear - 1);
        // Iterates records.Length; cmd.num is used only by the early return above.
        for (int i = 0, icount = cmd.records.Length; i < icount; ++i)
        {
            ActivenessData activeData = null; 
            if (m_ActivenessData.TryGetValue((int)cmd.records[i].id, out activeData) )
            {
                if (cmd.records[i].day == today)
                    activeData.hadNum = cmd.records[i].added_times;
                else
                    activeData.hadNum = 0;
            }
        }
        if (null == this.gameObject)
            return;
        // The task rows are rebuilt only while the panel is visible in the hierarchy; otherwise
        // the new counts appear on the next ShowActiveWelfare.
        if (gameObject.activeInHierarchy)
        {
            ResetActivenessData();
        }
    }

    // 重置按钮的状态
    private void ResetButtonState()
    {
        if (null == activenessInfo)
            return;

        if (WelfareType.WelfareType_Activeness == m_CurWelfareType)
        {
            ResetActiveResultState();
        }
        else
        {
            ResetWelfareState(m_CurWelfareType);
        }
    }
    #endregion

    #region 活跃度
    /// <summary>
    /// The clicked button's nearest NGUIX_UIUserData holds the tier Id. The claim is sent only when
    /// the tier is currently claimable; other states do nothing.
    /// </summary>
    private void OnActiveWelfareGetClick(GameObject obj)
    {
        var userdata = obj.GetComponentInParent<NGUIX_UIUserData>();
        if (null == userdata)
            return;

        WelfareData welfareData = null;
        if (!m_ActiveWelfareData.TryGetValue(userdata.IntValue, out welfareData))
        {
            return;
        }

        var state = ActiveWelfareState(welfareData);
        if (WelfarePanel.WelfareGetState.WelfareGetState_CanGet == state)
        {
            GetActivenessGiftClientCmd cmd = new GetActivenessGiftClientCmd();
            cmd.id = welfareData.welfare.Id;
            Network.Message.SendCommand(ClientCmdFirstNumber.ACTIVITY_CLIENTCMD, activity_command.GET_ACTIVENESS_GIFT_CLIENTCMD_C, cmd);
        }
    }

    /// <summary>
    /// A tier is claimable once MyActivenessNum reaches its threshold and bit GotFlag-1 of
    /// m_activeness_gift_flag is clear. Example: GotFlag 3 gives mask 1&lt;&lt;2 = 4; with flag
    /// word 5 (binary 101) that bit is set, so the tier counts as already claimed.
    /// </summary>
    protected WelfareGetState ActiveWelfareState(WelfareData welfareData)
    {
        if (null == welfareData || null == welfareData.welfare || null == activenessInfo)
            return WelfareGetState.WelfareGetState_NotComplete;

        if (MyActivenessNum < welfareData.welfare.activeness)
        {
            return WelfareGetState.WelfareGetState_NotComplete;
        }
        UInt32 tempVal = 1;
        var flag = tempVal << (int)(welfareData.welfare.GotFlag - 1);
        if (0 != (activenessInfo.m_activeness_gift_flag & flag))
        {
            return WelfareGetState.WelfareGetState_GetAlread;
        }
        return WelfareGetState.WelfareGetState_CanGet;
    }

    /// <summary>
    /// Rebuilds both activeness lists: the daily task rows through ResetActivenessData, and one
    /// reward grid per tier named ActiveResultGrid_0, _1 and so on in dictionary order. It then
    /// styles the tiers, lays them out and updates the progress bar.
    /// </summary>
    private void ShowActiveWelfare()
    {
        CoreUtility.DestroyAllChildrenImmediate(m_ActiveParentObj);
        CoreUtility.DestroyAllChildrenImmediate(m_ActiveResultParentObj);
        ResetActivenessData();

        CoreUtility.DestroyAllChildrenImmediate(m_ActiveResultParentObj);
        var itr = m_ActiveWelfareData.GetEnumerator();
        int i = 0;
        GameObject obj = null;
        while (itr.MoveNext())
        {
            obj = NGUITools.AddChild(m_ActiveResultParentObj, m_ActiveResultGridObj);
            if (null != obj)
            {
                obj.name = "ActiveResultGrid_"+i.ToString();
                i++;
                SetActiveResultGridData(obj, itr.Current.Value);
            }
        }
        ResetActiveResultState();

        ResetPosition(m_ActiveResultParentObj);
        ResetMyActivenessNum();
    }

    /// <summary>
    /// Destroys and recreates one task row per entry in m_ActivenessData, then re-lays out the
    /// list; OnRetActivenessValueInfoClient calls it to show new counts.
    /// </summary>
    private void ResetActivenessData()
    {
        CoreUtility.DestroyAllChildrenImmediate(m_ActiveParentObj);
        var itr = m_ActivenessData.GetEnumerator();
        int i= 0;
        GameObject obj;
        while (itr.MoveNext())
        {
            obj = NGUITools.AddChild(m_ActiveParentObj, m_ActiveGridObj);
            if (null != obj)
            {
                SetActiveGridData(obj, itr.Current.Value);
            }
            ++i;
        }
        ResetPosition(m_ActiveParentObj);
    }

    /// <summary>
    /// Walks tiers in stored (ascending) order and stops at the first unreached one. Example:
    /// thresholds 20, 50 and 100 with value 35 stop at 50, giving bar 0.7 and label "35/50". When
    /// every tier is reached, the last tier is kept, so the bar is full and shows "100/100".
    /// </summary>
    private void ResetMyActivenessNum()
    {
        bool isNoComplete = false;
        WelfareData maxActivenessData = null;
        var itr = m_ActiveWelfareData.Values.GetEnumerator();
        while (itr.MoveNext())
        {
            maxActivenessData = itr.Current;
            if (WelfareGetState.WelfareGetState_NotComplete == ActiveWelfareState(itr.Current))
            {
                isNoComplete = true;
                break;
            }
        }

        if (isNoComplete)
        {
            UIControlUtil.SetProgressBarPercentAndSprite(m_ActiveWelfareObj, "Exp_progress", (float)MyActivenessNum / (float)maxActivenessData.welfare.activeness);
            UIControlUtil.SetLabelText(m_ActiveWelfareObj, "Exp_Label", MyActivenessNum.ToString() + "/" + maxActivenessData.welfare.activeness.ToString());
        }
        else
        {
            UIControlUtil.SetProgressBarPercentAndSprite(m_ActiveWelfareObj, "Exp_progress", 1);
            UIControlUtil.SetLabelText(m_ActiveWelfareObj, "Exp_Label", maxActivenessData.welfare.activeness + "/" + maxActivenessData.welfare.activeness.ToString());
        }
    }

    /// <summary>
    /// Tags the grid with the tier Id and previews a single reward. The first award item takes
    /// priority, then stone, then Money, each as a temporary item with its amount. Amounts above
    /// 100000 get a Count label in units of 10000 plus a localized suffix: 250000 shows 25, and
    /// 123456 shows 12 because the division truncates.
    /// </summary>
    private void SetActiveResultGridData(GameObject obj, WelfareData data)
    {
        if (null == obj || null == data || null == data.welfare)
            return;

        obj.SetActive(true);

        var userdata = obj.GetComponentInChildren<NGUIX_UIUserData>();
        if (null != userdata)
        {
            userdata.IntValue = data.welfare.Id;
        }

        var awards = data.welfare.AwardItems;
        if (awards.Count > 0)
        {
            // A temporary item is created from the base id and recorded in m_WatchItemThisIds so
            // ClosePanel can release it.
            uint itemId = TSingleton<ItemManager>.Me.AddTempItemByBaseId(awards[0].item_id);
            m_WatchItemThisIds.Add(itemId);
            ClientItemData item = TSingleton<ItemManager>.Me.GetTempItem(itemId);
            item.ServerData.item_base.num = awards[0].item_num;
            UIItemGrid itemgrid = CoreUtility.findGameObjectComponent<UIItemGrid>(obj, "PackageBagGrid");
            if (null != itemgrid)
            {
                itemgrid.ClickCallBack = ShowItemTips;
                itemgrid.SetGridItem(item);
            }
            // Only the award-item path gets a tooltip click callback; the stone and Money paths
            // just display the grid.
            return;
        }
        else if (data.welfare.stone > 0)
        {
            uint itemId = TSingleton<ItemManager>.Me.AddTempItemByBaseId(1004);
            m_WatchItemThisIds.Add(itemId);
            ClientItemData money = TSingleton<ItemManager>.Me.GetTempItem(itemId);
            money.ServerData.item_base.num = data.welfare.stone;
            UIItemGrid item = CoreUtility.findGameObjectComponent<UIItemGrid>(obj, "PackageBagGrid");
            if (null != item)
            {
                item.SetGridItem(money);
                if (data.welfare.stone > 100000)
                {
                    UInt32 space = data.welfare.stone / 10000;
                    string strSpace = space.ToString() + Localization.Get("Welfare_Wan");
                    UIControlUtil.SetLabelText(item.gameObject, "Count", strSpace);
                }
            }
            
        }
        else if (data.welfare.Money > 0)
        {
            uint itemId = TSingleton<ItemManager>.Me.AddTempItemByBaseId(1005);
            m_WatchItemThisIds.Add(itemId);
            ClientItemData money = TSingleton<ItemManager>.Me.GetTempItem(itemId);
            money.ServerData.item_base.num = data.welfare.Money;
            UIItemGrid item = CoreUtility.findGameObjectComponent<UIItemGrid>(obj, "PackageBagGrid");
            if (null != item)
            {
                item.SetGridItem(money);
            }

            if (data.welfare.Money > 100000)
            {
                string strSpace = (data.welfare.Money / 10000).ToString() + Localization.Get("Welfare_Wan");
                UIControlUtil.SetLabelText(item.gameObject, "Count", strSpace);
            }
            
        }
    }

    /// <summary>
    /// Includes inactive children (true). Each user-data component sits on a child of the tier
    /// grid, so the styling is applied to its parent object; the table is re-laid out afterward.
    /// </summary>
    private void ResetActiveResultState()
    {
        var gridUerData = m_ActiveResultParentObj.GetComponentsInChildren<NGUIX_UIUserData>(true);
        for (int i = 0, icount = gridUerData.Length; i < icount; ++i)
        {
            WelfareData welfareData = null;
            if (m_ActiveWelfareData.TryGetValue(gridUerData[i].IntValue, out welfareData))
            {
                _ResetActiveResultState(gridUerData[i].gameObject.transform.parent.gameObject, welfareData);
            }
        }
        ResetPosition(m_ActiveResultParentObj);
    }

    /// <summary>
    /// Writes the tier's activeness requirement into GetNeed, then sets the Mask overlay (claimed)
    /// and the CanGet marker (claimable); both are off while the tier is unreached.
    /// </summary>
    private void _ResetActiveResultState(GameObject gridObj, WelfareData welfareData)
    {
        if (null == gridObj || null == welfareData)
            return;

        UILabel stateLabel = CoreUtility.findGameObjectComponent<UILabel>(gridObj, "StateLabel");
        var state = ActiveWelfareState(welfareData);

        // 领取条件
        UIControlUtil.SetLabelText(gridObj.gameObject, "GetNeed", welfareData.welfare.activeness.ToString() + Localization.Get("Welfare_Value"));

        var mask = CoreUtility.findGameObject(gridObj, "Mask");
        var canGet = CoreUtility.findGameObject(gridObj, "CanGet");
        if (WelfareGetState.WelfareGetState_NotComplete == state)
        {
            mask.SetActive(false);
            canGet.SetActive(false);
        }
        else if (WelfareGetState.WelfareGetState_GetAlread == state)
        {
            mask.SetActive(true);
            canGet.SetActive(false);
        }
        else
        {
            mask.SetActive(false);
            canGet.SetActive(true);
        }
    }

    /// <summary>
    /// Orders tiers by ascending activeness threshold; a null on either side counts as equal.
    /// </summary>
    private int ActiveWelfareCompare(Welfare left, Welfare right)
    {
        if (null == left || null == right)
            return 0;

        return left.activeness.CompareTo(right.activeness);
    }
    #endregion

    #region 活跃度完成度
    /// <summary>
    /// Fills one daily task row and tags it with the task id. The task counts as done when hadNum
    /// reaches limit, and the ToComplete button shows only for unfinished tasks with a non-empty
    /// Skip. The row name starts with active_0 for unfinished and active_1 for done, followed
    /// directly by the id (done task 12 becomes "active_112"), so a name-ordered table lists
    /// unfinished rows first.
    /// </summary>
    private void SetActiveGridData(GameObject obj, ActivenessData active)
    {
        if (null == active || active.activeness == null || null == obj)
            return;

        NGUIX_UIUserData userdata = obj.GetComponent<NGUIX_UIUserData>();
        if (null != userdata)
        {
            userdata.IntValue = active.activeness.id;
        }
        
        GameObject toComplete = CoreUtility.findGameObject(obj, "ToComplete");
        GameObject completeAlready = CoreUtility.findGameObject(obj, "CompleteAlready");
        bool canSkip = !string.IsNullOrEmpty(active.activeness.Skip);
        bool hadSkip = false;
        if (active.hadNum >= active.activeness.limit)
            hadSkip = true;
        if (null != completeAlready)
            completeAlready.SetActive(hadSkip);
        if (null != toComplete)
            toComplete.SetActive(hadSkip ? false : canSkip);
        if (hadSkip)
        {
            obj.name = "active_1"+active.activeness.id.ToString();
        }
        else
        {
            obj.name = "active_0" + active.activeness.id.ToString();
        }

        obj.SetActive(true);
        UIControlUtil.SetLabelText(obj, "Goal", active.activeness.note);
        UIControlUtil.SetLabelText(obj, "AddNum", "+" + active.activeness.AddActivenessValue + Localization.Get("Welfare_Value"));
        UIControlUtil.SetLabelText(obj, "Completeness", active.hadNum.ToString() + "/" + active.activeness.limit.ToString());
    }

    /// <summary>
    /// Probes RCD.Activeness with ids 1, 2, 3 and so on, and stops at the first missing id, so a
    /// gap in ids ends the scan. Tasks whose LevelLimit exceeds the player's Level are skipped;
    /// with no main player component the list is empty.
    /// </summary>
    protected List<Activeness> GetMyActiveness()
    {
        List<Activeness> listActiveness = new List<Activeness>();
        var mainPlayer = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();
        if (null == mainPlayer)
            return listActiveness;
        uint MainPlayerRoleLevel = mainPlayer.GetValueT<uint>("Level", 0);

        int index = 1;
        Activeness activeness = null;
        do 
        {
            activeness = RCD.Activeness((ushort)index++);
            if (null != activeness && activeness.LevelLimit <= MainPlayerRoleLevel)
                listActiveness.Add(activeness);
        }while (null != activeness);

        return listActiveness;
    }

    /// <summary>
    /// Linear scan of the whole welfare table, keeping rows whose Type byte equals the enum value,
    /// in table order.
    /// </summary>
    protected List<Welfare> GetActiveWelfares(WelfareType type)
    {
        List<Welfare> welfares = new List<Welfare>();
        for (int i = 0, icount = RCD.m_Welfare.Count; i < icount; ++i)
        {
            if ((Byte)type == RCD.m_Welfare[i].Type)
            {
                welfares.Add(RCD.m_Welfare[i]);
            }
        }

        return welfares;
    }
    /// <summary>
    /// Handler for a task row's ToComplete button; the row (the button's parent) carries the task
    /// id. Most ids close this panel and open another; id 1 and unlisted ids do nothing. Id 2 only
    /// switches this panel to the online tab, and ids 9 and 14 first check a precondition and post
    /// a chat message instead when it fails.
    /// </summary>
    private void ActiveToComplete(GameObject obj)
    {
        if (null == obj || null == obj.transform.parent)
            return;

        var userdata = obj.transform.parent.gameObject.GetComponent<NGUIX_UIUserData>();
        if (null == userdata)
            return;

        var data = RCD.Activeness((ushort)userdata.IntValue);
        if (null == data)
            return;

        switch (data.id)
        {
            case 1:  // 签到
                break;
            case 2:  // 累积在线时间
                // Switches tabs in place without closing, so the task list is not rebuilt until
                // the activeness tab is shown again.
                _OnTabValueChange(WelfareType.WelfareType_OnlineTime);
                break;
            case 3:
            case 4:  // 打Boss
                ClosePanel();
                if (null != WorldMapPanel.Me)
                    WorldMapPanel.Me.ShowPanel();
                break;
            case 5:  // 挑战及士兵
                ClosePanel();
                if (null != ArenaPanel.Me)
                    ArenaPanel.Me.ShowPanelSubPage(0);
                break;
            case 6:  //竞技场
                ClosePanel();
                if (null != ArenaPanel.Me)
                    ArenaPanel.Me.ShowPanelSubPage(1);
                break;
            case 7:  //多人摇钱树
                ClosePanel();
                if (null != MulPlayerPreparePanel.Me)
                    MulPlayerPreparePanel.Me.ShowPanel();
                break;
            case 8:  //噩梦龙塔
                ClosePanel();
                if (null != MagicDragonTowerPanel.Me)
                    MagicDragonTowerPanel.Me.WantToShowPanel();
                break;
            case 9:  // 军团BOSS
                EntityBaseComponent mainPlayer = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
                if (null == mainPlayer)
                {
                    break;
                }
                // Without guild info, a system chat tip is posted and the panel stays open.
                if (null == TSingleton<GuildManager>.Me.m_MyGuildInfo)
                {
                    TSingleton<ChatManager>.Me.AddSystemChannelMessage("[C9AC80]" + Localization.Get("Chat_NoGuildTips"));
                    break;
                }
                ClosePanel();
                if (null != GuildPanel.Me)
                    GuildPanel.Me.ShowPanel();
                break;
            case 10://悬赏榜
                ClosePanel();
                if (null != AwardTaskPanel.Me)
                    AwardTaskPanel.Me.ShowPanel();
                break;
            case 14://强化
                {
                    // Level gate read from UIControlEnable row 104; below that level, the
                    // formatted tip with the required level goes to the system channel and nothing
                    // opens.
                    UIControlEnable enableData = RCD.UIControlEnable(104);
                    if (null == enableData)
                        break;
                    EntityBaseComponent entityBase = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
                    if (null == entityBase)
                        break;
                    uint Level = entityBase.GetValueT<uint>("Level", 0);
                    if (Level < enableData.Level)
                    {
                        string tip = Localization.Get("Melting_StrengthTips1");
                        tip = string.Format(tip, enableData.Level);
                        TSingleton<ChatManager>.Me.AddSystemChannelMessage(ColorStringUtil.Red + tip);
                        break;
                    }
                    ClosePanel();
                    if (null != OperateEquipPanel.Me)
                        OperateEquipPanel.Me.StrengthWeaponDirectly(OperateType.OperateType_Strengthen);
                }
                break;
            case 15://高级炼化
                ClosePanel();
                if (null != DragonSoulListPanel.Me)
                    DragonSoulListPanel.Me.ShowPanel();
                break;
            case 16://普通炼化
                ClosePanel();
                DragonSoulListPanel.Me.ShowPanel();
                break;
        }
    }

    // IntValue 设置为这个礼包的Id
    private void SetNewGetGridData(GameObject obj, WelfareData data)
    {
        if (null == obj || null == data || null == data.welfare)
            return;

        obj.SetActive(true);
        List<AwardItem> awards = data.welfare.AwardItems;
        var userdata = obj.GetComponent<NGUIX_UIUserData>();
        if (null != userdata)
        {
            userdata.IntValue = data.welfare.Id;
        }
        if (awards.Count > 0)
        {
            uint itemId = TSingleton<ItemManager>.Me.AddTempItemByBaseId(awards[0].item_id);
            m_WatchItemThisIds.Add(itemId);
            ClientItemData item = TSingleton<ItemManager>.Me.GetTempItem(itemId);
            item.ServerData.item_base.num = awards[0].item_num;
            UIItemGrid itemgrid = CoreUtility.findGameObjectComponent<UIItemGrid>(obj, "PackageBagGrid");
            if (null != itemgrid)
            {
                itemgrid.SetGridItem(item);
                return;
            }
        }
        else if (data.welfare.stone > 0)
        {
            uint itemId = TSingleton<ItemManager>.Me.AddTempItemByBaseId(1004);
            m_WatchItemThisIds.Add(itemId);
            ClientItemData money = TSingleton<ItemManager>.Me.GetTempItem(itemId);
            money.ServerData.item_base.num = data.welfare.stone;
            UIItemGrid item = CoreUtility.findGameObjectComponent<UIItemGrid>(obj, "PackageBagGrid");
            if (null != item)
            {
                item.SetGridItem(money);
                if (data.welfare.stone > 100000)
                {
                    UInt32 space = data.welfare.stone / 10000;
                    string strSpace = space.ToString() + Localization.Get("Welfare_Wan");
                    UIControlUtil.SetLabelText(item.gameObject, "Count", strSpace);
                }
            }

        }
        else if (data.welfare.Money > 0)
        {
            uint itemId = TSingleton<ItemManager>.Me.AddTempItemByBaseId(1005);
            m_WatchItemThisIds.Add(itemId);
            ClientItemData money = TSingleton<ItemManager>.Me.GetTempItem(itemId);
            money.ServerData.item_base.num = data.welfare.Money;
            UIItemGrid item = CoreUtility.findGameObjectComponent<UIItemGrid>(obj, "PackageBagGrid");
            if (null != item)
            {
                item.SetGridItem(money);
            }

            if (data.welfare.Money > 100000)
            {
                string strSpace = (data.welfare.Money / 10000).ToString() + Localization.Get("Welfare_Wan");
                UIControlUtil.SetLabelText(item.gameObject, "Count", strSpace);
            }
        }
    }
    #endregion

    /// <summary>
    /// Restyles the grids of one non-activeness tab. SignTotal does nothing here because
    /// ResetSignWelfareState already refreshes the total sign-in box.
    /// </summary>
    private void ResetWelfareState(WelfareType type)
    {
        switch (type)
        {
            case WelfareType.WelfareType_NewServer:
                ResetNewServerState();
                break;
            case WelfareType.WelfareType_SignContinuous:
                ResetSignWelfareState();
                break;
            case WelfareType.WelfareType_OnlineTime:
                ResetOnlineWelfareState();
                break;
            case WelfareType.WelfareType_Level:
                ResetLevelState();
                break;
            case WelfareType.WelfareType_SignTotal:

                break;
        }
    }

    /// <summary>
    /// Writes the header with the login count, destroys and recreates one grid per new-server
    /// welfare, then styles and lays them out.
    /// </summary>
    private void ShowNewServerWelfare()
    {
        string strCurrentDay = Localization.Get("Welfare_TispType2");
        strCurrentDay = string.Format(strCurrentDay, this.NewServerSignNum, this.NewServerSignNum);
        UIControlUtil.SetLabelText(m_NewServerWelfareObj, "Des", strCurrentDay);

        CoreUtility.DestroyAllChildrenImmediate(m_NewServerParentObj);
        foreach (var item in m_NewServerWelfareData)
        {
            GameObject obj = NGUITools.AddChild(m_NewServerParentObj, m_NewServerGridObj);
            SetNewServerGridData(obj, item.Value);
        }
        ResetNewServerState();

        ResetPosition(m_NewServerParentObj);
    }

    // 设置新服活动的数据
    // 一个格子表示一个礼包
    private void SetNewServerGridData(GameObject obj, WelfareData data)
    {
        if (null == obj || null == data || null == data.welfare)
            return;

        obj.SetActive(true);

        List<AwardItem> awards = data.welfare.AwardItems;
        var userdata = obj.GetComponent<NGUIX_UIUserData>();
        if (null != userdata)
        {
            userdata.IntValue = data.welfare.Id;
        }

        int space = NewServerShowNum;
        if (data.welfare.stone > 0)
        {
            uint itemId = TSingleton<ItemManager>.Me.AddTempItemByBaseId(1004);
            m_WatchItemThisIds.Add(itemId);
            ClientItemData money = TSingleton<ItemManager>.Me.GetTempItem(itemId);
            money.ServerData.item_base.num = data.welfare.stone;
            UIItemGrid item = CoreUtility.findGameObjectComponent<UIItemGrid>(obj, "PackageBagGrid_"+(NewServerShowNum-space).ToString());
            if (null != item)
            {
                item.SetGridItem(money);
                if (data.welfare.stone > 100000)
                {
                    UInt32 tempSpace = data.welfare.stone / 10000;
                    string strSpace = tempSpace.ToString() + Localization.Get("Welfare_Wan");
                    UIControlUtil.SetLabelText(item.gameObject, "Count", strSpace);
                }
            }
            // space counts remaining slots; each filled reward lowers it, which also moves the
            // next reward to the following slot name.
            space--;
        }

        if (space > 0 && data.welfare.Money > 0)
        {
            uint itemId = TSingleton<ItemManager>.Me.AddTempItemByBaseId(1005);
            m_WatchItemThisIds.Add(itemId);
            ClientItemData money = TSingleton<ItemManager>.Me.GetTempItem(itemId);
            money.ServerData.item_base.num = data.welfare.Money;
            UIItemGrid item = CoreUtility.findGameObjectComponent<UIItemGrid>(obj, "PackageBagGrid_" + (NewServerShowNum - space).ToString());
            if (null != item)
            {
                item.SetGridItem(money);
            }

            if (data.welfare.Money > 100000)
            {
                string strSpace = (data.welfare.Money / 10000).ToString() + Localization.Get("Welfare_Wan");
                UIControlUtil.SetLabelText(item.gameObject, "Count", strSpace);
            }
            space--;
        }

        if (space > 0 && data.welfare.Exp > 0)
        {
            uint itemId = TSingleton<ItemManager>.Me.AddTempItemByBaseId(1006);
            m_WatchItemThisIds.Add(itemId);
            ClientItemData money = TSingleton<ItemManager>.Me.GetTempItem(itemId);
            money.ServerData.item_base.num = data.welfare.Exp;
            UIItemGrid item = CoreUtility.findGameObjectComponent<UIItemGrid>(obj, "PackageBagGrid_" + (NewServerShowNum - space).ToString());
            if (null != item)
            {
                item.SetGridItem(money);
            }

            if (data.welfare.Exp > 100000)
            {
                string strSpace = (data.welfare.Exp / 10000).ToString() + Localization.Get("Welfare_Wan");
                UIControlUtil.SetLabelText(item.gameObject, "Count", strSpace);
            }
            space--;
        }

        if (space > 0 && awards.Count > 0)
        {
            for (int i = 0, icount = awards.Count; i < icount; ++i)
            {
                if (space <= 0)
                    break;
                uint itemId = TSingleton<ItemManager>.Me.AddTempItemByBaseId(awards[i].item_id);
                m_WatchItemThisIds.Add(itemId);
                ClientItemData item = TSingleton<ItemManager>.Me.GetTempItem(itemId);
                item.ServerData.item_base.num = awards[i].item_num;
                UIItemGrid itemgrid = CoreUtility.findGameObjectComponent<UIItemGrid>(obj, "PackageBagGrid_"+ (NewServerShowNum - space).ToString());
                if (null != itemgrid)
                {
                    itemgrid.ClickCallBack = ShowItemTips;
                    itemgrid.SetGridItem(item);
                }
                space--;
            }
        }
        // 活动时间
        var dayGrid = CoreUtility.findGameObjectComponent<UITable>(obj, "Day");
        // Each number becomes a sprite named number_honor_0 followed by the number, at depth 10
        // and pixel-perfect size; the Day table is repositioned afterward.
        var days = ColorStringUtil.UintToNumList(data.welfare.LoginDay);
        foreach (var day in days)
        {
            int num = (int)day;
            GameObject go = NGUITools.AddChild(dayGrid.gameObject, m_NewServerDayObj);
            go.SetActive(true);
            UISprite sprite = go.GetComponent<UISprite>();
            sprite.spriteName = "number_honor_0" + num.ToString();
            sprite.depth = 10;
            sprite.MakePixelPerfect();
        }
        dayGrid.Reposition();
    }

    /// <summary>
    /// Finds the grids' user data (active children only) and looks up each Id. Claimable grids are
    /// named WelfareServer_0_ and others WelfareServer_1_, followed by the Id padded to three
    /// digits (Id 7 gives "..._007"), so name order groups claimable grids first and keeps Ids in
    /// numeric order up to 999. Only claimed grids show the received text.
    /// </summary>
    private void ResetNewServerState()
    {
        var gridUerData = m_NewServerWelfareObj.GetComponentsInChildren<NGUIX_UIUserData>();
        for (int i = 0, icount = gridUerData.Length; i < icount; ++i )
        {
            WelfareData welfareData = null;
            m_NewServerWelfareData.TryGetValue(gridUerData[i].IntValue, out welfareData);
            if (null == welfareData)
                continue;

            var state = NewServerState(welfareData);
            UISprite getBtn = CoreUtility.findGameObjectComponent<UISprite>(gridUerData[i].gameObject, "GetButton");
            UILabel stateLabel = CoreUtility.findGameObjectComponent<UILabel>(gridUerData[i].gameObject, "GetState");
            if (WelfareGetState.WelfareGetState_NotComplete == state)
            {
                gridUerData[i].gameObject.name = "WelfareServer_1_" + gridUerData[i].IntValue.ToString("D3");
                getBtn.spriteName = "button_huge_03";
                stateLabel.text = Localization.Get("Welfare_ReciveNow");
            }
            else if (WelfareGetState.WelfareGetState_GetAlread == state)
            {
                gridUerData[i].gameObject.name = "WelfareServer_1_" + gridUerData[i].IntValue.ToString("D3");
                getBtn.spriteName = "button_huge_03";
                stateLabel.text = Localization.Get("Welfare_Recived2");
            }
            else
            {
                gridUerData[i].gameObject.name = "WelfareServer_0_" + gridUerData[i].IntValue.ToString("D3");
                getBtn.spriteName = "button_huge_02";
                stateLabel.text = Localization.Get("Welfare_ReciveNow");
            }
        }
        UITable uiTable = m_NewServerParentObj.GetComponent<UITable>();
        if (uiTable)
        {
            uiTable.Reposition();
        }
    }

    /// <summary>
    /// Claimable once m_login_times reaches LoginDay and bit GotFlag-1 of m_login_gift_flag is
    /// clear; otherwise NotComplete or GetAlread.
    /// </summary>
    protected WelfareGetState NewServerState(WelfareData welfareData)
    {
        if (null == welfareData || null == welfareData.welfare || null == activenessInfo)
            return WelfareGetState.WelfareGetState_NotComplete;

        if (activenessInfo.m_login_times < welfareData.welfare.LoginDay)
        {
            return WelfareGetState.WelfareGetState_NotComplete;
        }
        UInt32 tempVal = 1;
        var flag = tempVal << (int)(welfareData.welfare.GotFlag - 1);
        if (0 != (activenessInfo.m_login_gift_flag & flag))
        {
            return WelfareGetState.WelfareGetState_GetAlread;
        }
        return WelfareGetState.WelfareGetState_CanGet;
    }

    /// <summary>
    /// Sends the claim only when claimable; otherwise opens the tooltip for the item shown in the
    /// clicked grid.
    /// </summary>
    private void OnNewServerWelfareGetClick(GameObject obj)
    {
        var userdata = obj.GetComponentInParent<NGUIX_UIUserData>();
        if (null == userdata)
            return;

        WelfareData welfareData = null;
        if (!m_NewServerWelfareData.TryGetValue(userdata.IntValue, out welfareData))
        {
            return;
        }

        var state = NewServerState(welfareData);
        if (WelfarePanel.WelfareGetState.WelfareGetState_CanGet == state)
        {
            GetActivenessGiftClientCmd cmd = new GetActivenessGiftClientCmd();
            cmd.id = welfareData.welfare.Id;
            Network.Message.SendCommand(ClientCmdFirstNumber.ACTIVITY_CLIENTCMD, activity_command.GET_ACTIVENESS_GIFT_CLIENTCMD_C, cmd);
        }
        else
        {
            var grid = obj.GetComponent<UIItemGrid>();
            if (null != grid)
            {
                ShowItemTips(grid.GridItemData);
            }
        }
    }


    /// <summary>
    /// Rebuilds the sign-in grids. Each reward grid's click message is pointed at
    /// OnSignContinuousWelfareGetClick by name, so renaming that method breaks the click.
    /// </summary>
    private void ShowSignContinuousfare()
    {
        CoreUtility.DestroyAllChildrenImmediate(m_SignContinuousParentObj);
        foreach (var item in m_SignContinuousWelfareData)
        {
            GameObject obj = NGUITools.AddChild(m_SignContinuousParentObj, m_SignGridObj);
            SetNewGetGridData(obj, item.Value);
            NGUIX_UIPanelMessage itemClick = CoreUtility.findGameObjectComponent<NGUIX_UIPanelMessage>(obj, "PackageBagGrid");
            if (null != itemClick)
            {
                itemClick.FunctionName = "OnSignContinuousWelfareGetClick";
            }
        }
        ResetSignWelfareState();

        ResetPosition(m_SignContinuousParentObj);
    }

    /// <summary>
    /// Checked in order: the claimed bit (sign-1 in m_sign_flag), then equality with m_sign_index
    /// (claimable), then lower days (NotSign), and any later day stays NotComplete. Example with
    /// m_sign_index 4 and flag word 5 (binary 101): day 1 is claimed, day 2 NotSign, day 3 claimed,
    /// day 4 CanGet and day 5 NotComplete.
    /// </summary>
    protected WelfareGetState SignContinuousState(WelfareData welfareData)
    {
        if (null == welfareData || null == welfareData.welfare || null == activenessInfo)
            return WelfareGetState.WelfareGetState_NotComplete;
        UInt32 tempVal = 1;
        var flag = tempVal << (int)(welfareData.welfare.sign - 1);
        if (0 != (activenessInfo.m_sign_flag & flag))
        {
            return WelfareGetState.WelfareGetState_GetAlread;
        }
        if (activenessInfo.m_sign_index == welfareData.welfare.sign)
        {
            return WelfareGetState.WelfareGetState_CanGet;
        }
        else if (welfareData.welfare.sign < activenessInfo.m_sign_index)
        {
            return WelfareGetState.WelfareGetState_NotSign;
        }
        return WelfareGetState.WelfareGetState_NotComplete;
    }

    /// <summary>
    /// Labels each grid with its sign day and sets the overlays: claimed shows Mask1 and Mask,
    /// missed days show Mask1 and Mask2, and claimable shows CanGet. It then refreshes the total
    /// sign-in box, so both parts stay in step.
    /// </summary>
    private void ResetSignWelfareState()
    {
        var gridUerData = m_SignContinuousWelfareObj.GetComponentsInChildren<NGUIX_UIUserData>();
        for (int i = 0, icount = gridUerData.Length; i < icount; ++i)
        {
            WelfareData welfareData = null;
            m_SignContinuousWelfareData.TryGetValue(gridUerData[i].IntValue, out welfareData);
            if (null == welfareData)
                continue;

            var state = SignContinuousState(welfareData);
            GameObject canget = CoreUtility.findGameObject(gridUerData[i].gameObject, "CanGet");
            UISprite mask1 = CoreUtility.findGameObjectComponent<UISprite>(gridUerData[i].gameObject, "Mask1");
            UISprite mask2 = CoreUtility.findGameObjectComponent<UISprite>(gridUerData[i].gameObject, "Mask2");
            UISprite mask = CoreUtility.findGameObjectComponent<UISprite>(gridUerData[i].gameObject, "Mask");
            string strNeedSign = "[FFFFFF]" + Localization.Get("Welfare_GetTips1");
            strNeedSign = string.Format(strNeedSign, (int)welfareData.welfare.sign);
            UIControlUtil.SetLabelText(gridUerData[i].gameObject, "GetNeed", strNeedSign);
            if (WelfareGetState.WelfareGetState_NotComplete == state)
            {
                mask1.enabled = false;
                mask2.enabled = false;
                mask.enabled = false;
                canget.SetActive(false);
            }
            else if (WelfareGetState.WelfareGetState_GetAlread == state)
            {
                mask1.enabled = true;
                mask2.enabled = false;
                mask.enabled = true;
                canget.SetActive(false);
            }
            else if (WelfareGetState.WelfareGetState_NotSign == state)
            {
                mask1.enabled = true;
                mask2.enabled = true;
                mask.enabled = false;
                canget.SetActive(false);
            }
            else
            {
                mask1.enabled = false;
                mask2.enabled = false;
                mask.enabled = false;
                canget.SetActive(true);
            }
        }

        ResetSignTotalWelfare();
    }

    /// <summary>
    /// Reached through the message name set in ShowSignContinuousfare; claims when claimable,
    /// otherwise shows the clicked grid's item tooltip.
    /// </summary>
    private void OnSignContinuousWelfareGetClick(GameObject obj)
    {
        var userdata = obj.GetComponentInParent<NGUIX_UIUserData>();
        if (null == userdata)
            return;

        WelfareData welfareData = null;
        if (!m_SignContinuousWelfareData.TryGetValue(userdata.IntValue, out welfareData))
        {
            return;
        }

        var state = SignContinuousState(welfareData);
        if (WelfarePanel.WelfareGetState.WelfareGetState_CanGet == state)
        {
            GetActivenessGiftClientCmd cmd = new GetActivenessGiftClientCmd();
            cmd.id = welfareData.welfare.Id;
            Network.Message.SendCommand(ClientCmdFirstNumber.ACTIVITY_CLIENTCMD, activity_command.GET_ACTIVENESS_GIFT_CLIENTCMD_C, cmd);
        }
        else
        {
            var grid = obj.GetComponent<UIItemGrid>();
            if (null != grid)
            {
                ShowItemTips(grid.GridItemData);
            }
        }
    }

    /// <summary>
    /// Walks total sign-in tiers in dictionary order, which is table order. A tier equal to the
    /// count and unclaimed becomes claimable; an equal but claimed tier and lower tiers are passed
    /// over; the first higher tier becomes the NotComplete target. Example: tiers 5, 10 and 20 with
    /// count 10 and tier 10 claimed show tier 20 as "10/20" with 10 to go. When no tier is picked,
    /// m_TotalData keeps its previous value.
    /// </summary>
    private void ResetSignTotalWelfare()
    {
        WelfareGetState state = WelfareGetState.WelfareGetState_NotComplete;
        // 总的签到次数 ，根据签到次数寻找可领取的那一档奖励
        var enumerator = m_SignTotalWelfareData.Values.GetEnumerator();
        while (enumerator.MoveNext())
        {
            if (enumerator.Current.welfare.TotalSign == activenessInfo.m_total_sign_times)
            {
                // 如果此档可领取判断是否已经领取了
                UInt32 tempVal = 1;
                var flag = tempVal << (int)(enumerator.Current.welfare.GotFlag - 1);
                if (0 != (activenessInfo.m_total_sign_gift_flag & flag))
                {
                    continue;
                }
                else
                {
                    state = WelfareGetState.WelfareGetState_CanGet;
                    m_TotalData = enumerator.Current;
                    break;
                }
            }
            else if (enumerator.Current.welfare.TotalSign > activenessInfo.m_total_sign_times)
            {
                // 如果此档领取档次大于已有
                state = WelfareGetState.WelfareGetState_NotComplete;
                m_TotalData = enumerator.Current;
                break;
            }

        }

        // The box is hidden only while no tier has ever been picked.
        if (m_TotalData != null)
        {
            m_SignTotalBgObj.SetActive(true);
            var grid = CoreUtility.findGameObject(m_SignTotalBgObj, "GetBagGrid");
            if (null != grid)
            {
                SetNewGetGridData(grid, m_TotalData);
            }
            var canGet = CoreUtility.findGameObject(grid, "CanGet");
            if (null != canGet)
                canGet.SetActive(WelfareGetState.WelfareGetState_CanGet == state);
            if (WelfareGetState.WelfareGetState_CanGet == state)
            {
                // 如果此档礼包可以领取了，就显示已经签到了多少次
                UIControlUtil.SetLabelText(m_SignTotalBgObj, "GetNeed", "");
                var label = CoreUtility.findGameObjectComponent<UILabel>(m_SignTotalBgObj, "SignTotal");
                if (null != label)
                    label.text = Localization.Get("Welfare_CanReciveTips1");
            }
            else
            {
                UIControlUtil.SetLabelText(m_SignTotalBgObj, "GetNeed", activenessInfo.m_total_sign_times.ToString() + "/" + m_TotalData.welfare.TotalSign.ToString());

                // 距离下档领取奖励还需要补签几次
                var label = CoreUtility.findGameObjectComponent<UILabel>(m_SignTotalBgObj, "SignTotal");
                if (null != label)
                {
                    string tempStr = Localization.Get("Welfare_HowToGet");
                    // The format argument is the number of sign-ins still missing for the target
                    // tier.
                    tempStr = string.Format(tempStr, (m_TotalData.welfare.TotalSign - activenessInfo.m_total_sign_times));
                    label.text = tempStr;
                }
            }
        }
        else
        {
            m_SignTotalBgObj.SetActive(false);
        }
    }

    /// <summary>
    /// Claimable once m_total_sign_times reaches TotalSign and bit GotFlag-1 of
    /// m_total_sign_gift_flag is clear.
    /// </summary>
    protected WelfareGetState SignTotalState(WelfareData welfareData)
    {
        if (null == welfareData || null == welfareData.welfare || null == activenessInfo)
            return WelfareGetState.WelfareGetState_NotComplete;

        if (activenessInfo.m_total_sign_times < welfareData.welfare.TotalSign)
        {
            return WelfareGetState.WelfareGetState_NotComplete;
        }
        UInt32 tempVal = 1;
        var flag = tempVal << (int)(welfareData.welfare.GotFlag - 1);
        if (0 != (activenessInfo.m_total_sign_gift_flag & flag))
        {
            return WelfareGetState.WelfareGetState_GetAlread;
        }
        return WelfareGetState.WelfareGetState_CanGet;
    }

    /// <summary>
    /// Rechecks the box's tier with SignTotalState before claiming, so a stale box does not send a
    /// claim; otherwise shows the clicked grid's item tooltip.
    /// </summary>
    private void GetTotalWelfare(GameObject obj)
    {
        if (null == m_TotalData)
            return;

        var state = SignTotalState(m_TotalData);
        if (WelfarePanel.WelfareGetState.WelfareGetState_CanGet == state)
        {
            GetActivenessGiftClientCmd cmd = new GetActivenessGiftClientCmd();
            cmd.id = m_TotalData.welfare.Id;
            Network.Message.SendCommand(ClientCmdFirstNumber.ACTIVITY_CLIENTCMD, activity_command.GET_ACTIVENESS_GIFT_CLIENTCMD_C, cmd);
        }
        else
        {
            var grid = obj.GetComponent<UIItemGrid>();
            if (null != grid)
            {
                ShowItemTips(grid.GridItemData);
            }
        }
    }

    /// <summary>
    /// Rebuilds the online-time grids with click messages named OnOnlineTimeWelfareGetClick.
    /// ResetOnlineWelfareState must run before _ResetCurOnlineTime because it picks the tier the
    /// countdown uses.
    /// </summary>
    private void ShowOnlineTimeWelfare()
    {
        CoreUtility.DestroyAllChildrenImmediate(m_OnlineTimeParentObj);
        foreach (var item in m_OnlineTimeWelfareData)
        {
            GameObject obj = NGUITools.AddChild(m_OnlineTimeParentObj, m_OnlineGridObj);
            SetNewGetGridData(obj, item.Value);
            NGUIX_UIPanelMessage itemClick = CoreUtility.findGameObjectComponent<NGUIX_UIPanelMessage>(obj, "PackageBagGrid");
            if (null != itemClick)
            {
                itemClick.FunctionName = "OnOnlineTimeWelfareGetClick";
            }
        }
        ResetOnlineWelfareState();
        _ResetCurOnlineTime();


        ResetPosition(m_OnlineTimeParentObj);
    }

    /// <summary>
    /// Clears m_OnlineData and then restyles each grid from OnlineTimeState. It labels the required
    /// minutes and sets Mask (claimed) or CanGet (claimable), and records the first grid whose
    /// LoginTime is still above the current minutes as the countdown target.
    /// </summary>
    private void ResetOnlineWelfareState()
    {
        // 玩家本次上线以来一共在线多少时间
        var onlineTime = this.OnlineTimeMinute;
        m_OnlineData = null;
        var gridUerData = m_OnlineWelfareObj.GetComponentsInChildren<NGUIX_UIUserData>();
        for (int i = 0, icount = gridUerData.Length; i < icount; ++i)
        {
            WelfareData welfareData = null;
            m_OnlineTimeWelfareData.TryGetValue(gridUerData[i].IntValue, out welfareData);
            if (null == welfareData)
                continue;

            var state = OnlineTimeState(welfareData);
            GameObject mask = CoreUtility.findGameObject(gridUerData[i].gameObject, "Mask");
            GameObject canget = CoreUtility.findGameObject(gridUerData[i].gameObject, "CanGet");
            string strNeedSign = "[FFFFFF]" + Localization.Get("Welfare_MiniteTips");
            strNeedSign = string.Format(strNeedSign, (int)welfareData.welfare.LoginTime);
            UIControlUtil.SetLabelText(gridUerData[i].gameObject, "GetNeed", strNeedSign);
            if (WelfareGetState.WelfareGetState_NotComplete == state)
            {
                mask.SetActive(false);
                canget.SetActive(false);
            }
            else if (WelfareGetState.WelfareGetState_GetAlread == state)
            {
                mask.SetActive(true);
                canget.SetActive(false);
            }
            else
            {
                mask.SetActive(false);
                canget.SetActive(true);
            }

            if (null == m_OnlineData && onlineTime < welfareData.welfare.LoginTime)
            {
                m_OnlineData = welfareData;
            }
        }
    }

    /// <summary>
    /// Builds the remaining time as LoginTime minutes minus the elapsed online seconds. Example:
    /// LoginTime 30 and OnlineSeconds 1000 give 1800 - 1000 = 800 s, shown as 13 and 20. The text
    /// is cleared when there is no target tier.
    /// </summary>
    private void _ResetCurOnlineTime()
    {
        if (null != m_OnlineData)
        {
            string strCurrentOnlineTime = Localization.Get("Welfare_TispType5");
            TimeSpan Time = new TimeSpan(0, (int)m_OnlineData.welfare.LoginTime, -(int)this.OnlineSeconds);
            strCurrentOnlineTime = string.Format(strCurrentOnlineTime, Time.Minutes, Time.Seconds);
            UIControlUtil.SetLabelText(m_OnlineWelfareObj, "Des", strCurrentOnlineTime);
        }
        else
        {
            UIControlUtil.SetLabelText(m_OnlineWelfareObj, "Des", "");
        }
    }

    /// <summary>
    /// Claimable once the live OnlineTimeMinute reaches LoginTime and bit GotFlag-1 of
    /// m_online_gift_flag is clear; the result changes over time without a new reply.
    /// </summary>
    protected WelfareGetState OnlineTimeState(WelfareData welfareData)
    {
        if (null == welfareData || null == welfareData.welfare || null == activenessInfo)
            return WelfareGetState.WelfareGetState_NotComplete;
        if (this.OnlineTimeMinute < welfareData.welfare.LoginTime)
        {
            return WelfareGetState.WelfareGetState_NotComplete;
        }
        UInt32 tempVal = 1;
        var flag = tempVal << (int)(welfareData.welfare.GotFlag - 1);
        if (0 != (activenessInfo.m_online_gift_flag & flag))
        {
            return WelfareGetState.WelfareGetState_GetAlread;
        }
        return WelfareGetState.WelfareGetState_CanGet;
    }

    /// <summary>
    /// Reached through the message name set in ShowOnlineTimeWelfare. After sending a claim it also
    /// re-requests both server data sets, so the claimed flag and counters are refreshed.
    /// </summary>
    private void OnOnlineTimeWelfareGetClick(GameObject obj)
    {
        var userdata = obj.GetComponentInParent<NGUIX_UIUserData>();
        if (null == userdata)
            return;

        WelfareData welfareData = null;
        if (!m_OnlineTimeWelfareData.TryGetValue(userdata.IntValue, out welfareData))
        {
            return;
        }

        var state = OnlineTimeState(welfareData);
        if (WelfarePanel.WelfareGetState.WelfareGetState_CanGet == state)
        {
            // 可领取，发送网络包
            GetActivenessGiftClientCmd cmd = new GetActivenessGiftClientCmd();
            cmd.id = welfareData.welfare.Id;
            Network.Message.SendCommand(ClientCmdFirstNumber.ACTIVITY_CLIENTCMD, activity_command.GET_ACTIVENESS_GIFT_CLIENTCMD_C, cmd);
            RequireWelfareServerData();    //请求在线时间对应的信息指令

        }
        else
        {
            // 不可领取，显示坐标礼包内容
            var grid = obj.GetComponent<UIItemGrid>();
            if (null != grid)
            {
                ShowItemTips(grid.GridItemData);
            }
        }
    }

    /// <summary>
    /// Destroys and recreates one level grid per level welfare, then styles and lays them out.
    /// </summary>
    private void ShowLevelWelfare()
    {
        CoreUtility.DestroyAllChildrenImmediate(m_LevelParentObj);
        foreach (var item in m_LevelWelfareData)
        {
            GameObject obj = NGUITools.AddChild(m_LevelParentObj, m_LevelGridObj);
            SetLevelGridData(obj, item.Value);
        }
        ResetLevelState();

        ResetPosition(m_LevelParentObj);
    }

    /// <summary>
    /// Claimable grids are named WelfareLevel_0_ and others WelfareLevel_1_, followed by RoleLevel
    /// padded to three digits (level 30 gives "WelfareLevel_0_030"). The names group claimable
    /// grids first and order by level. Claimed and unreached grids share the same button sprite.
    /// </summary>
    private void ResetLevelState()
    {
        var gridUerData = m_LevelWelfareObj.GetComponentsInChildren<NGUIX_UIUserData>();
        for (int i = 0, icount = gridUerData.Length; i < icount; ++i)
        {
            WelfareData welfareData = null;
            m_LevelWelfareData.TryGetValue(gridUerData[i].IntValue, out welfareData);
            if (null == welfareData)
                continue;

            var state = LevelState(welfareData);
            UISprite getBtn = CoreUtility.findGameObjectComponent<UISprite>(gridUerData[i].gameObject, "GetButton");
            UILabel stateLabel = CoreUtility.findGameObjectComponent<UILabel>(gridUerData[i].gameObject, "GetState");
            if (WelfareGetState.WelfareGetState_CanGet == state)
            {
                gridUerData[i].gameObject.name = "WelfareLevel_0_" + welfareData.welfare.RoleLevel.ToString("D3");
                if (null != getBtn)
                    getBtn.spriteName = "button_huge_02";
            }
            else
            {
                gridUerData[i].gameObject.name = "WelfareLevel_1_" + welfareData.welfare.RoleLevel.ToString("D3");
                if (null != getBtn)
                    getBtn.spriteName = "button_huge_03";
            }
        }
        UITable uiTable = m_LevelParentObj.GetComponent<UITable>();
        if (uiTable)
        {
            uiTable.Reposition();
        }
    }

    // IntValue 设置为 welfare.Id
    private void SetLevelGridData(GameObject obj, WelfareData data)
    {
        if (null == obj || null == data || null == data.welfare)
            return;

        obj.SetActive(true);
        for (int i = 0; i < MaxLevelShowNum; ++i)
        {
            var go = CoreUtility.findGameObject(obj, "PackageBagGrid_" + i.ToString());
            if (null != go)
            {
                go.SetActive(true);
            }
        }
        var userdata = obj.GetComponentInChildren<NGUIX_UIUserData>();
        if (null != userdata)
        {
            userdata.IntValue = data.welfare.Id;
        }
        int space = MaxLevelShowNum;
        if (space > 0 && data.welfare.stone > 0)
        {
            uint itemId = TSingleton<ItemManager>.Me.AddTempItemByBaseId(1004);
            m_WatchItemThisIds.Add(itemId);
            ClientItemData money = TSingleton<ItemManager>.Me.GetTempItem(itemId);
            money.ServerData.item_base.num = data.welfare.stone;
            UIItemGrid item = CoreUtility.findGameObjectComponent<UIItemGrid>(obj, "PackageBagGrid_" + (MaxLevelShowNum - space).ToString());
            if (null != item)
            {
                item.SetGridItem(money);
                if (data.welfare.stone > 100000)
                {
                    UInt32 tempSpace = data.welfare.stone / 10000;
                    string strSpace = tempSpace.ToString() + Localization.Get("Welfare_Wan");
                    UIControlUtil.SetLabelText(item.gameObject, "Count", strSpace);
                }
            }
            --space;
        }

        if (space > 0 && data.welfare.Money > 0)
        {
            uint itemId = TSingleton<ItemManager>.Me.AddTempItemByBaseId(1005);
            m_WatchItemThisIds.Add(itemId);
            ClientItemData money = TSingleton<ItemManager>.Me.GetTempItem(itemId);
            money.ServerData.item_base.num = data.welfare.Money;
            UIItemGrid item = CoreUtility.findGameObjectComponent<UIItemGrid>(obj, "PackageBagGrid_" + (MaxLevelShowNum - space).ToString());
            if (null != item)
            {
                item.SetGridItem(money);
            }

            if (data.welfare.Money > 100000)
            {
                string strSpace = (data.welfare.Money / 10000).ToString() + Localization.Get("Welfare_Wan");
                UIControlUtil.SetLabelText(item.gameObject, "Count", strSpace);
            }

            --space;
        }

        if (space > 0 && data.welfare.Exp > 0)
        {
            uint itemId = TSingleton<ItemManager>.Me.AddTempItemByBaseId(1006);
            m_WatchItemThisIds.Add(itemId);
            ClientItemData money = TSingleton<ItemManager>.Me.GetTempItem(itemId);
            money.ServerData.item_base.num = data.welfare.Exp;
            UIItemGrid item = CoreUtility.findGameObjectComponent<UIItemGrid>(obj, "PackageBagGrid_" + (MaxLevelShowNum - space).ToString());
            if (null != item)
            {
                item.SetGridItem(money);
            }

            if (data.welfare.Exp > 100000)
            {
                string strSpace = (data.welfare.Exp / 10000).ToString() + Localization.Get("Welfare_Wan");
                UIControlUtil.SetLabelText(item.gameObject, "Count", strSpace);
            }

            --space;
        }

        if (space > 0)
        {
            var awards = data.welfare.AwardItems;
            for (int i = 0, icount = awards.Count; i < icount; ++i)
            {
                if (space <= 0)
                    break;
                uint itemId = TSingleton<ItemManager>.Me.AddTempItemByBaseId(awards[i].item_id);
                m_WatchItemThisIds.Add(itemId);
                ClientItemData item = TSingleton<ItemManager>.Me.GetTempItem(itemId);
                item.ServerData.item_base.num = awards[i].item_num;
                UIItemGrid itemgrid = CoreUtility.findGameObjectComponent<UIItemGrid>(obj, "PackageBagGrid_" + (MaxLevelShowNum - space).ToString());
                if (null != itemgrid)
                {
                    itemgrid.ClickCallBack = ShowItemTips;
                    itemgrid.SetGridItem(item);
                }
                space--;
            }
        }

        // 有多余的格子则隐藏不显示
        if (space > 0)
        {
            // The first unused slot index is MaxLevelShowNum - space, so with two slots left it
            // hides _2 and _3.
            for (int i = MaxLevelShowNum - space; i < MaxLevelShowNum; ++i)
            {
                var go = CoreUtility.findGameObject(obj, "PackageBagGrid_" + i.ToString());
                if (null != go)
                {
                    go.SetActive(false);
                }
            }
        }

        // 领取条件
        var label1 = CoreUtility.findGameObjectComponent<UILabel>(obj, "GetNeed");
        if (null != label1)
        {
            string tempString = Localization.Get("Welfare_LevelTips");
            tempString = string.Format(tempString,data.welfare.RoleLevel);
            label1.text = tempString;
        }
    }

    /// <summary>
    /// Sends the claim only when claimable; otherwise shows the clicked grid's item tooltip.
    /// </summary>
    private void OnLevelWelfareGetClick(GameObject obj)
    {
        var userdata = obj.GetComponentInParent<NGUIX_UIUserData>();
        if (null == userdata)
            return;

        WelfareData welfareData = null;
        if (!m_LevelWelfareData.TryGetValue(userdata.IntValue, out welfareData))
        {
            return;
        }

        var state = LevelState(welfareData);
        if (WelfarePanel.WelfareGetState.WelfareGetState_CanGet == state)
        {
            // 可领取，发送网络包
            GetActivenessGiftClientCmd cmd = new GetActivenessGiftClientCmd();
            cmd.id = welfareData.welfare.Id;
            Network.Message.SendCommand(ClientCmdFirstNumber.ACTIVITY_CLIENTCMD, activity_command.GET_ACTIVENESS_GIFT_CLIENTCMD_C, cmd);
        }
        else
        {
            // 不可领取，显示坐标礼包内容
            var grid = obj.GetComponent<UIItemGrid>();
            if (null != grid)
            {
                ShowItemTips(grid.GridItemData);
            }
        }
    }

    /// <summary>
    /// Needs both a main player and a server reply. Reaching RoleLevel with the player's Level
    /// makes the welfare claimable unless bit GotFlag-1 of m_level_gift_flag is set.
    /// </summary>
    private WelfareGetState LevelState(WelfareData welfareData )
    {
        var mainPlayer = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();
        if (null == mainPlayer)
            return WelfareGetState.WelfareGetState_NotComplete;
        if (null == activenessInfo)
            return WelfareGetState.WelfareGetState_NotComplete;
        UInt32 MainPlayerRoleLevel = mainPlayer.GetValueT<UInt32>("Level", 0);

        if (MainPlayerRoleLevel >= welfareData.welfare.RoleLevel)
        {
            UInt32 tempVal = 1;
            var flag = tempVal << (int)(welfareData.welfare.GotFlag - 1);

            if (0 != (activenessInfo.m_level_gift_flag & flag))
            {
                return WelfareGetState.WelfareGetState_GetAlread;
            }
            return WelfareGetState.WelfareGetState_CanGet;
        }

        return WelfareGetState.WelfareGetState_NotComplete;
    }

    /// <summary>
    /// For each tab, lights Button_N.RedTips when at least one entry is claimable, stopping at the
    /// first one found. The button numbers match the WelfareType values used by ShowCurTap; the
    /// total sign-in tier has no entry here.
    /// </summary>
    private void ResetRedTips()
    {
        bool hadTips = false;
        var activeItr = m_ActiveWelfareData.Values.GetEnumerator();
        while (activeItr.MoveNext())
        {
            if (WelfareGetState.WelfareGetState_CanGet == ActiveWelfareState(activeItr.Current))
            {
                hadTips = true;
                break;
            }
        }
        var obj = CoreUtility.findGameObjectX(m_ButtonsObj, "Button_1.RedTips");
        if (null != obj)
        {
            obj.SetActive(hadTips);
        }

        hadTips = false;
        var newServerItr = m_NewServerWelfareData.Values.GetEnumerator();
        while (newServerItr.MoveNext())
        {
            if (WelfareGetState.WelfareGetState_CanGet == NewServerState(newServerItr.Current))
            {
                hadTips = true;
                break;
            }
        }

        obj = CoreUtility.findGameObjectX(m_ButtonsObj, "Button_2.RedTips");
        if (null != obj)
        {
            obj.SetActive(hadTips);
        }

        hadTips = false;
        // 连续签到
        var signContinueItr = m_SignContinuousWelfareData.Values.GetEnumerator();
        while (signContinueItr.MoveNext())
        {
            if (WelfareGetState.WelfareGetState_CanGet == SignContinuousState(signContinueItr.Current))
            {
                hadTips = true;
                break;
            }
        }
        obj = CoreUtility.findGameObjectX(m_ButtonsObj, "Button_3.RedTips");
        if (null != obj)
        {
            obj.SetActive(hadTips);
        }

        // 在线时间段福利
        hadTips = false;
        var onlineItr = m_OnlineTimeWelfareData.Values.GetEnumerator();
        while (onlineItr.MoveNext())
        {
            if (WelfareGetState.WelfareGetState_CanGet == OnlineTimeState(onlineItr.Current))
            {
                hadTips = true;
                break;
            }
        }
        obj = CoreUtility.findGameObjectX(m_ButtonsObj, "Button_5.RedTips");
        if (null != obj)
        {
            obj.SetActive(hadTips);
        }

        // 等级
        hadTips = false;
        var levelItr = m_LevelWelfareData.Values.GetEnumerator();
        while (levelItr.MoveNext())
        {
            if (WelfareGetState.WelfareGetState_CanGet == LevelState(levelItr.Current))
            {
                hadTips = true;
                break;
            }
        }
        obj = CoreUtility.findGameObjectX(m_ButtonsObj, "Button_6.RedTips");
        if (null != obj)
        {
            obj.SetActive(hadTips);
        }
    }

    /// <summary>
    /// Same per-tab checks as ResetRedTips, but returns true at the first claimable entry of any
    /// tab. OnRetActivenessInfoClient passes the result to the HUD welfare flag; total sign-in
    /// tiers are not checked.
    /// </summary>
    private bool HaveWelfareCanGet()
    {
        bool hadTips = false;
        var activeItr = m_ActiveWelfareData.Values.GetEnumerator();
        while (activeItr.MoveNext())
        {
            if (WelfareGetState.WelfareGetState_CanGet == ActiveWelfareState(activeItr.Current))
            {
                hadTips = true;
                break;
            }
        }

        if (hadTips)
        {
            return true;
        }

        hadTips = false;
        var newServerItr = m_NewServerWelfareData.Values.GetEnumerator();
        while (newServerItr.MoveNext())
        {
            if (WelfareGetState.WelfareGetState_CanGet == NewServerState(newServerItr.Current))
            {
                hadTips = true;
                break;
            }
        }

        if (hadTips)
        {
            return true;
        }

        hadTips = false;
        // 连续签到
        var signContinueItr = m_SignContinuousWelfareData.Values.GetEnumerator();
        while (signContinueItr.MoveNext())
        {
            if (WelfareGetState.WelfareGetState_CanGet == SignContinuousState(signContinueItr.Current))
            {
                hadTips = true;
                break;
            }
        }

        if (hadTips)
        {
            return true;
        }

        hadTips = false;
        // 在线时间段福利
        var onlineItr = m_OnlineTimeWelfareData.Values.GetEnumerator();
        while (onlineItr.MoveNext())
        {
            if (WelfareGetState.WelfareGetState_CanGet == OnlineTimeState(onlineItr.Current))
            {
                hadTips = true;
                break;
            }
        }

        if (hadTips)
        {
            return true;
        }

        hadTips = false;
        // 等级
        var levelItr = m_LevelWelfareData.Values.GetEnumerator();
        while (levelItr.MoveNext())
        {
            if (WelfareGetState.WelfareGetState_CanGet == LevelState(levelItr.Current))
            {
                hadTips = true;
                break;
            }
        }

        if (hadTips)
        {
            return true;
        }


        return false;
    }

}
