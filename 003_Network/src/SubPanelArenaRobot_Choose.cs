/*
 * Builds the list of opponents from the random-rank reply by cloning a hidden template row for
 * each entry. Each row stores whether the opponent is a real character or a robot table entry,
 * plus its id. Clicking a row checks the remaining fight count, asks for confirmation while the
 * player is in a match queue, then sends the fight request and blocks further clicks until the
 * next enable. The times-limit reply supplies the remaining count and the cost that the click and
 * purchase paths read. A purchase first checks the real-money balance, and the "don't ask again"
 * choice is stored in PlayerPrefs.
 */
using UnityEngine;
using Network;

public class SubPanelArenaRobot_Choose : SubPanelBase
{
    public SubPanelArenaRobot_Choose()
    {

    }

    public override void Awake()
    {
        base.Awake();

        m_RobotGridObj = CoreUtility.findGameObject(gameObject, "OpponentGrid");
        // The template row stays hidden; only its clones are activated.
        m_RobotGridObj.SetActive(false);
        m_RobotParentObj = CoreUtility.findGameObjectX(gameObject, "ClipPanel.Table");
        m_BuyPanelObj = CoreUtility.findGameObject(gameObject, "BuyPanel");
    }

    public override void OnEnable()
    {
        // Re-enabling the panel is the only place canClick is turned back on after a fight
        // request.
        canClick = true;

        base.OnEnable();

        UIControlUtil.RepositionTable(m_RobotParentObj);
        UIControlUtil.RepositionUIScrollViewInChildren(gameObject, "ClipPanel");

        // 购买不再提示信息
        int buyT = PlayerPrefs.GetInt(BuyTimesPrefs);
        // PlayerPrefs.GetInt returns 0 when the key is missing, so the buy confirmation is skipped
        // only after OnBuyTimesButtonClick has stored 1.
        BuyTimesNoTips = (0 == buyT) ? false : true;
    }

    public override void OnDisable()
    {
        base.OnDisable();
    }

    public const string BuyTimesPrefs = "BuyTimesPrefs";

    private RetTimesLimitShadowCmd LimitTimesInfo;

    private bool BuyTimesNoTips = false; // 是否永久的不再提示，每次打开游戏都要重置！

    public void ClearData()
    {
        // Rows are destroyed immediately so the next random-rank reply builds a fresh list instead
        // of appending to the old one.
        CoreUtility.DestroyAllChildrenImmediate(m_RobotParentObj);
    }

    public void OnRankChange()
    {
        UIControlUtil.SetLabelText(gameObject, "MyRank", ArenaRobotPanel.Me.MyRank.ToString());
        var awardList = RCD.GetShadowPriceByRank((uint)ArenaRobotPanel.Me.MyRank);
        // The award list needs at least two entries: index 0 is shown as money and index 1 as
        // honour. Otherwise both labels show 0.
        if (null != awardList && awardList.Count >= 2)
        {
            UIControlUtil.SetLabelText(gameObject, "MyRankMoney", awardList[0].item_num.ToString());
            UIControlUtil.SetLabelText(gameObject, "MyRankHonour", awardList[1].item_num.ToString());
        }
        else
        {
            UIControlUtil.SetLabelText(gameObject, "MyRankMoney", "0");
            UIControlUtil.SetLabelText(gameObject, "MyRankHonour", "0");
        }
    }

    private void SetRobotData(GameObject obj, ShadowRankInfo info)
    {
        UIControlUtil.SetLabelText(obj, "Name", info.name_str);
        UIControlUtil.SetLabelText(obj, "Level", "Lv" + info.m_level.ToString());
        UIControlUtil.SetLabelText(obj, "Power", info.m_power.ToString());
        UIControlUtil.SetLabelText(obj, "Rank", info.m_rank.ToString());

        UISprite icon = CoreUtility.findGameObjectComponent<UISprite>(obj, "Icon");
        if (null != icon)
        {
            // m_icon is used directly as an index into RankListPanel.SpriteHead0.
            icon.spriteName = RankListPanel.SpriteHead0[(int)info.m_icon];
        }
    }

    public void OnRetRandomRankShadowCmd(RetRandomRankShadowCmd cmd)
    {
        if (null == cmd)
        {
            return;
        }

        ulong myid = EntityUtil.GetEntityId(EntityManager.Me.GetPlayerId());
        if (cmd.num > 0)
        {
            // The num field only gates the loop; the rows created follow the length of the shadow
            // array.
            for (int i = 0, iMax = cmd.shadow.Length; i < iMax; ++i)
            {
                GameObject go = NGUITools.AddChild(m_RobotParentObj, m_RobotGridObj);
                go.name = "OpponentGrid_" + i.ToString();
                go.SetActive(true);

                NGUIX_UIUserData userData = CoreUtility.AttachUniqueComponent<NGUIX_UIUserData>(go);

                bool isMySelf = false;
                // A character id of 0 marks a robot entry, so its table id is stored with
                // BoolValue false; OnSureFightRobot uses BoolValue to pick which request field to
                // fill.
                if (0 != cmd.shadow[i].m_char_id)
                {
                    userData.IntValue = (int)cmd.shadow[i].m_char_id;
                    userData.BoolValue = true;
                    if (cmd.shadow[i].m_char_id == myid)
                    {
                        isMySelf = true;
                    }
                }
                else
                {
                    userData.IntValue = (int)cmd.shadow[i].m_table_id;
                    userData.BoolValue = false;
                }

                // 特殊处理自己！
                GameObject chalObj = CoreUtility.findGameObject(go, "FightButton");
                // The player's own entry is listed without a fight button.
                chalObj.SetActive(!isMySelf);
                
                // 设置数据
                SetRobotData(go, cmd.shadow[i]);
            }

            UIControlUtil.RepositionTable(m_RobotParentObj);
            UIControlUtil.RepositionUIScrollViewInChildren(gameObject, "ClipPanel");
        }
    }

