/*
 * Shows the tooltip for one item and carries out the actions its buttons offer. ShowItemTipsPanel
 * stores the item, its source type and the layout, then shows exactly one of three sub-panels
 * (equipment, gift or common item) and shifts the tooltip root horizontally. The button handlers
 * re-read the item from ItemManager by the stored instance id, check item type and source, send
 * the matching network command, and close the panel. OnDisable clears the stored item, and
 * WantShowPanel replays whatever state is stored, or closes the panel if there is none.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Horizontal placement of the tooltip root; Left and Right map to LeftOffset and RightOffset.
/// </summary>
public enum ItemToolTipsLayout
{
    Middle = 0,
    Left,
    Right,
}

/// <summary>
/// ColorStringUtil.GetColorType parses text against these member names. Count has no color of its
/// own and resolves to White.
/// </summary>
public enum ColorType
{
    Gray,
    Red,   
    White,
    Green,
    Ondine,
    Orange,
    Blue,
    Purple,
    DarkGolden,
    Cyan,
    DarkBrown,
    DarkRed,
    FaintYellow,
    DarkYellow,
    Magenta,
    Yellow,
    Pink,
    Brown,
    Count,
}

public class ToolTipPanel : PanelBase
{
    public const int LeftOffset = -200;
    public const int RightOffset = 200;

    /// <summary>
    /// Assigned in the constructor, so it refers to the most recently constructed instance; other
    /// code and the gift handlers reach the panel through it.
    /// </summary>
    public static ToolTipPanel Me;
    public enum ShowToolTipsType
    {
        ShowTipsType_Equip,
        ShowTipsType_ConsumableItem,
        ShowTipsType_Gift,
    };

    GameObject ShowTipsType_Equip;
    GameObject ShowTipsType_CommonItem;
    GameObject ShowTipsType_Gift;
    Transform m_ShowTipsRootTrans;

    ClientItemData m_CurViewItem;
    /// <summary>
    /// Instance id of the viewed item. The handlers use it to fetch fresh item data from
    /// ItemManager rather than trusting m_CurViewItem.
    /// </summary>
    uint m_SelectedItemId = 0;

    NeedTipsSourceType m_NeedTipsSourceType;
    public NeedTipsSourceType NeedTipsSourceType
    {
        get
        {
            return m_NeedTipsSourceType;
        }
    }
    ItemToolTipsLayout m_ItemToolTipsLayout = ItemToolTipsLayout.Middle;
    
    public ToolTipPanel()
    {
        Me = this;
    }

    /// <summary>
    /// The panel flags are set before base.OnPanelAttach, then the three sub-panel components are
    /// attached to their named children. Every UIItemGridAgent, including ones on inactive
    /// children, gets a single UIItemGrid that copies the agent's settings.
    /// </summary>
    protected override void OnPanelAttach()
    {
        IsNeedAdjustPanelDepth = true;
        IsNeedCullColliderEvent = false;
        IsCoverPanelStack = false;
        IsNeedShowPlayerCurrency = false;

        base.OnPanelAttach();

        m_ShowTipsRootTrans = CoreUtility.findTransform(gameObject.transform, "ShowTipsRoot");
        ShowTipsType_Equip = CoreUtility.findGameObject(gameObject, "ShowTipsType_Equip");
        SubPanelEquipItem = ShowTipsType_Equip.AddComponent<SubPanelToolTip_Equip>();
        ShowTipsType_CommonItem = CoreUtility.findGameObject(gameObject, "ShowTipsType_CommonItem");
        SubPanelCommonItem = ShowTipsType_CommonItem.AddComponent<SubPanelToolTip_Common>();
        ShowTipsType_Gift = CoreUtility.findGameObject(gameObject, "ShowTipsType_Gift");
        SubPanelGiftItem = ShowTipsType_Gift.AddComponent<SubPanelToolTip_Gift>();
        
        UIItemGridAgent[] components = gameObject.GetComponentsInChildren<UIItemGridAgent>(true);
        foreach(UIItemGridAgent comp in components)
        {
            UIItemGrid itemGrid = CoreUtility.AttachUniqueComponent<UIItemGrid>(comp.gameObject);
            if (itemGrid)
            {
                itemGrid.CopyFromAgent();
            }
        }
    }

    /// <summary>
    /// Renders from the stored state; without a stored item there is nothing to show, so the panel
    /// closes instead.
    /// </summary>
    protected override void WantShowPanel()
    {
        if (null == m_CurViewItem)   //没有查看的装备数据
        {
            ClosePanel();
            return;
        }

        ShowItemTipsPanel(m_CurViewItem, m_NeedTipsSourceType, m_ItemToolTipsLayout);
    }

    /// <summary>
    /// Clearing these values makes a later WantShowPanel close the panel unless ShowItemTipsPanel
    /// has stored a new item first.
    /// </summary>
    public override void OnDisable()
    {
        m_CurViewItem = null;
        m_SelectedItemId = 0;

        base.OnDisable();
    }

    void HideAllTips()
    {
        ShowTipsType_CommonItem.SetActive(false);
        ShowTipsType_Equip.SetActive(false);
        ShowTipsType_Gift.SetActive(false);
    }

    SubPanelToolTip_Common SubPanelCommonItem;
    SubPanelToolTip_Equip SubPanelEquipItem;
    SubPanelToolTip_Gift SubPanelGiftItem;

    /// <summary>
    /// Prefers the equipped item that the equipment sub-panel reports through WearItemId. Only when
    /// that is 0 and the tooltip came from the character's equipment does it use the viewed item.
    /// The panel closes in every case.
    /// </summary>
    void OnStrengthThisItem()
    {
        if (0 != SubPanelEquipItem.WearItemId)
        {
            OperateEquipPanel.Me.OperateThisEquip(SubPanelEquipItem.WearItemId);
        }
        else if (NeedTipsSourceType.NeedTipsSourceType_CharacterEquip == m_NeedTipsSourceType)
        {
            OperateEquipPanel.Me.OperateThisEquip(m_CurViewItem.ItemThisID);
        }

        ClosePanel();
    }

    void OnStrengthCompareItem()
    {
        OperateEquipPanel.Me.OperateThisEquip(m_CurViewItem.ItemThisID);
        ClosePanel();
    }


    /// <summary>
    /// State is stored before anything is shown, so when the panel object does not exist yet,
    /// ShowPanel can lead to WantShowPanel replaying these same values. A null item leaves both the
    /// stored state and the panel unchanged.
    /// </summary>
    public void ShowItemTipsPanel(ClientItemData item, NeedTipsSourceType type, ItemToolTipsLayout layout = ItemToolTipsLayout.Middle)
    {
        if (null == item)   //没有查看的装备数据
        {
            return;
        }

        m_CurViewItem = item;
        m_NeedTipsSourceType = type;
        m_SelectedItemId = item.ItemThisID;
        m_ItemToolTipsLayout = layout;

        if (null == gameObject)
        {
            ShowPanel();
            return;
        }

        HideAllTips();

        if (ItemUtil.IsEquipOrWeapon(item))
        {
            ShowPanel();	
            SubPanelEquipItem.Show(item);
            // When the comparison view is open, the layout is forced to Middle, and the stored
            // layout is overwritten too, so a later replay also stays centered.
            if (SubPanelEquipItem.IsShownComparePanel)
            {//强制不移动
                m_ItemToolTipsLayout = ItemToolTipsLayout.Middle;
            }
        }
        else if (ItemUtil.IsGiftItem(item))
        {            
            ShowPanel();	
            SubPanelGiftItem.Show(item);
        }
        else
        {           
            ShowPanel();	
            SubPanelCommonItem.Show(item);
        }

        // 位置根据指定偏移计算~ 
        if (m_ShowTipsRootTrans)
        {
            // Only x changes: Left gives -200, Right gives 200, and anything else gives 0, while y
            // and z keep their current values.
            Vector3 pos = m_ShowTipsRootTrans.localPosition;
            switch (m_ItemToolTipsLayout)
            {
                case ItemToolTipsLayout.Left:
                    pos.x = LeftOffset;
                    break;
                case ItemToolTipsLayout.Right:
                    pos.x = RightOffset;
                    break;
                default:
                    pos.x = 0;
                    break;
            }
            m_ShowTipsRootTrans.localPosition = pos;
        }
    }
  
    /// <summary>
    /// Selling is only offered for items viewed from the character package. The command carries the
    /// item's full count, so the whole stack is sold.
    /// </summary>
    void OnSellMe()
    {
        if (m_CurViewItem == null)
        {
            return;
        }

        if (NeedTipsSourceType.NeedTipsSourceType_CharacterPackage != NeedTipsSourceType)
        {
            return;
        }

        ClosePanel();
        if (null == m_CurViewItem)
        {
            return;
        }

        SellClientCmd cmd = new SellClientCmd();
        cmd.thisid = m_CurViewItem.ItemThisID;
        cmd.num = m_CurViewItem.GetItemNum();
        Network.Message.SendCommand(ClientCmdFirstNumber.SHOP_CLIENTCMD, shop_command.SELL_CLIENTCMD_C, cmd);
    }

    /// <summary>
    /// Equips the selected item only if it is in the common package and the player's level meets
    /// the item's required level. If an equipped item occupies a cell that can_equip accepts for
    /// this item's equip position, the two are swapped; otherwise the item is moved to the real
    /// equip position. A click sound plays and the panel closes in both cases.
    /// </summary>
    void OnEquipButtonClick()
    {
        ClientItemData heroMoveAsrctItemData = TSingleton<ItemManager>.Me.GetItem(m_SelectedItemId);
        if (null == heroMoveAsrctItemData)
        {
            return;
        }
        if (heroMoveAsrctItemData.GetPackageSubType() != PackageSubType.PackageSubType_Common)
        {
            return;
        }
        EntityBaseComponent entityBase = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
        if (null != entityBase)
        {
            // The level check is skipped entirely when there is no player EntityBaseComponent.
            uint heroLevel = entityBase.GetValueT<uint>("Level", 0u);
            ItemDataEntry heroMoveAsrctItemData_ClientData = heroMoveAsrctItemData.ClientData;
            if (heroLevel < heroMoveAsrctItemData_ClientData.Level)
            {
                BroadcastPanel.Me.AddBroadcastText("[C9AC80]" + Localization.Get("LevelNotEnough"));
                return;
            }
        }

        // The first matching equipped item wins.
        Dictionary<uint, ClientItemData> allEquip = TSingleton<ItemManager>.Me.GetClientItemDataByPackageType(PackageSubType.PackageSubType_Equip);
        ClientItemData heroDesatItemData = null;
        foreach (ClientItemData equip in allEquip.Values)
        {
            if (item_define.can_equip(heroMoveAsrctItemData.ClientData.EquipPosition, equip.GetCellPosition()))
            {
                heroDesatItemData = equip;
                break;
            }
        }

        if (heroDesatItemData != null)
        {
            SwapItemClientCmd swapCmd = new SwapItemClientCmd();
            swapCmd.src_pos.x = heroMoveAsrctItemData.GetCellPosition();
            swapCmd.src_pos.z = 3;
            swapCmd.src_thisid = heroMoveAsrctItemData.ItemThisID;

            swapCmd.dest_pos.x = heroDesatItemData.GetCellPosition();
            swapCmd.dest_pos.z = 1;
            swapCmd.dest_thisid = heroDesatItemData.ItemThisID;
            Network.Message.SendCommand(ClientCmdFirstNumber.ITEM_CLIENTCMD, item_command.SWAP_ITEM_CLIENTCMD_CS, swapCmd);
        }
        else
        {
            MoveItemClientCmd moveCmd = new MoveItemClientCmd();
            moveCmd.thisid = m_SelectedItemId;
            moveCmd.dst.z = 1;
            moveCmd.dst.x = item_define.getEquipRealPositionEx(heroMoveAsrctItemData.ClientData.EquipPosition);
            Network.Message.SendCommand(ClientCmdFirstNumber.ITEM_CLIENTCMD, item_command.MOVE_ITEM_CLIENTCMD_C, moveCmd);
        }

        SoundClipEntry dataEntry = RCD.SoundClipEntry(4);
        // A missing sound entry becomes an empty name passed to PlaySound.
        string dataEntryName = dataEntry != null ? dataEntry.Name : "";
        SoundUtil.PlaySound(dataEntryName);

        ClosePanel();
    }

    void OnUseClick()
    {
        _UseCommonItem(1);
    }

    public void OnUseMulClick()
    {
        // Uses the count the common sub-panel currently offers as its maximum.
        _UseCommonItem(SubPanelCommonItem.CurUseMaxNum);
    }

    /// <summary>
    /// Behavior depends on the item's subtype; subtypes not handled below just close the panel. For
    /// PlayerUseCommItem, a useNum of 3 sends three separate use commands of 1 each and logs three
    /// consumptions, while a useNum of 0 sends nothing.
    /// </summary>
    void _UseCommonItem(uint useNum)
    {
        ClientItemData item = TSingleton<ItemManager>.Me.GetItem(m_SelectedItemId);
        if (null == item)
        {
            return;
        }

        // Base id 1201 can only be used while the player has guild info; otherwise a message is
        // shown and the panel closes.
        if (1201u == item.ItemBaseID)
        {
            if (null == TSingleton<GuildManager>.Me.m_MyGuildInfo)
            {
                BroadcastPanel.Me.AddBroadcastText(Localization.Get("Text_PleaseApplyGuildForUse"));
                ClosePanel();

                return;
            }
        }

        ItemSubType subType = item.GetItemSubType();
        // This subtype returns without closing the panel or sending anything.
        if (subType == ItemSubType.ItemSubType_DragonSoulExpPill)
        {
            return;
        }

        if (ItemSubType.ItemSubType_PlayerUseCommItem == subType)
        {
            for (int i = 0; i < useNum; ++i)
            {
                UseItemClientCmd cmd = new UseItemClientCmd();
                cmd.thisid = m_SelectedItemId;
                cmd.num = 1;
                Network.Message.SendCommand(ClientCmdFirstNumber.ITEM_CLIENTCMD, item_command.USE_ITEM_CLIENTCMD_C, cmd);
                uint baseId = item.ItemBaseID;
                DCAgentWrapper.consumeItem(baseId.ToString(), item.ClientData.Type.ToString(), 1, "package use");
            }
        }
        else if (ItemSubType.ItemSubType_LegendQuestScroll == subType)
        {
            UseItemClientCmd cmd = new UseItemClientCmd();
            cmd.thisid = m_SelectedItemId;
            cmd.num = 1;
            Network.Message.SendCommand(ClientCmdFirstNumber.ITEM_CLIENTCMD, item_command.USE_ITEM_CLIENTCMD_C, cmd);
            DCAgentWrapper.consumeItem(item.ItemBaseID.ToString(), item.ClientData.Type.ToString(), 1, "package use");
        }

        if (item.GetItemSubType() == ItemSubType.ItemSubType_DragonBall)
        {
            DragonSoulEntry dragonSoulCfg = RCD.getDsEntryByBaseId((int)item.ItemBaseID);
            if (dragonSoulCfg != null)
            {
                ActiveDragonSoulClientCmd cmd = new ActiveDragonSoulClientCmd();
                cmd.base_id = (ushort)dragonSoulCfg.id;
                cmd.material_this_id = m_SelectedItemId;
                Network.Message.SendCommand(ClientCmdFirstNumber.DRAGON_SOUL_CLIENTCMD, dragon_soul_command.ACTIVE_DRAGON_SOUL_CLIENTCMD_S, cmd);
            }
        }

        if (item.GetItemSubType() == ItemSubType.ItemSubType_AutoFinishCard)
        {
            if (null != WorldMapPanel.Me)
            {
                WorldMapPanel.Me.ShowPanel();
            }
        }

        ClosePanel();
    }

    /// <summary>
    /// When the gift sub-panel is visible, the key check runs, then the box effect plays, and the
    /// gift opens after a one-second one-shot timer. When it is hidden, the gift opens at once
    /// without a key check.
    /// </summary>
    void OnUseOneGift()
    {
        if (SubPanelGiftItem.visible)
        {
            if (!CheckGiftKey(1))
            {
                ClosePanel();
                return;
            }

            SubPanelGiftItem.PlayGiftBoxEffect();

            UtilGlobalTimer._AddOnceTimer(1.0f, new UtilTimer.OnTimerCallback(_RealUseeOneGift), true);
        }
        else
        {
            _RealUseeOneGift();
        }
    }
    /// <summary>
    /// Closes the tooltip before handing the instance id to GiftResultPanel to open one gift.
    /// </summary>
    void _RealUseeOneGift()
    {
        ClosePanel();
        GiftResultPanel.Me.ToOpenGift(m_SelectedItemId, 1);
    }

    void OnUseMulGift()
    {
        if (SubPanelGiftItem.visible)
        {
            // The key check uses the same maximum that _RealUserMulGift requests.
            uint maxNum = ToolTipPanel.Me.GiftMaxOpenNum(m_SelectedItemId);
            if (!CheckGiftKey(maxNum))
            {
                ClosePanel();
                return;
            }

            SubPanelGiftItem.PlayGiftBoxEffect();

            UtilGlobalTimer._AddOnceTimer(1.0f, new UtilTimer.OnTimerCallback(_RealUserMulGift), true);
        }
        else
        {
            _RealUserMulGift();
        }
    }
    /// <summary>
    /// The count is recomputed when the timer fires, so it reflects the inventory at that moment
    /// rather than when the button was clicked.
    /// </summary>
    void _RealUserMulGift()
    {
        ClosePanel();
        GiftResultPanel.Me.ToOpenGift(m_SelectedItemId, ToolTipPanel.Me.GiftMaxOpenNum(m_SelectedItemId));
    }

    /// <summary>
    /// A key id of 0 means the chest needs no key. Otherwise the common package must hold at least
    /// openNum keys; if it does not, a message is shown and ItemFastGotPanel opens to get the key.
    /// </summary>
    bool CheckGiftKey(uint openNum)
    {
        ClientItemData item = TSingleton<ItemManager>.Me.GetItem(m_SelectedItemId);
        if (null == item)
        {
            return false;
        }

        uint keyId = ItemFastGotPanel.ChestToKey(item.ItemBaseID);
        if (0 != keyId && TSingleton<ItemManager>.Me.GetItemCount(keyId, PackageSubType.PackageSubType_Common) < openNum)
        {
            BroadcastPanel.Me.AddBroadcastText("[C9AC80]" + Localization.Get("Gift_KeyNotEnougth"));
            ItemFastGotPanel.Me.Show(ItemFastGotPanel.ChestToType(item.ItemBaseID), keyId);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Caps how many gifts open at once: the stack count limited to 5, then to the number of keys
    /// owned if a key is needed, and never below 1. For example, a stack of 8 with 3 keys gives
    /// min(8, 5) = 5, then 3. With 0 keys, the 0 is raised to 1, and a missing item or gift entry
    /// also gives 1.
    /// </summary>
    public uint GiftMaxOpenNum(uint thisId)
    {
        ClientItemData itemData = TSingleton<ItemManager>.Me.GetItem(thisId);
        if (null == itemData)
        {
            return 1;
        }

        GiftDataEntry dataEntry = RCD.GiftDataEntry(itemData.ItemBaseID);
        if (null == dataEntry)
        {
            return 1;
        }

        uint maxNum = System.Math.Min(itemData.ServerData.item_base.num, 5u);

        uint keyId = ItemFastGotPanel.ChestToKey(itemData.ItemBaseID);
        if (0 != keyId)
        {
            uint keyNum = TSingleton<ItemManager>.Me.GetItemCount(keyId, PackageSubType.PackageSubType_Common);
            if (keyNum < maxNum)
            {
                maxNum = keyNum;
            }
        }

        return System.Math.Max(1u, maxNum);
    }


    /// <summary>
    /// Acts only on DragonSkillBook1 items, and only when OperateDragonSkillPanel exists. In that
    /// case the tooltip closes before the item is passed on.
    /// </summary>
    void OnLinWuClick()
    {
        ClientItemData item = TSingleton<ItemManager>.Me.GetItem(m_SelectedItemId);
        if (null == item)
        {
            return;
        }

        if (ItemSubType.ItemSubType_DragonSkillBook1 != item.GetItemSubType())
        {
            return;
        }

        if (null != OperateDragonSkillPanel.Me)
        {            
            ClosePanel();
            OperateDragonSkillPanel.Me.UpdateDragonSoulSkill(item);
        }
    }
}
