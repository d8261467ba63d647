/*
 * Builds the equipment tooltip, which can show the inspected item beside the item the player
 * currently wears in a matching slot. Show reads the tip source from
 * ToolTipPanel.Me.NeedTipsSourceType to decide whether to look for a worn item to compare against
 * and which buttons to offer. It then fills one or both halves through SetEquipItemTips.
 * SetEquipItemTips writes power, name, quality step, main stats with difference arrows, random
 * sub-attribute rows, sell price and a ten-star row into the given half. The worn item's id is
 * kept in m_WearItemId until the panel is disabled.
 */
using UnityEngine;
using System.Collections.Generic;

public class SubPanelToolTip_Equip : SubPanelBase
{
    /// <summary>
    /// The select half normally shows the inspected item and the equiped half the worn item; when
    /// the tip comes from the character's equipment, the inspected item alone is drawn in the
    /// equiped half instead.
    /// </summary>
    GameObject EquipItemTips_select;
    GameObject EquipItemTips_equiped;
    UITable m_LayoutTable;
	/// <summary>
	/// ItemThisID of the worn item found by Show for comparison; stays 0 when no comparison item
	/// was found, and is cleared again on disable.
	/// </summary>
	uint m_WearItemId = 0;
	public uint WearItemId
	{
		get{
			return m_WearItemId;
		}
	}

    /// <summary>
    /// True only while both halves are active in the hierarchy, i.e. while Show has found a worn
    /// item to compare against.
    /// </summary>
    public bool IsShownComparePanel 
    {
        get {
            if (null == this.gameObject) { return false; }

            return (EquipItemTips_equiped.activeInHierarchy
                    && EquipItemTips_select.activeInHierarchy);
        }
    }
	
	/// <summary>
	/// Resetting here keeps a closed tooltip from reporting the last compared item through
	/// WearItemId.
	/// </summary>
	public override void OnDisable ()
	{
		base.OnDisable ();
		m_WearItemId = 0;
	}
	public override void Awake()
    {
        base.Awake();

        EquipItemTips_select = CoreUtility.findGameObject(this.gameObject, "EquipItemTips_select");
        EquipItemTips_equiped = CoreUtility.findGameObject(this.gameObject, "EquipItemTips_equiped");
        m_LayoutTable = CoreUtility.findGameObjectComponent<UITable>(this.gameObject, "LayoutTable");
    }
    /// <summary>
    /// Reads the global tip source, optionally finds a worn item, picks which halves to show, fills
    /// them, then sets button visibility; the tables are repositioned after their children are
    /// toggled so the layout follows the active halves.
    /// </summary>
    public void  Show(ClientItemData  item)
    {
		this.gameObject.SetActive (true);
        EquipItemTips_select.SetActive(true);
        bool bCanHave = false;
		// Only the character package, chat and watch-player sources look for a worn item to
		// compare with; the equipment source and any other source never compare.
		switch (ToolTipPanel.Me.NeedTipsSourceType) 
		{
		case NeedTipsSourceType.NeedTipsSourceType_CharacterPackage:
		case NeedTipsSourceType.NeedTipsSourceType_Chat:
        case NeedTipsSourceType.NeedTipsSourceType_WatchPlayer:
			bCanHave = true;
			break;
		}

        ClientItemData equipItem = null;

        if (true ==bCanHave)
        {
	        Dictionary<uint, ClientItemData> equipMap = TSingleton<ItemManager>.Me.GetClientItemDataByPackageType(PackageSubType.PackageSubType_Equip);
	        // Takes the first worn item whose cell position fits the inspected item's
	        // EquipPosition, skipping the inspected item itself so a worn piece is never compared
	        // with itself.
	        foreach (ClientItemData equip in equipMap.Values)
	        {
		        if (item_define.can_equip(item.ClientData.EquipPosition, equip.GetCellPosition()) && equip.ItemThisID != item.ItemThisID)
		        {
			        equipItem = equip;
			        break;
		        }
	        }
        }

		bool bCanOperation = false;
		bool bNeedShowCanStrengthen = false;

		// Operate buttons are offered only from the character package; the strengthen shortcut is
		// offered from the package and from the equipment view, and for any other source both stay
		// hidden.
		switch (ToolTipPanel.Me.NeedTipsSourceType) 
		{
		case NeedTipsSourceType.NeedTipsSourceType_CharacterPackage:
			bCanOperation = true;
			bNeedShowCanStrengthen = true;
			break;
		case NeedTipsSourceType.NeedTipsSourceType_CharacterEquip:
			bCanOperation = false;
			bNeedShowCanStrengthen = true;
			break;
		}

        MainPlayerBaseComponent MainPlayerInfoComponent = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();


		uint playerLevel = MainPlayerInfoComponent.GetValueT<uint>("Level",0);
		// The strengthen shortcut is also hidden while the player's level is below the level
		// required by UI control 104.
		if (RCD.UIControlEnable(104).Level > playerLevel)
		{
			bNeedShowCanStrengthen = false;
		}
		// 穿戴时 显示装备的属性及穿戴后的
		if (null == equipItem)
        {
			if (ToolTipPanel.Me.NeedTipsSourceType == NeedTipsSourceType.NeedTipsSourceType_CharacterEquip) {
					// 装备穿戴时 只显示自己装备的信息
                    EquipItemTips_select.SetActive(false);
                    EquipItemTips_equiped.SetActive(true);
					SetEquipItemTips (EquipItemTips_equiped, item, false, null);
			} else 
			{
				// 背包中时 显示获得的 及 类型 所以的 装备信息
				EquipItemTips_equiped.SetActive(false);
				EquipItemTips_select.SetActive(true);
				SetEquipItemTips(EquipItemTips_select, item, false, null);
            } 
		}
		else{
			// Compare mode: the worn item fills the equiped half without arrows, and the inspected
			// item fills the select half, measured against equipItem.
			m_WearItemId = equipItem.ItemThisID;
			EquipItemTips_equiped.SetActive(true);
			SetEquipItemTips(EquipItemTips_equiped, equipItem, false, null);
            
			// Difference arrows are shown only when the inspected item comes from the character
			// package.
			bool bShowUpDown = (NeedTipsSourceType.NeedTipsSourceType_CharacterPackage == ToolTipPanel.Me.NeedTipsSourceType); 
            EquipItemTips_select.SetActive(true);
            SetEquipItemTips(EquipItemTips_select, item, bShowUpDown, equipItem);
        }

		m_LayoutTable.Reposition ();

		CoreUtility.findGameObject (this.gameObject, "OperateBtn").SetActive (bCanOperation);

		CoreUtility.findGameObject (EquipItemTips_equiped, "ToStrength").SetActive (bNeedShowCanStrengthen);
		CoreUtility.findGameObject (EquipItemTips_select, "ToStrength").SetActive (bNeedShowCanStrengthen);

        // The sell button appears only for items in the common package.
        CoreUtility.findGameObject(EquipItemTips_select, "SaleButton").SetActive((item.GetPackageSubType() == PackageSubType.PackageSubType_Common));
        
        CoreUtility.findGameObjectComponent<UITable>(this.gameObject, "OperateButtonLayoutTable").Reposition();
	}

