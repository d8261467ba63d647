/*
 * Shows an arena match result and then sends the player back out of the instance. OnInstanceResult
 * picks the flow: a loss opens the fail page, a loss with result 4 exits at once, and a win asks
 * InstancePanel to play its result effect and opens the success page from that callback. If the
 * panel has not loaded yet, the command is kept in m_SyncArenaOutComeClientCmd and WantShowPanel
 * passes it in again. Both pages start a 10-second countdown that shares m_LastTime and
 * m_LastTimeLabel. RetCityLastTime lowers it in 0.2-second steps, and once it drops below zero,
 * RetCityMap closes the panel, removes the timer and exits the instance.
 */
using UnityEngine;
using System;
using Network;

/// <summary>
/// arena与instance结算界面
/// </summary>
public class ArenaResultPanel : PanelBase
{
    #region public data
    // 荣誉常量
    public const uint HonorSucceedAdd = 100;
    /// <summary>
    /// HonorSucceedAdd applies to a win and HonorFailAdd to a loss; SetScoreChangeData shows either
    /// one only while ArenaPanel.Me.LastPvpHonorTimes is above zero.
    /// </summary>
    public const uint HonorFailAdd = 50;

    public static ArenaResultPanel Me;
   
    #endregion
    
    #region private data
    // 牌子物体
    GameObject m_ReturnBtnObj;
    GameObject m_BottomBgObj;
    GameObject m_LimitsObj;

    // 结果物体
    GameObject m_SucceedObj;
    GameObject m_FaildObj;
    UILabel m_LastTimeLabel;

    // 倒计时计时
    float m_LastTime = 0;

    /// <summary>
    /// Holds a result that arrived before the panel loaded; WantShowPanel passes it to
    /// OnInstanceResult.
    /// </summary>
    SyncArenaOutComeClientCmd m_SyncArenaOutComeClientCmd;
    #endregion

    #region system logic
    public ArenaResultPanel()
    {
        Me = this;
    }

    protected override void OnPanelAttach()
    {
        IsNeedShowPlayerCurrency = false;
        IsNeedShowPanelEffect = false;

        base.OnPanelAttach();

        // 挂载itemgrid
        UIItemGridAgent[] agentArry = this.gameObject.GetComponentsInChildren<UIItemGridAgent>(true);
        foreach (UIItemGridAgent it in agentArry)
        {
            UIItemGrid grid = CoreUtility.AttachUniqueComponent<UIItemGrid>(it.gameObject);
            if (grid)
            {
                grid.CopyFromAgent();
            }
        }

        // UI注册
        m_SucceedObj = CoreUtility.findGameObject(this.gameObject, "SucceedPanel");
        m_FaildObj = CoreUtility.findGameObject(this.gameObject, "FailPanel");
        m_ReturnBtnObj = CoreUtility.findGameObject(m_SucceedObj,"ReturnBotton");
        m_BottomBgObj = CoreUtility.findGameObject(m_SucceedObj,"BottomBg");
        m_LimitsObj = CoreUtility.findGameObject(m_SucceedObj, "Limits");
    }

    protected override void WantShowPanel()
    {
         OnInstanceResult(m_SyncArenaOutComeClientCmd);
    }

    void HideAll()
    {
        m_SucceedObj.SetActive(false);
        m_FaildObj.SetActive(false);        
        m_ReturnBtnObj.SetActive(false);
        m_BottomBgObj.SetActive(false);        
    }
    /// <summary>
    /// Every show starts with both result pages, the return button and the bottom background
    /// hidden.
    /// </summary>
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

    // 倒计时
    void BackTownTimeCountDown()
    {
        // Writes the starting label and registers RetCityLastTime on a 0.2-second timer. The label
        // shows whole seconds, so 9.8 displays as 9.
        string strTemp = Localization.Get("Result_LastSecond");
        strTemp = string.Format(strTemp, (uint)m_LastTime);
        m_LastTimeLabel.text = strTemp;
        TSingletonX<UtilGlobalTimer>.Me.AddTimer(0.2f, RetCityLastTime,false);
        
    }

    // 主动退出
    public void RetCityMap()
    {
        base.ClosePanel();
        // Removing the timer stops further countdown ticks once the panel has closed.
        UtilGlobalTimer._RemoveTimer(RetCityLastTime);
        InstanceUtil.ExitInstance();
    }

    void RetCityLastTime()
    {
        // Starting from 10, about fifty 0.2-second ticks bring the value below zero and trigger
        // the return.
        m_LastTime -= 0.2f;
        if (m_LastTime < 0)
        {
            RetCityMap();
            return;
        }
        string strTemp = Localization.Get("Result_LastSecond");
        strTemp = string.Format(strTemp, (uint)m_LastTime);
        m_LastTimeLabel.text = strTemp;
    }

    #endregion
    
    #region response

