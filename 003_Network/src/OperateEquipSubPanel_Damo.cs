/*
 * Drives a sub-panel that previews a DaMo upgrade on one item. ShowSubPanel fills a current-state
 * tip and a next-state tip from the same ClientItemData, then overwrites the second with values
 * recomputed for the next HpDamo. It also sets the cost, luck and success-rate labels. OnEnable
 * enables or greys out the DaMo button by comparing the player's Level with the level configured
 * for UIControlFunction.HP_Damo. A click rechecks the item held by OperateEquipPanel.Me, the
 * HpDamo cap and the material count, then sends a REQUST_DAMO_CLIENTCMD_C command with the item's
 * id.
 */
using UnityEngine;

public class OperateEquipSubPanel_Damo : SubPanelBase
{
    private GameObject EquipItemTips_current = null;
    private GameObject EquipItemTips_damo = null;
    private GameObject m_DaMoButton = null;

    public override void Awake()
    {
        base.Awake();

        EquipItemTips_current = CoreUtility.findGameObject(gameObject, "EquipItemTips_current");
        EquipItemTips_damo = CoreUtility.findGameObject(gameObject, "EquipItemTips_damo");
        m_DaMoButton = CoreUtility.findGameObject(gameObject, "DaMoButton");
    }

    public override void OnEnable()
    {
        base.OnEnable();
        // Evaluated on each enable, so the button follows level changes made while the sub-panel
        // was hidden.
        ResetButtonState();
    }

    private void ResetButtonState()
    {
        EntityBaseComponent tmp = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
        uint liLian = 0;
        // Without a player base component the level stays 0, so the button is disabled whenever
        // the required level is above 0.
        if (null != tmp)
        {
            liLian = tmp.GetValueT<uint>("Level", 0u);
        }

        var data = RCD.UIControlEnable((int)(UIControlFunction.HP_Damo));
        // With no entry, the button keeps whatever sprite and collider state it had. Otherwise,
        // Level 30 against a required 25 gives button_01 with the collider on. Level 20 gives
        // button_03 with the collider off, so the button receives no clicks.
        if (data != null)
        {
            m_DaMoButton.GetComponent<UISprite>().spriteName = liLian >= data.Level ? "button_01" : "button_03";
            m_DaMoButton.GetComponent<BoxCollider>().enabled = liLian >= data.Level;
        }
    }

    public void ShowSubPanel(ClientItemData item)
    {
        gameObject.SetActive(true);

        // Both tips start from the same item data; the DaMo tip is then partly overwritten by
        // SetNextDamoData, so its fill must come first.
        EquipSubTipsUIUtil.FillEquipUIData(EquipItemTips_current, item);
        SetCurrDaMoData(item);

        EquipSubTipsUIUtil.FillEquipUIData(EquipItemTips_damo, item);
        SetNextDamoData(item);

        SetMaterialNum(item);
        SetLuckData(item);
    }

    private void SetLuckData(ClientItemData item)
    {
        uint luck = item.ServerData.DamoLuck;
        // Luck is divided by 100 for the slider, so a luck of 40 sets 0.4; the label below still
        // shows the raw 40.
        CoreUtility.findGameObjectComponent<UISlider>(gameObject, "LuckSlider").value = (float)luck / 100f;

        // The value from GetLastSucceedPercent is multiplied by 0.1 and shown with one decimal, so
        // 755 becomes 75.5.
        CoreUtility.findGameObjectComponent<UILabel>(gameObject, "SuccessPercentText").text
            = string.Format(Localization.Get("DaMoSucceedPercentTips"), ((float)DaMoResult.GetLastSucceedPercent(item.ServerData.HpDamo) * 0.1f).ToString("F1"));

        CoreUtility.findGameObjectComponentX<UILabel>(gameObject, "LuckSlider.LuckText").text
            = Localization.Get("DaMoLuckTextTips") + luck;
    }

    public void CloseSubPanel()
    {
        gameObject.SetActive(false);
    }

