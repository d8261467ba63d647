/*
 * Shows the currently selected dragon soul: its name, star count and power, its stone slots, and
 * four sub-panels (base properties, LianHun, realize, skill) hosted under child objects that Awake
 * finds. The selection is kept only as an id, and CurrSoul looks the data up in DragonSoulManager
 * on each access, so it can return null once the manager no longer holds that id. ShowSubPanel
 * sets the id and opens the panel. While the panel is enabled, it listens for
 * DragonSoulInfoChanged and redraws when the event names the selected id. CloseSubPanel backs out
 * one level per call: from LianHun back to properties, then the whole panel.
 */
using System.Collections.Generic;
using UnityEngine;

public class DragonSoulListSubPanel_CurrDragonSoul : SubPanelBase
{
    private GameObject m_CurrInfo;
    private GameObject m_DragonStoneGroup;

    private GameObject DragonBaseInfoRoot;                  // 龙魂基础属性根节点
    private GameObject DragonLianHunRoot;                   // 龙魂炼魂根节点
    private GameObject DragonRealize;                       // 龙魂觉醒根节点
    private GameObject DragonSkill;                         // 龙魂技能根节点

    DragonSoulSubPanel_DragonProperty SubPanelDragonProperty;        // 龙魂基础属性
    DragonSoulSubPanel_DragonLianHun SubPanelDragonLianHun;
    DragonSoulSubPanel_DragonSoulRealize SubPanelDragonRealize;
    DragonSoulSubPanel_DragonSkill SubPanelDragonSkill;

    /// <summary>
    /// Zero means no soul is selected; the event handler ignores events while it is zero.
    /// </summary>
    ushort m_CurrSoulId = 0;
    public ushort CurrSoulId                                // 当前选中龙魂Id   
    {
        get
        {
            return m_CurrSoulId;
        }
    }
    DragonSoulData CurrSoul                                 // 当前选中龙魂；
    {
        get
        {
            return TSingleton<DragonSoulManager>.Me.getDsDataByThisId(m_CurrSoulId);
        }
    }
    // Use this for initialization
    public override void Awake()
    {
        base.Awake();
        // Every child is found by name under this panel, and each sub-panel component is attached
        // to its own root object.
        m_CurrInfo = CoreUtility.findGameObject(gameObject, "CurrInfo");
        m_DragonStoneGroup = CoreUtility.findGameObject(gameObject, "DragonStoneGroup");
        DragonBaseInfoRoot = CoreUtility.findGameObject(gameObject, "DragonBaseInfoRoot");
        SubPanelDragonProperty = CoreUtility.AttachUniqueComponent<DragonSoulSubPanel_DragonProperty>(DragonBaseInfoRoot);
        DragonLianHunRoot = CoreUtility.findGameObject(gameObject, "DragonLianHunRoot");
        SubPanelDragonLianHun = CoreUtility.AttachUniqueComponent<DragonSoulSubPanel_DragonLianHun>(DragonLianHunRoot);
        // Only the LianHun sub-panel is given a reference back to this panel.
        SubPanelDragonLianHun.ParentPanel = this;
        DragonRealize = CoreUtility.findGameObject(gameObject, "RealizePage");
        SubPanelDragonRealize = CoreUtility.AttachUniqueComponent<DragonSoulSubPanel_DragonSoulRealize>(DragonRealize);
        DragonSkill = CoreUtility.findGameObject(gameObject, "DragonSoulSkill");
        SubPanelDragonSkill = CoreUtility.AttachUniqueComponent<DragonSoulSubPanel_DragonSkill>(DragonSkill);

        // The three skill level-limit labels are set once, here. The Soul_SkillLimit text is used
        // as a format string whose placeholder receives the unlock level of each skill's button
        // control.
        string strSkillLevelLimit = Localization.Get("Soul_SkillLimit");
        UIControlEnable control = RCD.UIControlEnable((int)BTN_ID.DRAGON_SOUL_SKILL_BIRTH);
        CoreUtility.findGameObjectComponentX<UILabel>(DragonBaseInfoRoot, "SkillGroup.BirthSkill.LevelLimit").text = string.Format(strSkillLevelLimit, control.Level);
        control = RCD.UIControlEnable((int)BTN_ID.DRAGON_SOUL_SKILL_DEATH);
        CoreUtility.findGameObjectComponentX<UILabel>(DragonBaseInfoRoot, "SkillGroup.DeathSkill.LevelLimit").text = string.Format(strSkillLevelLimit, control.Level);
        control = RCD.UIControlEnable((int)BTN_ID.DRAGON_SOUL_SKILL_BIG);
        CoreUtility.findGameObjectComponentX<UILabel>(DragonBaseInfoRoot, "SkillGroup.BigSkill.LevelLimit").text = string.Format(strSkillLevelLimit, control.Level);
    }

