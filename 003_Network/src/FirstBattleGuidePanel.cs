/*
 * Drives the first-battle tutorial screen: it shows the chosen dragon-soul view, the two skill
 * buttons and their cooldown display, and forwards player taps as shortcut events. Construction
 * registers for map entry, so entering a FirstBattle map shows the panel and starts
 * FirstBattleSystem, and disabling the panel stops it again. Picking a soul with SetDragonSoulId
 * starts a resource load, and SwitchDragonSoul then polls on a timer until that load finishes
 * before applying the transform. While the panel is on PanelManager's update list, each Update
 * refreshes the cooldown UI and ticks FirstBattleSystem.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Network;


/// <summary>
/// 第一次战斗教学面板
/// </summary>
public class FirstBattleGuidePanel : PanelBase
{
    /// <summary>
    /// Set by the constructor, so it refers to the most recently constructed panel.
    /// </summary>
    public static FirstBattleGuidePanel Me;

    private GameObject m_Char_OkBtn_0;
    private GameObject m_Char_OkBtn_1;
    private GameObject m_DragonSoulView;
    private GameObject m_LockAnimation;
    private UISlider m_BossHp;
    private GameObject m_ShowHideParent;
    /// <summary>
    /// Soul waiting to be applied; 0 means none is pending, which makes SwitchDragonSoul and
    /// RealSwitchDragonSoul do nothing.
    /// </summary>
    private uint m_DragonSoulId = 0;
    public uint DragonSoulId
    {
        get { return m_DragonSoulId;}
    }

    public const uint BossId = 100;

    /// <summary>
    /// Hides every child of the soul view and re-shows only "DragonView_&lt;id&gt;" with the
    /// group/role icon. The pending id is stored even when no such child exists, and the resource
    /// load is requested either way.
    /// </summary>
    public void SetDragonSoulId(uint soul_id)
    {
        m_DragonSoulId = soul_id;

        foreach (Transform child in m_DragonSoulView.transform)
        {
            child.gameObject.SetActive(false);
        }

        MainPlayerSkillComponent comp = EntityManager.Me.GetPlayerComponent<MainPlayerSkillComponent>();
        Role role = comp.GetValueT<Role>("Role", Role.Role_Num);
        // Fetched before the view lookup; dsEntry.Group is read only when the view is found.
        DragonSoulEntry dsEntry = RCD.DragonSoulEntry((int)m_DragonSoulId);
        GameObject go = CoreUtility.findGameObject(m_DragonSoulView, "DragonView_" + soul_id.ToString());
        if (go)
        {
            go.SetActive(true);
            go.GetComponent<UISprite>().spriteName = ItemUtil.dragonSoulIcon[(int)dsEntry.Group][(int)role];
            NGUIX_ParticleSystem2D[] particles = go.GetComponentsInChildren<NGUIX_ParticleSystem2D>();
            foreach (NGUIX_ParticleSystem2D part in particles)
            {
                part.ReStart();
            }

            // Resets the shattered overlay that DragonViewBroken may have switched on for this
            // view.
            Transform t = go.transform.FindChild("Broken");
            if (t)
            {
                t.gameObject.SetActive(false);
            }

            CoreUtility.findGameObject(m_DragonSoulView, "Background").SetActive(true);
            // Stays visible until RealSwitchDragonSoul finishes applying the soul.
            m_LockAnimation.SetActive(true);
        }

        List<ushort> skillIdList = new List<ushort>(comp.m_ClientSkillData.Keys);
        EntityUtil.RequestLoadDragonSoulResource((ushort)soul_id, role, skillIdList, true);
    }

	/// <summary>
	/// Preloads souls 1000 and 2000 for the current role; these are the two ids
	/// SendEnterGameMessage can request.
	/// </summary>
	public static void RequestLoadDragonSoulForFirstBattle()
	{
		MainPlayerSkillComponent comp = EntityManager.Me.GetPlayerComponent<MainPlayerSkillComponent>();
        if (null == comp)
        {
            return;
        }
        Role role = comp.GetValueT<Role>("Role", Role.Role_Num);
        List<ushort> skillIdList = new List<ushort>(comp.m_ClientSkillData.Keys);
        EntityUtil.RequestLoadDragonSoulResource((ushort)1000, role, skillIdList, true);
        EntityUtil.RequestLoadDragonSoulResource((ushort)2000, role, skillIdList, true);
	}

    public void ShowHideParent(bool show)
    {
        if (m_ShowHideParent)
        {
            m_ShowHideParent.SetActive(show);
        }
    }

    /// <summary>
    /// Registers the map-entry handler on creation, so the panel can show itself before it has ever
    /// been attached.
    /// </summary>
    public FirstBattleGuidePanel()
    {
        FirstBattleGuidePanel.Me = this;
        TSingletonX<UtilGlobalEvent>.Me.RegisterEvent(
            (int)GlobalEvent.RunHandler_Enter, new UtilEventHandler(this.OnRunHandler_Enter));
    }

    protected override void OnPanelAttach()
    {
        // Cleared before base.OnPanelAttach, which runs with these flags already off.
        this.IsNeedShowPanelEffect = false;
        this.IsNeedShowPlayerCurrency = false;

        base.OnPanelAttach();

		m_BossHp = CoreUtility.findGameObjectComponent<UISlider>(gameObject, "BossHp");
        m_DragonSoulView = CoreUtility.findGameObject(this.gameObject, "DragonSoulView");
        m_Char_OkBtn_0 = CoreUtility.findGameObject(gameObject, "Char_OKBtn_0");
        m_Char_OkBtn_1 = CoreUtility.findGameObject(gameObject, "Char_OKBtn_1");
        m_LockAnimation = CoreUtility.findGameObject(m_DragonSoulView, "LockAnimation");
        // Hidden until a soul is chosen with SetDragonSoulId.
        m_LockAnimation.SetActive(false);
        m_ShowHideParent = CoreUtility.findGameObject(gameObject, "ShowHideParent");
    }

    private void OnRunHandler_Enter(object arg)
    {
        if (MapFieldType.FirstBattle == RunHandler.CurrentMapFieldType)
        {
            this.ShowPanel();
            TSingleton<FirstBattleSystem>.Me.StartInstance();
        }
    }

    /// <summary>
    /// Joining the update list is what makes Update run each frame; OnDisable leaves it. Everything
    /// is hidden first, and the skill icons are filled only when the player skill component exists.
    /// </summary>
    public override void OnEnable()
    {
        PanelManager.Me.addPanelToUpdateList(this);
        base.OnEnable();

        foreach (Transform child in m_DragonSoulView.transform)
        {
			child.gameObject.SetActive(false);
		}
        m_Char_OkBtn_0.SetActive(false);
        m_Char_OkBtn_1.SetActive(false);
        m_BossHp.gameObject.SetActive(false);

        MainPlayerSkillComponent comp = EntityManager.Me.GetPlayerComponent<MainPlayerSkillComponent>();
        if (null == comp)
        {
            return;
        }
        // Sets up the first-battle skills before shortcut slots 0 and 1 are read for the button
        // icons.
        comp.SetFirstBattleSkill();
        IconSource icon = RCD.SkillIconSouce(comp.m_SkillShortcutKey[0]);
        if (icon != null)
        {
            // A slot with no icon source hides the button sprite rather than keeping the last
            // image.
            m_Char_OkBtn_0.GetComponent<UISprite>().enabled = true;
            m_Char_OkBtn_0.GetComponent<UISprite>().spriteName = icon.Image;
        }
        else
        {
            m_Char_OkBtn_0.GetComponent<UISprite>().enabled = false;
        }
        icon = RCD.SkillIconSouce(comp.m_SkillShortcutKey[1]);
        if (icon != null)
        {
            m_Char_OkBtn_1.GetComponent<UISprite>().enabled = true;
            m_Char_OkBtn_1.GetComponent<UISprite>().spriteName = icon.Image;
        }
        else
        {
            m_Char_OkBtn_1.GetComponent<UISprite>().enabled = false;
        }
    }

    public override void OnDisable()
    {
        TSingleton<FirstBattleSystem>.Me.StopInstance();
        PanelManager.Me.removePanelFromUpdateList(this);
        // Clears the pending soul and the player's applied transform so a later run starts without
        // a soul.
        m_DragonSoulId = 0;
        EntityEffectComponent effectComp = EntityManager.Me.GetPlayerComponent<EntityEffectComponent>();
        if (effectComp)
        {
            effectComp.SetValueT<uint>("DragsoulTransId", 0);
        }

        base.OnDisable();
        // Stops any switch poll still running from SwitchDragonSoul.
        UtilGlobalTimer._RemoveTimer(RealSwitchDragonSoul);
    }

    /// <summary>
    /// Does nothing until a soul is chosen; otherwise it schedules RealSwitchDragonSoul every 0.1 s
    /// instead of applying at once, because the resource may still be loading.
    /// </summary>
    private void SwitchDragonSoul(GameObject go)
    {
        if (m_DragonSoulId == 0)
        {
            return;
        }

        UtilGlobalTimer._AddTimer(0.1f, RealSwitchDragonSoul, true);
    }

    /// <summary>
    /// Every exit except "not loaded yet" removes the timer. While loading, it returns and tries
    /// again on the next tick.
    /// </summary>
    private void RealSwitchDragonSoul()
    {
        if (m_DragonSoulId == 0)
        {
            UtilGlobalTimer._RemoveTimer(RealSwitchDragonSoul);
            return;
        }

        DragonSoulEntry ds = RCD.DragonSoulEntry((int)m_DragonSoulId);
        if (ds == null)
        {
            UtilGlobalTimer._RemoveTimer(RealSwitchDragonSoul);
            return;
        }

        EntityEffectComponent effectComp = EntityManager.Me.GetPlayerComponent<EntityEffectComponent>();
        if (null == effectComp)
        {
            UtilGlobalTimer._RemoveTimer(RealSwitchDragonSoul);
            return;
        }

        Role role = effectComp.GetValueT<Role>("Role", Role.Role_Num);
        if (!EntityUtil.IsDragonSoulResourceLoaded((ushort)m_DragonSoulId, role))
        {
            return;
        }

		UtilGlobalTimer._RemoveTimer(RealSwitchDragonSoul);

        // Applies the transform, then clears the pending id so a second switch press does nothing
        // until a new soul is set.
        effectComp.SetValueT<uint>("DragsoulTransId", m_DragonSoulId);

        m_DragonSoulId = 0;
        EntityClientDamageComponent damageComp = effectComp.GetComponent<EntityClientDamageComponent>();
        damageComp.ResetFightData();
        // After fight data is reset, HP is refilled to the maximum.
        damageComp.HpValue = damageComp.MaxHp;
        m_LockAnimation.SetActive(false);
    }

    private void NormalAttack()
    {
        // Fires the shortcut event for slot 0; Skill1Attack below does the same for slot 1.
        TSingletonX<UtilGlobalEvent>.Me.TriggerEvent(GlobalEvent.ShortCutKeyClicked, 0);
    }

    private void Skill1Attack()
    {
        TSingletonX<UtilGlobalEvent>.Me.TriggerEvent(GlobalEvent.ShortCutKeyClicked, 1);
    }

    public void SendEnterGameMessage()
    {
        RequestDragonSoulGiftClientCmd cmd = default(RequestDragonSoulGiftClientCmd);

        ushort[] soulIds = new ushort[] { 1000, 2000, 3000 };
        // Random.Range with int arguments excludes the upper bound, so index 0 or 1 is drawn: soul
        // 1000 or 2000.
        cmd.base_id = soulIds[UnityEngine.Random.Range(0, 2)];

        Message.SendCommand(ClientCmdFirstNumber.DRAGON_SOUL_CLIENTCMD,
            dragon_soul_command.REQUEST_DRAGON_SOUL_GIFT_CLIENTCMD_C, cmd);

		// After the gift request, asks the server to move the player to the main city.
		Message.SendCommand(ClientCmdFirstNumber.MOVE_CLIENTCMD, move_command.REQUEST_GOTO_MAJOY_CITY_CLIENTCMD_C, null);

        RunHandler.Me.SetEndToCityOpera(1012);
    }

    /// <summary>
    /// Reads the transform id from MainPlayerBaseComponent. For that view it stops the live
    /// particles and shows the "Broken" child with its particles restarted. Missing component, id 0
    /// or no matching view all return without any change.
    /// </summary>
    public void DragonViewBroken()
    {
        MainPlayerBaseComponent comp = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();
		if (null == comp)
		{
			return;
		}

		UInt32 dragonSoulId = comp.GetValueT<UInt32>("DragsoulTransId", 0);
		if (dragonSoulId == 0)
		{
			return;
		}

        GameObject go = CoreUtility.findGameObject(m_DragonSoulView, "DragonView_" + dragonSoulId.ToString());
        if (null == go)
        {
            return;
        }

        NGUIX_ParticleSystem2D[] particles = go.GetComponentsInChildren<NGUIX_ParticleSystem2D>();
        foreach (NGUIX_ParticleSystem2D part in particles)
        {
            part.StopEmit();
        }
        
        GameObject broken = CoreUtility.findGameObject(go, "Broken");
        if (broken)
        {
            broken.SetActive(true);
            particles = broken.GetComponentsInChildren<NGUIX_ParticleSystem2D>();
            foreach (NGUIX_ParticleSystem2D part in particles)
            {
                part.ReStart();
            }
        }

        
    }

    public override void Update()
    {
        this.UpdateSkillShortCutColdTime();

        TSingleton<FirstBattleSystem>.Me.tick();
    }

    /// <summary>
    /// Runs every frame but returns at once while the panel is inactive. It refreshes only button
    /// 1, finding the ColdTime sprite and CDText label by path each call.
    /// </summary>
    private void UpdateSkillShortCutColdTime()
    {
        if (!this.gameObject.activeInHierarchy)
        {
            return;
        }

        MainPlayerSkillComponent player = EntityManager.Me.GetPlayerComponent<MainPlayerSkillComponent>();

        if (null == player)
        {
            return;
        }

        UInt32 rage = player.GetValueT<UInt32>("Rage", 0);
        float curTime = Time.time;
        UInt16[] shortCutKeys = player.CurrentSkillShortCutKey;

        ClientSkillData skill = player._GetSkillData(shortCutKeys[1]);

        UISprite cold = CoreUtility.findGameObjectComponentX<UISprite>(this.gameObject, "Char_OKBtn_1.ColdTime");
        UILabel txt = CoreUtility.findGameObjectComponentX<UILabel>(this.gameObject, "Char_OKBtn_1.CDText");

        if (skill != null)
        {
            // Too little rage shows a full overlay with no number, whatever the cooldown.
            if (rage < skill.SkillEntry.CostRage)
            {
                cold.fillAmount = 1;
                txt.text = "";
            }
            else
            {
                cold.fillAmount = skill.GetColdTimePercent(curTime);
                float left = skill.GetColdTimeLeft(curTime);

                //如果时间过短，小于0.01秒时，直接忽略，进度条表示已满
                if (left < 0.01f)
                {
                    txt.text = "";
                }
                else
                {
                    // For example, 2.3 s left becomes 3.3 and shows "3", and 2.6 s becomes 3.6 and
                    // shows "4".
                    txt.text = (left + 1).ToString("F0"); //时间四舍五入显示
                }
            }
        }
        else
        {
            // An empty slot shows no overlay and no text.
            cold.fillAmount = 0;
            txt.text = "";
        }
    }
}
