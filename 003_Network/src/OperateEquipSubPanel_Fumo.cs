/*
 * Drives the enchanting sub-panel of the equipment operation screen. It shows the chosen item's
 * base stats, lays the item's random extra attributes out over up to four slots, lets the player
 * lock attributes, and sends the enchant request. ShowSubPanel fills the equipment view, then the
 * attribute slots (clearing locks when asked), then the material cost label. LockedIdx is shared
 * state: the slot layout keeps locked attributes in place, the cost depends on its count, and the
 * request sends its contents. The cost, lock and button handlers read the item from
 * OperateEquipPanel.Me.CurOperaItemData, not from the item passed to ShowSubPanel.
 */
using UnityEngine;
using System.Collections.Generic;

public class OperateEquipSubPanel_Fumo : SubPanelBase
{
    GameObject m_EquipProperty;
    GameObject m_FuMoEquipProperty;
    GameObject m_IntenisfyStepProgress;
    GameObject m_FuMoButton;

    public override void Awake()
    {
        base.Awake();
        m_EquipProperty = CoreUtility.findGameObject(gameObject, "EquipProperty");
        m_FuMoEquipProperty = CoreUtility.findGameObject(gameObject, "FuMoEquipProperty");
        // The step progress bar is looked up under the equipment view, not the panel root. Awake
        // must run before ShowSubPanel, because every later method uses these fields.
        m_IntenisfyStepProgress = CoreUtility.findGameObjectX(m_EquipProperty, "Intensify.IntensifyStepProgress");
        m_FuMoButton = CoreUtility.findGameObject(gameObject, "FuMoButton");
    }

    public void ShowSubPanel(ClientItemData item, bool resetLock)
    {
        gameObject.SetActive(true);
        SetEquipProperty(item);
        SetFuMoProperty(item, resetLock);
        // SetFuMoProperty refreshes the cost only when the random-attribute table exists. This
        // call keeps the label current when that method returns early.
        ResetFomoCostNum();
    }

    public override void OnEnable()
    {
        base.OnEnable();
        // The button state is recomputed on every enable, so a level gained while the panel was
        // hidden is picked up the next time it opens.
        ResetButtonState();
    }

    private void ResetButtonState()
    {
        EntityBaseComponent Entity = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
        uint CurLevel = 0;
        if (null != Entity)
        {
            // With no player component the level stays 0, so any positive threshold leaves the
            // button greyed and unclickable.
            CurLevel = Entity.GetValueT<uint>("Level", (uint)0);
        }

        UIControlEnable RCD_UCE = RCD.UIControlEnable(108);
        if (RCD_UCE != null)
        {
            // The sprite and the collider follow the same test, so the button looks and acts the
            // same way. If no UIControlEnable row is found, the button is left as it was.
            m_FuMoButton.GetComponent<UISprite>().spriteName = CurLevel >= RCD_UCE.Level ? "button_01" : "button_03";
            m_FuMoButton.GetComponent<BoxCollider>().enabled = CurLevel >= RCD_UCE.Level;
        }
    }

    public void CloseSubPanel()
    {
        gameObject.SetActive(false);
    }

