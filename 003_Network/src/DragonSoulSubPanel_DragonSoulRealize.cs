/*
 * Shows one skill of a dragon soul, chosen by type 1, 2 or 3: the current skill, its next-level
 * description, and the level-1 skills of that type that washing can produce. It also has upgrade
 * and wash buttons that send server commands. RealizeDragonSoulSkill is the entry point: it
 * records the soul id, skill type and group, then fills the view. While the panel is enabled, a
 * refresh-skill or update-skill DragonSoulInfoChanged event naming this soul runs it again with
 * fresh data.
 */
using UnityEngine;

public class DragonSoulSubPanel_DragonSoulRealize : SubPanelBase
{
    /// <summary>
    /// 0 means no soul is selected, and events are ignored while it is 0.
    /// </summary>
    private ushort DragonSoulId = 0;
    /// <summary>
    /// 1, 2 and 3 select the translate, end-translate and big skill. Any other value leaves the
    /// previous m_CurSkill, a required level of 0 and an empty title.
    /// </summary>
    private ushort SkillType = 0;
    /// <summary>
    /// Group of the soul's entry; SetWantSkillList uses it as the index into each DragonSkill to
    /// get the skill id that matches the group.
    /// </summary>
    private ushort Group = 0;
    private SkillKey m_CurSkill = new SkillKey();
    private HashKey m_CurRealSkill = new HashKey();
    private GameObject m_CurSelectDsSkillObj = null;
    private GameObject m_WashBtnSprtObj = null;
    private GameObject m_SelectDsSkillNoneObj = null;
    private GameObject m_CanWashOutParentObj = null;
    private GameObject m_DsSkillGridObj = null;

    public override void Awake()
    {
        base.Awake();
        m_CurSelectDsSkillObj = CoreUtility.findGameObject(gameObject, "CurSelectDsSkill");
        m_WashBtnSprtObj = CoreUtility.findGameObject(gameObject, "WashBtnSprt");
        m_SelectDsSkillNoneObj = CoreUtility.findGameObject(gameObject, "SelectDsSkillNone");
        m_CanWashOutParentObj = CoreUtility.findGameObjectX(m_WashBtnSprtObj, "CanGetSkillsBg.Table");
        m_DsSkillGridObj = CoreUtility.findGameObject(gameObject, "CanWashSkillGrid");
        // Hidden template; SetWantSkillList makes active copies of it.
        m_DsSkillGridObj.SetActive(false);
    }

    public override void OnEnable()
    {
        base.OnEnable();

        // The subscription follows the enabled state, so a hidden panel gets no refreshes.
        UtilGlobalEvent._RegisterEvent(GlobalEvent.DragonSoulInfoChanged, OnDragonSoulInfoChanged);
    }

    public override void OnDisable()
    {
        base.OnDisable();

        UtilGlobalEvent._UnregisterEvent(GlobalEvent.DragonSoulInfoChanged, OnDragonSoulInfoChanged);
    }

    private void OnDragonSoulInfoChanged(object arg)
    {
        if (0 == DragonSoulId)
            return;

        EventArgument<DragonSoulInfoType, System.Collections.Generic.List<ushort>> ea = arg as EventArgument<DragonSoulInfoType, System.Collections.Generic.List<ushort>>;
        if (ea == null)
            return;

        // Only skill refresh or update events matter; other kinds of change are ignored.
        if (DragonSoulInfoType.GetDragonSoulInfoType_RefreshSkill != ea.arg1 && DragonSoulInfoType.GetDragonSoulInfoType_UpdateSkill != ea.arg1)
            return;

        if (!ea.arg2.Contains(DragonSoulId))
            return;

        DragonSoulData data = TSingleton<DragonSoulManager>.Me.getDsDataByThisId(DragonSoulId);
        if (null == data)
        {
            // The soul no longer exists, so the id is cleared and later events are ignored until a
            // new soul is set.
            DragonSoulId = 0;
            return;
        }

        // Runs again with the stored skill type so the view shows the updated skill.
        RealizeDragonSoulSkill(data, SkillType);
    }