    // 显示当前龙魂界面；
    public void ShowSubPanel(DragonSoulData soul)
    {
        // Cleared first, so a null soul or a missing gameObject leaves nothing selected.
        m_CurrSoulId = 0;

        if (soul == null)
        {
            return;
        }

        if (null == gameObject)
        {
            return;
        }

        m_CurrSoulId = soul.this_id;

        // On first opening, the panel starts on the property view, with the LianHun, realize and
        // skill pages hidden. When the panel is already visible, only whichever of the property or
        // LianHun views is showing gets the new soul, so the user stays on the current page.
        if (!visible)
        {
            gameObject.SetActive(true);
            SubPanelDragonLianHun.CloseSubPanel();
            SubPanelDragonProperty.ShowSubPanel(soul);
            DragonRealize.SetActive(false);
            DragonSkill.SetActive(false);
        }
        else
        {
            if (SubPanelDragonProperty.visible)
                SubPanelDragonProperty.ShowSubPanel(soul);

            if (SubPanelDragonLianHun.visible)
                SubPanelDragonLianHun.ShowSubPanel(soul);
        }

        // The header and the stone slots are refreshed on both paths.
        SetCurrInfo(soul);
        SetDragonStoneInfo(soul);
    }


    public override void OnEnable()
    {
        base.OnEnable();
        // Enabling and disabling this panel also turns the current-soul model in the list panel on
        // and off.
        DragonSoulListPanel.Me.ShowDragonSoulCurrModel(true);

        // The handler is registered only while the panel is enabled and is removed in OnDisable,
        // so a hidden panel does not redraw on soul changes.
        UtilGlobalEvent._RegisterEvent((int)GlobalEvent.DragonSoulInfoChanged, new UtilEventHandler(OnDragonSoulInfoChanged));
    }


    public override void OnDisable()
    {
        base.OnDisable();
        DragonSoulListPanel.Me.ShowDragonSoulCurrModel(false);

        UtilGlobalEvent._UnregisterEvent((int)GlobalEvent.DragonSoulInfoChanged, new UtilEventHandler(OnDragonSoulInfoChanged));
    }


    // 龙魂信息改变;
    void OnDragonSoulInfoChanged(object arg)
    {
        if (0== m_CurrSoulId)
        {
            return;
        }

        // The argument must carry a list of changed soul ids in arg2. Any other argument type is
        // ignored.
        EventArgument<DragonSoulInfoType, List<ushort>> evt = arg as EventArgument<DragonSoulInfoType, List<ushort>>;
        if (null == evt)
        {
            return;
        }

        if (!evt.arg2.Contains(m_CurrSoulId))
        {
            return;
        }

        DragonSoulData soulData = TSingleton<DragonSoulManager>.Me.getDsDataByThisId(m_CurrSoulId);
        // If the manager no longer has the soul, the selection is cleared but the panel is left
        // open.
        if (null == soulData)
        {
            m_CurrSoulId = 0;
            return;
        }
        // Goes through ShowSubPanel; since the panel is normally visible here, this refreshes the
        // open page rather than resetting to properties.
        ShowSubPanel(soulData);
    }