    void SetEquipProperty(ClientItemData item)
    {
        UIItemGrid grid = CoreUtility.findGameObjectComponent<UIItemGrid>(m_EquipProperty, "PackageBagGrid");
        if (grid)
        {
            grid.SetGridItem(item);
        }

        EquipStrengthen strengthen = RCD.EquipStrengthen(item.ServerData.StrengLevel);
        CoreUtility.findGameObject(m_EquipProperty, "ItemName").GetComponent<UILabel>().text = ColorStringUtil.GetColorByPropQualityType((ItemQualityType)item.ClientData.Quality) + item.ClientData.Name;
        EquipSubTipsUIUtil.SetStepLevel(m_EquipProperty, item.ClientData.Quality, item.ServerData.QualityLevel);
        CoreUtility.findGameObjectComponent<UILabel>(m_EquipProperty, "Power").text = item.ServerData.Power.ToString();
        CoreUtility.findGameObjectComponent<UILabel>(m_EquipProperty, "Intensify").text = "Lv" + item.ServerData.StrengLevel.ToString();

        // Step_i is lit only when i < StrengSegment, which is strict here. For example, segment 3
        // lights steps 1 and 2. The inner sprite marks the steps that exist below the level's
        // SegmentNum.
        for (int icount = 1; icount <= 10; icount++)
        {
            CoreUtility.findGameObjectComponent<UISprite>(m_IntenisfyStepProgress, "Step_" + icount.ToString()).enabled = icount < item.ServerData.StrengSegment;
            CoreUtility.findGameObjectComponentX<UISprite>(m_IntenisfyStepProgress, "Step_" + icount.ToString() + ".Sprite").enabled = strengthen != null && icount < strengthen.SegmentNum;
        }
        EquipDataEntry equipEntry = RCD.EquipDataEntry(item.ItemBaseID);
        uint curStrengLevel = item.ServerData.StrengLevel;
        ItemSubType itemSubType = item.GetItemSubType();

        bool isAttastr = ItemUtil.hasAttackProperty(itemSubType);
        bool isHpMast = ItemUtil.hasHpMaxProperty(itemSubType);
        uint currAttack1 = ItemUtil.CalcAttack(equipEntry, curStrengLevel, 0, item.ServerData.AttackDamo, item.ServerData.QualityLevel);
        // The base value is the total minus the part that SplitDaMoValue returns, and the "+"
        // label shows that part. For example, a total of 500 with a split of 50 shows 450 and +50.
        uint currDaMoAttack = currAttack1 - ItemUtil.SplitDaMoValue(currAttack1, item.ServerData.AttackDamo);
        uint currHpMax = ItemUtil.CalcHpMax(equipEntry, curStrengLevel, 0, item.ServerData.HpDamo, item.ServerData.QualityLevel);
        uint currDaMoHpMax = currHpMax - ItemUtil.SplitDaMoValue(currHpMax, item.ServerData.HpDamo);

        if (isAttastr)
        {
            uint addAttackValue = currAttack1 - currDaMoAttack;
            CoreUtility.findGameObjectComponent<UILabel>(m_EquipProperty, "AttackValue").text = currDaMoAttack.ToString();
            CoreUtility.findGameObjectComponent<UILabel>(m_EquipProperty, "AttackAddValue").text = "+" + addAttackValue.ToString();
        }
        else
        {
            CoreUtility.findGameObjectComponent<UILabel>(m_EquipProperty, "AttackValue").text = Localization.Get("NotHas");
            CoreUtility.findGameObjectComponent<UILabel>(m_EquipProperty, "AttackAddValue").text = Localization.Get("NotHas");
        }

        if (isHpMast)
        {
            uint addHpMaxValue = currHpMax - currDaMoHpMax;
            CoreUtility.findGameObjectComponent<UILabel>(m_EquipProperty, "HpMaxValue").text = currDaMoHpMax.ToString();
            CoreUtility.findGameObjectComponent<UILabel>(m_EquipProperty, "HpMaxAddValue").text = "+" + addHpMaxValue.ToString();
        }
        else
        {
            CoreUtility.findGameObjectComponent<UILabel>(m_EquipProperty, "HpMaxValue").text = Localization.Get("NotHas");
            CoreUtility.findGameObjectComponent<UILabel>(m_EquipProperty, "HpMaxAddValue").text = Localization.Get("NotHas");
        }
    }

