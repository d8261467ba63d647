using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 试练抽界面
/// </summary>
public class WishPanel : PanelBase
{
    public static WishPanel Me;

    // 选择模块
    GameObject     m_WishChoosePanelObj;
    GameObject     m_TreasurePreViewPanelObj;
    GameObject     m_AwardTenPanelObj;
    // 单抽结果
    GameObject     m_WishOneResultObj;
    // 提前抽动画
    UIPlayTween    m_PreAniTween;
    // 10抽结果
    int            _TenPlayIndex = -1;

    public WishPanel()
    {
        Me = this;
    }

    protected override void OnPanelAttach()
    {
        IsNeedAdjustPanelDepth = true;
        IsNeedCullColliderEvent = false;
        IsNeedShowPanelEffect = true;
        IsNeedShowPlayerCurrency = false;
        base.OnPanelAttach();
        UIItemGridAgent[] itemGridAgent = gameObject.GetComponentsInChildren<UIItemGridAgent>(true);
        foreach (var item in itemGridAgent)
        {
            UIItemGrid itemGrid = CoreUtility.AttachUniqueComponent<UIItemGrid>(item.gameObject);
            if (itemGrid)
            {
                itemGrid.CopyFromAgent();
                itemGrid.ClickCallBack = UIItemGrid.ItemGridClickCallback_ShowTempTips;
            }
        }

        m_WishChoosePanelObj       = CoreUtility.findGameObject(gameObject, "WishChoosePanel");
        m_TreasurePreViewPanelObj  = CoreUtility.findGameObject(gameObject, "TreasurePreViewPanel");
        m_AwardTenPanelObj         = CoreUtility.findGameObject(gameObject, "AwardTenPanel");
        m_PreAniTween              = CoreUtility.findGameObjectComponent<UIPlayTween>(m_WishChoosePanelObj, "PreAniSpr");
        m_ShiLianChouEffect        = CoreUtility.findGameObjectX(gameObject, "WishChoosePanel.ShiLianChouEffect");

        InitChooseData();
        InitPreViewPanelData();
    }

    public override void OnEnable()
    {
        if (PanelBase.VisiblePanelStack.Count <= 0)
        {
            HUDPanel.Me.ClosePanel();
        }
        base.OnEnable();
        m_ShiLianChouEffect.SetActive(false);
    }

    public override void OnDisable()
    {
        HUDPanel.Me.ShowPanel();
        base.OnDisable();
        UtilGlobalTimer._RemoveTimer(OnTimerPlayTenResultEffect);
        UtilGlobalTimer._RemoveTimer(PlayResultAnimation);
        m_PreAniTween.gameObject.SetActive(false);
    }

    #region data

    DateTime m_last_money_time          = DateTime.Now;      // Money每天大钱井重置时间
    DateTime m_last_realmoney_time      = DateTime.Now;      // RealMoney每天大钱井重置时间

    public bool IsMoneyFree
    {
        get
        {
            if (TSingleton<Network.MsgDataHolder.TimeMsg>.Me.GetServerTime().DayOfYear != m_last_money_time.DayOfYear)
            {
                return true;
            }
            if (m_money_last_times <= 0)
            {
                return false;
            }
            Well well = RCD.Well(1);
            if (well == null)
            {
                return false;
            }
            TimeSpan MinNeedFlashDelta = TimeSpan.FromMinutes(well.FreeInterval);
            if (MoneyFreeTime >= MinNeedFlashDelta)
            {
                return true;
            }
            return false;
        }
    }

    public bool IsRealMoneyFree
    {
        get
        {
            Well well = RCD.Well(3);
            if (well == null)
            {
                return false;
            }
            TimeSpan MinNeedFlashDelta = TimeSpan.FromMinutes(well.FreeInterval);
            if (RealMoneyFreeTime >= MinNeedFlashDelta)
            {
                return true;
            }
            return false;
        }
    }

    TimeSpan MoneyFreeTime
    {
        get
        {
            return (TSingleton<Network.MsgDataHolder.TimeMsg>.Me.GetServerTime() - m_last_money_time);
        }
    }