    private void SetCurrDaMoData(ClientItemData item)
    {
        EquipSubTipsUIUtil.SetDaMoStar(EquipItemTips_current, item.ServerData.HpDamo);

        uint damoPercent = ItemUtil.GetDaMoStarPercent(item.ServerData.HpDamo);

        ItemSubType itemSubType = item.GetItemSubType();
        bool hasAttack = ItemUtil.hasAttackProperty(itemSubType);
        bool hasHp = ItemUtil.hasHpMaxProperty(itemSubType);

        // Rows come from the sub type. Attack only or HP only fills row 1; both fill row 1 with
        // attack and row 2 with HP. With neither, both rows keep what FillEquipUIData set. Each
        // row gets the same percentage for the current HpDamo.
        if (hasAttack && !hasHp)
        {
            EquipSubTipsUIUtil.SetMainProperty1(EquipItemTips_current,
                Localization.Get("Text_AttackPer"), item.ServerData.Attack.ToString(), "(" + damoPercent + "%)");
        }
        else if (hasHp && !hasAttack)
        {
            EquipSubTipsUIUtil.SetMainProperty1(EquipItemTips_current,
                Localization.Get("Text_HpMaxPer"), item.ServerData.HpMax.ToString(), "(" + damoPercent + "%)");
        }
        else if (hasHp)
        {
            if (hasAttack)
            {
                EquipSubTipsUIUtil.SetMainProperty1(EquipItemTips_current,
                    Localization.Get("Text_AttackPer"), item.ServerData.Attack.ToString(), "(" + damoPercent + "%)");

                EquipSubTipsUIUtil.SetMainProperty2(EquipItemTips_current,
                    Localization.Get("Text_HpMaxPer"), item.ServerData.HpMax.ToString(), "(" + damoPercent + "%)");
            }
        }
    }

    /// <summary>
    /// Previews the item after one more successful DaMo. The new value is the current HpDamo plus
    /// GetLastSucceedValue for it, so 20 + 5 gives 25. Attack, HP, name, stars, percentage and
    /// power are all recomputed from that value, with the item's strength level, segment and
    /// quality unchanged.
    /// </summary>
    private void SetNextDamoData(ClientItemData item)
    {
        ItemSubType itemSubType = item.GetItemSubType();
        bool hasAttack = ItemUtil.hasAttackProperty(itemSubType);
        bool hasHp = ItemUtil.hasHpMaxProperty(itemSubType);

        EquipDataEntry equipData = RCD.EquipDataEntry(item.ItemBaseID);
        uint strLevel = item.ServerData.StrengLevel;
        uint strSegment = item.ServerData.StrengSegment;
        uint damo = DaMoResult.GetLastSucceedValue(item.ServerData.HpDamo) + item.ServerData.HpDamo;
        uint attack = ItemUtil.CalcAttack(equipData, strLevel, strSegment, damo, item.ServerData.QualityLevel);
        uint hp = ItemUtil.CalcHpMax(equipData, strLevel, strSegment, damo, item.ServerData.QualityLevel);

        EquipSubTipsUIUtil.SetItemName(EquipItemTips_damo, item.ClientData.Name, (ItemQualityType)item.ClientData.Quality, damo);
        EquipSubTipsUIUtil.SetDaMoStar(EquipItemTips_damo, damo);

        uint damoPercent = ItemUtil.GetDaMoStarPercent(damo);

        // Same row selection as SetCurrDaMoData, with ▲ marking the raised percentage.
        if (hasAttack && !hasHp)
        {
            EquipSubTipsUIUtil.SetMainProperty1(EquipItemTips_damo,
                Localization.Get("Text_AttackPer"), attack.ToString(), "(▲" + damoPercent + "%)");
        }
        else if (hasHp && !hasAttack)
        {
            EquipSubTipsUIUtil.SetMainProperty1(EquipItemTips_damo,
                Localization.Get("Text_HpMaxPer"), hp.ToString(), "(▲" + damoPercent + "%)");
        }
        else if (hasHp)
        {
            if (hasAttack)
            {
                EquipSubTipsUIUtil.SetMainProperty1(EquipItemTips_damo,
                    Localization.Get("Text_AttackPer"), attack.ToString(), "(▲" + damoPercent + "%)");

                EquipSubTipsUIUtil.SetMainProperty2(EquipItemTips_damo,
                    Localization.Get("Text_HpMaxPer"), hp.ToString(), "(▲" + damoPercent + "%)");
            }
        }

        // Power combines the recomputed hp and attack with the item's current percentage bonuses
        // from ServerData.
        uint powerNew = ItemUtil.CalcPower(hp, attack, item.ServerData.DragonSoulAttPer,
            item.ServerData.DragonSoulHpMaxPer, item.ServerData.AttackPer, item.ServerData.HpMaxPer,
            item.ServerData.CritPer, item.ServerData.ResistPer, item.ServerData.VampirePer, item.ServerData.AntiPer);

        EquipSubTipsUIUtil.SetPower(EquipItemTips_damo, powerNew.ToString());
    }

