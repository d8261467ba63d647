/*
 * Mall panel that switches between a buy tab and an award tab and shows progress bars for total
 * recharge and total consumption. Requests sent by RequestSumInfo are answered through the two
 * handlers registered in the constructor. Each handler stores the running total, then redraws its
 * bar against the next reward tier from RCD. Red-tip and HUD mall flags are recomputed from
 * HaveCanAwardGift on showing the buy tab and on disable.
 */
using UnityEngine;
using Protocol;
using Network;
using System.Collections.Generic;

public class MallNewPanel : PanelBase
{
    public static MallNewPanel Me;

    private GameObject m_BuyItemRoot;

    private MallSubPanel_BuyItem SubPanelBuyItem;
    private MallSubPanel_AwardItem SubPanelAwardItem;

    private uint m_SumConsumeVal;
    private uint m_SumRechargeVal;

    private RespondSumRechargeClientCmd RechargeInfo;
    private RespondSumConsumeClientCmd CosumeInfo;

    public uint SumConsumeVal
    {
        get { return m_SumConsumeVal; }
    }

    public uint SumRechargeVal
    {
        get { return m_SumRechargeVal; }
    }

    /// <summary>
    /// The static Me is set and the network handlers are registered at construction, so replies are
    /// routed here before OnPanelAttach runs.
    /// </summary>
    public MallNewPanel()
    {
        Me = this;
        Network.Message.RegisterCommandHandler(new NetworkMessageParseCommand(RetChargeInfoMsg), ClientCmdFirstNumber.MALL_CLIENTCMD, mall_command.RESPOND_SUM_RECHARGE_CLIENTCMD_S);
        Network.Message.RegisterCommandHandler(new NetworkMessageParseCommand(RetConsumeInfoMsg), ClientCmdFirstNumber.MALL_CLIENTCMD, mall_command.RESPOND_SUM_CONSUME_CLIENTCMD_S);
    }

    protected override void OnPanelAttach()
    {
        IsNeedAdjustPanelDepth = true;
        IsNeedCullColliderEvent = true;
        IsCoverPanelStack = true;

        // 正常初始化
        base.OnPanelAttach();

        m_BuyItemRoot = CoreUtility.findGameObject(gameObject, "BuyItemRoot");

        SubPanelBuyItem = m_BuyItemRoot.AddComponent<MallSubPanel_BuyItem>();
        SubPanelBuyItem.Parent = this;
        SubPanelAwardItem = CoreUtility.findGameObject(gameObject, "AwardItemRoot").AddComponent<MallSubPanel_AwardItem>();
        SubPanelAwardItem.Parent = this;
        // The true argument includes inactive children. Each UIItemGridAgent gets exactly one
        // UIItemGrid, which copies its settings from the agent.
        UIItemGridAgent[] ga = gameObject.GetComponentsInChildren<UIItemGridAgent>(true);
        foreach (UIItemGridAgent a in ga)
        {
            UIItemGrid grid = CoreUtility.AttachUniqueComponent<UIItemGrid>((a.gameObject));
            if (grid)
                grid.CopyFromAgent();
        }
    }

    #region 网络消息

    #region 总充值信息
    void RetChargeInfoMsg(Network.Message msg)
    {
        RechargeInfo = new RespondSumRechargeClientCmd();
        msg.ReadClass(RechargeInfo);

        // The total is stored before the gameObject check, so SumRechargeVal is current even when
        // the UI is not redrawn.
        m_SumRechargeVal = RechargeInfo.rmb;

        if (gameObject == null)
            return;

        SetUiChargeInfo();
    }

    void SetUiChargeInfo()
    {
        // A target of 0 becomes 1 so the division below cannot be by zero. Example: total 150 with
        // a next tier of 300 gives slider 0.5, text "150/300", and 150 in the tips.
        uint recharge = GetNextLevelCharge(m_SumRechargeVal);
        if (recharge == 0)
        {
            recharge = 1;
        }

        CoreUtility.findGameObjectComponentX<UISlider>(gameObject, "BottonBar.SliderRecharge").value = m_SumRechargeVal / (float)recharge;
        CoreUtility.findGameObjectComponentX<UILabel>(gameObject, "BottonBar.SliderRecharge.Value").text = m_SumRechargeVal.ToString() + "/" + recharge.ToString();
        CoreUtility.findGameObjectComponentX<UILabel>(gameObject, "BottonBar.SliderRecharge.Tips").text = string.Format(
            Localization.Get("Text_MallRechargeMore"), recharge > m_SumRechargeVal ? recharge - m_SumRechargeVal : 0);
        bool has = HaveCanAwardGift();
        Me.EnableRedTips(has);
        if (HUDPanel.Me != null)
        {
            HUDPanel.Me.EnableMallFlag(has);
        }
    }

