/*
 * Runs an instance repeatedly ("onhook"): the player picks a run count, the panel sends a start
 * request, and server replies and per-run award messages move it through the set, running and
 * result states. OnhookThisInstance picks the instance entry and opens the panel;
 * OnRespondHookonInstance, OnHookonInstanceIncome and OnHookonInstanceEnd update the shared fields
 * (instance, run index, run count, seconds left) and redraw only when the panel is visible or
 * still has a game object. A 0.2-second global timer counts down the current run and drives the
 * time label and progress bar. Each award item is created as a temporary item in ItemManager and
 * shown in a clone of a template grid. Those temporary items are removed again when the award list
 * is cleared.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Network;
public class OnhookPanel : PanelBase
{
    /// <summary>
    /// Set in the constructor; OnSyncHookOnOldAwardData reads the state through it.
    /// </summary>
    public static OnhookPanel Me;
    private GameObject m_StartButtonObj;
    private GameObject m_StopButtonObj;
    /// <summary>
    /// Template grid that is cloned with NGUITools.AddChild under m_AwardParentObj, once per award
    /// entry.
    /// </summary>
    private GameObject m_AwardGridObj;
    private GameObject m_AwardParentObj;
    private GameObject m_SliderObj;
    private GameObject m_CardGridObj;

    private UILabel m_LastTimeLabel;
    private UILabel m_LastNumLabel;
    private UILabel m_NeedTimeLabel;
    private UILabel m_NeedTimeLabel2;

    /// <summary>
    /// Run count chosen by a button or overwritten by the server reply; it is multiplied by the
    /// per-run time for the label and cast to byte in the start request.
    /// </summary>
    private uint m_SelectOnhookNum;
    /// <summary>
    /// Index of the current run, set by the server reply and raised by one per award; the
    /// remaining-runs label uses it, e.g. count 3 and index 1 show "X3".
    /// </summary>
    private byte m_CurOnhookIndex;
    private InstanceEntry m_CurOnhookIns;
    /// <summary>
    /// Seconds left in the current run, lowered by 0.2 on each timer tick.
    /// </summary>
    private float m_LastTime;

    /// <summary>
    /// Kept while the panel is hidden, so ShowPanel can redraw the view that matches it.
    /// </summary>
    OnhookState m_OnhookState;
    public enum OnhookState
    {
        Onhook_Set,
        Onhook_Ing,
        Onhook_Result,
    };
    public OnhookState CurOnhookState { get { return m_OnhookState; } }

    public OnhookPanel()
    {
        Me = this;
        // Registered for the panel's lifetime, so a new login clears the state and the chosen
        // instance.
        TSingletonX<UtilGlobalEvent>.Me.RegisterEvent((int)GlobalEvent.LoginHandler_Enter, new UtilEventHandler(OnLoginHandlerEnter));
    }

    #region PROTECTED METHODS

    protected override void OnPanelAttach()
    {
        IsNeedAdjustPanelDepth = true;
        IsNeedCullColliderEvent = false;
        IsCoverPanelStack = true;
        IsNeedShowPlayerCurrency = true;
        base.OnPanelAttach();

        m_StartButtonObj = CoreUtility.findGameObject(this.gameObject, "StartButton");
        m_StopButtonObj = CoreUtility.findGameObject(this.gameObject, "StopButton");
        m_AwardGridObj = CoreUtility.findGameObject(this.gameObject, "ItemGrid");
        m_AwardParentObj = CoreUtility.findGameObject(this.gameObject, "Parent");
        m_SliderObj = CoreUtility.findGameObject(this.gameObject, "Slider");
        // The labels are looked up under the slider and the buttons, so those objects must be
        // found first.
        m_LastTimeLabel = CoreUtility.findGameObjectComponent<UILabel>(m_SliderObj, "LastTime");
        m_LastNumLabel = CoreUtility.findGameObjectComponent<UILabel>(m_SliderObj, "LastNum");
        m_NeedTimeLabel = CoreUtility.findGameObjectComponent<UILabel>(m_StartButtonObj, "NeedTime");
        m_NeedTimeLabel2 = CoreUtility.findGameObjectComponent<UILabel>(m_StopButtonObj, "NeedTime");

        m_CardGridObj = CoreUtility.findGameObject(this.gameObject, "CardGrid");
        // Attached to the template, so every clone made from it carries the UIItemGrid that the
        // award code fetches with GetComponent.
        UIItemGrid cardItemGrid = CoreUtility.AttachUniqueComponent<UIItemGrid>(m_AwardGridObj);
        if (cardItemGrid)
        {
            cardItemGrid.CopyFromAgent();
        }
    }

    private void SetOnhookState(OnhookState state)
    {
        switch (state)
        {
            case OnhookState.Onhook_Set:
                SetOnhookSetData();
                break;
            case OnhookState.Onhook_Ing:
                SetOnhooingData();
                break;
            case OnhookState.Onhook_Result:
                SetOnhookResultData();
                break;
        }
    }

    public override void ShowPanel()
    {
        base.ShowPanel();
        if (null == gameObject) return;

        // Removing the timer before adding it keeps the countdown from being registered twice when
        // the panel is shown again during a run.
        if (OnhookState.Onhook_Ing == m_OnhookState)
        {
            UtilGlobalTimer._RemoveTimer(new UtilTimer.OnTimerCallback(LastTimeTimer));
            UtilGlobalTimer._AddTimer(0.2f, new UtilTimer.OnTimerCallback(LastTimeTimer));
        }
        SetOnhookState(m_OnhookState);
    }

    public override void OnDisable()
    {
        base.OnDisable();
        // Stops the countdown while the panel is hidden; m_LastTime keeps its value until
        // ShowPanel starts the timer again.
        UtilGlobalTimer._RemoveTimer(new UtilTimer.OnTimerCallback(LastTimeTimer));
    }

    public override void ClosePanel()
    {
        // Closing during a run first asks for confirmation; ClosePanelSure is the confirm
        // callback.
        if (OnhookState.Onhook_Ing == m_OnhookState)
        {
            ShowMessageBox("", Localization.Get("Onhook_SureExit"), ClosePanelSure);
            return;
        }
        ClosePanelSure();
    }

    public void ClosePanelSure()
    {
        base.ClosePanel();
        // The state is checked before it is reset, so the stop request can still use
        // m_CurOnhookIns before it is set to null.
        if (OnhookState.Onhook_Ing == m_OnhookState)
        {
            StopOnhook();
        }
        m_CurOnhookIns = null;
        m_OnhookState = OnhookState.Onhook_Set;
    }

    #endregion

    #region PRIVATE METHODS
    /// <summary>
    /// One displayed award entry; itemThisId is the temporary ItemManager id and is set only when
    /// the panel had a game object at award time.
    /// </summary>
    private class AwardItem
    {
        public uint itemId;
        public uint itemNum;
        public uint itemThisId;
    }

    /// <summary>
    /// Puts the panel back in its set view: labels at zero, bar full, old award grids and their
    /// temporary items gone, and a default count of 1.
    /// </summary>
    void SetOnhookSetData()
    {
        m_StartButtonObj.SetActive(true);
        m_StopButtonObj.SetActive(false);
        m_LastTimeLabel.text = "00:00:00";
        m_LastNumLabel.text = "X0";
        UIControlUtil.SetProgressBarPercentAndSprite(m_SliderObj, "", 1.0f);
        CoreUtility.DestroyAllChildrenImmediate(m_AwardParentObj);
        RemoveItemParentItem(m_AwardParentObj);
        m_AwardItem.Clear();
        // Does nothing when no instance is chosen, because SelectOnHookNum needs the per-run time.
        SelectOnHookNum(1);
        ResetCardData();
    }

    /// <summary>
    /// Shows the icon and owned count of item 1000 in the common package, the same item
    /// UseOnhookCard checks.
    /// </summary>
    private void ResetCardData()
    {
        if (null == gameObject) return;
        UISprite sprite = CoreUtility.findGameObjectComponent<UISprite>(m_CardGridObj, "Icon");
        if (null != sprite)
        {
            IconSource iconSrc = RCD.IconSouce(1000u);
            if (iconSrc != null)
            {
                sprite.spriteName = iconSrc.Image;
            }
        }

        uint curCnt = TSingleton<ItemManager>.Me.GetItemCount(1000, PackageSubType.PackageSubType_Common);
        UILabel label = CoreUtility.findGameObjectComponent<UILabel>(m_CardGridObj, "Count");
        if (null != label)
        {
            label.text = curCnt.ToString();
        }
    }

    void SelectOnHookNum(uint num)
    {
        if (m_CurOnhookIns == null)
        {
            return;
        }

        m_SelectOnhookNum = num;

        UISprite num1Sprite = CoreUtility.findGameObjectComponentX<UISprite>(gameObject, "Background.NumSelect.Num_1");
        if (null != num1Sprite)
        {
            // Each of the three buttons shows the selected sprite only when its value equals num;
            // any other value leaves all three unselected.
            num1Sprite.spriteName = 1u == num ? "button_middle_01" : "button_middle_02";
        }
        UISprite num3Sprite = CoreUtility.findGameObjectComponentX<UISprite>(gameObject, "Background.NumSelect.Num_3");
        if (null != num3Sprite)
        {
            num3Sprite.spriteName = 3u == num ? "button_middle_01" : "button_middle_02";
        }
        UISprite num10Sprite = CoreUtility.findGameObjectComponentX<UISprite>(gameObject, "Background.NumSelect.Num_10");
        if (null != num10Sprite)
        {
            num10Sprite.spriteName = 10u == num ? "button_middle_01" : "button_middle_02";
        }

        string needTmeStr = Localization.Get("Onhook_AllTimeNeed");
        // Total time is the run count times the per-run seconds, e.g. 3 × 600 = 1800 seconds,
        // shown as 0, 30, 0.
        m_NeedTimeLabel.text = needTmeStr + TimeSecondToChinese(num * m_CurOnhookIns.OnHookNeedTime);
        m_NeedTimeLabel2.text = m_NeedTimeLabel.text;
    }

    /// <summary>
    /// Splits seconds into hours, minutes and seconds for a localized pattern with three
    /// placeholders, e.g. 3725 gives 1, 2, 5; hours are not capped at 24.
    /// </summary>
    string TimeSecondToChinese(uint time)
    {
        uint hour = (uint)(time / 3600);
        time -= hour * 3600;
        uint min = (uint)(time / 60);
        uint second = time - min * 60;
        string resultStr = Localization.Get("Onhook_TimeFormat");
        resultStr = string.Format(resultStr, hour, min, second);
        return resultStr;
    }

    void OnStartOnhook()
    {
        // When a match queue is active, the start waits for the player to confirm in a dialog;
        // otherwise it starts at once.
        if (QueuePanel.Me.IsInMatch)
        {
            NoticeDialogPanel.Me.ShowNoticeDialog(Localization.Get("ChatChannelTips"),
                Localization.Get("Queue_IntoTips"), _StartOnhook, NoticeDialogPanel.OnClickDoNull);
            return;
        }
        _StartOnhook();
    }
    /// <summary>
    /// Clears the previous awards, then requests the start with sign true. The state changes only
    /// when OnRespondHookonInstance arrives. It needs m_CurOnhookIns to be set.
    /// </summary>
    private void _StartOnhook()
    {
        CoreUtility.DestroyAllChildrenImmediate(m_AwardParentObj);
        RemoveItemParentItem(m_AwardParentObj);
        m_AwardItem.Clear();
        RequestHookonInstanceClientCmd request = default(RequestHookonInstanceClientCmd);
        request.id = m_CurOnhookIns.Id;
        request.times = (byte)m_SelectOnhookNum;
        request.sign = true;
        Network.Message.SendCommand(ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.REQUEST_HOOKON_INSTANCE_CLIENTCMD_C, request);
    }

    void LastTimeTimer()
    {
        // Each tick takes off 0.2 seconds. Below zero the timer removes itself and the value is
        // clamped to 0, so the view never shows a negative time.
        m_LastTime -= 0.2f;
        if (m_LastTime < 0.0f)
        {
            UtilGlobalTimer._RemoveTimer(new UtilTimer.OnTimerCallback(LastTimeTimer));
            m_LastTime = 0.0f;
        }
        ResetTimeAndSlider();
    }
    void ResetTimeAndSlider()
    {
        if (m_CurOnhookIns == null)
        {
            return;
        }
        // The cast drops the fraction, e.g. 12.8 seconds shows as 12.
        m_LastTimeLabel.text = TimeSecondToChinese((uint)m_LastTime);
        // Bar fill is elapsed over total time, e.g. 60 seconds per run with 15 left gives 0.75.
        UIControlUtil.SetProgressBarPercentAndSprite(m_SliderObj, "", (m_CurOnhookIns.OnHookNeedTime - m_LastTime) / m_CurOnhookIns.OnHookNeedTime);
    }

    void StopOnhook()
    {
        // Stopping uses the same command as starting, with sign false and the current run index in
        // the times field.
        RequestHookonInstanceClientCmd request = default(RequestHookonInstanceClientCmd);
        request.id = m_CurOnhookIns.Id;
        request.times = m_CurOnhookIndex;
        request.sign = false;
        Network.Message.SendCommand(ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.REQUEST_HOOKON_INSTANCE_CLIENTCMD_C, request);
    }

    void UseOnhookCard()
    {
        uint curCnt = TSingleton<ItemManager>.Me.GetItemCount(1000, PackageSubType.PackageSubType_Common);
        // With no card, it posts a chat notice and opens the quick-get panel for item 1000.
        // Otherwise it sends the use command, and the reply resets the countdown.
        if (curCnt <= 0)
        {
            TSingleton<ChatManager>.Me.AddSystemChannelMessage("[C9AC80]" + Localization.Get("Onhook_CardNumNotEnough"));
            ItemFastGotPanel.Me.Show(ItemFastGotType.OnHookCard, 1000);
            return;
        }
        UseHookonCardInstanceClientCmd cmd = default(UseHookonCardInstanceClientCmd);
        cmd.type = 1;
        Network.Message.SendCommand(ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.USE_HOOKON_CARD_INSTANCE_CLIENTCMD_C, cmd);
    }

    public void OnRetUseHookonCardInstanceClient(RetUseHookonCardInstanceClientCmd cmd)
    {
        // Restarts the current run's countdown at the full per-run time before the UI check, so
        // the value is right even when the panel has no game object.
        m_LastTime = m_CurOnhookIns.OnHookNeedTime;
        if (null == gameObject) return;

        ResetCardData();
    }

    void OnLoginHandlerEnter(object arg)
    {
        m_OnhookState = OnhookState.Onhook_Set;
        m_CurOnhookIns = null;
    }
    #endregion

    #region PUBLIC METHODS

    /// <summary>
    /// Public entry point: picks the instance, starts in the set view and shows the panel, which
    /// redraws from that state.
    /// </summary>
    public void OnhookThisInstance(UInt16 id)
    {
        m_CurOnhookIns = RCD.InstanceEntry(id);
        m_OnhookState = OnhookState.Onhook_Set;
        ShowPanel();
    }

    void ResetPosition(GameObject tableObj)
    {
        if (null == tableObj) return;
        UITable uiTable = tableObj.GetComponent<UITable>();
        if (uiTable)
        {
            // Repositions the table first and then resets the enclosing scroll view, so the new
            // grids are laid out and scrolled back to the start.
            uiTable.Reposition();
            UIScrollView scrollView = tableObj.GetComponentInParent<UIScrollView>();
            if (scrollView)
            {
                scrollView.ResetPosition();
            }
        }
    }

    void SetOnhooingData()
    {
        m_StartButtonObj.SetActive(false);
        m_StopButtonObj.SetActive(true);
        // Runs left counts the current run, e.g. 10 selected at index 4 gives "X7".
        m_LastNumLabel.text = "X" + (m_SelectOnhookNum - m_CurOnhookIndex + 1).ToString();
        ResetTimeAndSlider();
    }

    /// <summary>
    /// Rebuilds the award grids from m_AwardItem using the stored temporary ids. Entries whose
    /// temporary item cannot be found are skipped, because no items are created here.
    /// </summary>
    void SetOnhookResultData()
    {
        m_StartButtonObj.SetActive(true);
        m_StopButtonObj.SetActive(false);
        CoreUtility.DestroyAllChildrenImmediate(m_AwardParentObj);

        foreach (var awardItem in m_AwardItem)
        {
            ClientItemData itemData = TSingleton<ItemManager>.Me.GetTempItem(awardItem.itemThisId);
            if (itemData != null)
            {
                GameObject gridObj = NGUITools.AddChild(m_AwardParentObj, m_AwardGridObj);
                if (null != gridObj)
                {
                    gridObj.SetActive(true);
                    UIItemGrid uiItemGrid = gridObj.GetComponent<UIItemGrid>();
                    if (null != uiItemGrid)
                    {
                        uiItemGrid.SetGridItem(itemData);
                        uiItemGrid.ClickCallBack = UIItemGrid.ItemGridClickCallback_ShowTempTips;
                    }
                }
            }
        }
        ResetPosition(m_AwardParentObj);
        m_LastNumLabel.text = "X0";
        m_LastTimeLabel.text = "00:00:00";
    }

    /// <summary>
    /// Refreshes the card count and adds the award's items only when packages are not full;
    /// OnHookonInstanceEnd passes null data with isFull true, so data is not read then.
    /// </summary>
    void AddOneOnhookAward(OnHookAward data, bool isFull)
    {
        ResetCardData();
        if (!isFull)
        {
            AddOneOnhookAwardItem(data);
        }
        SetOnhooingData();
    }

    void AddOneOnhookAwardItem(OnHookAward data)
    {
        // The arrays get two extra leading slots, item ids 1005 and 1006, paired with the
        // instance's OnHookAwardMoney and OnHookAwardExp amounts. The server's ids and amounts are
        // copied after them.
        UInt32[] itemIds = new UInt32[data.item_id.Length + 2];
        UInt32[] itemNums = new UInt32[data.item_num.Length + 2];
        itemIds[0] = 1005;
        itemIds[1] = 1006;
        itemNums[0] = m_CurOnhookIns.OnHookAwardMoney;
        itemNums[1] = m_CurOnhookIns.OnHookAwardExp;
        System.Array.Copy(data.item_id, 0, itemIds, 2, data.item_id.Length);
        System.Array.Copy(data.item_num, 0, itemNums, 2, data.item_num.Length);
        for (int i = 0, length = itemIds.Length; i < length; ++i)
        {
            // A zero id ends the list, and later entries are ignored.
            if (itemIds[i] == 0)
            {
                break;
            }
            AwardItem awardItem = new AwardItem();
            awardItem.itemId = itemIds[i];
            awardItem.itemNum = itemNums[i];
            m_AwardItem.Add(awardItem);
            // The entry is recorded even without a game object, but its grid and temporary item
            // are created only when the UI exists.
            if (null != gameObject)
            {
                GameObject gridObj = NGUITools.AddChild(m_AwardParentObj, m_AwardGridObj);
                if (null != gridObj)
                {
                    gridObj.SetActive(true);

                    UIItemGrid uiItemGrid = gridObj.GetComponent<UIItemGrid>();
                    uint itemThisId = TSingleton<ItemManager>.Me.AddTempItemByBaseId(itemIds[i]);
                    awardItem.itemThisId = itemThisId;
                    ClientItemData itemData = TSingleton<ItemManager>.Me.GetTempItem(itemThisId);
                    if (null != uiItemGrid && itemData != null)
                    {
                        // The temporary item's amount is overwritten so the grid shows the awarded
                        // quantity, not the base item's default.
                        itemData.ServerData.item_base.num = awardItem.itemNum;
                        uiItemGrid.SetGridItem(itemData);
                        uiItemGrid.ClickCallBack = UIItemGrid.ItemGridClickCallback_ShowTempTips;
                    }
                }
            }
        }
        ResetPosition(m_AwardParentObj);
    }

    /// <summary>
    /// Raw awards, collected from each income message and replaced by the old-award sync.
    /// </summary>
    private List<OnHookAward> m_AwardResult = new List<OnHookAward>();
    /// <summary>
    /// Flattened award entries; the result view rebuilds its grids from them, and a new start or
    /// the set view clears them.
    /// </summary>
    private List<AwardItem> m_AwardItem = new List<AwardItem>();
    void RemoveItemParentItem(GameObject parentObj)
    {
        if (null == parentObj) return;
        // Only active grids are found, so the temporary item of each visible clone is removed from
        // ItemManager.
        UIItemGrid[] grids = parentObj.GetComponentsInChildren<UIItemGrid>();
        foreach (var grid in grids)
        {
            TSingleton<ItemManager>.Me.RemoveTempItem(grid.GridItemId);
        }
    }
    /// <summary>
    /// Server reply to a start or stop request. On success it stores the index and count, and looks
    /// up the instance when none is set, e.g. after a login cleared it. It then enters the running
    /// state, restarts the countdown and triggers the interrupt event with true. On failure it
    /// falls back to result, or to set when no instance is known. It redraws only when visible.
    /// </summary>
    public void OnRespondHookonInstance(RespondHookonInstanceClientCmd cmd)
    {
        if (cmd.ret)
        {
            m_CurOnhookIndex = cmd.times;
            m_SelectOnhookNum = cmd.num;

            if (m_CurOnhookIns == null)
            {
                m_CurOnhookIns = RCD.InstanceEntry((UInt16)cmd.instance_id);
            }

            m_OnhookState = OnhookState.Onhook_Ing;
            m_LastTime = m_CurOnhookIns.OnHookNeedTime;
            UtilGlobalTimer._RemoveTimer(new UtilTimer.OnTimerCallback(LastTimeTimer));
            UtilGlobalTimer._AddTimer(0.2f, new UtilTimer.OnTimerCallback(LastTimeTimer));
            UtilGlobalEvent._TriggerEvent((int)GlobalEvent.OnInterruptAutoMatch, true);
        }
        else
        {
            if (m_CurOnhookIns == null)
            {
                m_OnhookState = OnhookState.Onhook_Set;
            }
            else
            {
                m_OnhookState = OnhookState.Onhook_Result;
            }
        }

        if (visible)
        {
            SetOnhookState(m_OnhookState);
        }
    }
    public void OnHookonInstanceIncome(OnHookAward award)
    {
        // The index is raised only while it is below the run count, and the countdown restarts
        // only when an instance is known. The award is still recorded and shown in every case.
        if (m_CurOnhookIndex < m_SelectOnhookNum)
        {
            m_CurOnhookIndex += 1;
            if (m_CurOnhookIns != null)
            {
                m_LastTime = m_CurOnhookIns.OnHookNeedTime;
            }
        }
        m_AwardResult.Add(award);
        AddOneOnhookAward(award, false);
    }
    public void OnHookonInstanceEnd(HookonInstanceEndClientCmd cmd)
    {
        // Undoes the interrupt signal sent at start and stops the countdown before entering the
        // result state.
        UtilGlobalEvent._TriggerEvent((int)GlobalEvent.OnInterruptAutoMatch, false);
        UtilGlobalTimer._RemoveTimer(new UtilTimer.OnTimerCallback(LastTimeTimer));
        m_OnhookState = OnhookState.Onhook_Result;
        m_LastTime = 0;
        if (cmd.is_packages_full)
        {
            // With full packages, no items are added; the running view redraws, then
            // SetOnhookState replaces it with the result view.
            AddOneOnhookAward(null, true);
            BroadcastPanel.Me.AddBroadcastText("[C9AC80]" + Localization.Get("Onhook_PackageFullTips"));
        }
        SetOnhookState(m_OnhookState);
        // The redraw above runs even without a game object; only the full bar needs the UI.
        if (null == gameObject) return;
        UIControlUtil.SetProgressBarPercentAndSprite(m_SliderObj, "", 1.0f);
    }

    public void OnSyncHookOnOldAwardData(SyncHookOnOldAwardDataClientCmd cmd)
    {
        // Replaces the stored awards only when the server reports some and the result view is not
        // being shown.
        if (cmd.num > 0 && OnhookState.Onhook_Result!=Me.CurOnhookState)
        {
            m_AwardResult.Clear();
            m_AwardResult.AddRange(cmd.data);
        }
    }

    #endregion

    #region UICALLBACK METHODS
    void OnNumSelectClick(GameObject obj)
    {
        // Each count button carries its run count in NGUIX_UIUserData.IntValue; a button without
        // it is ignored.
        NGUIX_UIUserData data = obj.GetComponent<NGUIX_UIUserData>();
        if (null != data)
        {
            SelectOnHookNum((uint)data.IntValue);
        }
    }
    #endregion
}
