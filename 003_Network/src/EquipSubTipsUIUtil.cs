/*
 * Fills the labels, sprites and icon of an equipment tooltip, finding each widget by child name
 * under a root object. FillEquipUIData is the entry point. It writes power, strengthen level,
 * step, icon and coloured name. It then picks which main stats to show from the item subtype and
 * lays out up to four sub-property rows. The other setters each write one area and can also be
 * called on their own.
 */
using UnityEngine;

public static class EquipSubTipsUIUtil
{
    /// <summary>
    /// Each main property row has three labels. add_value defaults to empty, so an older ValueAdd
    /// text is cleared when none is given.
    /// </summary>
    public static void SetMainProperty1(GameObject root, string tip, string value, string add_value = "")
    {
        UIControlUtil.SetLabelText(root, "MainProperty1", tip);
        UIControlUtil.SetLabelText(root, "MainProperty1Value", value);
        UIControlUtil.SetLabelText(root, "MainProperty1ValueAdd", add_value);
    }

    public static void SetMainProperty2(GameObject root, string tip, string value, string add_value = "")
    {
        UIControlUtil.SetLabelText(root, "MainProperty2", tip);
        UIControlUtil.SetLabelText(root, "MainProperty2Value", value);
        UIControlUtil.SetLabelText(root, "MainProperty2ValueAdd", add_value);
    }

    public static void SetStrengthLevel(GameObject root, string value)
    {
        CoreUtility.findGameObject(root, "Intensify").GetComponent<UILabel>().text = value;
    }

    /// <summary>
    /// This setter does nothing when root has no DaMoLevel label.
    /// </summary>
    public static void SetDaMoLevel(GameObject root, string value)
    {
        UILabel DaMoLevel = CoreUtility.findGameObjectComponent<UILabel>(root, "DaMoLevel");
        if (DaMoLevel)
        {
            DaMoLevel.text = value;
        }
    }

    public static void SetStepLevel(GameObject root, byte quality, uint quality_level)
    {
        // The key is ToolTips_Step plus the quality number, and quality_level fills its format
        // slot. For example, quality 3 and level 2 format ToolTips_Step3 with 2.
        string tip = Localization.Get("ToolTips_Step" + quality.ToString());
        tip = string.Format(tip, quality_level);
        string color = ColorStringUtil.GetColorByPropQualityType((ItemQualityType)quality);
        // A [FFFFFF] quality colour tag is swapped for [4C4C4C]; SetItemName does the same swap.
        if ("[FFFFFF]" == color)
        {
            color = "[4C4C4C]";
        }
        CoreUtility.findGameObject(root, "StepLevel").GetComponent<UILabel>().text = color + tip;
    }

    public static void SetPower(GameObject root, string value)
    {
        CoreUtility.findGameObjectComponent<UILabel>(root, "FightNum").text = value;
    }

    //设置相应的属性
    public static void SetSubProperty(GameObject root, int idx, string name, string value, string tips)
    {
        // Row idx uses labels SubProperty{idx}, SubProperty{idx}Value and SubTips{idx}.
        // FillEquipUIData passes rows 1 to 4.
        UILabel _name = CoreUtility.findGameObjectComponent<UILabel>(root, "SubProperty" + idx);
        UILabel _value = CoreUtility.findGameObjectComponent<UILabel>(root, "SubProperty" + idx + "Value");
        UILabel _tips = CoreUtility.findGameObjectComponent<UILabel>(root, "SubTips" + idx);

        _name.text = name;
        _value.text = value;
        _tips.text = tips;
    }

    public static void SetItemName(GameObject root, string itemName, ItemQualityType quality, uint damoVal)
    {
        string color = ColorStringUtil.GetColorByPropQualityType(quality);
        if ("[FFFFFF]" == color)
        {
            color = "[4C4C4C]";
        }
        CoreUtility.findGameObject(root, "ItemName").GetComponent<UILabel>().text = color + itemName;
    }

