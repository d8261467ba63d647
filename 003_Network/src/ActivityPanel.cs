/*
 * Drives the activity window: it builds one tab button for each activity config that is displayed
 * and inside its server-time window, shows the sub-panel whose id matches the selected button, and
 * keeps red dots on buttons and on the HUD in line with cached server data. ShowPanel and
 * ShowPanelSubPage first send data requests, then rebuild the buttons, refill every sub-panel's
 * grids, start a 30-second countdown timer and select a button. The public On... methods cache the
 * reply data before checking for a gameObject, so WantShowPanel can replay it later. ClosePanel
 * destroys the buttons, stops the timer and clears sub-panel data.
 */
using Network;
using System;
using UnityEngine;
using Network.MsgDataHolder;
using Cmd = ClientCmdFirstNumber;

/// <summary>
/// Activity界面
/// </summary>
public class ActivityPanel : PanelBase
{
    /// <summary>
    /// Set by the constructor to the newest instance.
    /// </summary>
    public static ActivityPanel Me;

    public ActivityPanel()
    {
        Me = this;
        // Registered in the constructor rather than on attach, so RefreshMoney runs whether or not
        // the panel's UI has been built.
        TSingletonX<UtilGlobalEvent>.Me.RegisterEvent(GlobalEvent.ItemManager_RefreshMoney, new UtilEventHandler(RefreshMoney));
    }
    #region BasicFunction
    /// <summary>
    /// Values must equal ActivityConfig ids, because config ids are cast to this type and button
    /// names are "ActivityButton_" plus the id; an id with no case here gets a button but shows no
    /// sub-panel.
    /// </summary>
    public enum ShowSubPanelType
    {
        ShowSubPanelType_None,
        ShowSubPanelType_OnceCharge = 2,               //首次充值有礼
        ShowSubPanelType_SumCharge = 3,                //累计充值
        ShowSubPanelType_Consume = 4,                  //累消豪礼
        ShowSubPanelType_Wish = 5,                     //幸运许愿池
        ShowSubPanelType_NewYear = 6,                  //新年特惠
        ShowSubPanelType_NewYearBless = 7,             //元宵祈福
    }

    private ActivitySubPanel_OnceCharge SubPanelOnceCharge;
    private ActivitySubPanel_SumCharge SubPanelSumCharge;
    private ActivitySubPanel_Consume SubPanelConsume;
    private ActivitySubPanel_Wish SubPanelWish;
    private ActivitySubPanel_NewYear SubPanelNewYear;
    private ActivitySubPanel_NewYearBless SubPanelNewYearBless;

    private GameObject m_SubPanelOnceChargeObj;
    private GameObject m_SubPanelSumChargeObj;
    private GameObject m_SubPanelConsumeObj;
    private GameObject m_SubPanelWishObj;
    private GameObject m_SubPanelNearYearObj;
    private GameObject m_SubPanelNewYearBlessObj;

    private GameObject m_ButtonParentObj;
    private GameObject m_ButtonGrid;
    private GameObject m_MoneyNumObj;

    /// <summary>
    /// Serves both as the selected tab and as the id used to find its button; None (0) tells
    /// ResetButtons to take the first active activity.
    /// </summary>
    private ShowSubPanelType m_ShowSubPanelType = ShowSubPanelType.ShowSubPanelType_None;

    // 缓存数据 方便UI代码执行顺序
    private RetNewYearGiftStatus m_NetwYearGiftInfo = new RetNewYearGiftStatus();
    /// <summary>
    /// These start as empty instances so WantShowPanel and EnableHudRedFlag can pass them to the
    /// HaveRedFlag checks before any reply has been stored.
    /// </summary>
    private FirstChargeFlagCommand m_OnceChargeInfo = new FirstChargeFlagCommand();
    private RetChargeSumActivityInfo m_ChargeSumInfo = new RetChargeSumActivityInfo();
    private RetWellActivityInfo m_WellActivityInfo = new RetWellActivityInfo();

