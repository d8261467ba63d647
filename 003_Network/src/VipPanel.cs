/*
 * Holds the player's VIP state and drives the VIP panel, which has two views: the star-stone
 * purchase view and the VIP rights view. Server replies arrive through OnUpdateVipClient,
 * OnMonthCardInfo and OnDoubleChargeInfo; each reply is cached so it can be replayed when the
 * panel is loaded later. The WantToShow methods set flags and request VIP data, and the reply then
 * opens the chosen view. VIP level and exp are mirrored from the main player component, whose
 * property changes refresh the progress bar and the HUD shop button. Gift bit flags and the daily
 * gift date decide whether the HUD VIP flag is lit.
 */
using UnityEngine;

public class VipPanel : PanelBase
{
    public uint m_VipExp = 0; //VIP经验
    public uint m_VipLevel = 0; //VIP等级

    public static VipPanel Me;
    public MonthCardRecord MonthCardRecord = new MonthCardRecord();

    /// <summary>
    /// Set on each VIP update: true when the stored daily gift date equals the server day-of-year
    /// minus one, or when VIP level is 0.
    /// </summary>
    public bool IsDailyGiftGet = true;

    GameObject m_BuyStarStoneObj;
    GameObject m_VipRightsObj;

    VipSubPanel_BuyStarStone BuyStarStone;
    VipSubPanel_VipRights VipRights;

    /// <summary>
    /// showRightPanel picks the rights view over the star-stone view; wantShowPanel marks that the
    /// next VIP update should open the panel.
    /// </summary>
    bool showRightPanel = false;
    bool wantShowPanel = false;
    public uint VipGiftFlag = 0;
    /// <summary>
    /// Last VIP reply, replayed by WantShowPanel when the panel is shown.
    /// </summary>
    UpdateVipClientCmd vipInfo;
    FirstChargeFlagCommand doubleChargeInfo = new FirstChargeFlagCommand();
    /// <summary>
    /// Sets the static instance and subscribes to the run-handler enter event, which binds the VIP
    /// property listeners.
    /// </summary>
    public VipPanel()
    {
        Me = this;
        UtilGlobalEvent._RegisterEvent(GlobalEvent.RunHandler_Enter, new UtilEventHandler(OnRunHandlerEnter));
    }
    protected override void OnPanelAttach()
    {
        IsNeedAdjustPanelDepth = true;
        IsNeedCullColliderEvent = true;
        IsNeedShowPanelEffect = false;


        base.OnPanelAttach();

        m_BuyStarStoneObj = CoreUtility.findGameObject(gameObject, "BuyStarStone");
        BuyStarStone = m_BuyStarStoneObj.AddComponent<VipSubPanel_BuyStarStone>();
        BuyStarStone.Parent = this;

        m_VipRightsObj = CoreUtility.findGameObject(gameObject, "VipRights");
        VipRights = m_VipRightsObj.AddComponent<VipSubPanel_VipRights>();
        VipRights.Parent = this;

        UIItemGridAgent[] gridAgents = gameObject.GetComponentsInChildren<UIItemGridAgent>(true);
        foreach (UIItemGridAgent gridAgent in gridAgents)
        {
            UIItemGrid comp = CoreUtility.AttachUniqueComponent<UIItemGrid>(gridAgent.gameObject);
            if (comp)
            {
                comp.CopyFromAgent();
            }
        }
    }
    /// <summary>
    /// Replays the cached VIP, month card and double-charge replies into the freshly shown UI.
    /// </summary>
    override protected void WantShowPanel()
    {
        base.WantShowPanel();
        OnUpdateVipClient(vipInfo);
        BuyStarStone.OnMonthCardInfo(MonthCardRecord);
        SetDoubleChargeFlag();
    }
    void OnRunHandlerEnter(object arg)
    {
        ConnectProperty();
    }

    /// <summary>
    /// Dropping a pending show and asking the server again keeps the cached VIP data current after
    /// the panel closes.
    /// </summary>
    public override void OnDisable()
    {
        base.OnDisable();
        wantShowPanel = false;
        RequireVipServerData();
    }

    /// <summary>
    /// Opening is deferred: the request's reply reaches OnUpdateVipClient, which sees wantShowPanel
    /// and opens the star-stone view.
    /// </summary>
    void WantToShowPanel()
    {
        showRightPanel = false;
        wantShowPanel = true;
        RequireVipServerData();
    }

    void WantToShowRightPanel()
    {
        showRightPanel = true;
        wantShowPanel = true;
        RequireVipServerData();
    }

    public void RequireVipServerData()
    {
        GetVipInfoClientCmd cmd = new GetVipInfoClientCmd();
        Network.Message.SendCommand(ClientCmdFirstNumber.DATA_CLIENTCMD, player_data_command.GET_VIP_INFO_CLIENTCMD_C, cmd);
    }