    /// <summary>
    /// Unlike ShowSubPanel, this keeps the selection and the open pages as they are. It redraws the
    /// header and the stones, then refreshes each sub-panel that is visible, including the skill
    /// page.
    /// </summary>
    public void UpdateCurrDragonSoul()
    {
        DragonSoulData soul = CurrSoul;

        if (soul == null)
        {
            return;
        }

        if (null == gameObject)
        {
            return;
        }

        SetCurrInfo(soul);
        SetDragonStoneInfo(soul);

        if (SubPanelDragonProperty.visible)
        {
            SubPanelDragonProperty.UpdateCurrDragonSoul();
        }
        if (SubPanelDragonLianHun.visible)
        {
            SubPanelDragonLianHun.UpdateLianHunStatus();
        }
        if(SubPanelDragonSkill.visible)
        {
            SubPanelDragonSkill.UpdateDragonSoulSkill();
        }
    }

    

    // 设定当前龙魂的基础信息；
    void SetCurrInfo(DragonSoulData soul)
    {
        CoreUtility.findGameObjectComponent<UILabel>(m_CurrInfo, "Name").text = soul.Entry.Name;
        CoreUtility.findGameObjectComponent<UILabel>(m_CurrInfo, "StarNum").text = (soul.StarNum).ToString();
        CoreUtility.findGameObjectComponent<UILabel>(m_CurrInfo, "AttackPower").text = soul.power.ToString();
    }

    // 设定龙魂鳞片的显示；
    void SetDragonStoneInfo(DragonSoulData soul)
    {
        // The whole stone group stays hidden until the inlay unlock control passes its level
        // check.
        if (!RCD.UIControlEnable((int)BTN_ID.DRAGON_SOUL_INCRUSTATION_UNLOCK).CheckLevelValid())
        {
            m_DragonStoneGroup.SetActive(false);
            return;
        }

        m_DragonStoneGroup.SetActive(true);

        // Each slot is drawn in one of three states. A locked slot gets a dimmed base sprite, no
        // icon and the quality-limit label. An unlocked slot whose item lookup returns null gets a
        // dimmed base and the "add" icon. A filled slot gets a background chosen by stone quality,
        // for example quality 3 gives "skill_base_03", plus the stone icon, its level and full
        // alpha.
        for (int i = 0; i < DragonSoulData.DRAGON_SOUL_STONE_COUNT; i++)
        {
            uint itemId = soul.StoneSlot[i];

            GameObject slot = CoreUtility.findGameObject(m_DragonStoneGroup, "Slot_" + i.ToString());

            UISprite background = CoreUtility.findGameObjectComponentX<UISprite>(slot, "Background");
            UISprite icon = CoreUtility.findGameObjectComponentX<UISprite>(slot, "GiftItemIcon");
            UILabel level = CoreUtility.findGameObjectComponentX<UILabel>(slot, "Property");
            UILabel QualityLimit = CoreUtility.findGameObjectComponentX<UILabel>(slot, "QualityLimit");
            // The drag-drop data is written for every slot, whatever its state, so drag handlers
            // know the item id, the slot index and the owning soul.
            DragonStoneGridSlot stoneGridSoul = CoreUtility.AttachUniqueComponent<DragonStoneGridSlot>(slot);
            stoneGridSoul.DragDropData.ItemId = soul.StoneSlot[i];
            stoneGridSoul.SlotIdx = i;
            stoneGridSoul.OwnerSoulId = soul.this_id;

            if (soul.IsStoneSlotLocked((uint)i))
            {
                background.spriteName = "skill_base_01";
                icon.enabled = false;
                QualityLimit.enabled = true;
                background.alpha = 0.5f;
                level.text = "";
            }
            else
            {
                ClientItemData dragonStone = TSingleton<ItemManager>.Me.GetItem(itemId);
                if (dragonStone == null)
                {
                    background.spriteName = "skill_base_01";
                    icon.enabled = true;
                    icon.spriteName = "add_01";
                    QualityLimit.enabled = false;
                    background.alpha = 0.5f;
                    level.text = "";
                }
                else
                {
                    DragonSoulStone DragonStone = RCD.DragonSoulStone((int)dragonStone.ItemBaseID, (int)dragonStone.ServerData.Level);

                    background.spriteName = "skill_base_0" +DragonStone.quality.ToString();
                    icon.enabled = true;
                    QualityLimit.enabled = false;
                    icon.spriteName = DragonStone.Icon;
                    background.alpha = 1.0f;
                    level.text = "Lv " + DragonStone.level.ToString();
                }
            }
            icon.MakePixelPerfect();
            // Each redraw hides the can-equip frames; ShowCanEquipFrame turns them back on.
            CoreUtility.findGameObjectX(slot, "CanEquipFrame").SetActive(false);
        }
    }