    /// <summary>
    /// Sets the base flags before base.OnPanelAttach, then finds each sub-panel object by name and
    /// adds its component, giving the fields that InitSubPanel, ClearData and the On... methods use
    /// later.
    /// </summary>
    protected override void OnPanelAttach()
    {
        IsNeedAdjustPanelDepth = true;
        IsNeedCullColliderEvent = true;
        this.IsNeedShowPlayerCurrency = true;
        this.IsNeedShowPanelEffect = true;

        base.OnPanelAttach();

        m_SubPanelOnceChargeObj = CoreUtility.findGameObject(gameObject, "ActivitySubPanel_OnceCharge");
        SubPanelOnceCharge = m_SubPanelOnceChargeObj.AddComponent<ActivitySubPanel_OnceCharge>();

        m_SubPanelSumChargeObj = CoreUtility.findGameObject(gameObject, "ActivitySubPanel_SumCharge");
        SubPanelSumCharge = m_SubPanelSumChargeObj.AddComponent<ActivitySubPanel_SumCharge>();

        m_SubPanelConsumeObj = CoreUtility.findGameObject(gameObject, "ActivitySubPanel_Consume");
        SubPanelConsume = m_SubPanelConsumeObj.AddComponent<ActivitySubPanel_Consume>();

        m_SubPanelWishObj = CoreUtility.findGameObject(gameObject, "ActivitySubPanel_Wish");
        SubPanelWish = m_SubPanelWishObj.AddComponent<ActivitySubPanel_Wish>();

        m_SubPanelNearYearObj = CoreUtility.findGameObject(gameObject, "ActivitySubPanel_NewYear");
        SubPanelNewYear = m_SubPanelNearYearObj.AddComponent<ActivitySubPanel_NewYear>();

        m_SubPanelNewYearBlessObj = CoreUtility.findGameObject(gameObject, "ActivitySubPanel_NewYearBless");
        SubPanelNewYearBless = m_SubPanelNewYearBlessObj.AddComponent<ActivitySubPanel_NewYearBless>();

        m_ButtonParentObj = CoreUtility.findGameObjectX(gameObject, "Background.Buttons.Panel.Table");
        m_ButtonGrid = CoreUtility.findGameObjectX(gameObject, "Background.ButtonGrid");
        // The grid is a template that ResetButtons clones; it is hidden so only the clones under
        // the table appear.
        m_ButtonGrid.SetActive(false);

        m_MoneyNumObj = CoreUtility.findGameObject(gameObject, "MoneyNum");

        // copy new add of childs to itemGrid
        UIItemGridAgent[] list = gameObject.GetComponentsInChildren<UIItemGridAgent>(true);
        // Every UIItemGridAgent under the panel, inactive ones included, gets a UIItemGrid that
        // copies from the agent, so the sub-panels' UIItemGrid lookups on Item_n objects find a
        // component.
        foreach (var ia in list)
        {
            var i = CoreUtility.AttachUniqueComponent<UIItemGrid>(ia.gameObject);
            if (i)
            {
                i.CopyFromAgent();
            }
        }
    }

    /// <summary>
    /// Requests fresh data only for real-money events, and only when the current real balance
    /// differs from data.totalMoney and the HUD reports an enabled activity; for example,
    /// totalMoney 100 against a balance of 150 sends the requests, while equal values do nothing.
    /// </summary>
    void RefreshMoney(object money)
    {
        MoneyData data = (MoneyData)money;
        if (data.Kind != MoneyKind.MoneyKind_Real)
            return;

        ulong curMoney = TSingleton<ItemManager>.Me.GetMoney(MoneyKind.MoneyKind_Real);
        if (curMoney != data.totalMoney)
        {
            if (HUDPanel.Me != null && HUDPanel.Me.HaveEnabledActivity)
                RequireServerData();
        }
    }