    public void OnMonthCardInfo(MonthCardRecord record)
    {
        MonthCardRecord = record;
        if (null == gameObject) { return; }

        BuyStarStone.OnMonthCardInfo(record);
    }

    void ConnectProperty()
    {
        MainPlayerBaseComponent MainPlayerInfoComponent = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>(); // 获取玩家信息
        if (null != MainPlayerInfoComponent)
        {
            MainPlayerInfoComponent.ConnectProperty("VipExp", this.OnVipValueChanged);
            MainPlayerInfoComponent.ConnectProperty("VipLevel", this.OnVipValueChanged);
            // One immediate refresh with dummy arguments, since OnVipValueChanged ignores them and
            // rereads both properties.
            OnVipValueChanged("",0,0);
        }
    }

    /// <summary>
    /// Any change to either property rereads both values, falling back to 0 when the player
    /// component is missing; UI is updated only while the panel object exists.
    /// </summary>
    void OnVipValueChanged(string PropertyID, object oldValue, object newValue)
    {
        MainPlayerBaseComponent MainPlayerInfoComponent = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();
        m_VipExp = 0;
        m_VipLevel = 0;
        if (null != MainPlayerInfoComponent)
        {
            m_VipExp = MainPlayerInfoComponent.GetValueT<uint>("VipExp",0);
            m_VipLevel = MainPlayerInfoComponent.GetValueT<uint>("VipLevel",0);
        }
        if (null != gameObject)
        {
            SetVipUiInfo();
        }

        if (HUDPanel.Me)
        {
            HUDPanel.Me.UpdateVIPShopButton();
        }
    }
    void SetVipUiInfo()
    {
        UILabel vipLevel = CoreUtility.findGameObjectComponentX<UILabel>(gameObject, "BackGround.RmbBg.Viplevel");
        if (null != vipLevel)
        {
            vipLevel.text = m_VipLevel.ToString();
        }

        VIP CurrentVip = RCD.Vip(m_VipLevel);
        uint NextNeedRmb = m_VipExp;
        if (null != CurrentVip)
        {
            // An UpgradeRmb of 0 marks the top VIP level, so the bar is shown full with only the
            // exp figure.
            if (CurrentVip.UpgradeRmb == 0)
            {
                // 最大VIP等级
                VIP temp = RCD.Vip(m_VipLevel - 1);
                if (null != temp)
                {
                    NextNeedRmb = temp.UpgradeRmb;
                }
            }
            else
            {
                NextNeedRmb = CurrentVip.UpgradeRmb;
            } 
        }

        if (null == CurrentVip || CurrentVip.UpgradeRmb == 0)
        {
            UIControlUtil.SetProgressBarPercentAndSprite(gameObject, "VipProgress", 1f);
            UILabel processLabel = CoreUtility.findGameObjectComponentX<UILabel>(gameObject, "BackGround.RmbBg.ProgressValue");
            if (null != processLabel)
            {
                processLabel.text = (m_VipExp * 10).ToString();
            }
        }
        else
        {
            // Displayed amounts are the stored values times 10; for example, exp 50 with
            // UpgradeRmb 100 gives a half bar, the label "500/1000", and a tip of 500 more to
            // reach the next level.
            UIControlUtil.SetProgressBarPercentAndSprite(gameObject, "VipProgress", (float)m_VipExp / (float)NextNeedRmb);
            UILabel processLabel = CoreUtility.findGameObjectComponentX<UILabel>(gameObject, "BackGround.RmbBg.ProgressValue");
            if (null != processLabel)
            {
                processLabel.text = (m_VipExp * 10).ToString() + "/" + (NextNeedRmb * 10).ToString();
            }
        }

        UILabel rechargeTips = CoreUtility.findGameObjectComponentX<UILabel>(gameObject, "BackGround.RmbBg.RechargeTips");
        if (null != rechargeTips)
        {
            if (null == CurrentVip || CurrentVip.UpgradeRmb == 0)
            {
                rechargeTips.text = Localization.Get("Vip_MaxLevel");
            }
            else
            {
                string str = Localization.Get("Vip_RechargeTips");
                str = string.Format(str, (NextNeedRmb - m_VipExp) * 10, m_VipLevel + 1);
                rechargeTips.text = str;
            }
        }
    }

    override public void ShowPanel()
    {
        base.ShowPanel();
        if (null == gameObject) { return; }

        ShowStarStone();
        ConnectProperty();
        OnVipValueChanged(null,null,null);
    }

    override public void ClosePanel()
    {
        base.ClosePanel();
        doubleChargeInfo = new FirstChargeFlagCommand();
    }

    void ShowVipRightPanel()
    {
        base.ShowPanel();
        ShowVipRights();
        ConnectProperty();
        OnVipValueChanged(null, null, null);
    }