    TimeSpan RealMoneyFreeTime
    {
        get
        {
            return (TSingleton<Network.MsgDataHolder.TimeMsg>.Me.GetServerTime() - m_last_realmoney_time);
        }
    }

    int m_money_last_times  = 0;
    int m_stone_last_times  = 0;

    int MoneyLastTimes
    {
        get
        {
            return (m_money_last_times);
        }
    }

    int RealMoneyLastTimes
    {
        get
        {
            return (m_stone_last_times);
        }
    }

    List<uint> m_TempItemThisids = new List<uint>();

    bool m_WantToShowPanel = false;
    RetWellClientCmd m_WellResultInfo = null;

    GameObject m_ShiLianChouEffect;
    #endregion

    #region last time choose

    GameObject m_Money1GridObj;
    GameObject m_Money10GridObj;
    GameObject m_RealMoney1GridObj;
    GameObject m_RealMoney10GridObj;
    GameObject m_MoneyLastTimesObj;
    GameObject m_MoneyFreeTimesObj;
    GameObject m_RealMoneyLastTimesObj;

    void WantToShowPanel()
    {
        m_WantToShowPanel = true;
        RequireWishServerData();
    }

    public void RequireWishServerData()
    {
        GetWellHisClientCmd sendCmd = new GetWellHisClientCmd();
        Network.Message.SendCommand(ClientCmdFirstNumber.ACTIVITY_CLIENTCMD, activity_command.GET_Well_HIS_CLIENTCMD_C, sendCmd);
    }

    public override void ShowPanel()
    {
        m_WantToShowPanel = false;
        base.ShowPanel();
        if (null == gameObject)
        {
            return;
        }

        //抽奖面板默认显示
        ShowWishChoosePanel();
        
        UtilGlobalTimer._RemoveTimer(On200Timer);
        UtilGlobalTimer._AddTimer(0.2f, On200Timer, false);
        m_PreAniTween.gameObject.SetActive(false);
    }

    public override void ClosePanel()
    {
        base.ClosePanel();
        UtilGlobalTimer._RemoveTimer(On200Timer);
    }

    void On200Timer()
    {
        _ResetMoney1Well();
        _ResetRealMoney1Well();
    }

    void InitChooseData()
    {
        // 选取 ShiLian Wish
        m_Money1GridObj          = CoreUtility.findGameObject(m_WishChoosePanelObj, "Money1Grid");
        m_Money10GridObj         = CoreUtility.findGameObject(m_WishChoosePanelObj, "Money10Grid");
        m_RealMoney1GridObj      = CoreUtility.findGameObject(m_WishChoosePanelObj, "RealMoney1Grid");
        m_RealMoney10GridObj     = CoreUtility.findGameObject(m_WishChoosePanelObj, "RealMoney10Grid");
        m_MoneyLastTimesObj      = CoreUtility.findGameObject(m_WishChoosePanelObj, "MoneyLastTimes");
        m_MoneyFreeTimesObj      = CoreUtility.findGameObject(m_WishChoosePanelObj, "MoneyFreeTimes");
        m_WishOneResultObj       = CoreUtility.findGameObject(m_WishChoosePanelObj, "WishOneResult");
        m_RealMoneyLastTimesObj  = CoreUtility.findGameObject(m_WishChoosePanelObj, "RealLastTimes");
        TweenPosition tweenPos   = CoreUtility.findGameObjectComponent<TweenPosition>(m_WishOneResultObj, "AwardOneItem");
        if (null != tweenPos)
        {
            tweenPos.onFinished.Add(new EventDelegate(()=>
                {
                    m_WishOneResultObj.SetActive(false);
                })
            );
        }
    }

    uint m_CurWellId = 0;

    GameObject m_AwardItemObj;  // 奖励模板

    /// <summary>
    /// 默认的抽奖界面
    /// </summary>
    void ShowWishChoosePanel()
    {
        // 十抽收奖特效
        UtilGlobalTimer._RemoveTimer(OnTimerPlayTenResultEffect);

        m_AwardTenPanelObj.SetActive(false);
        m_TreasurePreViewPanelObj.SetActive(false);
        m_WishOneResultObj.SetActive(false);
        m_WishChoosePanelObj.SetActive(true);

        ResetWishChooseData();
    }