    /// <summary>
    /// Clones the template once for each active config in list order, names it
    /// ActivityButton_&lt;id&gt; and stores the id in NGUIX_UIUserData so later code can map the
    /// button back to its config; ClosePanel destroys these clones.
    /// </summary>
    void ResetButtons()
    {
        for (int i = 0, count = RCD.m_ActivityConfig.Count; i < count; i++)
        {
            ActivityConfig conf = RCD.m_ActivityConfig[i];
            // 活动是否激活
            if (!CheckActivityConfig(conf))
                continue;

            // Only the first active config fills an unset type, so with configs 3 and 5 active and
            // no page asked for, tab 3 is selected.
            if (m_ShowSubPanelType == ShowSubPanelType.ShowSubPanelType_None)
            {
                m_ShowSubPanelType = (ShowSubPanelType)(int)conf.Id;
            }

            //初始化活动按钮
            GameObject buttonObj = NGUITools.AddChild(m_ButtonParentObj, m_ButtonGrid);
            buttonObj.SetActive(true);
            buttonObj.name = "ActivityButton_" + conf.Id.ToString();
            NGUIX_UIUserData buttonuserData = CoreUtility.AttachUniqueComponent<NGUIX_UIUserData>(buttonObj);
            buttonuserData.IntValue = (int)conf.Id;

            UIControlUtil.SetLabelText(buttonObj, "Title", conf.Name);
        }
    }

    /// <summary>
    /// An activity is active when its Id and Isdisplay are non-zero and the server time is within
    /// BeginTime to EndTime, with both ends counting, since only strictly earlier or later times
    /// fail; it is public and static so the sub-panels' HaveRedFlag checks can use it.
    /// </summary>
    public static bool CheckActivityConfig(ActivityConfig config)
    {
        DateTime curTime = TSingleton<TimeMsg>.Me.GetServerTime();

        //未启动的活动
        if (config.Id == 0 || config.Isdisplay == 0)
            return false;

        //开始时间不对
        DateTime beginTime = Util.ServerTimeFormatToDataTime(config.BeginTime);
        if (curTime < beginTime)
            return false;

        //结束时间已到
        DateTime endTime = Util.ServerTimeFormatToDataTime(config.EndTime);
        if (curTime > endTime)
            return false;
        return true;
    }

    void SetActivityContent(ActivityConfig config)
    {

        DateTime beginTime = Util.ServerTimeFormatToDataTime(config.BeginTime);
        DateTime endTime = Util.ServerTimeFormatToDataTime(config.EndTime);
        string timeStr = Localization.Get("Activity_TimeFormat");
        // The localized format gets eight arguments, begin month, day, hour and minute followed by
        // the same four for the end, so the string uses placeholders {0} to {7}.
        timeStr = string.Format(timeStr, beginTime.Month, beginTime.Day, beginTime.Hour, beginTime.Minute, endTime.Month, endTime.Day, endTime.Hour, endTime.Minute);
        UIControlUtil.SetLabelText(gameObject, "ActivityTime", timeStr);

        UIControlUtil.SetLabelText(gameObject, "ActivityTips", config.Tips);
    }

    void UnSelectAllButton()
    {
        NGUIX_UIUserData[] buttonList = m_ButtonParentObj.GetComponentsInChildren<NGUIX_UIUserData>(true);
        for (int i = 0, count = buttonList.Length; i < count; i++)
        {
            _SelectButton(buttonList[i].gameObject, false);
        }
    }

