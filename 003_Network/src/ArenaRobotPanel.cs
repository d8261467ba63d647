/*
 * Runs the arena-robot screen, which has three child panels: opponent choice, rank list and goals.
 * On attach it adds one sub-panel component to each child panel. Each time the screen is enabled
 * it sends four shadow-command requests to the server. The replies come back through the OnRet
 * handlers, which cache the data, update the player's rank and pass the data to the matching
 * sub-panel. The sub-panels read the rank back through the static Me and MyRank, so m_MyRank must
 * be set before OnRankChange runs.
 */
using UnityEngine;
using Network;


public class ArenaRobotPanel : PanelBase
{

    public ArenaRobotPanel()
    {
        // The constructor publishes this instance through the static Me, which the sub-panels and
        // the network reply handlers use to reach it. A later instance replaces an earlier one.
        Me = this;
    }

    protected override void OnPanelAttach()
    {
        IsNeedAdjustPanelDepth = true;
        IsNeedCullColliderEvent = true;
        IsNeedShowPlayerCurrency = true;
        IsNeedShowPanelEffect = true;

        base.OnPanelAttach();

        m_ChoosePanel = CoreUtility.findGameObject(gameObject, "OpponentChoosePanel");
        // The sub-panel fields are created here. ClosePanel and every OnRet handler dereference
        // them, so those methods depend on this attach having run.
        SubPanelChoose = m_ChoosePanel.AddComponent<SubPanelArenaRobot_Choose>();

        m_RankListPanel = CoreUtility.findGameObject(gameObject, "RankPanel");
        SubPanelRank = m_RankListPanel.AddComponent<SubPanelArenaRobot_Rank>();

        m_GoalPanel = CoreUtility.findGameObject(gameObject, "GoalPanel");
        SubPanelGoal = m_GoalPanel.AddComponent<SubPanelArenaRobot_Goal>();

        // The true argument includes inactive children, so grids inside the currently hidden
        // sub-panels also get a UIItemGrid configured from their agent.
        var child_grid_opts = gameObject.GetComponentsInChildren<UIItemGridAgent>(true);
        foreach (var child_grid_opt in child_grid_opts)
        {
            var text = CoreUtility.AttachUniqueComponent<UIItemGrid>(child_grid_opt.gameObject);
            if (text)
            {
                text.CopyFromAgent();
            }
        }
    }

    private void RequireServerData() // 向服务器请求数据部分
    {
        GetRankShadowCmd cmd = new GetRankShadowCmd();
        cmd.first = 1;
        // Requests the first page of the ranking, ranks 1 through NumOfRankRequire (16).
        // SubPanelArenaRobot_Rank asks for the later pages as the list is scrolled.
        cmd.last = SubPanelArenaRobot_Rank.NumOfRankRequire;
        Network.Message.SendCommand(ClientCmdFirstNumber.SHADOW_CLIENTCMD, shadow_command.GET_RANK_SHADOWCMD_C, cmd);
        Network.Message.SendCommand(ClientCmdFirstNumber.SHADOW_CLIENTCMD, shadow_command.GET_RANDOM_RANK_SHADOWCMD_C);
        Network.Message.SendCommand(ClientCmdFirstNumber.SHADOW_CLIENTCMD, shadow_command.GET_ACHIEVEMENT_INFO_SHADOWCMD_C);
        Network.Message.SendCommand(ClientCmdFirstNumber.SHADOW_CLIENTCMD, shadow_command.GET_TIMES_LIMIT_SHADOWCMD_C);
    }


    protected override void WantShowPanel() // 有呼出面板后的、生成操作
    {
        base.WantShowPanel();
        ShowChoosePanel();

        // 初始化选择面板
        UIToggle sureToggle = CoreUtility.findGameObjectComponent<UIToggle>(gameObject, "Button_0");
        sureToggle.value = true;
    }

    public override void ClosePanel()
    {
        // -1 marks the rank as unknown until the next rank reply sets it.
        m_MyRank = -1;
        RankShadowCmd = null;
        RandomShadowCmd = null;
        AchievementShadowCmd = null;

        SubPanelChoose.ClearData();
        SubPanelRank.ClearData();
        SubPanelGoal.ClearData();

        base.ClosePanel();
    }

    public void OnRetRankShadowCmd(RetRankShadowCmd cmd)
    {
        // The reply is cached before the object check, so the data is kept even when the panel
        // object no longer exists.
        RankShadowCmd = cmd;

        if (null == gameObject)
        {
            return;
        }
        m_MyRank = (int)RankShadowCmd.my_rank;
        // The rank is refreshed before the rows are forwarded, because every sub-panel's
        // OnRankChange reads MyRank.
        OnRankChange();

        SubPanelRank.OnRetRankShadowCmd(RankShadowCmd);
    }