    void ResetWishChooseData()
    {
        _ResetMoney1Well();
        Well well_10 = RCD.Well(2u);
        if (well_10 != null)
        {
            UIControlUtil.SetLabelText(m_Money10GridObj, "CostNum", well_10.MoneyNum.ToString());
        }

        _ResetRealMoney1Well();
        Well realmoney_well10 = RCD.Well(4u);
        if (realmoney_well10 != null)
        {
            UIControlUtil.SetLabelText(m_RealMoney10GridObj, "CostNum", realmoney_well10.MoneyNum.ToString());
        }
    }

    void _ResetMoney1Well()
    {
        Well well_1 = RCD.Well(1);
        GameObject moneyFree = CoreUtility.findGameObject(m_WishChoosePanelObj, "MoneyFree");
        if (IsMoneyFree)
        {
            m_MoneyFreeTimesObj.SetActive(false);
            m_MoneyLastTimesObj.SetActive(false);
            moneyFree.SetActive(true);
            if (well_1 != null)
            {
                UIControlUtil.SetLabelText(m_Money1GridObj, "CostNum", Localization.Get("Instance_Free"));
            }
        }
        else
        {
            m_MoneyLastTimesObj.SetActive(true);
            m_MoneyFreeTimesObj.SetActive(true);
            moneyFree.SetActive(false);
            string content = Localization.Get("Wish_CanFreeTimes");
            if (well_1 != null)
            {
                content = string.Format(content, MoneyLastTimes, well_1.FreeDailyLimit);
            }
            UIControlUtil.SetLabelText(m_WishChoosePanelObj, "MoneyFreeTimes",content);

            TimeSpan NeedDeltaL     = MoneyFreeTime;
            Well well = RCD.Well(1);
            if (well != null)
            {
                TimeSpan FlashDelta     = TimeSpan.FromMinutes(well.FreeInterval);
                NeedDeltaL      = FlashDelta - NeedDeltaL;
            }
            content = Localization.Get("Wish_MoneyFreeTips");
            if (NeedDeltaL.Minutes < 0 || NeedDeltaL.Seconds < 0)
            {
                content = string.Format(content, "0", "0");
            }
            else
            {
                content = string.Format(content, NeedDeltaL.Minutes, NeedDeltaL.Seconds);
            }
            UIControlUtil.SetLabelText(m_WishChoosePanelObj, "MoneyLastTimes", content); 
            if (well_1 != null)
            {
                UIControlUtil.SetLabelText(m_Money1GridObj, "CostNum", well_1.MoneyNum.ToString());
            }
        }
    }

    void _ResetRealMoney1Well()
    {
        Well realmoney_well1 = RCD.Well(3);
        GameObject rmoneyFree = CoreUtility.findGameObject(m_WishChoosePanelObj, "RealMoneyFree");
        if (IsRealMoneyFree)
        {
            rmoneyFree.SetActive(true);
            m_RealMoneyLastTimesObj.SetActive(false);
            UIControlUtil.SetLabelText(m_RealMoney1GridObj, "RealLastTimes", "");
            UIControlUtil.SetLabelText(m_RealMoney1GridObj, "CostNum", Localization.Get("Instance_Free"));
        }
        else
        {
            m_RealMoneyLastTimesObj.SetActive(true);
            rmoneyFree.SetActive(false);
            TimeSpan NeedDeltaL     = RealMoneyFreeTime;

            Well well = RCD.Well(3);
            if (well != null)
            {
                TimeSpan FlashDelta     = TimeSpan.FromMinutes(well.FreeInterval);
                NeedDeltaL      = FlashDelta - NeedDeltaL;
            }
            string content = Localization.Get("Wish_MoneyFreeTips2");
            if (NeedDeltaL.Hours < 0 || NeedDeltaL.Minutes < 0 || NeedDeltaL.Seconds < 0)
            {
                content = string.Format(content, "0", "0", "0");
            }
            else
            {
                content = string.Format(content, NeedDeltaL.Hours, NeedDeltaL.Minutes, NeedDeltaL.Seconds);
            }
            UIControlUtil.SetLabelText(m_RealMoney1GridObj, "CostNum", realmoney_well1.MoneyNum.ToString());
            UIControlUtil.SetLabelText(m_WishChoosePanelObj, "RealLastTimes", content);
        }
    }

