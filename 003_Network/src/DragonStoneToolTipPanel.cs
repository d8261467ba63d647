/*
 * Shows a tooltip for one dragon stone, or for two when switching, and sends the matching equip or
 * unequip commands to the server. Each stone block is filled from RCD.DragonSoulStone, looked up
 * by item base id and level. ShowStone and ShowSwitchStone store the selected stone id, the
 * equipped stone id, the soul id and the operation in fields. OnOperatorButtonClick reads those
 * fields to build the commands, then clears them and closes the panel. WantShowPanel replays
 * ShowStone with the cached arguments.
 */
using UnityEngine;

public class DragonStoneToolTipPanel : PanelBase
{
    /// <summary>
    /// Set in the constructor, so it points at the most recently constructed instance.
    /// </summary>
    public static DragonStoneToolTipPanel Me;
    private UITable TableForLayout;
    private GameObject m_StoneSelect;
    private GameObject m_StoneEquiped;

    /// <summary>
    /// The operation state written by ShowStone and ShowSwitchStone and read by
    /// OnOperatorButtonClick. It is reset to zero and NormalShow after a click that reaches the end
    /// of that method.
    /// </summary>
    private ushort m_EquipDragonSoulId;
    private uint m_SelectItemId;
    private uint m_EquipItemId;
    private OperatorType m_OpType;

    /// <summary>
    /// Arguments cached by ShowStone so that WantShowPanel can repeat the call.
    /// </summary>
    private ClientItemData m_TempClientItem;
    private ushort m_TempEquipSoulId;

    //用于处理在PanelBase.OnPanelOpen委托里开启DragonStoneToolTipPanel  
    protected override void WantShowPanel() { ShowStone(m_TempClientItem, m_OpType, m_TempEquipSoulId); }

    public DragonStoneToolTipPanel() { Me = this; }

    /// <summary>
    /// NormalShow and any type other than WillEquip and UnEquip leave the button text empty in
    /// ShowStone, which hides the button. Switch is only set by ShowSwitchStone.
    /// </summary>
    public enum OperatorType
    {
        NormalShow = 0,
        WillEquip,
        UnEquip,
        Switch,
    }

    protected override void OnPanelAttach()
    {
        // The panel flags are set before base.OnPanelAttach runs. The child lookups below assume a
        // "ShowTipsRoot" UITable that holds both stone blocks.
        IsNeedAdjustPanelDepth = true;
        IsNeedCullColliderEvent = false;
        IsCoverPanelStack = false;
        IsNeedShowPlayerCurrency = false;
        base.OnPanelAttach();

        TableForLayout = CoreUtility.findGameObjectComponent<UITable>(gameObject, "ShowTipsRoot");
        m_StoneSelect = CoreUtility.findGameObject(TableForLayout.gameObject, "DragonStoneSelect");
        m_StoneEquiped = CoreUtility.findGameObject(TableForLayout.gameObject, "DragonStoneEquiped");
    }

    private void SetStoneInfo(ClientItemData item, GameObject stoneObj)
    {
        // If no table row exists for this base id and level, the whole block is hidden and none of
        // its labels are touched.
        DragonSoulStone info = RCD.DragonSoulStone((int)item.ItemBaseID, (int)item.ServerData.Level);
        if (info == null)
        {
            stoneObj.SetActive(false);
            return;
        }

        string fProperty = info.FloatPropertyText;
        string tTextKey = info.PropertyTextKey;
        CoreUtility.findGameObjectComponent<UISprite>(stoneObj, "Icon").spriteName = info.Icon;
        // The sprite name is built from the quality number, for example quality 3 gives
        // "skill_base_03".
        CoreUtility.findGameObjectComponentX<UISprite>(stoneObj, "Icon.Quility").spriteName = "skill_base_0" + info.quality.ToString();
        CoreUtility.findGameObjectComponentX<UILabel>(stoneObj, "Icon.Property").text = "Lv " + info.level.ToString();
        CoreUtility.findGameObjectComponent<UILabel>(stoneObj, "ItemName").text =
            ColorStringUtil.GetColorByPropQualityType((ItemQualityType)info.quality) + item.ClientData.Name + " " + Localization.Get("Text_Level") + info.level.ToString();

        // At level 10 a fixed "full" text replaces the current/required exp ratio.
        if (10 == info.level)
        {
            CoreUtility.findGameObjectComponent<UILabel>(stoneObj, "TelantExp").text = Localization.Get("Soul_StoneExpFull");
        }
        else
        {
            CoreUtility.findGameObjectComponent<UILabel>(stoneObj, "TelantExp").text = item.ServerData.Exp.ToString() + "/" + info.exp.ToString();
        }

        // The sum of the stone's current exp and info.expp, for example exp 40 and expp 100 shows
        // "140".
        CoreUtility.findGameObjectComponent<UILabel>(stoneObj, "MergeExp").text = (item.ServerData.Exp + info.expp).ToString();
        // An empty text key leaves the property line blank.
        if (string.IsNullOrEmpty(tTextKey))
        {
            CoreUtility.findGameObjectComponent<UILabel>(stoneObj, "Property").text = "";
        }
        else
        {
            if (info.AddTranslateTime != 0)
            {
                CoreUtility.findGameObjectComponent<UILabel>(stoneObj, "Property").text = Localization.Get(tTextKey) + " +" + fProperty + "%";
            }
            else
            {
                CoreUtility.findGameObjectComponent<UILabel>(stoneObj, "Property").text = Localization.Get(tTextKey) + " +" + fProperty + "%";
            }
        }
    }