    #endregion 总充值信息

    #region 总消费信息
    void RetConsumeInfoMsg(Network.Message msg)
    {
        CosumeInfo = new RespondSumConsumeClientCmd();
        msg.ReadClass(CosumeInfo);
        m_SumConsumeVal = CosumeInfo.starnum;

        if (gameObject == null)
            return;

        SetUiConsumeInfo();
    }

    void SetUiConsumeInfo()
    {
        uint consume = GetNextLevelConsume(m_SumConsumeVal);
        if (consume == 0)
        {
            consume = 1;
        }

        // Same calculation as the recharge bar, applied to star consumption and the next consume
        // tier.
        CoreUtility.findGameObjectComponentX<UISlider>(gameObject, "BottonBar.SliderBuy").value = m_SumConsumeVal / (float)consume;
        CoreUtility.findGameObjectComponentX<UILabel>(gameObject, "BottonBar.SliderBuy.Value").text = m_SumConsumeVal.ToString() + "/" + consume.ToString();
        CoreUtility.findGameObjectComponentX<UILabel>(gameObject, "BottonBar.SliderBuy.Tips").text = string.Format(
            Localization.Get("Text_MallConsumeMore"), consume > m_SumConsumeVal ? consume - m_SumConsumeVal : 0);
    }
    #endregion

    /// <summary>
    /// Both requests carry no payload; the answers arrive in RetConsumeInfoMsg and
    /// RetChargeInfoMsg.
    /// </summary>
    public void RequestSumInfo()
    {
        Network.Message.SendCommand(ClientCmdFirstNumber.MALL_CLIENTCMD, mall_command.REQUEST_SUM_CONSUME_CLIENTCMD_C, null);

        Network.Message.SendCommand(ClientCmdFirstNumber.MALL_CLIENTCMD, mall_command.REQUEST_SUM_RECHARGE_CLIENTCMD_C, null);
    }

    protected override void OnPanelReturnToStackTop()
    {
        base.OnPanelReturnToStackTop();

        RequestSumInfo();

        Network.Message.SendCommand(ClientCmdFirstNumber.MALL_CLIENTCMD, mall_command.GET_MALL_ITEM_INFO_CLIENTCMD_C, null);
    }

    public override void OnEnable()
    {
        base.OnEnable();

        ShowBuyItemPanel();
        EnableRedTips(false);

        RequestSumInfo();
    }

    public override void OnDisable()
    {
        base.OnDisable();

        bool has = HaveCanAwardGift();
        EnableRedTips(has);
        if (HUDPanel.Me)
        {
            HUDPanel.Me.EnableMallFlag(has);
        }
    }

    #endregion

    void ShowBuyItemPanel()
    {
        m_BuyItemRoot.SetActive(true);
        SubPanelAwardItem.gameObject.SetActive(false);

        bool has = HaveCanAwardGift();
        EnableRedTips(has);
    }

    void ShowAwardItemPanel()
    {
        m_BuyItemRoot.SetActive(false);
        SubPanelAwardItem.gameObject.SetActive(true);

        RequestSumInfo();
    }

    /// <summary>
    /// Walks tier ids 1 to list.Count and returns the first Rmb above the given amount. Example:
    /// tiers 100, 300, 500 and an amount of 150 give 300. Past the top tier, the Rmb of the last id
    /// in the list is returned. The id list must not be empty, or the final index throws.
    /// </summary>
    uint GetNextLevelCharge(uint money)
    {
        List<ushort> list = RCD.SumRechargeIds();

        for (ushort i = 1; i <= list.Count; ++i)
        {
            SumRecharge recharge = RCD.SumRecharge(i);
            if (recharge.Rmb > money)
                return recharge.Rmb;
        }

        return RCD.SumRecharge(list[list.Count - 1]).Rmb;
    }

    /// <summary>
    /// Same tier search as GetNextLevelCharge, over consume tiers and their StarNum.
    /// </summary>
    uint GetNextLevelConsume(uint money)
    {
        List<ushort> list = RCD.SumConsumeIds();

        for(ushort i = 1; i <= list.Count; ++i)
        {
            SumConsume recharge = RCD.SumConsume(i);
            if(recharge.StarNum > money)
                return recharge.StarNum;
        }

        return RCD.SumConsume(list[list.Count - 1]).StarNum;
    }

    #region 领取特权

    public void EnableRedTips(bool enable)
    {
    }

    bool HaveCanAwardGift()
    {
        return false;
    }
    #endregion
}