    void OnWishThisWell(GameObject obj)
    {
        NGUIX_UIUserData userData = obj.GetComponent<NGUIX_UIUserData>();
        Well well = RCD.Well((uint)userData.IntValue);
        WellMe(well);
    }
    #endregion

    #region data - TreasurePreView

    GameObject m_PackageBagGridObj;
    GameObject m_TableMoneyObj;

    void InitPreViewPanelData()
    {
        m_PackageBagGridObj = CoreUtility.findGameObject(m_TreasurePreViewPanelObj, "PackageBagGrid");
        m_TableMoneyObj     = CoreUtility.findGameObject(m_TreasurePreViewPanelObj, "TableMoney");
    }

    void ShowPreViewPanel(GameObject obj)
    {
        NGUIX_UIUserData userData = obj.GetComponent<NGUIX_UIUserData>();
        if (null != userData)
        {
            Well well = RCD.Well((uint)userData.IntValue);
            if (well != null)
            {          
                //抽奖预览面板默认关闭所有其他面板
                UtilGlobalTimer._RemoveTimer(OnTimerPlayTenResultEffect);
                m_AwardTenPanelObj.SetActive(false);
                m_TreasurePreViewPanelObj.SetActive(true);
                m_WishChoosePanelObj.SetActive(false);

                ResetPreViewPanelData(well);
            }
        }
    }

    List<uint> m_MoneyViewItems = new List<uint>();

    void RemoveViewItems()
    {
        for (int i = 0, count = m_MoneyViewItems.Count; i < count; ++i)
        {
            TSingleton<ItemManager>.Me.RemoveTempItem(m_MoneyViewItems[i]);
        }
        m_MoneyViewItems.Clear();
    }

    void ResetPreViewPanelData(Well well)
    {
        RemoveViewItems();
        if (well != null)
        {
            string[] itemStrs = well.Items.Split(';');
            for (int i = 0, count = itemStrs.Length; i < count; ++i)
            {
                uint[] itemInfo = CoreStringTools.StringToUInts(itemStrs[i], '=');
                if (itemInfo.Length >= 2)
                {
                    ClientItemData itemData = ItemUtil.GenerateOneEquip(itemInfo[0], itemInfo[1]);
                    if (itemData != null)
                    {
                        m_MoneyViewItems.Add(itemData.ItemThisID);
                    }
                }
            }
        }

        CoreUtility.DestroyAllChildrenImmediate(m_TableMoneyObj);
        for (int i = 0, count = m_MoneyViewItems.Count; i < count; ++i)
        {
            GameObject obj = NGUITools.AddChild(m_TableMoneyObj, m_PackageBagGridObj);
            if (null != obj)
            {
                obj.SetActive(true);
                UIItemGrid itemgrid = obj.GetComponent<UIItemGrid>();
                if (null != itemgrid)
                {
                    itemgrid.ClickCallBack = UIItemGrid.ItemGridClickCallback_ShowTempTips;
                    ClientItemData itemData = TSingleton<ItemManager>.Me.GetTempItem(m_MoneyViewItems[i]);
                    itemgrid.SetGridItem(itemData);

                    string name = ColorStringUtil.GetColorByPropQualityType((ItemQualityType)itemData.ClientData.Quality) + itemData.ClientData.Name;
                    UIControlUtil.SetLabelText(obj, "Name", name);
                }
            }
        }

        m_TableMoneyObj.GetComponent<UITable>().Reposition();
        CoreUtility.findGameObject(m_TreasurePreViewPanelObj, "PanelMoney").GetComponent<UIScrollView>().ResetPosition();
    }