    public static void SetDaMoStar(GameObject root, uint damoVal)
    {
        GameObject DaMoStar = CoreUtility.findGameObject(root, "DaMoStar");
        if (null == DaMoStar)
        {
            return;
        }
        int level = (int)ItemUtil.GetDaMoStarLevel(damoVal);
        // Stars above the level are hidden, and from level 11 up the first level-10 stars use
        // star_m_01. For example, level 13 shows all ten stars, with stars 1-3 as star_m_01 and
        // 4-10 as star_m_03. Level 5 shows stars 1-5 as star_m_03.
        for (int i = 1; i <= 10; ++i)
        {
            UISprite sp = CoreUtility.findGameObjectComponent<UISprite>(DaMoStar, "Star_" + i);
            if (level < i)
            {
                sp.enabled = false;
            }
            else
            {
                sp.enabled = true;
                if (level - 10 >= i)
                {
                    sp.spriteName = "star_m_01";
                }
                else
                {
                    sp.spriteName = "star_m_03";
                }
            }
        }
    }

    public static void FillEquipUIData(GameObject root, ClientItemData item)
    {
        SetDaMoLevel(root, "");
        SetPower(root, item.ServerData.Power.ToString());
        SetStrengthLevel(root, "Lv" + item.ServerData.StrengLevel);
        SetStepLevel(root, item.ClientData.Quality, item.ServerData.QualityLevel);
        CoreUtility.findGameObject(root, "Icon").GetComponent<UIItemGrid>().SetGridItem(item);
        SetItemName(root, item.ClientData.Name, (ItemQualityType)item.ClientData.Quality, item.ServerData.HpDamo);
        ItemSubType type = item.GetItemSubType();
        bool hasAttack = ItemUtil.hasAttackProperty(type);
        bool hasHp = ItemUtil.hasHpMaxProperty(type);
        // Attack only or HpMax only fills row 1 and blanks row 2. Both fill row 1 with attack and
        // row 2 with HpMax. Neither leaves both rows untouched.
        if (hasAttack && !hasHp)
        {
            SetMainProperty1(root, Localization.Get("Text_AttackPer"), item.ServerData.Attack.ToString());
            SetMainProperty2(root, "", "", "");
        }
        else if (hasHp && !hasAttack)
        {
            SetMainProperty1(root, Localization.Get("Text_HpMaxPer"), item.ServerData.HpMax.ToString());
            SetMainProperty2(root, "", "", "");
        }
        else if (hasHp)
        {
            if (hasAttack)
            {
                SetMainProperty1(root, Localization.Get("Text_AttackPer"), item.ServerData.Attack.ToString());
                SetMainProperty2(root, Localization.Get("Text_HpMaxPer"), item.ServerData.HpMax.ToString());
            }
        }

        EquipRandEntry equipEntry = RCD.EquipRandEntry();
        // Without the table the sub-property rows keep their previous contents.
        if (equipEntry == null)
        {
            return;
        }
        uint subAttrNum = equipEntry[(ItemQualityType)item.ClientData.Quality];//可以拥有的副属性个数

        int subAttrIdx = 1;//排序号
        foreach (string it in ItemUtil.ItemExtraAttribute)
        {
            uint val = 0;
            if (ItemUtil.ItemHasAttribute(it, item.ServerData, ref val))
            {
                // Rows fill from 1 in ItemExtraAttribute order. The value is in tenths of a
                // percent, so 125 shows as +12.5%.
                SetSubProperty(root, subAttrIdx, Localization.Get("Text_" + it),
                     ColorStringUtil.GetItemAttributeColor(val) + "+" + ((float)val / 10).ToString("F1") + "%", "");
                ++subAttrIdx;
            }
        }
        // Rows left within the count this quality allows show NotHas.
        for (; subAttrIdx <= subAttrNum; ++subAttrIdx)
        {
            SetSubProperty(root, subAttrIdx, "", "", Localization.Get("NotHas"));
        }
        // Rows past the allowed count, up to 4, show ToolTips_Quality with idx+1, e.g. row 3 reads
        // ToolTips_Quality4.
        for (; subAttrIdx <= 4; ++subAttrIdx)
        {
            SetSubProperty(root, subAttrIdx, "", "", Localization.Get("ToolTips_Quality" + (subAttrIdx + 1)));
        }
    }
}
