/*
 * Manages the two dragon soul slots of the inheritance view, a base soul and an inherit soul, each
 * holding a soul id where 0 marks it empty. Awake tags each slot's select button and icon with the
 * BASE or INHERIT value, so both click handlers route through SelDragonSoul. SelDragonSoul opens
 * the selection sub-panel with a callback that stores the chosen id and draws that soul. Enabling
 * clears both slots. The inherit button sends base as source and inherit as destination once both
 * ids resolve to soul data, and a matching info-changed event then clears the base slot and
 * redraws the inherit slot.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SubPanelDragonSoulInherit : SubPanelBase
{
    GameObject m_BaseDragonSoul;
    GameObject m_InheritDragonSoul;

    /// <summary>
    /// 0 means the slot is empty; ids are resolved to soul data through DragonSoulManager.
    /// </summary>
    ushort m_BaseDragonSoulId = 0;
    ushort m_InheritDragonSoulId = 0;

    /// <summary>
    /// The owning panel sets this during attach; SelDragonSoul calls it, so it must be set before
    /// any click.
    /// </summary>
    public SubPanelDragonSoulInheritSelect SelectPanel;

    public override void Awake()
    {
        base.Awake();
        m_BaseDragonSoul = CoreUtility.findGameObjectX(gameObject, "BaseDragonSoulRoot.DragonSoulData");
        NGUIX_UIUserData selectBtnUserData = CoreUtility.AttachUniqueComponent<NGUIX_UIUserData>(CoreUtility.findGameObjectX(gameObject, "BaseDragonSoulRoot.SelectButton"));
        selectBtnUserData.IntValue = (int)DragonSoulInheritType.BASE;
        GameObject baseSoulIcon = CoreUtility.findGameObject(m_BaseDragonSoul, "DragonSoulGrid");
        NGUIX_UIUserData baseSoulIconUserData = CoreUtility.AttachUniqueComponent<NGUIX_UIUserData>(baseSoulIcon);
        baseSoulIconUserData.IntValue = (int)DragonSoulInheritType.BASE;

        m_InheritDragonSoul = CoreUtility.findGameObjectX(gameObject, "InheritDragonSoulRoot.DragonSoulData");
        NGUIX_UIUserData inheritBtnUserData = CoreUtility.AttachUniqueComponent<NGUIX_UIUserData>(CoreUtility.findGameObjectX(gameObject, "InheritDragonSoulRoot.SelectButton"));
        inheritBtnUserData.IntValue = (int)DragonSoulInheritType.INHERIT;
        GameObject inheritSoulIcon = CoreUtility.findGameObject(m_InheritDragonSoul, "DragonSoulGrid");
        NGUIX_UIUserData inheritSoulIconUserData = CoreUtility.AttachUniqueComponent<NGUIX_UIUserData>(inheritSoulIcon);
        inheritSoulIconUserData.IntValue = (int)DragonSoulInheritType.INHERIT;

        UtilGlobalEvent._RegisterEvent((int)GlobalEvent.DragonSoulInfoChanged, OnDragonSoulInfoChanged);
    }
    public override void OnEnable()
    {
        base.OnEnable();
        m_BaseDragonSoulId = 0;
        SetDragonSoulInfo(m_BaseDragonSoul, null);
        m_InheritDragonSoulId = 0;
        SetDragonSoulInfo(m_InheritDragonSoul, null);
    }

    void OnDragonSoulInfoChanged(object arg)
    {
        // Events are ignored while this component is disabled.
        if (!enabled)
        {
            return;
        }
        
        EventArgument<DragonSoulInfoType, List<ushort>> msgarg = arg as EventArgument<DragonSoulInfoType, List<ushort>>;

        // Only the inheritance result type is handled; other info changes leave the slots
        // untouched.
        if (msgarg == null || msgarg.arg1 != DragonSoulInfoType.GetDragonSoulInfoType_DragonSoulInherit)
        {
            return;
        }

        // The base slot is emptied while the inherit slot is redrawn with fresh data for the same
        // id.
        m_BaseDragonSoulId = 0;
        SetDragonSoulInfo(m_BaseDragonSoul, null);
        SetDragonSoulInfo(m_InheritDragonSoul, TSingleton<DragonSoulManager>.Me.getDsDataByThisId(m_InheritDragonSoulId));
    }

    /// <summary>
    /// Shows soul details in the slot; for a null soul it hides the details and shows the
    /// SelectButton under the same parent instead. A null go does nothing.
    /// </summary>
    void SetDragonSoulInfo(GameObject go, DragonSoulData soul)
    {
        if (null == go)
        {
            return;
        }
 
        if (soul == null)
        {
            CoreUtility.findGameObject(go.transform.parent.gameObject, "SelectButton").SetActive(true);
            go.SetActive(false);
            return;
        }

        go.SetActive(true);
        CoreUtility.findGameObject(go.transform.parent.gameObject, "SelectButton").SetActive(false);

        string color = soul.QualityColor;
        if (color == ColorStringUtil.White)
        {
            color = "[4C4C4C]"; //设置为黑色
        }
        CoreUtility.findGameObjectComponent<UILabel>(go, "Name").text = color + soul.Entry.Name;
        CoreUtility.findGameObjectComponent<UILabel>(go, "StarCount").text = color + soul.StarNum.ToString();
        CoreUtility.findGameObjectComponent<UILabel>(go, "AttackPower").text = soul.power.ToString();
        CoreUtility.findGameObjectComponent<UILabel>(go, "Level").text = "Lv" + soul.level.ToString();
        CoreUtility.findGameObjectComponent<UILabel>(go, "Exp").text = soul.cur_exp.ToString() + "/" + soul.need_exp.ToString();
        CoreUtility.findGameObjectComponent<UILabel>(go, "Quility").text = soul.cur_quality_exp.ToString() + "/" + soul.need_stone.ToString();
        // Slider fills are current over needed, computed in float so the ratio keeps its fraction;
        // for example 30/120 gives 0.25.
        CoreUtility.findGameObjectComponent<UISlider>(go, "ExpSlider").value = (float)soul.cur_exp / soul.need_exp;
        CoreUtility.findGameObjectComponent<UISlider>(go, "QuilitySlider").value = (float)soul.cur_quality_exp / soul.need_stone;

        CoreUtility.findGameObjectComponent<UILabel>(go, "Step").text = Localization.Get("Soul_Quality" + soul.quality);
        CoreUtility.findGameObjectComponentX<UISprite>(go, "DragonSoulGrid").spriteName = soul.Entry.IconImage;
        CoreUtility.findGameObjectComponentX<UISprite>(go, "DragonSoulGrid.DragonSoulCover").spriteName = ItemUtil.dragonSoul_groupBg[(int)soul.Entry.Group];
        CoreUtility.findGameObjectComponentX<UILabel>(go, "DragonSoulGrid.Level1").text = "Lv" + soul.level.ToString();
        CoreUtility.findGameObjectComponentX<UILabel>(go, "DragonSoulGrid.Step1").text = Localization.Get("Soul_Quality" + soul.quality);
    }

    void OnBaseDragonSoulSelected(UInt16 id)
    {
        m_BaseDragonSoulId = id;
        SetDragonSoulInfo(m_BaseDragonSoul, TSingleton<DragonSoulManager>.Me.getDsDataByThisId(id));
    }

    void OnInheritDragonSoulSelected(UInt16 id)
    {
        m_InheritDragonSoulId = id;
        SetDragonSoulInfo(m_InheritDragonSoul, TSingleton<DragonSoulManager>.Me.getDsDataByThisId(id));
    }

    /// <summary>
    /// Collects the ids of whichever slots are filled, so the selection list can leave them out;
    /// the list is empty when neither slot is set.
    /// </summary>
    List<ushort> ExludeCurrSoul
    {
        get 
        {
            List<ushort> list = new List<ushort>();
            if (m_BaseDragonSoulId != 0)
            {
                list.Add(m_BaseDragonSoulId);
            }
            if (m_InheritDragonSoulId != 0)
            {
                list.Add(m_InheritDragonSoulId);
            }
            return list;
        }
    }

    /// <summary>
    /// The last argument is true only for the base slot; an idx that matches neither slot does
    /// nothing.
    /// </summary>
    void SelDragonSoul(int idx)
    {
        if (idx == (int)DragonSoulInheritType.BASE)
        {
            SelectPanel.SelectDragoulSoul(ExludeCurrSoul, OnBaseDragonSoulSelected, true);
        }
        else if ( (int)DragonSoulInheritType.INHERIT == idx)
        {
            SelectPanel.SelectDragoulSoul(ExludeCurrSoul, OnInheritDragonSoulSelected, false);
        }
    }

    void OnSelectButonClick(GameObject obj)
    {
        NGUIX_UIUserData data = obj.GetComponent<NGUIX_UIUserData>();
        if (null == data)
        {
            return;
        }
        SelDragonSoul(data.IntValue);
    }

    void OnDragonSoulIconClick(GameObject obj)
    {
        NGUIX_UIUserData data = obj.GetComponent<NGUIX_UIUserData>();
        if (null == data)
        {
            return;
        }
        SelDragonSoul(data.IntValue);
    }

    /// <summary>
    /// Sends only when both stored ids resolve to soul data; otherwise it returns without notice.
    /// </summary>
    void OnInheritButtonClick()
    {
        DragonSoulData basesoul = TSingleton<DragonSoulManager>.Me.getDsDataByThisId(m_BaseDragonSoulId);
        if (basesoul == null)
        {
            return;
        }
        DragonSoulData inheritSoul = TSingleton<DragonSoulManager>.Me.getDsDataByThisId(m_InheritDragonSoulId);
        if (inheritSoul == null)
        {
            return;
        }

        DragonSoulInheritClientCmd cmd = new DragonSoulInheritClientCmd();
        cmd.src_id = m_BaseDragonSoulId;
        cmd.dest_id = m_InheritDragonSoulId;
        Network.Message.SendCommand(ClientCmdFirstNumber.DRAGON_SOUL_CLIENTCMD, dragon_soul_command.DRAGON_SOUL_INHERIT_CLIENTCMD_S, cmd);
    }
}