    ClientItemData GenerateOneEquip(string itemStr)
    {
        ClientItemData itemData = null;

        uint[] ThisItem = CoreStringTools.StringToUInts(itemStr, '=');
        if (ThisItem.Length < 2)
        {
            return itemData;
        }
        uint itemGuid = TSingleton<ItemManager>.Me.AddTempItemByBaseId(ThisItem[0]);
        itemData = TSingleton<ItemManager>.Me.GetTempItem(itemGuid);
        if (itemData == null)
        {
            return itemData;
        }
        //addorupdate ThisItem[1]
        if (ThisItem[1] != 0)
        {
            EquipCustomization ec = RCD.EquipCustomization(ThisItem[1]);
            if (ec != null)
            {
                ec.ToUpdateClientItemData(itemData);
            }
        }
        return itemData;
    }

    void OnClosePreViewPanel()
    {
        RemoveViewItems();
        CoreUtility.DestroyAllChildrenImmediate(m_TableMoneyObj);
        ShowWishChoosePanel();
    }
    #endregion

    #region Wish result
    void ClearTempItem()
    {
        for (int i = 0, count = m_TempItemThisids.Count; i < count; ++i)
        {
            TSingleton<ItemManager>.Me.RemoveTempItem(m_TempItemThisids[i]);
        }
        m_TempItemThisids.Clear();
    }

    void AddTempItems(RetWellClientCmd cmd)
    {
        if (cmd.items == null)
        {
            return;
        }
        for (int i = 0, count = cmd.items.Length; i < count; ++i)
        {
            ClientItemData itemData = TSingleton<ItemManager>.Me.GetItem(cmd.items[i]);
            if ((null != itemData) && (null != itemData.ClientData))
            {
                ItemDataEntry Item  = itemData.ClientData;
                if (ItemUtil.IsMoneyOrExp(Item.id) || Item.MaxNumber != 1)
                {
                    cmd.items[i] = TSingleton<ItemManager>.Me.AddTempItemByBaseId(Item.id);
                    m_TempItemThisids.Add(cmd.items[i]);
                }
            }
        }
    }

    public void OnRetWellClient(RetWellClientCmd cmd)
    {
        m_WellResultInfo = cmd;
        UtilGlobalTimer._RemoveTimer(PlayResultAnimation);
        UtilGlobalTimer._RemoveTimer(OnTimerPlayTenResultEffect);

        if (null == gameObject)
        {
            return;
        }

        PlayResultPreAnimation();
        UtilGlobalTimer._AddOnceTimer(2.2f, PlayResultAnimation, false);
    }

    void PlayResultPreAnimation()
    {
        m_WishOneResultObj.SetActive(false);
        m_AwardTenPanelObj.SetActive(false);
        m_PreAniTween.Play(true);

        //增加粒子特效
        UtilGlobalTimer._AddOnceTimer(1.0f, () =>
        {
            UIControlUtil.PlaySpriteAnimationAndTweener(m_ShiLianChouEffect);
        }, false);
    }

    void PlayResultAnimation()
    {
        ClearTempItem();
        AddTempItems(m_WellResultInfo);
        m_CurWellId = m_WellResultInfo.id;
        if (m_WellResultInfo.num <= 1)
        {
            m_WishOneResultObj.SetActive(true);
            m_AwardTenPanelObj.SetActive(false);
            SetOneGridResult(m_WellResultInfo);
        }
        else
        {
            m_WishOneResultObj.SetActive(false);
            m_AwardTenPanelObj.SetActive(true);
            SetTenGridResult(m_WellResultInfo);
        }
    }