    void Close()
    {
        gameObject.SetActive(false);
    }

    void SetCurSkillInfo()
    {
        //技能点
        CoreUtility.findGameObjectComponentX<UILabel>(gameObject, "Common.SkillPointValLab").text = TSingleton<DragonSoulManager>.Me.SkillPoint.ToString();
        //洗炼消耗
        CoreUtility.findGameObjectComponent<UILabel>(m_WashBtnSprtObj, "MoneyNumValLab").text = RCD.Some().WashDragonSkillCost.ToString();

        // Skill id 0 means this skill is empty, so the placeholder is shown instead of the
        // details.
        if (m_CurSkill.id == 0)
        {
            m_CurSelectDsSkillObj.SetActive(false);
            m_SelectDsSkillNoneObj.SetActive(true);
        }
        else
        {
            m_SelectDsSkillNoneObj.SetActive(false);
            m_CurSelectDsSkillObj.SetActive(true);
            // Name, level and description come from the SkillEntry for the real skill's hash key.
            // Point cost and icon come from the DragonSkill row for id and level.
            SkillEntry entry = RCD.SkillEntry(m_CurRealSkill.hash_key);
            DragonSkill skill = RCD.DragonSkill(m_CurSkill.id, m_CurSkill.level);
            //说明
            CoreUtility.findGameObjectComponent<UILabel>(m_CurSelectDsSkillObj, "SkillDescrDesLab").text = entry.Saying;
            //技能名称跟等级
            CoreUtility.findGameObjectComponent<UILabel>(m_CurSelectDsSkillObj, "SkillNameDesLab").text = ("Lv" + entry.Level.ToString() + entry.Name);
            //技能点跟icon
            CoreUtility.findGameObjectComponent<UILabel>(m_CurSelectDsSkillObj, "SkillPointNeedValLab").text = skill.CostSkillPoint.ToString();
            CoreUtility.findGameObjectComponent<UISprite>(m_CurSelectDsSkillObj, "DsSkillIcon").spriteName = skill.Image;

            // Looks up the same skill one level higher. When there is no such row, the next-level
            // text is cleared.
            SkillEntry entryNext = RCD.SkillEntry(entry.id, (ushort)(entry.Level + 1));
            if (null != entryNext)
            {
                //说明
                CoreUtility.findGameObjectComponent<UILabel>(m_CurSelectDsSkillObj, "SkillDescrDesLabNext").text = entryNext.Saying;
            }
            else
            {
                CoreUtility.findGameObjectComponent<UILabel>(m_CurSelectDsSkillObj, "SkillDescrDesLabNext").text = "";
            }
        }
    }

    void SetWantSkillList()
    {
        // Removes the old rows so repeat calls do not pile up duplicates.
        CoreUtility.DestroyAllChildrenImmediate(m_CanWashOutParentObj);
        foreach (DragonSkill skill in RCD.m_dragonSkill.Values)
        {
            // Only level-1 rows of the current type are listed. Each gives the entry for the
            // soul's group at level 1, and rows without that entry are skipped.
            if (skill.Type == SkillType && 1 == skill.Level)
            {
                SkillEntry entry = RCD.SkillEntry(skill[Group], 1);
                if (null != entry)
                {
                    GameObject dsSkillGo = NGUITools.AddChild(m_CanWashOutParentObj, m_DsSkillGridObj);
                    dsSkillGo.SetActive(true);

                    //技能icon
                    CoreUtility.findGameObjectComponent<UISprite>(dsSkillGo, "DsSkillIcon").spriteName = skill.Image;
                    //技能名称
                    CoreUtility.findGameObjectComponent<UILabel>(dsSkillGo, "DsSkillNameLab").text = entry.Name;
                }
            }
        }

        m_CanWashOutParentObj.GetComponent<UITable>().Reposition();
    }