    /// <summary>
    /// 设置并显示界面
    /// </summary>
    /// <param name="info"></param>
	public void OnInstanceResult(SyncArenaOutComeClientCmd info)
    {
        // cbk only holds the effect callback. Results are ignored entirely while the map type is
        // Rest.
        OnInsResultTimeScaleCallBack cbk = null;
        if (MapFieldType.Rest == RunHandler.CurrentMapFieldType)
        {
            return;
        }

        // Before loading, only the command is stored and the base show is used, skipping the
        // override that hides the pages.
        if (null == gameObject)
        {
            m_SyncArenaOutComeClientCmd = info;
            base.ShowPanel();
            return;
        }
        // 失败
		if(!info.is_win)
		{
			// Abandon
			if(4 == info.result)
			{
				RetCityMap();
				return;
			}
            ShowPanel();
            // 显示须知，隐藏参加结果   
			m_SucceedObj.SetActive(false);
			m_FaildObj.SetActive(true);

            // The fail page gets the score data and its own lastTime label for the countdown.
            SetScoreChangeData(m_FaildObj, info);
            m_LastTime = 10f;
            m_LastTimeLabel = CoreUtility.findGameObjectComponent<UILabel>(m_FaildObj, "lastTime");
			BackTownTimeCountDown();			
		}

        // success
        else
        {
            // 获取用于播特效的instance界面，播相应的特效
            if (InstancePanel.Me != null)
            {
                // A win shows nothing when InstancePanel.Me is null; otherwise OnTowerResult runs
                // from the effect's callback.
                InstancePanel.Me.PlayerInstanceResultEffect(cbk = () => 
                {
                    OnTowerResult(info);
                });
            }
        }
	}

    /// <summary>
    /// Shows the new score, an up arrow only when the score rose (equal scores show the down
    /// arrow), and the size of the change, so 28 from 21 shows 7. Honor is 0 when no rewarded
    /// matches are left, otherwise 100 for a win or 50 for a loss. The dan value's enum name is
    /// used as the localization key.
    /// </summary>
    void SetScoreChangeData(GameObject obj,SyncArenaOutComeClientCmd info)
    {
        UIControlUtil.SetLabelText(obj, "Score", info.score.ToString());

        UISprite updownSpr = CoreUtility.findGameObjectComponent<UISprite>(obj, "UpdownSpr");
        if (null != updownSpr)
        {
            if (info.score > info.old_score)
            {
                updownSpr.spriteName = "arrows_up_01";
            }
            else
            {
                updownSpr.spriteName = "arrows_down_01";
            }
        }               

        UIControlUtil.SetLabelText(obj, "ScoreChange", Math.Abs((int)(info.score - info.old_score)).ToString());

        UInt32 honor = 0;
        if (0 >= ArenaPanel.Me.LastPvpHonorTimes)
        {
            honor = 0;
        }
        else
        {
            honor = (info.is_win ? HonorSucceedAdd : HonorFailAdd);
        }        
        UIControlUtil.SetLabelText(obj,"HonorGet",honor.ToString());
        UIControlUtil.SetLabelText(obj, "Time", Localization.Get(((ARENA_DAN)info.dan).ToString()));
    }

    /// <summary>
    /// The warrior role puts one texture key behind and the other in front; every other role swaps
    /// them.
    /// </summary>
    void ResetPlayerTexture()
    {
        MainPlayerBaseComponent mainPlayerComp = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();
        Role role = mainPlayerComp.GetValueT<Role>("Role", Role.Role_Warrior);

        NGUIX_UITextureHolder backTexture = CoreUtility.findGameObjectComponent<NGUIX_UITextureHolder>(this.gameObject, "BackTexture");
        if (null != backTexture)
        {
            string temp = (Role.Role_Warrior == role ? "chengzhen-fashi" : "chengzhen-zhanshi");
            backTexture.ChangeTexture(temp);
        }

        NGUIX_UITextureHolder frontTexture = CoreUtility.findGameObjectComponent<NGUIX_UITextureHolder>(this.gameObject, "FrontTexture");
        if (null != frontTexture)
        {
            string temp = (Role.Role_Warrior == role ? "chengzhen-zhanshi" : "chengzhen-fashi");
            frontTexture.ChangeTexture(temp);
        }
    }

	void OnTowerResult(SyncArenaOutComeClientCmd info)
	{
        // Checked again because this runs later, from the effect callback.
        if (MapFieldType.Rest == RunHandler.CurrentMapFieldType)
        {
            return;
        }
        ShowPanel();
		m_SucceedObj.SetActive(true);
		m_FaildObj.SetActive(false);
        ResetPlayerTexture();

        SetScoreChangeData(m_SucceedObj, info);

		ShowSingleReturn();
    }
    /// <summary>
    /// The success page countdown uses the lastTime label under the return button.
    /// </summary>
    void ShowSingleReturn()
    {
        m_LastTime = 10f;
        m_BottomBgObj.SetActive(true);
		m_ReturnBtnObj.SetActive(true);
        m_LastTimeLabel = CoreUtility.findGameObjectComponent<UILabel>(m_ReturnBtnObj, "lastTime");
        BackTownTimeCountDown();
    }
    #endregion

    /// <summary>
    /// Builds a winning result with score going from 21 to 28 and rank from 35 to 23, and runs it
    /// through OnInstanceResult.
    /// </summary>
    void X()
    {
        var arg = new SyncArenaOutComeClientCmd();
        arg.is_win = true;
        arg.result = 1;
        arg.old_rank = 35;
        arg.old_score = 21;
        arg.rank = 23;
        arg.score = 28;
        arg.old_dan = 2;
        arg.dan = 2;

        OnInstanceResult(arg);
    }
}
