/*
 * Shows the result panel after a cleared instance and sends the player back to town after a
 * ten-second countdown. Both WantShowPanel and OnInstanceResult end in _InsResult;
 * OnInstanceResult first waits for InstancePanel to play its result effect. _InsResult shows the
 * panel, picks the two player textures by role, sets m_LastTime to 10 and starts the countdown.
 * RetCityLastTime runs through the global timer, lowers m_LastTime by 0.2 on each call and
 * refreshes the label. Once the value drops below zero, RetCityMap closes the panel, removes that
 * timer and exits the instance.
 */
using UnityEngine;
using Network;

public class InstanceCommonSucceedPanel : PanelBase 
{
    //单例入口
    public static InstanceCommonSucceedPanel Me = null;
    private UILabel m_LastTimeLabel;
    /// <summary>
    /// Kept as a float so the 0.2 steps add up; the label shows it cut down by the uint cast, so
    /// 9.8 is displayed as 9.
    /// </summary>
    private float m_LastTime;
    //==========================================
    //构造
    public InstanceCommonSucceedPanel()
    {
        // The constructor publishes the instance through Me, so the most recently constructed
        // panel is the one other code reaches.
        Me = this;
    }

    protected override void OnPanelAttach()
    {
        IsNeedShowPlayerCurrency = false;
        IsNeedShowPanelEffect = false;
        base.OnPanelAttach();
        m_LastTimeLabel = CoreUtility.findGameObjectComponent<UILabel>(gameObject, "lastTime");
        
    }

    protected override void WantShowPanel()
    {
        base.WantShowPanel();
        _InsResult();
    }

    public override void ShowPanel()
    {
        base.ShowPanel();
        if (null == gameObject)
        {
            return;
        }
    }
     
    private void BackTownTimeCountDown()
    {
        // The timer is registered before the gameObject check, so the countdown starts even when
        // the panel has no gameObject to draw on.
        TSingletonX<UtilGlobalTimer>.Me.AddTimer(0.2F, RetCityLastTime, false);

        if(null == gameObject)
        {
            return;
        }
        
        string LastSecond = Localization.Get("Result_LastSecond");
        LastSecond = string.Format(LastSecond,(uint)m_LastTime);
        m_LastTimeLabel.text = LastSecond;
    }

    public void RetCityMap()
    {
        ClosePanel();
        // Takes RetCityLastTime off the global timer before the instance is exited.
        UtilGlobalTimer._RemoveTimer(RetCityLastTime);

        InstanceUtil.ExitInstance();
    }

    public void RetCityLastTime()
    {      
        // The step matches the 0.2-second interval given to AddTimer; the exit happens only once
        // the value falls below zero, not when it reaches exactly zero.
        m_LastTime -= 0.2f;
        if (m_LastTime < 0)
        {
            RetCityMap();
            return;
        }

        if (null == gameObject)
        {
            return;
        }

        string LastSecond = Localization.Get("Result_LastSecond");
        LastSecond = string.Format(LastSecond, (uint)m_LastTime);
        m_LastTimeLabel.text = LastSecond;
    }


    /// <summary>
    /// Hours appear only when nonzero, minutes when hours or minutes are nonzero, and seconds
    /// always. Example: 3725 gives hour 1, remainder 125, minute 2 and second 5, so all three parts
    /// with their units. 65 gives only minute 1 and second 5, and 0 gives 0 with the second unit.
    /// </summary>
    public static string TimeSecondToChinese(uint time)
    {
        string ret = "";

        uint hour = time / 3600;
        if (hour != 0)
        {
            ret += hour.ToString() + Localization.Get("Instance_Hour");
        }
        time -= (uint)(hour * 3600);

        uint minite = time / 60;
        if (hour != 0 || minite != 0)
        {
            ret += minite.ToString() + Localization.Get("Instance_Minite");
        }

        uint second = time - (uint)(minite * 60);
        ret += second.ToString() + Localization.Get("Instance_Second");

        return ret;
    }


    //副本结果消息
    public void OnInstanceResult()
    {
        InstancePanel.Me.PlayerInstanceResultEffect(delegate { _InsResult(); });
    }

    private void ResetPlayerTexture()
    {
        //填充人物贴图
        MainPlayerBaseComponent mpbc = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();
        // Falls back to Role_Warrior when the component holds no Role value.
        Role role = mpbc.GetValueT("Role", Role.Role_Warrior);

        //后面一个
        NGUIX_UITextureHolder backTextureScript = CoreUtility.findGameObjectComponent<NGUIX_UITextureHolder>(gameObject, "BackTexture");
        if (null != backTextureScript)
        {
            // The two holders always get different textures, and which one goes back or front is
            // swapped by whether the role is Role_Warrior.
            string textureName = (Role.Role_Warrior == role ? "chengzhen-fashi" : "chengzhen-zhanshi");
            backTextureScript.ChangeTexture(textureName);
        }

        //前面一个
        NGUIX_UITextureHolder frontTextureScript = CoreUtility.findGameObjectComponent<NGUIX_UITextureHolder>(gameObject, "FrontTexture");
        if (null != frontTextureScript)
        {
            string textureName = (Role.Role_Warrior == role ? "chengzhen-zhanshi" : "chengzhen-fashi");
            frontTextureScript.ChangeTexture(textureName);
        }
    }

    private void _InsResult()
    {
        //显示面板
        ShowPanel();
        // ShowPanel can leave gameObject null; the textures and the countdown are then skipped.
        if (null == gameObject)
        {
            return;
        }

        ResetPlayerTexture();

        ShowSingleReturn();
    }

    private void ShowSingleReturn()
    {
        m_LastTime = 10f;
        BackTownTimeCountDown();
    }
}