    public void RealizeDragonSoulSkill(DragonSoulData soul, ushort skill_type)
    {
        DragonSoulId = soul.this_id;
        SkillType = skill_type;
        Group = soul.Entry.Group;

        // Stays 0 when the config entry is missing, so the wash button is then always enabled.
        int needDsLvel = 0;
        string strType = "";
        switch (SkillType)
        {
            case 1:
                {
                    // Each type reads its own UIControlEnable entry (110, 111 or 112) for the soul
                    // level it needs.
                    UIControlEnable ct = RCD.UIControlEnable(110);
                    if (null != ct)
                        needDsLvel = ct.Level;
                    m_CurSkill = soul.translate_skill;
                    m_CurRealSkill = soul.RealTranslateSkill;
                    strType = Localization.Get("Text_DragonSoul_ComboSkill");
                }
                break;
            case 2:
                {
                    UIControlEnable ct = RCD.UIControlEnable(111);
                    if (null != ct)
                        needDsLvel = ct.Level;
                    m_CurSkill = soul.end_translate_skill;
                    m_CurRealSkill = soul.RealEndTranslateSkill;
                    strType = Localization.Get("Text_DragonSoul_DeComboSkill");
                }
                break;
            case 3:
                {
                    UIControlEnable ct = RCD.UIControlEnable(112);
                    if (null != ct)
                        needDsLvel = ct.Level;
                    m_CurSkill = soul.big_skill;
                    m_CurRealSkill = soul.RealBigSkill;
                    strType = Localization.Get("Text_DragonSoul_BigSkill");
                }
                break;
        }

        GameObject btnObj = CoreUtility.findGameObject(gameObject, "WashButton");
        if (null != btnObj)
        {
            // For example, a soul at level 20 against a need of 30 gets the disabled sprite and
            // loses its collider, so wash cannot be clicked.
            bool canLevel = soul.level >= needDsLvel;
            UISprite sprt = btnObj.GetComponent<UISprite>();
            BoxCollider col = btnObj.GetComponent<BoxCollider>();
            if (null != sprt)
                sprt.spriteName = canLevel ? "button_huge_01" : "button_huge_03";
            if (null != col)
                col.enabled = canLevel;
        }

        CoreUtility.findGameObjectComponent<UILabel>(gameObject, "TitleDesLab").text = strType;
        // Activated before the fill calls below, which write labels and build rows.
        gameObject.SetActive(true);
        SetCurSkillInfo();
        SetWantSkillList();
    }

    void OnSkillUpgradeClick()
    {
        DragonSkill curSkill = RCD.DragonSkill(m_CurSkill.id, m_CurSkill.level);
        if (null == curSkill)
            return;
        
        // With too few skill points the click does nothing and shows no message.
        if (TSingleton<DragonSoulManager>.Me.SkillPoint < curSkill.CostSkillPoint)
            return;

        // With no row for the next level the skill is at its cap, so a "level full" system chat
        // message is shown instead of sending.
        DragonSkill nextSkill = RCD.DragonSkill(m_CurSkill.id, (ushort)(m_CurSkill.level + 1));
        if (null == nextSkill)
        {
            TSingleton<ChatManager>.Me.AddSystemChannelMessage("[C9AC80]" + Localization.Get("Skill_LevelFull"));
            return;
        }

        UpgradeDragonSoulSkillClientCmd cmd = default(UpgradeDragonSoulSkillClientCmd);
        cmd.this_id = DragonSoulId;
        cmd.type = SkillType;
        // The panel updates when a DragonSoulInfoChanged event naming this soul arrives.
        Network.Message.SendCommand(ClientCmdFirstNumber.DRAGON_SOUL_CLIENTCMD, dragon_soul_command.UPGRADE_DRAGON_SOUL_SKILL_CLIENTCMD_S, cmd);
    }

    void OnSkillWashClick()
    {
        // No checks are made on the client here; the wash button is enabled or disabled by the
        // soul level check in RealizeDragonSoulSkill.
        RefreshDragonSoulSkillClientCmd cmd = default(RefreshDragonSoulSkillClientCmd);
        cmd.this_id = DragonSoulId;
        cmd.type = SkillType;
        Network.Message.SendCommand(ClientCmdFirstNumber.DRAGON_SOUL_CLIENTCMD, dragon_soul_command.REFRESH_DRAGON_SOUL_SKILL_CLIENTCMD_S, cmd);
    }
}