    private void OnRankChange()
    {
        // 更新Choose的界面
        SubPanelChoose.OnRankChange();

        // 更新Rank
        SubPanelRank.OnRankChange();

        // 更新Goal的界面
        SubPanelGoal.OnRankChange();
    }

    public void OnRetRandomRankShadowCmd(RetRandomRankShadowCmd cmd)
    {
        RandomShadowCmd = cmd;

        if (null == gameObject)
        {
            return;
        }


        // The rank is taken from the cached rank reply, not from this random-rank reply.
        m_MyRank = (int)RankShadowCmd.my_rank;
        OnRankChange();
        SubPanelChoose.OnRetRandomRankShadowCmd(RandomShadowCmd);
    }

    public void OnRetAchievementInfoShadowCmd(RetAchievementInfoShadowCmd cmd)
    {
        AchievementShadowCmd = cmd;
        if (null == gameObject)
        {
            return;
        }

        SubPanelGoal.OnRetAchievementInfoShadowCmd(AchievementShadowCmd);
    }

    public void OnRetTimesLimitShadowCmd(RetTimesLimitShadowCmd cmd)
    {
        // Unlike the other replies, the times limit is not cached here; it only reaches the choice
        // sub-panel while the object exists.
        if (null == gameObject)
        {
            return;
        }

        SubPanelChoose.OnRetTimesLimitShadowCmd(cmd);
    }

    public override void OnEnable()
    {
        base.OnEnable();

        // Requests are sent on every enable, so reopening the screen refreshes all four data sets;
        // the replies arrive later through the OnRet handlers.
        RequireServerData(); // 服务器数据请求

        // 数据刷新！荣誉
        MoneyData moneyData = TSingleton<ItemManager>.Me.GetMoneyData(MoneyKind.MoneyKind_Shadow);
        // The honour label is only written when the returned money data really is of the Shadow
        // kind.
        if (MoneyKind.MoneyKind_Shadow == moneyData.Kind)
        {
            UIControlUtil.SetLabelText(gameObject, "LastFeatNum", moneyData.totalMoney.ToString());
        }
    }

    public override void ShowPanel()
    {
        UIControlEnable uiControlEnable = RCD.UIControlEnable(121);
        // When the level check for control entry 121 fails, the player sees a broadcast naming the
        // required level and the panel is not shown at all.
        if (!(uiControlEnable.CheckLevelValid())) // 不满足要求
        {
            BroadcastPanel.Me.AddBroadcastText("[C9AC80]" + string.Format(
                Localization.Get("Text_ArenaRobotLimit"), uiControlEnable.Level));
            return;
        }

        // 可以直接弹出！
        base.ShowPanel();

        // If no panel object exists after base.ShowPanel, the tab setup is skipped; WantShowPanel
        // also calls ShowChoosePanel.
        if (null == gameObject)
        {
            return;
        }

        ShowChoosePanel();
    }

    /// <summary>
    /// Activates exactly one of the three child panels and switches the Button_0 toggle on so the
    /// tab bar matches the visible panel.
    /// </summary>
    private void ShowChoosePanel()
    {
        m_ChoosePanel.SetActive(true);
        m_RankListPanel.SetActive(false);
        m_GoalPanel.SetActive(false);

        UIToggle sureToggle = CoreUtility.findGameObjectComponent<UIToggle>(gameObject, "Button_0");
        sureToggle.value = true;
    }

    private void ShowRankPanel()
    {
        m_ChoosePanel.SetActive(false);
        m_RankListPanel.SetActive(true);
        m_GoalPanel.SetActive(false);
    }

    private void ShowGoalPanel()
    {
        m_ChoosePanel.SetActive(false);
        m_RankListPanel.SetActive(false);
        m_GoalPanel.SetActive(true);
    }

    #region 变量数据

    public static ArenaRobotPanel Me = null;

    private GameObject m_ChoosePanel = null;
    private GameObject m_RankListPanel = null;
    private GameObject m_GoalPanel = null;

    private SubPanelArenaRobot_Choose SubPanelChoose;
    private SubPanelArenaRobot_Rank SubPanelRank;
    private SubPanelArenaRobot_Goal SubPanelGoal;

    private RetRankShadowCmd RankShadowCmd = null;
    private RetRandomRankShadowCmd RandomShadowCmd = null;
    private RetAchievementInfoShadowCmd AchievementShadowCmd = null;

    private int m_MyRank;
    /// <summary>
    /// Read-only; it holds -1 after ClosePanel until a rank reply arrives.
    /// </summary>
    public int MyRank
    {
        get
        {
            return m_MyRank;
        }
    }

    #endregion
}