    public void ShowCanEquipFrame(bool show)
    {
        // With no current soul, every frame is hidden. Otherwise a frame shows only when show is
        // true and its slot is unlocked.
        DragonSoulData soul = CurrSoul;

        if (soul == null)
        {
            for (int i = 0; i < DragonSoulData.DRAGON_SOUL_STONE_COUNT; i++)
            {
                CoreUtility.findGameObjectX(m_DragonStoneGroup, "Slot_" + i.ToString() + ".CanEquipFrame").SetActive(false);
            }
            return;
        }

        for (int i = 0; i < DragonSoulData.DRAGON_SOUL_STONE_COUNT; i++)
        {
            CoreUtility.findGameObjectX(m_DragonStoneGroup, "Slot_" + i.ToString() + ".CanEquipFrame").SetActive(show && !soul.IsStoneSlotLocked((uint)i));
        }
    }

    // 点击鳞片
    void OnStoneSlotClick(GameObject obj)
    {
        // In the LianHun view, clicking a filled slot opens the stone tooltip in unequip mode for
        // this soul, while an item id of 0 or an unknown item does nothing. In any other view, the
        // click switches from properties to LianHun.
        DragonSoulData soul = CurrSoul;

        if (soul == null)
        {
            return;
        }

        if (SubPanelDragonLianHun.visible)
        {
            var gridSlot = obj.GetComponent<DragonStoneGridBase>();
            if (null == gridSlot)
            {
                return;
            }

            uint itemId = gridSlot.DragDropData.ItemId;
            if (itemId == 0)
            {
                return;
            }

            ClientItemData itemData = TSingleton<ItemManager>.Me.GetItem(itemId);
            if (itemData == null)
            {
                return;
            }

            DragonStoneToolTipPanel.Me.ShowStone(itemData, DragonStoneToolTipPanel.OperatorType.UnEquip, soul.this_id);
        }
        else
        {
            SubPanelDragonProperty.CloseSubPanel();
            SubPanelDragonLianHun.ShowSubPanel(soul);
        }
    }

    public void ShowLianHunSubPanel()
    {
        if (null == gameObject)
        {
            return;
        }

        SubPanelDragonProperty.CloseSubPanel();
        SubPanelDragonLianHun.ShowSubPanel(CurrSoul);
    }

    /// <summary>
    /// If LianHun is open, the first call returns to the property view and keeps the panel open. A
    /// second call closes both sub-panels, clears the selection and hides the panel. With no
    /// current soul, the panel is hidden at once.
    /// </summary>
    public void CloseSubPanel()
    {
        DragonSoulData soul = CurrSoul;

        if (null == soul)
        {
            gameObject.SetActive(false);
            return;
        }

        if (SubPanelDragonLianHun.visible)
        {
            SubPanelDragonLianHun.CloseSubPanel();
            SubPanelDragonProperty.ShowSubPanel(soul);
        }
        else
        {
            SubPanelDragonLianHun.CloseSubPanel();
            SubPanelDragonProperty.CloseSubPanel();

            m_CurrSoulId = 0;
            gameObject.SetActive(false);
        }
    }

    // 点击龙魂技能
    void OnDragonSoulSkillClick(GameObject objParam)
    {
        
        NGUIX_UIUserData ud = objParam.GetComponent<NGUIX_UIUserData>();
        // IntValue holds the skill type, and the Invalid type is ignored.
        if (null == ud || ud.IntValue == (int)DragonSoulSkillType.Invalid)
        {
            return;
        }
        // The skill page is activated before it receives the soul and the skill type.
        DragonSkill.SetActive(true);
        SubPanelDragonSkill.OnSoulSkillClick(CurrSoul, ud.IntValue);
    }
}