    void SetOneGridResult(RetWellClientCmd cmd)
    {
        if (cmd.num > 0)
        {
            m_WishOneResultObj.SetActive(true);
            UIItemGrid itemgrid = m_WishOneResultObj.GetComponentInChildren<UIItemGrid>();
            ClientItemData itemdata = TSingleton<ItemManager>.Me.GetItem(cmd.items[0]);
            if (null == itemdata)
            {
                itemdata = TSingleton<ItemManager>.Me.GetTempItem(cmd.items[0]);
            }
            if (null != itemgrid)
            {
                itemgrid.SetGridItem(itemdata);
            }

            if (null != itemdata)
            {
                UIControlUtil.SetLabelText(m_WishOneResultObj, "Name", ColorStringUtil.GetColorByPropQualityType((ItemQualityType)itemdata.ClientData.Quality) + itemdata.ClientData.ShortName);
            }
            else
            {
                UIControlUtil.SetLabelText(m_WishOneResultObj, "Name", "");
            }
            UIPlayTween sparklize = CoreUtility.findGameObjectComponent<UIPlayTween>(m_WishChoosePanelObj, "WishIcon");
            UITweener[] uiTweenClose = m_WishOneResultObj.GetComponentsInChildren<UITweener>();
            foreach(UITweener tween in uiTweenClose)
            {
                tween.ResetToBeginning();
            }
            sparklize.resetOnPlay = true;
            sparklize.Play(true);

            RefreshPanel();
        }
    }

    void OnOneResultMaskClick()
    {
        TweenPosition tweenPos   = CoreUtility.findGameObjectComponent<TweenPosition>(m_WishOneResultObj, "AwardOneItem");
        if (null != tweenPos)
        {
            tweenPos.PlayForward();
        }
    }

    void OnCloseResult()
    {
        UtilGlobalTimer._RemoveTimer(OnTimerPlayTenResultEffect);
        m_AwardTenPanelObj.SetActive(false);
    }

    void SetTenGridResult(RetWellClientCmd cmd)
    {
        for (int i = 0; i < 10; i++)
        {
            UIItemGrid itemgrid     = CoreUtility.findGameObjectComponent<UIItemGrid>(m_AwardTenPanelObj, "AwardItem_" + i);
            if (null == itemgrid)
                continue;
            if (i >= cmd.num)
            {
                itemgrid.Clean();
                CoreUtility.findGameObjectComponent<UILabel>(itemgrid.gameObject, "ItemShortName").text = "";
                itemgrid.gameObject.SetActive(false);
            }
            else
            {
                ClientItemData itemdata = TSingleton<ItemManager>.Me.GetItem(cmd.items[i]);
                if (null == itemdata)
                {
                    itemdata = TSingleton<ItemManager>.Me.GetTempItem(cmd.items[i]);
                }
                itemgrid.SetGridItem(itemdata);
                itemgrid.ClickCallBack = UIItemGrid.ItemGridClickCallback_ShowTempTips;

                if (null != itemdata)
                {
                    string itemName     = itemdata.ClientData.ShortName;
                    if (string.IsNullOrEmpty(itemName))
                    {
                        itemName        = itemdata.ClientData.Name;
                    }
                    string qualityString = ColorStringUtil.GetColorByPropQualityType((ItemQualityType)itemdata.ClientData.Quality);
                    if ("[FFFFFF]" == qualityString)
                    {
                        qualityString   = "[4C4C4C]";
                    }
                    CoreUtility.findGameObjectComponent<UILabel>(itemgrid.gameObject, "ItemShortName").text = qualityString + itemName;
                }
                else
                {
                    CoreUtility.findGameObjectComponent<UILabel>(itemgrid.gameObject, "ItemShortName").text = "";
                }
                itemgrid.gameObject.SetActive(false);
            }
        }
        UtilGlobalTimer._AddTimer(0.4f, OnTimerPlayTenResultEffect, false);
        _TenPlayIndex = 0;
    }