    /// <summary>
    /// Gives every button the unselected look, highlights obj, fills the time and tips labels from
    /// its config, hides all six sub-panels and then shows the one whose case matches the id; an id
    /// with no case leaves them all hidden.
    /// </summary>
    void _SelectButtonObj(GameObject obj)
    {
        UnSelectAllButton();
        _SelectButton(obj, true);

        NGUIX_UIUserData buttonuserData = obj.GetComponent<NGUIX_UIUserData>();
        ActivityConfig config = RCD.ActivityConfig((uint)buttonuserData.IntValue);
        if (config != null)
        {
            SetActivityContent(config);
        }

        m_SubPanelOnceChargeObj.SetActive(false);
        m_SubPanelSumChargeObj.SetActive(false);
        m_SubPanelConsumeObj.SetActive(false);
        m_SubPanelWishObj.SetActive(false);
        m_SubPanelNearYearObj.SetActive(false);
        m_SubPanelNewYearBlessObj.SetActive(false);

        m_ShowSubPanelType = (ShowSubPanelType)(int)config.Id;
        switch (m_ShowSubPanelType)
        {
            case ShowSubPanelType.ShowSubPanelType_OnceCharge:
                m_SubPanelOnceChargeObj.SetActive(true);
                break;
            case ShowSubPanelType.ShowSubPanelType_SumCharge:
                m_SubPanelSumChargeObj.SetActive(true);
                break;
            case ShowSubPanelType.ShowSubPanelType_Consume:
                m_SubPanelConsumeObj.SetActive(true);
                break;
            case ShowSubPanelType.ShowSubPanelType_Wish:
                m_SubPanelWishObj.SetActive(true);
                break;
            case ShowSubPanelType.ShowSubPanelType_NewYear:
                m_SubPanelNearYearObj.SetActive(true);
                break;
            case ShowSubPanelType.ShowSubPanelType_NewYearBless:
                m_SubPanelNewYearBlessObj.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// The money label depends on m_ShowSubPanelType, so it is refreshed after _SelectButtonObj has
    /// changed it.
    /// </summary>
    void OnButtonClick(GameObject obj)
    {
        _SelectButtonObj(obj);

        OnSetCurMoneyNum();
    }

    /// <summary>
    /// Expects a UISprite on the button root and a label on a child named Title; the sprite name
    /// and text color are what mark the selected button.
    /// </summary>
    void _SelectButton(GameObject obj, bool select)
    {
        UISprite sprite = obj.GetComponent<UISprite>();
        UILabel label = CoreUtility.findGameObjectComponent<UILabel>(obj, "Title");
        if (select)
        {
            sprite.spriteName = "button_middle_01";
            label.color = NGUIText.ParseColor24("[FFFFFF]", 1);
        }
        else
        {
            sprite.spriteName = "button_middle_03";
            label.color = NGUIText.ParseColor24("[4C4C4C]", 1);
        }
    }

    /// <summary>
    /// Does nothing when ResetButtons made no "ActivityButton_" for the current type, e.g. when no
    /// activity is active.
    /// </summary>
    void SelectCurrentButton()
    {
        GameObject buttonObj = CoreUtility.findGameObject(gameObject, "ActivityButton_" + ((int)m_ShowSubPanelType).ToString());
        if (null == buttonObj)
        {
            return;
        }
        _SelectButtonObj(buttonObj);
    }

    /// <summary>
    /// Returns without change when the button or its RedTips child is missing, so the On... methods
    /// can call it for activities that have no button.
    /// </summary>
    void EnableButtonRedFlag(uint id, bool enable)
    {
        GameObject buttonObj = CoreUtility.findGameObject(gameObject, "ActivityButton_" + id.ToString());
        if (null == buttonObj)
        {
            return;
        }
        GameObject redFlag = CoreUtility.findGameObject(buttonObj, "RedTips");
        if (null == redFlag)
        {
            return;
        }
        redFlag.SetActive(enable);
    }

    /// <summary>
    /// The HUD dot is on when any activity's HaveRedFlag is true for the cached data; the else-if
    /// chain stops at the first true check. Consume and NewYear read the same charge-sum data as
    /// SumCharge.
    /// </summary>
    void EnableHudRedFlag()
    {
        bool enableRedFlag = false;
        if (ActivitySubPanel_OnceCharge.HaveRedFlag(m_OnceChargeInfo))
        {
            enableRedFlag = true;
        }
        else if (ActivitySubPanel_SumCharge.HaveRedFlag(m_ChargeSumInfo))
        {
            enableRedFlag = true;
        }
        else if (ActivitySubPanel_Consume.HaveRedFlag(m_ChargeSumInfo))
        {
            enableRedFlag = true;
        }
        else if (ActivitySubPanel_Wish.HaveRedFlag(m_WellActivityInfo))
        {
            enableRedFlag = true;
        }
        else if (ActivitySubPanel_NewYear.HaveRedFlag(m_ChargeSumInfo))
        {
            enableRedFlag = true;
        }
        else if (ActivitySubPanel_NewYearBless.HaveRedFlag(m_NetwYearGiftInfo))
        {
            enableRedFlag = true;
        }

        if (HUDPanel.Me != null)
        {
            HUDPanel.Me.EnableActivityFlag(enableRedFlag);
        }
    }

    /// <summary>
    /// Called from OnRetWellActivityInfo, the handler matching the last request that
    /// RequireServerData sends.
    /// </summary>
    void OnServerDataReciveEnd()
    {
        EnableHudRedFlag();
        OnSetCurMoneyNum();
    }

    void OnSetCurMoneyNum()
    {
        // The On... methods reach this even when the panel has no gameObject, so it returns before
        // touching any labels.
        if (null == gameObject)
        {
            return;
        }
        // The total is shown only for Consume (consume_sum_cur) and SumCharge (charge_sum_cur);
        // every other tab hides the label.
        if (ShowSubPanelType.ShowSubPanelType_Consume == m_ShowSubPanelType)
        {
            m_MoneyNumObj.SetActive(true);
            string timeStr = Localization.Get("Activity_TotalComesume");
            timeStr = string.Format(timeStr, m_ChargeSumInfo.consume_sum_cur);
            UIControlUtil.SetLabelText(gameObject, "MoneyNum", timeStr);
        }
        else if (ShowSubPanelType.ShowSubPanelType_SumCharge == m_ShowSubPanelType)
        {
            m_MoneyNumObj.SetActive(true);
            string timeStr = Localization.Get("Activity_TotalCharge");
            timeStr = string.Format(timeStr, m_ChargeSumInfo.charge_sum_cur);
            UIControlUtil.SetLabelText(gameObject, "MoneyNum", timeStr);
        }
        else
        {
            m_MoneyNumObj.SetActive(false);
        }
    }
    #endregion

    #region  LogicFunction
    /// <summary>
    /// Writes each button's remaining time until its config's EndTime as days, hours and minutes;
    /// for example, 2 days, 3 hours and 15 minutes left gives {0}=2, {1}=3, {2}=15.
    /// </summary>
    void OnTimer30s()
    {
        DateTime curTime = TSingleton<TimeMsg>.Me.GetServerTime();

        NGUIX_UIUserData[] buttonList = m_ButtonParentObj.GetComponentsInChildren<NGUIX_UIUserData>(true);
        for (int i = 0, count = buttonList.Length; i < count; i++)
        {
            GameObject buttonObj = buttonList[i].gameObject;
            ActivityConfig config = RCD.ActivityConfig((uint)buttonList[i].IntValue);
            DateTime endTime = Util.ServerTimeFormatToDataTime(config.EndTime);
            TimeSpan timeSpan = endTime - curTime;
            string timeStr = Localization.Get("Activity_LastTime");
            timeStr = string.Format(timeStr, timeSpan.Days, timeSpan.Hours, timeSpan.Minutes);
            UIControlUtil.SetLabelText(buttonObj, "Time", timeStr);
        }
    }
    #endregion

    #region Panel Function

    /// <summary>
    /// Shows the base panel, builds the UI the same way ShowPanel does, then passes every cached
    /// reply back through its handler so the red dots and sub-panels reflect data received while
    /// the panel had no UI.
    /// </summary>
    protected override void WantShowPanel()
    {
        base.ShowPanel();

        ResetButtons();
        InitSubPanel();
        SelectCurrentButton();

        OnOnceChargeInfo(m_OnceChargeInfo);
        OnRetChargeSumActivityInfo(m_ChargeSumInfo);
        OnRetWellActivityInfo(m_WellActivityInfo);
        OnRetNewYearGiftStatus(m_NetwYearGiftInfo);

        switch (m_ShowSubPanelType)
        {
            case ShowSubPanelType.ShowSubPanelType_OnceCharge:
                break;
            case ShowSubPanelType.ShowSubPanelType_SumCharge:
                break;
            case ShowSubPanelType.ShowSubPanelType_Consume:
                break;
            case ShowSubPanelType.ShowSubPanelType_Wish:
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// subPage is stored before base.ShowPanelSubPage so ResetButtons keeps it instead of picking
    /// the first active activity; if no button has that id, SelectCurrentButton selects nothing.
    /// </summary>
    public override void ShowPanelSubPage(int subPage)
    {
        // 请求服务器数据
        RequireServerData();

        m_ShowSubPanelType = (ShowSubPanelType)subPage;

        base.ShowPanelSubPage(subPage);

        if (null == gameObject)
        {
            return;
        }
        ResetButtons();
        InitSubPanel();
        SelectCurrentButton();
    }

    /// <summary>
    /// Resets the type so the first active activity gets selected; without a gameObject it only
    /// calls base.ShowPanel and returns, leaving the button and grid setup to WantShowPanel.
    /// </summary>
    public override void ShowPanel()
    {
        // 请求服务器数据
        RequireServerData();

        m_ShowSubPanelType = ShowSubPanelType.ShowSubPanelType_None;

        if (null == gameObject)
        {
            base.ShowPanel();
            return;
        }

        ResetButtons();
        InitSubPanel();
        SelectCurrentButton();
    }

    /// <summary>
    /// Refills each sub-panel's reward grids, then adds the 30-second timer and runs it once at
    /// once so the remaining-time labels are filled immediately; it must come after ResetButtons
    /// because OnTimer30s reads the buttons.
    /// </summary>
    void InitSubPanel()
    {
        SubPanelOnceCharge.InitGrids();
        SubPanelSumCharge.InitGrids();
        SubPanelConsume.InitGrids();
        SubPanelWish.InitGrids();
        SubPanelNewYear.InitGrids();
        SubPanelNewYearBless.InitGrids();

        UtilGlobalTimer._AddTimer(30, OnTimer30s, false);
        OnTimer30s();
    }

    /// <summary>
    /// Destroys the buttons so the next ResetButtons starts from an empty table, stops the timer,
    /// removes temporary items held by the sub-panels and resets the type; the cached replies are
    /// kept, so the HUD dot is computed again from them.
    /// </summary>
    public override void ClosePanel()
    {
        base.ClosePanel();

        CoreUtility.DestroyAllChildrenImmediate(m_ButtonParentObj);

        UtilGlobalTimer._RemoveTimer(OnTimer30s);

        SubPanelOnceCharge.ClearData();
        SubPanelSumCharge.ClearData();
        SubPanelConsume.ClearData();
        SubPanelWish.ClearData();
        SubPanelNewYear.ClearData();
        SubPanelNewYearBless.ClearData();

        m_ShowSubPanelType = ShowSubPanelType.ShowSubPanelType_None;
        EnableHudRedFlag();
    }

    /// <summary>
    /// Sends the requests and returns at once. The wish-pool request is last, and its handler,
    /// OnRetWellActivityInfo, is the one that calls OnServerDataReciveEnd.
    /// </summary>
    public void RequireServerData()
    {
        // 请求首充活动数据
        Message.SendCommand(Cmd.CHARGE_CLIENTCMD, (byte)charge_command.GET_FIRST_CHARGE_INFO_C);
        // 请求累积充值
        Message.SendCommand(Cmd.CHARGE_CLIENTCMD, (byte)charge_command.GET_CHARGE_SUM_ACTIVITY_INFO_C);
        // 请求累积消费
        Message.SendCommand(Cmd.CHARGE_CLIENTCMD, (byte)charge_command.GET_CHARGE_SUM_ACTIVITY_INFO_C);
        // 请求许愿池
        Message.SendCommand(Cmd.ACTIVITY_CLIENTCMD, (byte)activity_command.GET_WELL_ACTIVITY_INFO_C);
    }

    // 首次充值有礼活动
    public void OnOnceChargeInfo(FirstChargeFlagCommand cmd)
    {
        // Cached before the gameObject check so the data is kept for WantShowPanel even when the
        // UI is absent.
        m_OnceChargeInfo = cmd;

        if (null == gameObject)
        {
            return;
        }

        EnableButtonRedFlag((uint)ShowSubPanelType.ShowSubPanelType_OnceCharge, ActivitySubPanel_OnceCharge.HaveRedFlag(m_OnceChargeInfo));

        // When this is the wanted tab, the data makes a hidden panel show itself through
        // base.ShowPanel before the sub-panel is revealed.
        if (ShowSubPanelType.ShowSubPanelType_OnceCharge == m_ShowSubPanelType)
        {
            if (!visible)
            {
                base.ShowPanel();
            }
            m_SubPanelOnceChargeObj.SetActive(true);
        }

        SubPanelOnceCharge.OnOnceChargeInfo(cmd);
    }

    // 充值统计
    public void OnRetChargeSumActivityInfo(RetChargeSumActivityInfo info)
    {
        // One reply feeds three activities: the SumCharge, Consume and NewYear buttons and
        // sub-panels all read it.
        m_ChargeSumInfo = info;

        if (null == gameObject)
        {
            return;
        }

        EnableButtonRedFlag((uint)ShowSubPanelType.ShowSubPanelType_SumCharge, ActivitySubPanel_SumCharge.HaveRedFlag(m_ChargeSumInfo));
        EnableButtonRedFlag((uint)ShowSubPanelType.ShowSubPanelType_Consume, ActivitySubPanel_Consume.HaveRedFlag(m_ChargeSumInfo));
        EnableButtonRedFlag((uint)ShowSubPanelType.ShowSubPanelType_NewYear, ActivitySubPanel_NewYear.HaveRedFlag(m_ChargeSumInfo));

        if (ShowSubPanelType.ShowSubPanelType_SumCharge == m_ShowSubPanelType)
        {
            if (!visible)
            {
                base.ShowPanel();
            }
            m_SubPanelSumChargeObj.SetActive(true);
        }
        else if (ShowSubPanelType.ShowSubPanelType_Consume == m_ShowSubPanelType)
        {
            if (!visible)
            {
                base.ShowPanel();
            }
            m_SubPanelConsumeObj.SetActive(true);
        }
        else if (ShowSubPanelType.ShowSubPanelType_NewYear == m_ShowSubPanelType)
        {
            if (!visible)
            {
                base.ShowPanel();
            }
            m_SubPanelNearYearObj.SetActive(true);
        }

        SubPanelSumCharge.OnSumChargeInfo(info);
        SubPanelConsume.OnSumConsumeInfo(info);
        SubPanelNewYear.OnNewYearInfo(info);
    }

    // 许愿池活动
    public void OnRetWellActivityInfo(RetWellActivityInfo cmd)
    {
        m_WellActivityInfo = cmd;

        // Runs before the gameObject check, so the HUD dot updates even without UI;
        // OnSetCurMoneyNum has its own null guard.
        OnServerDataReciveEnd();

        if (null == gameObject)
        {
            return;
        }

        EnableButtonRedFlag((uint)ShowSubPanelType.ShowSubPanelType_Wish, ActivitySubPanel_Wish.HaveRedFlag(m_WellActivityInfo));
        if (ShowSubPanelType.ShowSubPanelType_Wish == m_ShowSubPanelType)
        {
            if (!visible)
            {
                base.ShowPanel();
            }
            m_SubPanelWishObj.SetActive(true);
        }

        SubPanelWish.OnWishInfo(cmd);
    }

    // 元宵祈福
    public void OnRetNewYearGiftStatus(RetNewYearGiftStatus cmd)
    {
        m_NetwYearGiftInfo = cmd;

        if (null == gameObject)
        {
            return;
        }

        EnableButtonRedFlag((uint)ShowSubPanelType.ShowSubPanelType_NewYearBless, ActivitySubPanel_NewYearBless.HaveRedFlag(cmd));

        if (ShowSubPanelType.ShowSubPanelType_NewYearBless == m_ShowSubPanelType)
        {
            if (!visible)
            {
                base.ShowPanel();
            }
            m_SubPanelNewYearBlessObj.SetActive(true);
        }

        SubPanelNewYearBless.OnNewYearBlessInfo(cmd);
    }

    #endregion
}