    /// <summary>
    /// Holds enumItemAttribute values cast to uint. The list survives between ShowSubPanel calls
    /// unless resetLock is true.
    /// </summary>
    private List<uint> LockedIdx = new List<uint>();
    void SetFuMoProperty(ClientItemData item, bool resetLock)
    {
        if (resetLock)
        {
            LockedIdx.Clear();
            // All four slots have their lock visuals cleared, whatever the quality's slot count.
            for (int ii = 0; ii < 4; ii++)
            {
                _SetPropertyLock(ii, false);
            }
        }

        RCD.EquipDataEntry(item.ItemBaseID);
        EquipRandEntry RCD_Rand = RCD.EquipRandEntry();
        if(RCD_Rand == null)
        {
            return;
        }

        // hasNum is the number of extra-attribute slots that this quality grants.
        uint hasNum = RCD_Rand[(ItemQualityType)item.ClientData.Quality];
        int attriCount = 0;
        List<int> extAttState = new List<int>();
        // Each attribute the item has is placed in turn. A locked attribute keeps its slot
        // untouched and is only counted. Any other attribute takes the first slot below hasNum
        // that is not yet claimed in this pass and does not hold a locked attribute. For example,
        // with 3 slots and a locked attribute in slot 0, the first unlocked attribute skips slot 0
        // and takes slot 1.
        for (int index = 0; index < ItemUtil.ItemExtraAttribute.Length; index++)
        {
            uint value = 0;
            string attrName = ItemUtil.ItemExtraAttribute[index];
            if (ItemUtil.ItemHasAttribute(attrName, item.ServerData, ref value))
            {
                enumItemAttribute idx = item_attribute.GetAttributeIdx(attrName);
                //is Locked attribute
                if (LockedIdx.Contains((uint)idx))
                {
                    attriCount++;
                    continue;
                }

                int lastPosIdx = -1;
                //already used the Ext State
                for (int ii=0; ii<hasNum; ++ii)
                {
                    // StringValue holds the attribute name written into this slot by an earlier
                    // layout. That is how slots holding locked attributes are recognised.
                    NGUIX_UIUserData userData = CoreUtility.findGameObject(m_FuMoEquipProperty, "PropertyState_" + ii.ToString()).GetComponent<NGUIX_UIUserData>();
                    if (null != userData)
                    {
                        if (extAttState.Contains(ii))
                            continue;

                        enumItemAttribute prop = item_attribute.GetAttributeIdx(userData.StringValue);
                        if (LockedIdx.Contains((uint)prop))
                        {
                            // A slot that holds a locked attribute is marked as claimed, so no
                            // later attribute in this pass overwrites it.
                            extAttState.Add(ii);    //add lock
                            continue;
                        }

                        extAttState.Add(ii);    //add lock
                        lastPosIdx = ii;
                        break;
                    }
                }

                // When no free slot remains, the attribute is counted but not shown.
                if (lastPosIdx < 0)
                {
                    attriCount++;
                    continue;
                }

                CoreUtility.findGameObject(m_FuMoEquipProperty, "HaveThis_" + lastPosIdx.ToString()).SetActive(true);
                CoreUtility.findGameObject(m_FuMoEquipProperty, "HaveNot_" + lastPosIdx.ToString()).SetActive(false);
                UIControlUtil.SetLabelText(m_FuMoEquipProperty, "PropertyName_" + lastPosIdx.ToString(), Localization.Get("Text_" + attrName));
                // Values are stored in tenths of a percent, so 125 is shown as "+12.5%".
                UIControlUtil.SetLabelText(m_FuMoEquipProperty, "PropertyValue_" + lastPosIdx.ToString(), ColorStringUtil.GetItemAttributeColor(value) + "+" + ((float)(value) / 10.0f).ToString("F1") + "%");
                // "Full" marks an attribute at its maximum value. HasFullPropertyNotLock uses the
                // same test.
                if (item.GetItemAttributeMax(attrName) == value)
                {
                    UIControlUtil.SetLabelText(m_FuMoEquipProperty,"ProertyValueRange_"+ lastPosIdx.ToString(), Localization.Get("Full"));
                }
                else
                {
                    UIControlUtil.SetLabelText(m_FuMoEquipProperty,"ProertyValueRange_"+ lastPosIdx.ToString(), "");
                }

                NGUIX_UIUserData userRef = CoreUtility.findGameObject(m_FuMoEquipProperty, "PropertyState_" + lastPosIdx.ToString()).GetComponent<NGUIX_UIUserData>();
                if (null != userRef)
                {
                    // The name and slot index stored here are what LockAttributeProperty reads
                    // when this slot is clicked, and what the next layout reads.
                    userRef.StringValue = attrName;
                    userRef.IntValue = lastPosIdx;
                }
                attriCount++;
            }
        }

        // set empty ones
        for (; attriCount < hasNum; attriCount++)
        {
            // Slots from the attribute count up to hasNum become open slots. Their empty
            // StringValue makes lock clicks on them do nothing. For example, with 3 slots and 1
            // attribute, slots 1 and 2 show "can enchant".
            CoreUtility.findGameObject(m_FuMoEquipProperty, "PropertyState_" + attriCount.ToString()).GetComponent<NGUIX_UIUserData>().StringValue = "";
            CoreUtility.findGameObject(m_FuMoEquipProperty, "HaveThis_" + attriCount.ToString()).SetActive(true);
            CoreUtility.findGameObject(m_FuMoEquipProperty, "HaveNot_" + attriCount.ToString()).SetActive(false);
            UIControlUtil.SetLabelText(m_FuMoEquipProperty, "PropertyName_" + attriCount.ToString(), Localization.Get("Equip_CanFomo"));
            UIControlUtil.SetLabelText(m_FuMoEquipProperty, "PropertyValue_" + attriCount.ToString(), "");
            UIControlUtil.SetLabelText(m_FuMoEquipProperty,"ProertyValueRange_"+ attriCount.ToString(), "");
        }
        for (; attriCount < 4; attriCount++)
        {
            // Any remaining slots up to index 3 are switched to their "not available" state.
            CoreUtility.findGameObject(m_FuMoEquipProperty, "HaveThis_" + attriCount.ToString()).SetActive(false);
            CoreUtility.findGameObject(m_FuMoEquipProperty, "HaveNot_" + attriCount.ToString()).SetActive(true);
        }

        ResetFomoCostNum();
    }