    /// <summary>
    /// The label shows cost/owned. Cost 5 with 3 owned gives "[C32900]5/3", and with 8 owned
    /// "[FFFFFF]5/8"; the bracketed prefix is an NGUI colour tag. The cost depends on the star
    /// level of the current HpDamo. Without the Some config the label is set empty.
    /// </summary>
    private void SetMaterialNum(ClientItemData item)
    {
        string materialNumStr = "";
        string materialNumColor = "";
        Some config = RCD.Some();
        if (config != null)
        {
            uint materialId = config.DamoCostItem;
            uint materialNum = TSingleton<ItemManager>.Me.GetItemCount(materialId, PackageSubType.PackageSubType_Common);
            uint costNum = config.DamoCostNum(ItemUtil.GetDaMoStarLevel(item.ServerData.HpDamo));
            materialNumStr = costNum.ToString() + "/" + materialNum.ToString();
            materialNumColor = (materialNum >= costNum ? "[FFFFFF]" : "[C32900]");
        }

        UIControlUtil.SetLabelText(gameObject, "ItemNum", (materialNumColor + materialNumStr));
    }

    /// <summary>
    /// Rejects the click in order: no item selected, HpDamo already at the quality's maximum, then
    /// too little material. The last case opens ItemFastGotPanel for the cost item instead of
    /// sending. No local state changes here; only the command is sent.
    /// </summary>
    private void OnDaMoButtonClicked()
    {
        ClientItemData opearateItemData = OperateEquipPanel.Me.CurOperaItemData;
        if (opearateItemData == null)
        {
            if (null != BroadcastPanel.Me)
            {
                BroadcastPanel.Me.AddBroadcastText("[C9AC80]" + Localization.Get("NoOperateEquipTips"));
            }
            return;
        }

        ItemSubType subType = opearateItemData.GetItemSubType();
        uint maxDaMoValue = ItemUtil.GetMaxDaMoValue((ItemQualityType)opearateItemData.ClientData.Quality);
        // Equality with GetMaxDaMoValue for the item's quality stops the request and shows the
        // MaxDaMoProperty text.
        if (maxDaMoValue == opearateItemData.ServerData.HpDamo)
        {
            if (null != BroadcastPanel.Me)
            {
                BroadcastPanel.Me.AddBroadcastText("[C9AC80]" + Localization.Get("MaxDaMoProperty"));
            }
            return;
        }

        Some some = RCD.Some();
        // If the Some config is missing, the material check is skipped and the request is still
        // sent.
        if (some != null)
        {
            uint materialNum = TSingleton<ItemManager>.Me.GetItemCount(some.DamoCostItem, PackageSubType.PackageSubType_Common);
            uint materialNeediNum = some.DamoCostNum(ItemUtil.GetDaMoStarLevel(opearateItemData.ServerData.HpDamo));
            if (materialNum < materialNeediNum)
            {
                ItemFastGotPanel.Me.Show(ItemFastGotType.EquipRebuild, some.DamoCostItem);
                return;
            }
        }

        RequestDamoClientCmd reqCmd = new RequestDamoClientCmd();
        reqCmd.item_thisid = opearateItemData.ItemThisID;
        Network.Message.SendCommand(ClientCmdFirstNumber.ITEM_CLIENTCMD,
            item_command.REQUST_DAMO_CLIENTCMD_C, reqCmd);
    }
}
