/*
 * Drives the equipment-operation window, which has four sub-panels (strengthen, up-quality, DaMo
 * and FuMo) that all work on one chosen item. The window keeps only that item's id and looks the
 * item up through ItemManager each time it needs it. Callers pick the item with OperateThisEquip
 * or StrengthWeaponDirectly; if the window is not loaded yet, the id and the wanted tab are stored
 * and WantShowPanel replays them once it is. Tab changes go through _ShowSubPanel, which checks
 * the player's level against config entries 108, 113 and 109 first. Result callbacks refresh the
 * visible sub-panel and pass the attack-power gain or the failure to OperateEquipEffectPanel.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class OperateEquipPanel : PanelBase
{
    /// <summary>
    /// Set by the constructor, so it points at the most recently constructed instance; other panels
    /// reach this window through it.
    /// </summary>
    public static OperateEquipPanel Me;
    private GameObject m_Buttons;
    private GameObject m_SubPanelStrength;
    private GameObject m_SubPanelUpQuality;
    private GameObject m_SubPanelDaMo;
    private GameObject m_SubPanelFuMo;
    // 强化
    private OperateEquipSubPanel_Strength SubPanelStrength;
    // 洗练
    private OperateEquipSubPanel_UpQuality SubPanelUpQuality;
    // 打磨
    private OperateEquipSubPanel_Damo SubPanelDaMo;
    // 附魔
    private OperateEquipSubPanel_Fumo SubPanelFuMo;
    // 正在操作的装备
    private UInt32 currentOperateItemId = 0;
    /// <summary>
    /// Looked up again on every read, so it is null when the id is 0 or the item is no longer held;
    /// every caller checks for null before use.
    /// </summary>
    public ClientItemData CurOperaItemData { get { return ItemManager.Me.GetItem(currentOperateItemId); } }
    public UInt32 CurOperaItemThisId { get { return currentOperateItemId; } }
    // 身上穿的装备id
    private List<UInt32> EquipThisids = new List<UInt32>();
    // 最近一次操作前的攻击力
    UInt32 m_LastAttackPower = 0;
    // 打开界面时要切到的标签
    OperateType m_OpenSubType = OperateType.OperateType_Strengthen;
    /// <summary>
    /// Publishes the instance through Me before the panel resources load, so callers can queue an
    /// item and a tab while gameObject is still null.
    /// </summary>
    public OperateEquipPanel()
    {
        Me = this;
    }


    // 加载完毕，由引擎调用
    protected override void OnPanelAttach()
    {
        // These flags are set before base.OnPanelAttach so the base attach step can read them.
        IsNeedAdjustPanelDepth = true;
        IsNeedCullColliderEvent = true;
        IsCoverPanelStack = true;
        base.OnPanelAttach();

        m_Buttons = CoreUtility.findGameObject(gameObject, "Buttons");
        m_SubPanelStrength = CoreUtility.findGameObject(gameObject, "SubPanelStrength");
        // The sub-panel scripts are added at runtime to the loaded child objects, so these
        // references exist only after attach and stay null until then.
        SubPanelStrength = m_SubPanelStrength.AddComponent<OperateEquipSubPanel_Strength>();
        m_SubPanelUpQuality = CoreUtility.findGameObject(gameObject, "SubPanelUpQuality");
        SubPanelUpQuality = m_SubPanelUpQuality.AddComponent<OperateEquipSubPanel_UpQuality>();
        m_SubPanelDaMo = CoreUtility.findGameObject(gameObject, "SubPanelDaMo");
        SubPanelDaMo = m_SubPanelDaMo.AddComponent<OperateEquipSubPanel_Damo>();
        m_SubPanelFuMo = CoreUtility.findGameObject(gameObject, "SubPanelFuMo");
        SubPanelFuMo = m_SubPanelFuMo.AddComponent<OperateEquipSubPanel_Fumo>();

        // 把所有有agent组件的obj都上一个组件。为了解决脚本定义时不让定义obj而引起的代码与资源的循环引用情况
        UIItemGridAgent[] all = gameObject.GetComponentsInChildren<UIItemGridAgent>(true);
        // Agents without a grid get one; the grid then copies its settings from the agent on the
        // same object.
        foreach (UIItemGridAgent agent in all)
        {
            UIItemGrid grid = CoreUtility.AttachUniqueComponent<UIItemGrid>(agent.gameObject);
            if (grid)
            {
                grid.CopyFromAgent();
            }
        }

        // 打开后所有都隐藏
        HideAllSubPanel();
    }


    // 隐藏所有子界面
    private void HideAllSubPanel()
    {
        // Closes all four sub-panels whatever their state; the callers then open exactly one.
        SubPanelStrength.CloseSubPanel();
        SubPanelUpQuality.CloseSubPanel();
        SubPanelDaMo.CloseSubPanel();
        SubPanelFuMo.CloseSubPanel();
    }


    /// <summary>
    /// subPage is cast straight to OperateType; an index with no matching case falls to the default
    /// branch of _ShowSubPanel, which opens strengthen.
    /// </summary>
    public override void ShowPanelSubPage(int subPage)
    {
        if (subPage < 0 && subPage > (int)OperateType.OperateType_FuMo)
        {
            return;
        }

        // 如果gameobject为null，则说明还没加载，先打个标记，等待后续WantShowPanel时再调整
        if (null == gameObject)
        {
            // The tab is stored and only base.ShowPanel is called, which starts the load;
            // WantShowPanel later opens the stored tab.
            m_OpenSubType = (OperateType)subPage;
            base.ShowPanel();
            return;
        }

        base.ShowPanelSubPage(subPage);
        _ShowSubPanel(subPage);
    }
    // 子界面切页签，由引擎UI回调
    private void OnTabSelectionChanged(GameObject obj)
    {
        if (null == obj)
        {
            return;
        }
        // The tab index comes from the IntValue set on the tab object, not from the object's name.
        NGUIX_UIUserData userData = obj.GetComponent<NGUIX_UIUserData>();
        if (null == userData)
        {
            return;
        }

        // Closes any effect still playing from the previous tab before the new tab is shown.
        OperateEquipEffectPanel.Me.ClosePanel();
        _ShowSubPanel(userData.IntValue);
    }
    private void _ShowSubPanel(int idx)
    {
        // Without a current item no tab is opened, so tab clicks do nothing until an item is
        // chosen.
        ClientItemData item = CurOperaItemData;
        if (item == null)
        {
            return;
        }
        MainPlayerBaseComponent net = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();
        // The player's level is compared with each tab's required level; for example, with a
        // required level of 30 and a player at level 25, the tab stays closed and a broadcast
        // shows 30.
        UInt32 level = net.GetValueT<UInt32>("Level");

        OperateType type = (OperateType)idx;
        switch (type)
        {
            case OperateType.OperateType_Strengthen:
                SetSubPageButtonSelectState(idx);
                HideAllSubPanel();
                SubPanelStrength.ShowSubPanel(item);
                break;
            case OperateType.OperateType_UpQuality:
                {
                    // A locked tab leaves the current sub-panel and button state as they were;
                    // only the broadcast message appears.
                    Int32 level_upQuality = RCD.UIControlEnable(108).Level;
                    if (level_upQuality > level)
                    {
                        BroadcastPanel.Me.AddBroadcastText("[C9AC80]" + string.Format(Localization.Get("Text_OperateEquip_UpQualityLimit"), level_upQuality));
                    }
                    else
                    {
                        HideAllSubPanel();
                        SetSubPageButtonSelectState(idx);
                        SubPanelUpQuality.ShowSubPaenl(item);
                    }
                }
                break;
            case OperateType.OperateType_DaMo:
                {
                    Int32 level_damo = RCD.UIControlEnable(113).Level;
                    if (level_damo > level)
                    {
                        BroadcastPanel.Me.AddBroadcastText("[C9AC80]" + string.Format(Localization.Get("Text_OperateEquip_DaMo"), level_damo));
                    }
                    else
                    {
                        HideAllSubPanel();
                        SetSubPageButtonSelectState(idx);
                        SubPanelDaMo.ShowSubPanel(item);
                    }
                }
                break;
            case OperateType.OperateType_FuMo:
                {
                    Int32 level_fumo = RCD.UIControlEnable(109).Level;
                    if (level_fumo > level)
                    {
                        BroadcastPanel.Me.AddBroadcastText("[C9AC80]" + string.Format(Localization.Get("Text_OperateEquip_FuMo"), level_fumo));
                    }
                    else
                    {
                        HideAllSubPanel();
                        SetSubPageButtonSelectState(idx);
                        // The second argument is true here and in OperateThisEquip, and false when
                        // OnOperateResultSucceed refreshes the panel.
                        SubPanelFuMo.ShowSubPanel(item, true);
                    }
                }
                break;
            default:
                HideAllSubPanel();
                SetSubPageButtonSelectState(idx);
                SubPanelStrength.ShowSubPanel(item);
                break;
        }
    }
    // 设置子界面底部的几个功能按钮的选中状态
    private void SetSubPageButtonSelectState(int idx)
    {
        // Walks indices 0 through (int)OperateType_FuMo and expects children named Button_0,
        // Button_1 and so on under Buttons; only the matching index shows its Background_s sprite.
        for (int i = 0; i < (int)OperateType.OperateType_FuMo + 1; i++)
        {
            GameObject button = CoreUtility.findGameObject(m_Buttons, "Button_" + i.ToString());
            CoreUtility.findGameObject(button, "Background").SetActive(idx != i);
            CoreUtility.findGameObject(button, "Background_s").SetActive(idx == i);
        }
    }
    

    // 等待显示
    protected override void WantShowPanel()
    {
        // Runs only when an item was queued before loading, and it opens the tab stored in
        // m_OpenSubType (strengthen unless ShowPanelSubPage stored another).
        if (currentOperateItemId != 0)
        {
            OperateThisEquip(currentOperateItemId);
            ShowPanelSubPage((int)m_OpenSubType);
        }
    }


    public override void OnDisable()
    {
        // Clearing the id here keeps a later WantShowPanel from replaying a stale item after the
        // window reopens.
        currentOperateItemId = 0;
        EquipThisids.Clear();

        base.OnDisable();

        HideAllSubPanel();
        OperateEquipEffectPanel.Me.ClosePanel();

        // Resets the wanted tab so the next open without an explicit tab starts on strengthen.
        m_OpenSubType = OperateType.OperateType_Strengthen;
    }
    public override void OnEnable()
    {
        base.OnEnable();

        // Rebuilds the list of equipped ids used by the previous/next buttons, so it matches what
        // is worn at the moment the window opens.
        ResetCurEquipThisid();

        MainPlayerBaseComponent net = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();
        UInt32 level = net.GetValueT<UInt32>("Level");
        // Button_1, Button_2 and Button_3 are dimmed to half alpha when the same level checks
        // _ShowSubPanel uses would reject them; entries 108, 113 and 109 match up-quality, DaMo
        // and FuMo.
        if (RCD.UIControlEnable(108).Level > level)
            CoreUtility.findGameObjectComponentX<UISprite>(m_Buttons, "Button_1.Background").alpha = 0.5f;
        else
            CoreUtility.findGameObjectComponentX<UISprite>(m_Buttons, "Button_1.Background").alpha = 1;

        if (RCD.UIControlEnable(113).Level > level)
            CoreUtility.findGameObjectComponentX<UISprite>(m_Buttons, "Button_2.Background").alpha = 0.5f;
        else
            CoreUtility.findGameObjectComponentX<UISprite>(m_Buttons, "Button_2.Background").alpha = 1;

        if (RCD.UIControlEnable(109).Level > level)
            CoreUtility.findGameObjectComponentX<UISprite>(m_Buttons, "Button_3.Background").alpha = 0.5f;
        else 
            CoreUtility.findGameObjectComponentX<UISprite>(m_Buttons, "Button_3.Background").alpha = 1;
    }

    // 强化武器
    public void StrengthWeaponDirectly(OperateType type = OperateType.OperateType_Strengthen)
    {
        // Uses the equipped item in the left-hand cell; if no equipped item is in that cell,
        // nothing happens and the window is not opened.
        Dictionary<uint, ClientItemData> equips = ItemManager.Me.GetClientItemDataByPackageType(PackageSubType.PackageSubType_Equip);
        foreach (ClientItemData equip in equips.Values)
        {
            if (equip.GetCellPosition() == (UInt32)ItemIndexType.ItemIndexType_LeftHand)
            {
                currentOperateItemId = equip.ItemThisID;
                // Sets the id directly instead of calling OperateThisEquip, so m_LastAttackPower
                // is left as it was.
                ShowPanelSubPage((int)type);
                return;
            }
        }
    }

    private void ResetCurEquipThisid()
    {
        EquipThisids.Clear();

        // The keys are taken in the dictionary's enumeration order, and that order sets the order
        // of previous/next cycling.
        Dictionary<UInt32, ClientItemData> ExtraPackageItems = ItemManager.Me.GetClientItemDataByPackageType(PackageSubType.PackageSubType_Equip);
        foreach (KeyValuePair<UInt32, ClientItemData> kvp in ExtraPackageItems)
        {
            EquipThisids.Add(kvp.Key);
        }
    }

    private void OnSelectPreEquip()
    {
        if (EquipThisids.Contains(currentOperateItemId))
        {
            int index = EquipThisids.IndexOf(currentOperateItemId);
            // The C# remainder keeps the sign of the dividend, so for the first item (0 - 1) % n
            // is -1, and adding Count wraps it to the last item, n - 1.
            index = (index - 1) % EquipThisids.Count;
            if (index < 0)
                index += EquipThisids.Count;
            OperateThisEquip(EquipThisids[index]);
        }
    }

    private void OnSelectNextEquip()
    {
        // The Contains check also guarantees Count > 0, so the modulo never divides by zero.
        if (EquipThisids.Contains(currentOperateItemId))
        {
            int index = EquipThisids.IndexOf(currentOperateItemId);
            // Wraps from the last index back to 0; for example, with 4 items index 3 becomes (3 +
            // 1) % 4 = 0.
            index = (index + 1) % EquipThisids.Count;
            OperateThisEquip(EquipThisids[index]);
        }
    }

    /// <summary>
    /// Switches the current item while keeping whichever sub-panel is open; it also opens the
    /// window, and closes it if the id does not resolve to an item.
    /// </summary>
    public void OperateThisEquip(UInt32 thisid)
    {
        currentOperateItemId = thisid;
        ClientItemData item = CurOperaItemData;
        if (item == null)
        {
            ClosePanel();
            return;
        }

        // The attack power before any operation is recorded here; OnOperateResultSucceed measures
        // the gain against it.
        m_LastAttackPower = item.ServerData.Power;

        ShowPanel();
        // Starts loading the effect panel's resources early so the result effects can be shown as
        // soon as a result arrives.
        OperateEquipEffectPanel.Me.RequestLoadPanelResource();

        // When the window is still loading, the sub-panel refresh is left to WantShowPanel.
        if (null == gameObject)
        {
            return;
        }

        if (SubPanelStrength.visible)
        {
            SetSubPageButtonSelectState((int)OperateType.OperateType_Strengthen);
            SubPanelStrength.ShowSubPanel(item);
        }
        else if(SubPanelUpQuality.visible)
        {
            SetSubPageButtonSelectState((int)OperateType.OperateType_UpQuality);
            SubPanelUpQuality.ShowSubPaenl(item);
        }
        else if (SubPanelDaMo.visible)
        {
            SetSubPageButtonSelectState((int)OperateType.OperateType_DaMo);
            SubPanelDaMo.ShowSubPanel(item);
        }
        else if (SubPanelFuMo.visible)
        {
            SetSubPageButtonSelectState((int)OperateType.OperateType_FuMo);
            SubPanelFuMo.ShowSubPanel(item, true);
        }
        else
        {
            // No sub-panel is visible yet (for example right after attach), so strengthen is the
            // default.
            SetSubPageButtonSelectState((int)OperateType.OperateType_Strengthen);
            SubPanelStrength.ShowSubPanel(item);
        }
    }

    // 当某项操作成功给出的通知（不管是不是装备所升的是不是成功）
    public void OnOperateResultSucceed(OperateType opType)
    {
        // Reports for one operation type are acted on only when that type's sub-panel is visible;
        // otherwise only the baseline power is updated.
        ClientItemData item = CurOperaItemData;
        if (item == null)
        {
            return;
        }

        // The gain is clamped at 0 because UInt32 subtraction would wrap: a baseline of 1200 with
        // new power 1350 gives 150, and new power 1100 gives 0.
        UInt32 offset_AttackPower = 0;
        if (item.ServerData.Power > m_LastAttackPower)
        {
            offset_AttackPower = item.ServerData.Power - m_LastAttackPower;
        }

        if (opType == OperateType.OperateType_Strengthen
            && SubPanelStrength.visible)
        {
            SubPanelStrength.ShowSubPanel(item);
            OperateEquipEffectPanel.Me.ShowStrengthSucceedEffect(offset_AttackPower);
        }
        else if (opType == OperateType.OperateType_UpQuality
            && SubPanelUpQuality.visible)
        {
            SubPanelUpQuality.ShowSubPaenl(item);
            OperateEquipEffectPanel.Me.ShowUpQualitySucceedEffect(offset_AttackPower);
        }
        else if (opType == OperateType.OperateType_DaMo
            && SubPanelDaMo.visible)
        {
            SubPanelDaMo.ShowSubPanel(item);
            OperateEquipEffectPanel.Me.ShowDaMoSucceedEffect(offset_AttackPower);
        }
        else if (opType == OperateType.OperateType_FuMo
            && SubPanelFuMo.visible)
        {
            SubPanelFuMo.ShowSubPanel(item, false);
            OperateEquipEffectPanel.Me.ShowFuMoSucceedEffect();
        }

        // Moves the baseline forward so the next success shows only its own gain.
        m_LastAttackPower = item.ServerData.Power;
    }
    public void OnOperateResultFailed(OperateType opType)
    {
        // Failure effects do not depend on which sub-panel is visible, and the item is not
        // refreshed.
        switch (opType)
        {
            case OperateType.OperateType_Strengthen:
                OperateEquipEffectPanel.Me.ShowStrengthFailedEffect();
                break;
            case OperateType.OperateType_UpQuality:
                OperateEquipEffectPanel.Me.ShowUpQualityFailedEffect();
                break;
            case OperateType.OperateType_DaMo:
                OperateEquipEffectPanel.Me.ShowDaMoFailedEffect();
                break;
            case OperateType.OperateType_FuMo:
                OperateEquipEffectPanel.Me.ShowFuMoFailedEffect();
                break;
            default:
                break;
        }
    }

    // 提升品质的选材料入口
    private void OnSelectEquipClick()
    {
        if (SelectPackagePanel.Me != null)
        {
            // Opens the selection list in strengthen mode with item id 0, so the list selects its
            // first entry and makes it the target.
            SelectPackagePanel.Me.ShowPanelByType(OperateType.OperateType_Strengthen, 0);
        }
    }

    // 玩家用特定界面选好的材料，转过来用显示
    public void SetUpQualityMaterialData(List<UInt32> itemIds)
    {
        // Materials chosen before the window is loaded are dropped.
        if (null == gameObject)
        {
            return;
        }
        SubPanelUpQuality.SetUpQualityMaterialData(itemIds);
    }

    // 指定的操作指定的装备是否能操作
    public bool CheckCurrentItemCanOperate(OperateType opType)
    {
        // If the player component is missing, the level stays 0, so strengthening is refused
        // because no strengthen level is below 0.
        EntityBaseComponent net = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
        UInt32 level = 0;
        if (null != net)
        {
            level = net.GetValueT<UInt32>("Level");
        }

        if (currentOperateItemId == 0)
        {
            return false;
        }
        ClientItemData item = ItemManager.Me.GetItem(currentOperateItemId);
        if (item == null)
        {
            return false;
        }

        // Strengthening is allowed only while the item's strengthen level is below the player's
        // level; for example, at player level 40 an item at level 39 passes and one at level 40
        // fails.
        if (opType == OperateType.OperateType_Strengthen && item.ServerData.StrengLevel < level)
        {
            return true;
        }
        else if (opType == OperateType.OperateType_UpQuality && item.ClientData.Quality < (uint)ItemColorType.ItemColorType_JinSe)
        {
            return true;
        }
        else if (opType == OperateType.OperateType_DaMo)
        {
            return true;
        }
        else if (opType == OperateType.OperateType_FuMo && item.ClientData.Quality > (uint)ItemColorType.ItemColorType_White)
        {
            return true;
        }

        return false;
    }
}
