/*
 * Shows the outcome of an arena-robot fight, then leaves the instance after a countdown.
 * OnInstanceResult is the entry point. If the panel object does not exist yet, it stores the
 * result and calls base.ShowPanel, and WantShowPanel later replays the stored result. A result of
 * 4 leaves at once; other results except 1 show the fail panel; a result of 1 waits for the
 * InstancePanel result effect and then shows the success panel through OnTowerResult. Both display
 * paths run a 10-second countdown in 0.2 s steps, and RetCityMap ends it by closing the panel and
 * exiting the instance.
 */
using System;
using UnityEngine;
using Network;

public class ArenaRobotResultPanel : PanelBase
{
    public ArenaRobotResultPanel()
    {
        // The static Me gives other code a handle to the most recently constructed result panel.
        Me = this;
    }

    protected override void OnPanelAttach()
    {
        IsNeedShowPlayerCurrency = false;
        IsNeedShowPanelEffect = false;

        base.OnPanelAttach();

        var child_grid_opts = gameObject.GetComponentsInChildren<UIItemGridAgent>(true);
        foreach (var child_grid_opt in child_grid_opts)
        {
            var text = CoreUtility.AttachUniqueComponent<UIItemGrid>(child_grid_opt.gameObject);
            if (text)
            {
                text.CopyFromAgent();
            }
        }

        m_SucceedObj = CoreUtility.findGameObject(gameObject, "SucceedPanel");
        m_FaildObj = CoreUtility.findGameObject(gameObject, "FailPanel");
        // The return button, bottom background and limits objects are looked up under the success
        // panel, so they must be children of SucceedPanel.
        m_ReturnBtnObj = CoreUtility.findGameObject(m_SucceedObj, "ReturnBotton");
        m_BottomBgObj = CoreUtility.findGameObject(m_SucceedObj, "BottomBg");
        m_LimitsObj = CoreUtility.findGameObject(m_SucceedObj, "Limits");
    }

    protected override void WantShowPanel()
    {
        // Replays the result stored by OnInstanceResult while the panel object did not yet exist;
        // base.WantShowPanel is not called here.
        OnInstanceResult(m_FightResultShadowCmd);
    }

    /// <summary>
    /// Clears both outcome panels and the return controls so each display starts blank; m_LimitsObj
    /// is left as it is.
    /// </summary>
    void HideAll()
    {
        m_SucceedObj.SetActive(false);
        m_FaildObj.SetActive(false);
        m_ReturnBtnObj.SetActive(false);
        m_BottomBgObj.SetActive(false);
    }

    public override void ShowPanel()
    {
        base.ShowPanel();

        if (null == gameObject)
        {
            return;
        }

        HideAll();
    }

    public override void OnDisable()
    {
        base.OnDisable();
    }

    private void BackTownTimeCountDown()
    {
        string text = Localization.Get("Result_LastSecond");
        // The uint cast truncates the remaining time, so 9.8 seconds is shown as 9.
        text = string.Format(text, (uint)(m_LastTime));
        m_LastTimeLabel.text = text;
        // The 0.2 s interval matches the 0.2 s that RetCityLastTime subtracts on each call, so the
        // label counts in real seconds.
        TSingletonX<UtilGlobalTimer>.Me.AddTimer(0.2f, new UtilTimer.OnTimerCallback(RetCityLastTime), false);
    }

    public void RetCityMap()
    {
        // Order: close the panel, stop the countdown callback, then exit the instance.
        ClosePanel();

        // A new delegate for the same method and instance compares equal to the one registered in
        // BackTownTimeCountDown, which is how it identifies the callback to remove.
        UtilGlobalTimer._RemoveTimer(new UtilTimer.OnTimerCallback(RetCityLastTime));

        InstanceUtil.ExitInstance(); // 退出副本！！
    }

    private void RetCityLastTime()
    {
        // Starting from 10, about 50 decrements bring the value near zero, and the next one drops
        // it below zero and leaves, roughly 10.2 s in all.
        m_LastTime -= 0.2f;
        if (m_LastTime < 0f)
        {
            RetCityMap();
        }
        else
        {
            string text = Localization.Get("Result_LastSecond");
            text = string.Format(text, (uint)(m_LastTime));
            m_LastTimeLabel.text = text;
        }
    }

    public void OnInstanceResult(FightResultShadowCmd info)
    {
        // Results that arrive while on a rest map are ignored.
        if (MapFieldType.Rest == RunHandler.CurrentMapFieldType) // 当前地图是休息地图
        {
            return;
        }

        // Deferred display: the result is kept for WantShowPanel, which runs once the panel object
        // has been created.
        if (null == gameObject)
        {
            m_FightResultShadowCmd = info;

            base.ShowPanel();
            return;
        }

        if (1 != info.result)
        {
            // Result 4 skips the result screen and goes straight to RetCityMap.
            if (4 == info.result)
            {
                RetCityMap(); // 放弃！直接跳转
            }
            else
            {
                // ShowPanel runs HideAll first, so only the fail panel ends up visible.
                ShowPanel();

                m_SucceedObj.SetActive(false);
                m_FaildObj.SetActive(true);

                // 数据显示
                var limitObj = CoreUtility.findGameObject(m_FaildObj, "Limint_0");
                SetScoreChangeData(limitObj, info);
                limitObj = CoreUtility.findGameObject(m_FaildObj, "Limint_1");
                SetScoreGet(limitObj, info);

                m_LastTime = 10f;
                // The fail path counts down on the fail panel's own lastTime label, not the one
                // under the return button.
                m_LastTimeLabel = CoreUtility.findGameObjectComponent<UILabel>(m_FaildObj, "lastTime");

                BackTownTimeCountDown(); // 倒计时
            }
        }
        else
        {
            // If InstancePanel.Me is null, a win shows nothing and no countdown starts.
            if (InstancePanel.Me != null)
            {
                var instancePanel = InstancePanel.Me;
                OnInsResultTimeScaleCallBack callBack = delegate
                {
                    OnTowerResult(info); // 显示胜利界面
                };

                instancePanel.PlayerInstanceResultEffect(callBack); // 后续更新
            }
        }
    }

