/*
 * Shows the award-task completion screen with role-dependent artwork and the name of the task that
 * matches the current instance. It then returns the player to town after a ten-second countdown
 * driven by a 0.2 s timer.
 */
using Network.MsgDataHolder;
using System;
using UnityEngine;

public class AwardTaskResultPanel : PanelBase
{
    public static AwardTaskResultPanel Me = null;

    UILabel m_LastTimeLabel = null;
    float m_LastTime = 0.0f;

    public AwardTaskResultPanel()
    {
        Me = this;
    }

    protected override void OnPanelAttach()
    {
        IsNeedShowPlayerCurrency = false;
        IsNeedShowPanelEffect = false;
        base.OnPanelAttach();

        m_LastTimeLabel = CoreUtility.findGameObjectComponent<UILabel>(gameObject, "lastTime");
    }

    public override void OnEnable()
    {
        base.OnEnable();
        MainPlayerBaseComponent mpbc = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();
        // Falls back to warrior if the Role value is absent.
        Role role = mpbc.GetValueT<Role>("Role", Role.Role_Warrior);

        {
            NGUIX_UITextureHolder texture = CoreUtility.findGameObjectComponent<NGUIX_UITextureHolder>(gameObject, "BackTexture");
            if (null != texture)
            {
                // The two texture names are swapped by role: a warrior gets one name at the back
                // and the other in front, and every other role gets the reverse.
                string textureName = Role.Role_Warrior == role ? "chengzhen-fashi" : "chengzhen-zhanshi";
                texture.ChangeTexture(textureName);
            }
        }

        {
            NGUIX_UITextureHolder texture = CoreUtility.findGameObjectComponent<NGUIX_UITextureHolder>(gameObject, "FrontTexture");
            if (null != texture)
            {
                string textureName = Role.Role_Warrior == role ? "chengzhen-zhanshi" : "chengzhen-fashi";
                texture.ChangeTexture(textureName);
            }
        }
        
        uint instanceId = mpbc.GetValueT<uint>("InstanceId", 0U);
        // Every QuestAward whose InstanceId matches writes the label, so with several matches the
        // last one enumerated wins. With no match, the label keeps its previous text.
        foreach (QuestAward v in RCD.m_QuestAward.Values)
        {
            if (instanceId == v.InstanceId)
            {
                string str = Localization.Get("Task_AwardName");
                str = str.Replace("{0}", v.Name);
                UIControlUtil.SetLabelText(gameObject, "TaskName", "[FFFFFF]\"[F5C901]" + v.Name + "[FFFFFF]\"完成");
            }
        }

        BackTownTimeCountDown();
    }

    void RetCityMap()
    {
        ClosePanel();
        UtilGlobalTimer._RemoveTimer(RetCityLastTime);
        InstanceUtil.ExitInstance();
    }

    void BackTownTimeCountDown()
    {
        // Each enable resets the countdown to ten seconds before it is shown.
        m_LastTime = 10f;
        TSingletonX<UtilGlobalTimer>.Me.AddTimer(0.2f, RetCityLastTime);

        string content = Localization.Get("Result_LastSecond");
        content = string.Format(content, (uint)m_LastTime);
        m_LastTimeLabel.text = content;
    }

    public void RetCityLastTime()
    {
        // Each tick takes 0.2 off, and the label shows whole seconds, so 9.8 is shown as 9. After
        // about fifty ticks, the value drops below zero, the panel closes and the instance is
        // exited.
        m_LastTime -= 0.2f;
        if (m_LastTime < 0f)
        {
            RetCityMap();
            return;
        }

        // The label is updated only while the panel's game object exists.
        if (null == gameObject)
        {
            return;
        }

        string content = Localization.Get("Result_LastSecond");
        content = string.Format(content, (uint)m_LastTime);
        m_LastTimeLabel.text = content;
    }
}