    private void ResetFomoCostNum()
    {
        ClientItemData operItem = OperateEquipPanel.Me.CurOperaItemData;
        if (operItem == null)
        {
            return;
        }

        // When the config row is missing, the label is set to an empty string.
        string itemNum = "";
        string itemColor = "";
        Some RCD_Some = RCD.Some();
        if (RCD_Some != null)
        {
            uint hasNum = TSingleton<ItemManager>.Me.GetItemCount(RCD_Some.FumoCostItem, PackageSubType.PackageSubType_Common);
            // The material cost depends on the item quality and on how many attributes are locked,
            // so each lock change calls this method again.
            uint needNum = RCD_Some.FomoCostNum(operItem.ClientData.Quality, (uint)LockedIdx.Count);
            itemNum = needNum.ToString() + "/" + hasNum.ToString();
            // These are NGUI colour tags: white when the player has enough material, red
            // otherwise, for example "[FFFFFF]3/5".
            itemColor = hasNum >= needNum ? "[FFFFFF]" : "[C32900]";
        }

        UIControlUtil.SetLabelText(gameObject, "ItemNum", itemColor + itemNum);
    }

    /// <summary>
    /// Click handler for a slot's lock button. The clicked object carries the slot's
    /// NGUIX_UIUserData written during layout.
    /// </summary>
    private void LockAttributeProperty(GameObject obj)
    {
        ClientItemData operItem = OperateEquipPanel.Me.CurOperaItemData;
        if (operItem == null)
        {
            return;
        }
        NGUIX_UIUserData userAttr = obj.GetComponent<NGUIX_UIUserData>();
        string propertyName = userAttr.StringValue;
        // Empty or open slots have no attribute to lock.
        if (propertyName == "")
            return;

        EquipRandEntry RCD_Rand = RCD.EquipRandEntry();
        uint hasNum = RCD_Rand[(ItemQualityType)operItem.ClientData.Quality];
        int lockedNum = LockedIdx.Count;

        enumItemAttribute prop = item_attribute.GetAttributeIdx(propertyName);
        // Item_Attribute_Max means the name was not recognised. In that case only the cost label
        // is refreshed.
        if (enumItemAttribute.Item_Attribute_Max != prop)
        {
            //already locked, unlock
            if (IsThisPropertyLocked(propertyName))
            {
                // The visual reset uses the slot index stored on the clicked object.
                LockedIdx.Remove((uint)prop);
                _SetPropertyLock(userAttr.IntValue, false);
            }
            else
            {
                //limit the lock num;
                if (lockedNum >= hasNum - 1)
                {
                    BroadcastPanel broadCast = BroadcastPanel.Me;
                    if (broadCast != null)
                    {
                        broadCast.AddBroadcastText("[C9AC80]" + Localization.Get("CantLockAll"));
                        return;
                    }
                }

                //lock
                LockedIdx.Add((uint)prop);
                _SetPropertyLock(userAttr.IntValue, true);
            }
        }

        ResetFomoCostNum();
    }