    /// <summary>
    /// Delegates to the three-argument overload with soul id 0, after caching the arguments and
    /// opening the base panel.
    /// </summary>
    public void ShowStone(ClientItemData stone, OperatorType op_type)
    {
        m_TempClientItem = stone;
        m_OpType = op_type;

        base.ShowPanel();

        // When gameObject is null, the cached fields stay set for WantShowPanel to use later.
        if (null == gameObject)
        {
            return;//用于处理黑屏  
        }

        ShowStone(stone, op_type, 0);
    }

    /// <summary>
    /// Hides the equipped block and fills only the selected one. The button text depends on
    /// op_type. The ids are recorded last, and m_EquipItemId is set to 0 because no second stone is
    /// involved.
    /// </summary>
    public void ShowStone(ClientItemData stone, OperatorType op_type, ushort equipSoulId)
    {
        m_TempClientItem = stone;
        m_OpType = op_type;
        m_TempEquipSoulId = equipSoulId;

        base.ShowPanel();

        if (null == gameObject)
        {
            return;//用于处理黑屏  
        }

        m_StoneEquiped.SetActive(false);
        SetStoneInfo(stone, m_StoneSelect);

        string button_text = "";
        switch (op_type)
        {
            case OperatorType.WillEquip:
                button_text = Localization.Get("DragonSoulPanel_InstallGiftCrystalDes");
                break;
            case OperatorType.UnEquip:
                button_text = Localization.Get("DragonSoulPanel_UninstallGiftCrystalDes");
                break;

        }
        m_OpType = op_type;
        // The button is shown only when a text was chosen, so only for WillEquip and UnEquip.
        CoreUtility.findGameObject(m_StoneSelect, "OperatorButton").SetActive(!string.IsNullOrEmpty(button_text));
        CoreUtility.findGameObjectComponent<UILabel>(m_StoneSelect, "OpButtonText").text = button_text;
        ShowPanel();

        // Repositioning after the visibility changes lets the table lay out without the hidden
        // equipped block.
        TableForLayout.Reposition();

        m_SelectItemId = stone.ItemThisID;
        m_EquipItemId = 0;
        m_EquipDragonSoulId = equipSoulId;
    }

    /// <summary>
    /// Unlike ShowStone, this does not call base.ShowPanel before the null check, so it relies on
    /// gameObject already existing. Both blocks are shown, and the button always performs a switch.
    /// </summary>
    public void ShowSwitchStone(ushort soul_id, ClientItemData stone, ClientItemData equiped_stone)
    {
        if (null == gameObject)
        {
            return;//用于处理黑屏  
        }

        m_StoneEquiped.SetActive(true);

        SetStoneInfo(equiped_stone, m_StoneEquiped);
        SetStoneInfo(stone, m_StoneSelect);

        CoreUtility.findGameObject(m_StoneSelect, "OperatorButton").SetActive(true);
        CoreUtility.findGameObjectComponent<UILabel>(m_StoneSelect, "OpButtonText").text = Localization.Get("DragonSoulPanel_StoneSwitchDes");



        m_OpType = OperatorType.Switch;

        ShowPanel();
        TableForLayout.Reposition();


        m_SelectItemId = stone.ItemThisID;
        m_EquipItemId = equiped_stone.ItemThisID;
        m_EquipDragonSoulId = soul_id;
    }