    void OnTimerPlayTenResultEffect()
    {
        SoundClipEntry sound = RCD.SoundClipEntry(33);
        string soundName = sound != null ? sound.Name : "";
        SoundUtil.PlaySound(soundName);
        TweenScale tweenScale = CoreUtility.findGameObjectComponent<TweenScale>(m_AwardTenPanelObj, "AwardItem_" + _TenPlayIndex);
        if (tweenScale)
        {
            tweenScale.gameObject.SetActive(true);
            tweenScale.ResetToBeginning();
            tweenScale.PlayForward();

            UIWidget[] widgets = tweenScale.gameObject.GetComponentsInChildren<UIWidget>();
            for (int i = 0, count = widgets.Length; i < count; ++i)
            {
                widgets[i].depth += 15;
            }

            tweenScale.SetOnFinished(new EventDelegate(delegate()
            {
                UIWidget[] widgets1 = tweenScale.gameObject.GetComponentsInChildren<UIWidget>();
                for (int i = 0, count = widgets1.Length; i < count; ++i)
                {
                    widgets1[i].depth -= 15;
                }
            }));
        }

        ++_TenPlayIndex;
        if (_TenPlayIndex >= 10)
        {
            UtilGlobalTimer._RemoveTimer(OnTimerPlayTenResultEffect);
        }
    }
    #endregion

    public void OnRetWellHisClient(RetWellHisClientCmd cmd)
    {
        m_money_last_times = 0;
        Util.GreenwichSecond_2_DataTime(cmd.money_time, ref m_last_money_time);
        Well well1 = RCD.Well(1);
        if (TSingleton<Network.MsgDataHolder.TimeMsg>.Me.GetServerTime().DayOfYear != m_last_money_time.DayOfYear)
        {
            m_money_last_times = well1.FreeDailyLimit;
        }
        else
        {
            m_money_last_times = System.Math.Max(0, well1.FreeDailyLimit - (int)cmd.money_times);
        }
        m_stone_last_times = 0;
        Util.GreenwichSecond_2_DataTime(cmd.stone_time, ref m_last_realmoney_time);
        Well well2 = RCD.Well(3);
        var NeedFlashDelta2 = TimeSpan.FromMinutes(well2.FreeInterval);
        if (TSingleton<Network.MsgDataHolder.TimeMsg>.Me.GetServerTime() - m_last_realmoney_time >= NeedFlashDelta2)
        {
            m_stone_last_times = well2.FreeDailyLimit;
        }
        else
        {
            m_stone_last_times = 0;
        }
        if (HUDPanel.Me != null) HUDPanel.Me.EnableWishFlag(IsMoneyFree || IsRealMoneyFree);
        if (!visible && m_WantToShowPanel)
        {
            ShowPanel();
        }
        else if (null != gameObject && gameObject.activeInHierarchy) {
            ResetWishChooseData();
        }
    }
    
    void OnOneMoreTime()
    {
        Well well = RCD.Well(m_CurWellId);
        WellMe(well);
    }

    void WellMe(Well well)
    {
        if (well == null)
        {
            return;
        }
        if (1 == well.MoneyType)
        {
            if (well.MoneyNum > TSingleton<ItemManager>.Me.GetMoney(MoneyKind.MoneyKind_Normal) && (well.FreeInterval == 0 || !IsMoneyFree))
            {
                TSingleton<ChatManager>.Me.AddSystemChannelMessage("[C9AC80]" + Localization.Get("Wish_MoneyNotEnough"));
                ItemFastGotPanel.Me.Show(ItemFastGotType.Gold);
                return;
            }
        }        
        else if (2 == well.MoneyType)
        {
            if (well.MoneyNum > TSingleton<ItemManager>.Me.GetMoney(MoneyKind.MoneyKind_Real))
            {
                if (well.FreeInterval == 0 || !IsRealMoneyFree)
                {
                    TSingleton<ChatManager>.Me.AddSystemChannelMessage("[C9AC80]" + Localization.Get("Wish_RealMoneyNotEnough"));
                    VipPanel.Me.ShowPanel();
                    return;
                }
            }
        }
        if (well.num > TSingleton<ItemManager>.Me.PackageLastEmptyNum)
        {
            TSingleton<ChatManager>.Me.AddSystemChannelMessage("[C9AC80]" + Localization.Get("Wish_EmptyNotEnough"));
            return;
        }
        WellClientCmd cmd = new WellClientCmd();
        cmd.id = well.ID;
        Network.Message.SendCommand(ClientCmdFirstNumber.ACTIVITY_CLIENTCMD, activity_command.Well_CLIENTCMD_C, cmd);
    }
}