    public void OnChooseRobot(GameObject obj)
    {
        if (!canClick)
        {
            return;
        }

        // LimitTimesInfo comes from OnRetTimesLimitShadowCmd; with 0 or fewer fights left, only a
        // broadcast is shown.
        if (LimitTimesInfo.left_times <= 0)
        {
            BroadcastPanel.Me.AddBroadcastText("[C9AC80]" + Localization.Get("Robot_TimesNoTimes"));
            return;
        }

        // The clicked button sits inside a row, so the row's user data is found by searching its
        // parents.
        curUserData = obj.GetComponentInParent<NGUIX_UIUserData>();

        // 正在匹配操作
        if (QueuePanel.Me.IsInMatch)
        {
            // While matchmaking is active, the fight is sent only after confirmation; cancelling
            // does nothing and leaves curUserData set.
            NoticeDialogPanel.Me.ShowNoticeDialog(
                Localization.Get("ChatChannelTips"),
                Localization.Get("Queue_IntoTips"),
                new NoticeDelegate(OnSureFightRobot),
                new NoticeDelegate(NoticeDialogPanel.OnClickDoNull)
            );
        }
        else
        {
            OnSureFightRobot();
        }
    }

    private NGUIX_UIUserData curUserData = null;

    private void OnSureFightRobot()
    {
        if (null == curUserData)
        {
            return;
        }

        // The player leaves the match queue before the fight request goes out.
        QueuePanel.Me.FinishQueue();

        RequestFightShadowCmd cmd = new RequestFightShadowCmd();
        if (curUserData.BoolValue)
        {
            cmd.m_char_id = (uint)(curUserData.IntValue);
        }
        else
        {
            cmd.m_shadow_id = (uint)(curUserData.IntValue);
        }

        // 想服务器发送请求！
        canClick = false; // 防止反复点击！
        Network.Message.SendCommand(ClientCmdFirstNumber.SHADOW_CLIENTCMD, shadow_command.REQUEST_FIGHT_SHADOWCMD_C, cmd);

        // Records ArenaRobotPanel as the panel type for BackTownShowPanelUtil.
        BackTownShowPanelUtil.PanelType = BackTownShowPanelType.ArenaRobotPanel;
        // Cleared so a repeated confirmation returns early instead of sending a second request.
        curUserData = null;
    }

    bool canClick = true; // 防止二次点击！

    public void OnAddTimeButtonClick()
    {
        // Once "don't ask again" is stored, the add-times button buys straight away without
        // opening the buy panel.
        if (BuyTimesNoTips)
        {
            _BuyTimes();
            return;
        }

        m_BuyPanelObj.SetActive(true);
    }

    public void OnCloseBuyPanel()
    {
        m_BuyPanelObj.SetActive(false);
    }

    public void OnRetTimesLimitShadowCmd(RetTimesLimitShadowCmd cmd)
    {
        LimitTimesInfo = cmd;
        // Shown as left/total, for example 3/5; the cost goes onto the buy panel, which is then
        // closed.
        UIControlUtil.SetLabelText(gameObject, "LastTimes", cmd.left_times.ToString() + "/" + cmd.total_times.ToString());
        UIControlUtil.SetLabelText(m_BuyPanelObj, "Cost", cmd.cost_stone.ToString());

        OnCloseBuyPanel();
    }

    void OnBuyTimesButtonClick()
    {
        // 购买操作！
        _BuyTimes();

        UIToggle toggle = CoreUtility.findGameObjectComponent<UIToggle>(m_BuyPanelObj, "NotAnyMore");
        // The choice is kept in the field for this instance and written to PlayerPrefs for later
        // reads in OnEnable.
        if ((null != toggle) && toggle.value)
        {
            BuyTimesNoTips = true;

            PlayerPrefs.SetInt(BuyTimesPrefs, 1);
        }
    }

    void _BuyTimes()
    {
        // 判断，是否有足够的钱
        // 没有！直接返回
        ulong RealCoin = TSingleton<ItemManager>.Me.GetMoney(MoneyKind.MoneyKind_Real);
        // The purchase is refused locally when the real-money balance is below cost_stone, and a
        // system chat message is shown instead.
        if (RealCoin < LimitTimesInfo.cost_stone)
        {
            TSingleton<ChatManager>.Me.AddSystemChannelMessage("[C9AC80]"
                + Localization.Get("Guild_RealMoneyNotEnough"));
            return;
        }

        // 可以进行购买操作！
        Network.Message.SendCommand(ClientCmdFirstNumber.SHADOW_CLIENTCMD,
            shadow_command.BUY_SHADOW_INSTANCE_TIMES_SHADOWCMD_C);
    }

    #region 变量数据

    private GameObject m_RobotGridObj = null;
    private GameObject m_RobotParentObj = null;
    private GameObject m_BuyPanelObj = null;

    #endregion
}