    /// <summary>
    /// Returns true only for a recognised attribute name whose index is in LockedIdx.
    /// </summary>
    private bool IsThisPropertyLocked(string name)
    {
        enumItemAttribute prop = item_attribute.GetAttributeIdx(name);
        if (enumItemAttribute.Item_Attribute_Max != prop)
        {
            if (LockedIdx.Contains((uint)prop))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Switches the lock sprite and the state label of slot id between kept and will-change. Any
    /// lookup that finds nothing is skipped.
    /// </summary>
    private void _SetPropertyLock(int id, bool isLoock)
    {
        GameObject lockGroup = CoreUtility.findGameObject(m_FuMoEquipProperty, "RandomProperty_" + id.ToString());
        if (null != lockGroup)
        {
            UISprite lockButton = CoreUtility.findGameObjectComponent<UISprite>(lockGroup, "PropertyState_" + id.ToString());
            if (null != lockButton)
                lockButton.spriteName = isLoock ? "button_04" : "button_03";

            UILabel lockLabel = CoreUtility.findGameObjectComponent<UILabel>(lockGroup, "StateLabel");
            if (null != lockLabel)
            {
                lockLabel.text = isLoock ? Localization.Get("Equip_KeepProperty") : Localization.Get("Equip_WillChangeProperty");
                lockLabel.color = isLoock ? NGUIText.ParseColor("[FFFFFF]", 1) : NGUIText.ParseColor("[4C4C4C]", 1);
            }
        }
    }

    void OnFuMoButtonClicked()
    {
        ClientItemData currItem = OperateEquipPanel.Me.CurOperaItemData;
        if (currItem == null)
        {
            return;
        }
        // Items below quality 2 are ignored with no message.
        if (currItem.ClientData.Quality < 2)
        {
            return;
        }

        // A confirmation box appears only when an unlocked attribute is already at its maximum.
        // Confirming calls SureToFomo, the same path as the direct call.
        if (this.HasFullPropertyNotLock())
        {
            PanelBase.ShowMessageBox("", Localization.Get("Equip_FomoSure"), SureToFomo, null);
        }
        else
        {
            SureToFomo();
        }
    }

    void SureToFomo()
    {
        ClientItemData currItem = OperateEquipPanel.Me.CurOperaItemData;
        if (currItem == null)
        {
            BroadcastPanel broadCast = BroadcastPanel.Me;
            if (broadCast != null)
                broadCast.AddBroadcastText("[C9AC80]" + Localization.Get("NoOperateEquipTips"));
            return;
        }

        Some RCD_Some = RCD.Some();
        if (RCD_Some != null)
        {
            // When the config row is missing, the material check is skipped and the request is
            // still sent.
            uint hasNum = TSingleton<ItemManager>.Me.GetItemCount(RCD_Some.FumoCostItem, PackageSubType.PackageSubType_Common);
            uint needNum = RCD_Some.FomoCostNum(currItem.ClientData.Quality, (uint)LockedIdx.Count);
            if (hasNum < needNum)
            {
                // When materials are short, the quick-acquire panel opens for the cost item
                // instead of sending the request.
                ItemFastGotPanel.Me.Show(ItemFastGotType.EquipFuMo, RCD_Some.FumoCostItem);
                return;
            }
        }

        RequestFumoClientCmd data = new RequestFumoClientCmd();
        data.item_thisid = currItem.ItemThisID;
        data.lock_num = (uint)LockedIdx.Count;
        // lock_key lists the locked attribute indices in the order they were locked, and lock_num
        // is their count.
        data.lock_key = LockedIdx.ToArray();
        Network.Message.SendCommand(ClientCmdFirstNumber.ITEM_CLIENTCMD, item_command.REQUST_FUMO_CLIENTCMD_C, data);
    }

    /// <summary>
    /// Returns true when any extra attribute the current item has is at its maximum value and is
    /// not locked.
    /// </summary>
    bool HasFullPropertyNotLock()
    {
        ClientItemData currItem = OperateEquipPanel.Me.CurOperaItemData;
        if (currItem == null)
        {
            return false;
        }

        for (int index = 0; index < ItemUtil.ItemExtraAttribute.Length; index++)
        {
            uint value = 0;
            string attrName = ItemUtil.ItemExtraAttribute[index];
            if (ItemUtil.ItemHasAttribute(attrName, currItem.ServerData, ref value))
            {
                if (currItem.GetItemAttributeMax(attrName) != value)
                    continue;

                if (!IsThisPropertyLocked(attrName))
                    return true;
            }
        }
        return false;
    }
}