    void ShowStarStone()
    {
        m_BuyStarStoneObj.SetActive(true);
        m_VipRightsObj.SetActive(false);
        BuyStarStone.OnShowBuyStarStone();

        // 请求首充双倍标记信息
        Network.Message.SendCommand(ClientCmdFirstNumber.CHARGE_CLIENTCMD, charge_command.GET_FIRST_CHARGE_INFO_C, null);
    }

    void ShowVipRights()
    {
        m_BuyStarStoneObj.SetActive(false);
        m_VipRightsObj.SetActive(true);
        VipRights.ForceSelectCurrentVip();
    }

    public void OnDoubleChargeInfo(FirstChargeFlagCommand cmd)
    {
        doubleChargeInfo = cmd;

        if (null == gameObject) { return; }

        SetDoubleChargeFlag();
    }

    public void OnUpdateVipClient(UpdateVipClientCmd cmd)
    {
        vipInfo = cmd;
        MainPlayerBaseComponent MainPlayerInfoComponent = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>(); // 获取玩家信息
        if (null != MainPlayerInfoComponent)
        {
            MainPlayerInfoComponent.SetValueT<uint>("VipLevel", cmd.vip_level);
            MainPlayerInfoComponent.SetAddPropertyT<uint>("VipExp", cmd.vip_exp);
            m_VipExp = cmd.vip_exp;
            m_VipLevel = cmd.vip_level;
        }

        ulong last_dailt_gift_date = cmd.daily_gift_date;
        // DayOfYear is 1-based, so subtracting one compares against a 0-based stored day.
        bool bDailyRewardState = ((long)last_dailt_gift_date == TSingleton<Network.MsgDataHolder.TimeMsg>.Me.GetServerTime().DayOfYear - 1 || 0 == m_VipLevel);
        VipGiftFlag = cmd.gift_flag;
        IsDailyGiftGet = bDailyRewardState;

        SetHudVipScaleEnable();

        if(visible)
        {
            VipRights.UpdateVipRight();
        }

        // Without a pending show request the update only refreshes cached state and the HUD. When
        // the panel is not loaded, base.ShowPanel is called and the cached reply is replayed later
        // through WantShowPanel.
        if (false == wantShowPanel) { return; }
        if (null == gameObject)
        {
            base.ShowPanel();
            return;
        }
        SetVipClientUiInfo();
    }

    /// <summary>
    /// Levels above the current VIP level are unreachable. A reached level's gift is claimed when
    /// bit (Id - 1) of VipGiftFlag is set; for example, level 3 tests bit value 4. The level is
    /// read from the static instance.
    /// </summary>
    public VipGiftState CheckVipGiftState(VIP vip)
    {
        if (vip == null) return VipGiftState.VipGiftState_NotReach;
        uint level = VipPanel.Me.m_VipLevel;
        if (vip.Id <= level)
        {
            if (0 != ((long)VipGiftFlag & (1 << ((int)vip.Id - 1))))
                return VipGiftState.VipGiftState_GetAlread;
            else
                return VipGiftState.VipGiftState_CanGet;
        }
        else
            return VipGiftState.VipGiftState_NotReach;
    }

    public bool IsVipLevelGiftNotGet(VIP vip)
    {
        VipGiftState state = CheckVipGiftState(vip);
        if (VipGiftState.VipGiftState_CanGet == state) return true;
        return false;
    }

    /// <summary>
    /// Clears wantShowPanel before showing, so the updates triggered by showing do not reopen the
    /// panel.
    /// </summary>
    void SetVipClientUiInfo()
    {
        VipRights.UpdateVipRight();
        if (true == wantShowPanel)
        {
            wantShowPanel = false;
            if (true == showRightPanel)
            {
                ShowVipRightPanel();
            }
            else
            {
                ShowPanel();
            }
        }
    }

    void SetDoubleChargeFlag()
    {
        BuyStarStone.SetDoubleChargeFlag(doubleChargeInfo);
    }

    void SetHudVipScaleEnable()
    {
        bool vipGiftCanGet = false;
        // Scans every reached level from 1 and stops at the first claimable level gift; levels
        // missing from config are skipped.
        for (uint i = 1; i <= m_VipLevel; i++)
        {
            VIP vip = RCD.Vip(i);
            if (vip != null)
            {
                if(IsVipLevelGiftNotGet(vip))
                {
                    vipGiftCanGet = true;
                    break;
                }
            }
        }

        if(HUDPanel.Me != null)
        {
            // The HUD flag is lit when the daily gift is not yet taken, or otherwise when some
            // level gift is claimable.
            HUDPanel.Me.EnableVipFlag(IsDailyGiftGet ? vipGiftCanGet : true);
        }
    }
}