    /// <summary>
    /// Dispatches on m_OpType. The early returns inside the cases skip the reset and close at the
    /// end, so the panel stays open with its state intact.
    /// </summary>
    void OnOperatorButtonClick()
    {
        switch (m_OpType)
        {
            case OperatorType.WillEquip:
                {
                    // If no soul matches the stored id, nothing is sent, but the panel is still
                    // reset and closed.
                    DragonSoulData soul = TSingleton<DragonSoulManager>.Me.getDsDataByThisId(m_EquipDragonSoulId);
                    if (soul != null)
                    {
                        // The stone is already in this soul, so nothing is done.
                        if (soul.GetStoneSlotIndex(m_SelectItemId) >= 0)
                        {
                            return;
                        }

                        // Picks the first of slots 0 to 3 that is unlocked and empty (0). For
                        // example, slot 0 locked, slot 1 filled and slot 2 empty gives 2. If no
                        // slot qualifies, nothing is sent.
                        int sltIndex = -1;
                        for (int i = 0; i < 4; ++i)
                        {
                            if (!soul.IsStoneSlotLocked((uint)i))
                            {
                                if (soul.StoneSlot[i] == 0)
                                {
                                    sltIndex = i;
                                    break;
                                }
                            }
                        }


                        if (sltIndex >= 0)
                        {
                            // 检查是否已经装备相同的宝石  
                            if (TSingleton<DragonSoulManager>.Me.CheckHaveEquipSameStone(m_SelectItemId, soul) >= 0)
                            {
                                TSingleton<ChatManager>.Me.AddSystemChannelMessage("[C9AC80]" + Localization.Get("Soul_Tips2"));
                                return;
                            }

                            DragonStoneEquipClientCmd cmd = new DragonStoneEquipClientCmd();
                            cmd.dragon_soul_id = m_EquipDragonSoulId;
                            cmd.stone_this_id = m_SelectItemId;
                            cmd.SlotIndex = sltIndex;
                            Network.Message.SendCommand(ClientCmdFirstNumber.DRAGON_SOUL_CLIENTCMD, dragon_soul_command.DRAGON_STONE_EQUIP_CLIENTCMD_S, cmd);
                        }
                    }
                }
                break;
            case OperatorType.UnEquip:
                {
                    DragonSoulData soul = TSingleton<DragonSoulManager>.Me.getDsDataByThisId(m_EquipDragonSoulId);
                    if (soul != null)
                    {
                        // Unequip uses the slot that currently holds the selected stone and
                        // returns it to the dragon soul stone package.
                        int index = soul.GetStoneSlotIndex(m_SelectItemId);
                        if (index >= 0)
                        {
                            DragonStoneUnequipClientCmd req = new DragonStoneUnequipClientCmd();
                            req.dragon_soul_id = m_EquipDragonSoulId;
                            req.stone_this_id = m_SelectItemId;
                            req.SlotIndex = index;
                            req.package_type = (byte)PackageSubType.PackageSubType_DragonSoulStone;
                            Network.Message.SendCommand(ClientCmdFirstNumber.DRAGON_SOUL_CLIENTCMD, dragon_soul_command.DRAGON_STONE_UNEQUIP_CLIENTCMD_S, req);
                        }
                    }
                }
                break;
            case OperatorType.Switch:
                {
                    DragonSoulData soul = TSingleton<DragonSoulManager>.Me.getDsDataByThisId(m_EquipDragonSoulId);
                    if (soul != null)
                    {
                        // Switch works on the slot of the equipped stone. A same-kind stone counts
                        // as a conflict only when it sits in a different slot. With index 1, a
                        // check result of 1 proceeds and a result of 2 shows the message. Unlike
                        // WillEquip, the message path here still falls through to close the panel.
                        int index = soul.GetStoneSlotIndex(m_EquipItemId);
                        if (index >= 0)
                        {
                            // 检查是否已经装备相同的宝石  
                            int iSltIdx = TSingleton<DragonSoulManager>.Me.CheckHaveEquipSameStone(m_SelectItemId, soul);
                            if (iSltIdx >= 0 && iSltIdx != index)
                            {
                                TSingleton<ChatManager>.Me.AddSystemChannelMessage("[C9AC80]" + Localization.Get("Soul_Tips2"));
                            }
                            else
                            {
                                // Unequip is sent before equip, and both target the same slot
                                // index.
                                DragonStoneUnequipClientCmd req = new DragonStoneUnequipClientCmd();
                                req.dragon_soul_id = m_EquipDragonSoulId;
                                req.stone_this_id = m_EquipItemId;
                                req.SlotIndex = index;
                                req.package_type = (byte)PackageSubType.PackageSubType_DragonSoulStone;
                                Network.Message.SendCommand(ClientCmdFirstNumber.DRAGON_SOUL_CLIENTCMD, dragon_soul_command.DRAGON_STONE_UNEQUIP_CLIENTCMD_S, req);

                                DragonStoneEquipClientCmd cmd = new DragonStoneEquipClientCmd();
                                cmd.dragon_soul_id = m_EquipDragonSoulId;
                                cmd.stone_this_id = m_SelectItemId;
                                cmd.SlotIndex = index;
                                Network.Message.SendCommand(ClientCmdFirstNumber.DRAGON_SOUL_CLIENTCMD, dragon_soul_command.DRAGON_STONE_EQUIP_CLIENTCMD_S, cmd);
                            }
                        }
                    }
                }
                break;
        }

        // Clears all operation state so that a later click without a new Show call does nothing.
        m_SelectItemId = 0;
        m_EquipItemId = 0;
        m_EquipDragonSoulId = 0;
        m_OpType = OperatorType.NormalShow;
        ClosePanel();
    }
}