    // 显示积分相关数据
    void SetScoreChangeData(GameObject obj, FightResultShadowCmd info)
    {
        UIControlUtil.SetLabelText(obj, "Score", info.new_rank.ToString());
        UISprite spr = CoreUtility.findGameObjectComponent<UISprite>(obj, "UpdownSpr");
        if (null != spr)
        {
            if (info.old_rank != info.new_rank)
            {
                obj.SetActive(true);
                spr.gameObject.SetActive(true);
                // A lower number is a better rank, so old 35 to new 21 shows an up arrow. An old
                // rank of 0 (no previous rank) also counts as up. When the rank is unchanged, the
                // whole block is hidden.
                spr.spriteName = (0 == info.old_rank || info.old_rank > info.new_rank) ? "arrows_up_01" : "arrows_down_01";
            }
            else
            {
                obj.SetActive(false);
            }
        }
        // The label shows the size of the change without a sign, for example 35 to 21 shows 14.
        UIControlUtil.SetLabelText(obj, "ScoreChange", System.Math.Abs((int)(info.old_rank - info.new_rank)).ToString());
    }

    void SetScoreGet(GameObject obj, FightResultShadowCmd info)
    {
        UIControlUtil.SetLabelText(obj, "HonorGet", info.got_money.ToString());
    }

    void ResetPlayerTexture()
    {
        MainPlayerBaseComponent playerBase = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();
        // The role defaults to Role_Warrior when the player component has no Role value. The back
        // and front textures swap the same two texture names depending on whether the role is
        // Role_Warrior.
        Role role = playerBase.GetValueT<Role>("Role", Role.Role_Warrior);

        NGUIX_UITextureHolder backHolder = CoreUtility.findGameObjectComponent<NGUIX_UITextureHolder>(gameObject, "BackTexture");
        if (null != backHolder)
        {
            string backTextureName = (Role.Role_Warrior == role) ? "chengzhen-fashi" : "chengzhen-zhanshi";
            backHolder.ChangeTexture(backTextureName);
        }

        NGUIX_UITextureHolder frontHolder = CoreUtility.findGameObjectComponent<NGUIX_UITextureHolder>(gameObject, "FrontTexture");
        if (null != frontHolder)
        {
            string frontTextureName = (Role.Role_Warrior == role) ? "chengzhen-zhanshi" : "chengzhen-fashi";
            frontHolder.ChangeTexture(frontTextureName);
        }
    }

    void OnTowerResult(FightResultShadowCmd info)
    {
        // This is checked again because the method runs later, from the result-effect callback.
        if (MapFieldType.Rest == RunHandler.CurrentMapFieldType) // 当前地图是休息地图
        {
            return;
        }

        ShowPanel();

        m_SucceedObj.SetActive(true);
        m_FaildObj.SetActive(false);

        ResetPlayerTexture();

        // 数据显示
        var limitObj = CoreUtility.findGameObject(m_SucceedObj, "Limint_0");
        SetScoreChangeData(limitObj, info);
        limitObj = CoreUtility.findGameObject(m_SucceedObj, "Limint_1");
        SetScoreGet(limitObj, info);

        // 显示部分
        ShowSingleReturn();
    }

    // 新手镜像（塔）！胜利界面！
    void ShowSingleReturn()
    {
        // The success path counts down from 10 seconds on the label under the return button.
        m_LastTime = 10f; // 设置，等待时间开始。

        m_BottomBgObj.SetActive(true);
        m_ReturnBtnObj.SetActive(true);
        m_LastTimeLabel = CoreUtility.findGameObjectComponent<UILabel>(m_ReturnBtnObj, "lastTime");

        BackTownTimeCountDown();
    }

    #region 逻辑控制指令

    /// <summary>
    /// Feeds a fixed winning result through OnInstanceResult: rank 35 to 21 with 1520 money gained,
    /// which gives an up arrow and a change of 14.
    /// </summary>
    void X()
    {
        FightResultShadowCmd info = new FightResultShadowCmd();
        info.result = 1;
        info.old_rank = 35;
        info.new_rank = 21;
        info.got_money = 1520;

        OnInstanceResult(info);
    }

    #endregion

    #region 基础变量

    public static ArenaRobotResultPanel Me = null;

    private GameObject m_ReturnBtnObj = null;
    private GameObject m_BottomBgObj = null;
    private GameObject m_LimitsObj = null;
    private GameObject m_SucceedObj = null;
    private GameObject m_FaildObj = null;

    private UILabel m_LastTimeLabel = null;
    /// <summary>
    /// Seconds left before RetCityMap runs; each timer tick lowers it by 0.2.
    /// </summary>
    private float m_LastTime = 0.0f;

    /// <summary>
    /// Holds the result that arrived before the panel object existed, until WantShowPanel replays
    /// it.
    /// </summary>
    FightResultShadowCmd m_FightResultShadowCmd;

    #endregion
}