    /// <summary>
    /// Fills one tooltip half under root from item; when showUpDown is true, equipItem must be
    /// non-null because its power and main stats are subtracted from the item's. Show passes true
    /// only together with a found worn item.
    /// </summary>
    void SetEquipItemTips(GameObject root, ClientItemData item, bool showUpDown, ClientItemData equipItem)
    {
        // 此ToolTip一定是装备，或者是Hash Attack or hasHpMax的
        EntityBaseComponent BasePlayerInfoComponent = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();

        uint playerLevel = BasePlayerInfoComponent.GetValueT<uint>("Level",0);
        CoreUtility.findGameObject(root, "FightNum").GetComponent<UILabel>().text
            = item.ServerData.Power.ToString();
        CoreUtility.findGameObject(root, "Intensify").GetComponent<UILabel>().text
            = "Lv" + item.ServerData.StrengLevel.ToString();

        // 战斗力比较
        if (showUpDown && equipItem != null)
        {
            UISprite fights = CoreUtility.findGameObjectComponent<UISprite>(root, "FightUpOrDown");
            // Equal power hides the arrow; higher item power shows the up sprite, lower shows the
            // down sprite.
            if (equipItem.ServerData.Power == item.ServerData.Power)
            {
                fights.enabled = false;
            }
            else if (equipItem.ServerData.Power < item.ServerData.Power)
            {
                fights.enabled = true;
                fights.spriteName = "arrows_up_01";
            }
            else
            {
                fights.enabled = true;
                fights.spriteName = "arrows_down_01";
            }
        }
        else
        {
            UISprite fights = CoreUtility.findGameObjectComponent<UISprite>(root, "FightUpOrDown");
            if (null != fights)
            {
                fights.enabled = false;
            }
        }

        CoreUtility.findGameObject(root, "Icon").GetComponent<UIItemGrid>().SetGridItem(item);
        string color = ColorStringUtil.GetColorByPropQualityType((ItemQualityType)item.ClientData.Quality);
        // The quality colour is an NGUI colour prefix placed before the name and step text; a
        // white result is swapped for dark grey.
        if ("[FFFFFF]" == color)
        {
            color = "[4C4C4C]";
        }

        CoreUtility.findGameObject(root, "ItemName").GetComponent<UILabel>().text
            = color + item.ClientData.Name;
        // The localisation key depends on the quality number, and its text is formatted with the
        // item's QualityLevel.
        string text = Localization.Get("ToolTips_Step" + item.ClientData.Quality.ToString());
        text = string.Format(text, item.ServerData.QualityLevel);
        CoreUtility.findGameObject(root, "StepLevel").GetComponent<UILabel>().text
            = color + text;
        CoreUtility.findGameObject(root, "Power").GetComponent<UILabel>().text
            = item.ServerData.Power.ToString();

        CoreUtility.findGameObject(root, "ItemDesc").GetComponent<UILabel>().text
            = item.ClientData.Explain;

        GameObject mainPro1Tips = CoreUtility.findGameObjectX(root, "MainProperty1.MainProperty1UpDown");
        GameObject mainPro2Tips = CoreUtility.findGameObjectX(root, "MainProperty2.MainProperty2UpDown");
        bool hasMainPro1 = false;
        bool hasMainPro2 = false;
        int mainPro1Cha = 0;
        int mainPro2Cha = 0;

        ItemSubType itemSubType = item.GetItemSubType();
        bool hasAttack = ItemUtil.hasAttackProperty(itemSubType);
        bool hasHpMax = ItemUtil.hasHpMaxProperty(itemSubType);

        UIControlUtil.SetLabelText(root, "MainProperty1ValueAdd", "");
        UIControlUtil.SetLabelText(root, "MainProperty2ValueAdd", "");

        // Attack-only items show attack in slot 1; HpMax-only items show HpMax in slot 1; items
        // with both show attack in slot 1 and HpMax in slot 2. Items with neither leave both flags
        // false, so both difference markers are hidden below.
        if (hasAttack && !hasHpMax)
        {
            UIControlUtil.SetLabelText(root, "MainProperty1", Localization.Get("Text_AttackPer"));
            UIControlUtil.SetLabelText(root, "MainProperty1Value", item.ServerData.Attack.ToString());
            UIControlUtil.SetLabelText(root, "MainProperty2", "");
            UIControlUtil.SetLabelText(root, "MainProperty2Value", "");
            hasMainPro1 = true;
            if (showUpDown)
            {
                // Example: item attack 120 against worn attack 100 gives +20, later shown as a
                // green "20" with an up arrow.
                mainPro1Cha = (int)(item.ServerData.Attack - equipItem.ServerData.Attack);
            }
        }
        else if (hasHpMax && !hasAttack)
        {
            UIControlUtil.SetLabelText(root, "MainProperty1", Localization.Get("Text_HpMaxPer"));
            UIControlUtil.SetLabelText(root, "MainProperty1Value", item.ServerData.HpMax.ToString());
            UIControlUtil.SetLabelText(root, "MainProperty2", "");
            UIControlUtil.SetLabelText(root, "MainProperty2Value", "");
            hasMainPro1 = true;
            if (showUpDown)
            {
                mainPro1Cha = (int)(item.ServerData.HpMax - equipItem.ServerData.HpMax);
            }
        }
        else if (hasAttack)
        {
            if (hasHpMax)
            {
                UIControlUtil.SetLabelText(root, "MainProperty1", Localization.Get("Text_AttackPer"));
                UIControlUtil.SetLabelText(root, "MainProperty1Value", item.ServerData.Attack.ToString());
                UIControlUtil.SetLabelText(root, "MainProperty2", Localization.Get("Text_HpMaxPer"));
                UIControlUtil.SetLabelText(root, "MainProperty2Value", item.ServerData.HpMax.ToString());
                hasMainPro1 = true;
                hasMainPro2 = true;
                if (showUpDown)
                {
                    mainPro1Cha = (int)(item.ServerData.Attack - equipItem.ServerData.Attack);
                    mainPro2Cha = (int)(item.ServerData.HpMax - equipItem.ServerData.HpMax);
                }
            }
        }

        // A marker is shown only for a filled slot with a non-zero difference: green text with the
        // up sprite when positive, red text with the down sprite when negative, always with the
        // absolute value.
        if (showUpDown && hasMainPro1 != false && mainPro1Cha != 0)
        {
            mainPro1Tips.SetActive(true);
            UISprite sp = mainPro1Tips.GetComponent<UISprite>();
            if (null != sp)
            {
                sp.spriteName = (mainPro1Cha > 0) ? "arrows_up_01" : "arrows_down_01";
            }
            text = (mainPro1Cha > 0) ? "[17BC00]" : "[C60000]";
            text += System.Math.Abs(mainPro1Cha).ToString();
            CoreUtility.findGameObjectComponent<UILabel>(mainPro1Tips, "MainProperty1UpDownValue").text = text;
        }
        else if (null != mainPro1Tips)
        {
            mainPro1Tips.SetActive(false);
        }

        if (showUpDown && hasMainPro2 != false && mainPro2Cha != 0)
        {
            mainPro2Tips.SetActive(true);
            UISprite sp = mainPro2Tips.GetComponent<UISprite>();
            if (null != sp)
            {
                sp.spriteName = (mainPro2Cha > 0) ? "arrows_up_01" : "arrows_down_01";
            }
            text = (mainPro2Cha > 0) ? "[17BC00]" : "[C60000]";
            text += System.Math.Abs(mainPro2Cha).ToString();
            CoreUtility.findGameObjectComponent<UILabel>(mainPro2Tips, "MainProperty2UpDownValue").text = text;
        }
        else if (null != mainPro2Tips)
        {
            mainPro2Tips.SetActive(false);
        }

        EquipRandEntry equipRandEntry = RCD.EquipRandEntry();
        // Without the random-entry config this returns here, which also skips the sale price and
        // star row set below.
        if (null == equipRandEntry)
        {
            return;
        }
        // All four sub rows and their tips are made visible first, so rows left over from a
        // previous item start from a known state before the passes below hide what is not needed.
        for (int index = 1; index <= 4; index++)
        {
            GameObject temp = CoreUtility.findGameObject(root, "SubProperty" + index);
            if (null != temp)
            {
                temp.SetActive(true);
            }
            temp = CoreUtility.findGameObject(root, "SubTips" + index);
            if (null != temp)
            {
                temp.SetActive(true);
            }
        }
        // canHave is the number of sub-attribute slots the config grants to this item's quality.
        uint canHave = equipRandEntry[(ItemQualityType)item.ClientData.Quality];
        int count = 1;
        uint value;
        foreach (string s in ItemUtil.ItemExtraAttribute)
        {
            value = 0;
            // Each present attribute takes the next row in ItemExtraAttribute order and hides that
            // row's tip; the raw value is in tenths of a percent, so 125 shows as "+12.5%".
            if (ItemUtil.ItemHasAttribute(s, item.ServerData, ref value))
            {
                UIControlUtil.SetLabelText(root, "SubProperty" + count, Localization.Get("Text_" + s));
                float svalue = value / 10.0f;
                UIControlUtil.SetLabelText(root, "SubProperty" + count + "Value",
                    ColorStringUtil.GetItemAttributeColor(value) + "+" + svalue.ToString("F1") + "%");
                GameObject temp = CoreUtility.findGameObject(root, "SubTips" + count);
                if (null != temp)
                {
                    temp.SetActive(false);
                }
                count++;
                
            }
        }

        // Slots granted by quality but not filled hide the property and show the "NotHas" tip.
        for (; count <= canHave; count++)
        {
            UIControlUtil.SetLabelText(root, "SubTips" + count, Localization.Get("NotHas"));
            GameObject temp = CoreUtility.findGameObject(root, "SubProperty" + count);
            if (null != temp)
            {
                temp.SetActive(false);
            }
        }

        // Rows past the quality's allowance show a tip keyed by the next row number; for example,
        // with canHave 2 and one attribute, row 1 holds the attribute, row 2 says "NotHas", and
        // rows 3 and 4 use keys ToolTips_Quality4 and ToolTips_Quality5.
        for (; count <= 4; count++)
        {
            GameObject temp = CoreUtility.findGameObject(root, "SubProperty" + count);
            if (null != temp)
            {
                temp.SetActive(false);
            }
            temp = CoreUtility.findGameObject(root, "SubTips" + count);
            if (null != temp)
            {
                temp.SetActive(true);
            }
            UIControlUtil.SetLabelText(root, "SubTips" + count, Localization.Get("ToolTips_Quality" + (count + 1)));
        }

        CoreUtility.findGameObject(root, "SaleText").GetComponent<UILabel>().text
            = item.ClientData.SellPrice.ToString();

        GameObject DaMoStarObj = CoreUtility.findGameObject(root, "DaMoStar");
        int DaMoStarNumber = (int)ItemUtil.GetDaMoStarLevel(item.ServerData.HpDamo);
        // Star i is hidden when i exceeds the level from HpDamo; shown stars use star_m_01 when i
        // is at most level minus 10 and star_m_03 otherwise.
        for (int i = 1; i <= 10; i++)
        {
            UISprite StarSprite = CoreUtility.findGameObjectComponent<UISprite>(DaMoStarObj, "Star_" + i);
            if (DaMoStarNumber < i)
            {
                StarSprite.enabled = false;
            }
            else
            {
                StarSprite.enabled = true;
                // Example: level 13 gives stars 1–3 as star_m_01 and 4–10 as star_m_03; level 6
                // shows stars 1–6 as star_m_03 and hides 7–10.
                if (DaMoStarNumber - 10 >= i)
                { 
                    StarSprite.spriteName = "star_m_01"; 
                }
                else
                { 
                    StarSprite.spriteName = "star_m_03";
                }
            }
        }
    }
}
