/*
 * Shows the player's combat power split into equipment, the strongest equipped dragon soul and the
 * remainder, and sends a set of upgrade buttons to the panels that perform each upgrade. Each time
 * the panel is enabled it first refreshes the small flag sprite on every button. It then fills the
 * equipment and dragon soul sections and finally shows the character's own power minus those two
 * sums. Each button carries an integer in its NGUIX_UIUserData, which is used as an IntensifyType
 * when the button is clicked and as the suffix of a CheckShowUpFlag_ method found by reflection.
 * The dragon soul section records which soul it shows, and the dragon soul click handlers reuse
 * that id.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Reflection;

public class IntensifyPanel : PanelBase
{
    public static IntensifyPanel Me;
    /// <summary>
    /// Container whose direct children are the upgrade buttons; it is found in OnPanelAttach and
    /// read by CheckIntensifyWay, which does nothing while it is null.
    /// </summary>
    private GameObject IntensifyWay;
    /// <summary>
    /// this_id of the soul last shown by SetDragonSoulInfo, or 0 when none is equipped; the dragon
    /// soul cases in OnWayButtonClick look the soul up again by this id, so they depend on OnEnable
    /// having run first.
    /// </summary>
    private ushort m_CurShowSoulId = 0;

    public IntensifyPanel()
    {
        Me = this;
    }

    // Use this for initialization
    protected override void OnPanelAttach()
    {
        IsNeedShowPlayerCurrency = false;
        base.OnPanelAttach();
        IntensifyWay = CoreUtility.findGameObject(gameObject, "IntensifyWay");
    }

    public override void OnEnable()
    {
        base.OnEnable();
        
        // Order matters: both power sums must exist before SetPlayerInfo subtracts them, and
        // SetDragonSoulInfo refreshes m_CurShowSoulId, which the click handlers use.
        CheckIntensifyWay();
        uint weaponPower = SetWeaponInfo();
        uint soulPower = SetDragonSoulInfo();
        SetPlayerInfo(weaponPower + soulPower);
    }
    #region Ui Envent

    /// <summary>
    /// Sums Power over every item in the equip package and shows that sum. Only the item in cell
    /// position 1 also supplies the section's icon and quality frame. If no item sits in cell 1,
    /// the icon and frames keep whatever they showed before, because nothing here resets them.
    /// </summary>
    private uint SetWeaponInfo()
    {
        uint power = 0;
        Dictionary<uint, ClientItemData> equipList = TSingleton<ItemManager>.Me.GetClientItemDataByPackageType(PackageSubType.PackageSubType_Equip);
        foreach (ClientItemData data in equipList.Values)
        {
            power += data.ServerData.Power;

            if (data.GetCellPosition() == 1)
            {

                IconSource iconSource = RCD.IconSouce(data.ItemBaseID);
                UIControlUtil.SetSprite(gameObject, "EquipPower.Icon", iconSource.Imageset, iconSource.Image);

                UISprite Frame = CoreUtility.findGameObjectComponentX<UISprite>(gameObject, "EquipPower.QualityFrame");
                UISprite FrameLow = CoreUtility.findGameObjectComponentX<UISprite>(gameObject, "EquipPower.QualityFrameLow");
                // Qualities above 3 use the animated frame, whose sprite names start with the
                // quality prefix and begin at prefix + "1". Qualities 3 and below use the static
                // low frame, so quality 4 shows the animated frame and hides the low one.
                if (data.ClientData.Quality > 3)
                {
                    if (Frame)
                    {
                        string prefix = ItemUtil.GetQualityFrameNamePrefix(data.ClientData.Quality);
                        // A null or empty prefix leaves the animated frame disabled.
                        Frame.enabled = !string.IsNullOrEmpty(prefix);
                        Frame.spriteName = prefix + "1";
                        UISpriteAnimation spriteAnimation = Frame.GetComponent<UISpriteAnimation>();
                        spriteAnimation.namePrefix = prefix;
                    }
                    if (FrameLow)
                    {
                        FrameLow.enabled = false;
                    }
                }
                else
                {
                    if (Frame)
                    {
                        Frame.enabled = false;
                    }
                    if (FrameLow)
                    {
                        FrameLow.enabled = true;
                        FrameLow.spriteName = ItemUtil.GetQualityFrameNameLow(data.ClientData.Quality);
                    }
                }
            }
        }
        
        UIControlUtil.SetLabelText(gameObject, "EquipPower.FForceValLab", power.ToString());
        
        return power;
    }

    /// <summary>
    /// Picks the equipped dragon soul with the highest power among slots 0, 1 and 2 and skips empty
    /// slots. A tie keeps the earlier slot because the comparison is strict. Example: with powers
    /// 500, empty and 800, the result is still 500 after slot 1 and switches to 800 at slot 2.
    /// Returns the chosen soul's power, or hides the soul section and returns 0 when all three
    /// slots are empty.
    /// </summary>
    private uint SetDragonSoulInfo()
    {
        DragonSoulData data = TSingleton<DragonSoulManager>.Me.getDsDataByThisId(TSingleton<DragonSoulManager>.Me.EquipDragonSoulThisId[0]);
        if (data == null)
        {
            data = TSingleton<DragonSoulManager>.Me.getDsDataByThisId(TSingleton<DragonSoulManager>.Me.EquipDragonSoulThisId[1]);
        }
        else
        {
            DragonSoulData data2 = TSingleton<DragonSoulManager>.Me.getDsDataByThisId(TSingleton<DragonSoulManager>.Me.EquipDragonSoulThisId[1]);
            if (data2 != null && data.power < data2.power)
            {
                data = data2;
            }
        }

        if (data == null)
        {
            data = TSingleton<DragonSoulManager>.Me.getDsDataByThisId(TSingleton<DragonSoulManager>.Me.EquipDragonSoulThisId[2]);
        }
        else
        {
            DragonSoulData data3 = TSingleton<DragonSoulManager>.Me.getDsDataByThisId(TSingleton<DragonSoulManager>.Me.EquipDragonSoulThisId[2]);
            if (data3 != null && data.power < data3.power)
            {
                data = data3;
            }
        }
        
        // With no soul found, the remembered id is cleared, so the dragon soul buttons report that
        // none is equipped.
        if (data == null)
        {
            m_CurShowSoulId = 0;
            CoreUtility.findGameObjectX(gameObject, "DragonSoulPower.LvBg").SetActive(false);
            return 0;
        }

        //战力排名
        m_CurShowSoulId = data.this_id;      
        CoreUtility.findGameObjectX(gameObject, "DragonSoulPower.LvBg").SetActive(true);

        EntityBaseComponent me = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
        // Role_Num is the fallback when the player component is missing; the icon table is indexed
        // first by the soul's group and then by this role.
        Role mPlayerRole = Role.Role_Num;
        if (null != me)
        {
            mPlayerRole = me.GetValueT<Role>("Role", Role.Role_Num);
        }
        CoreUtility.findGameObjectComponentX<UISprite>(gameObject, "DragonSoulPower.LvBg.Icon").spriteName = ItemUtil.dragonSoulIcon[((int)data.Entry.Group)][((int)mPlayerRole)];
        UIControlUtil.SetLabelText(gameObject, "DragonSoulPower.LvBg.LevelValLab", "Lv" + data.level.ToString());

        UIControlUtil.SetLabelText(gameObject, "DragonSoulPower.DsQualityIcon", Localization.Get("Soul_Quality" + data.quality.ToString()));
        
        CoreUtility.findGameObjectComponentX<UILabel>(gameObject, "DragonSoulPower.FForceValLab").text = data.power.ToString();

        return data.power;
    }


    /// <summary>
    /// Shows the character's own power: the player's total Power minus subPower, which is the
    /// equipment plus soul sum from OnEnable. The subtraction happens only when the total is
    /// strictly greater, so the unsigned value cannot wrap. For example, 12000 and 5000 show 7000,
    /// while 4000 and 5000 show 4000. Nothing is updated when the main player component is missing.
    /// </summary>
    private void SetPlayerInfo(uint subPower)
    {
        MainPlayerBaseComponent comp = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();

        if (null == comp)
        {
            return;
        }

        // Role_Warrior is the default used when the component has no Role value.
        CoreUtility.findGameObjectComponentX<UISprite>(gameObject, "CharactorPower.Char_Icon").spriteName = ItemUtil.GetHead1Icon(comp.GetValueT<Role>("Role", Role.Role_Warrior));
        uint power = comp.GetValueT<uint>("Power", 0);
        if(power > subPower)
        {
            power -= subPower;
        }
        UIControlUtil.SetLabelText(gameObject, "CharactorPower.Char_Power", power.ToString());
    }

    /// <summary>
    /// Handles a click on an upgrade button by the IntensifyType stored in its NGUIX_UIUserData.
    /// Most cases first check a UIControlEnable level requirement. A missing config or player
    /// returns silently. A player level below the requirement posts a localized message formatted
    /// with the required level and returns. Only cases that reach break go on to ClosePanel, so
    /// failed checks and unknown types leave this panel open.
    /// </summary>
    void OnWayButtonClick(GameObject obj)
    {
        if (null == obj)
        {
            return;
        }
        
        NGUIX_UIUserData comp = obj.GetComponent<NGUIX_UIUserData>();
        // An IntValue of 0 means the button has no assigned type.
        if(null == comp || comp.IntValue == 0)
        {
            return;
        }

        switch((IntensifyType)comp.IntValue)
        {
            case IntensifyType.EquipStrength://强化
            {
                // The four equipment cases differ only in the config id, the tip key and the
                // OperateType passed to OperateEquipPanel.
                UIControlEnable equip = RCD.UIControlEnable(104);
                if(equip == null)
                {
                    return;
                }
                EntityBaseComponent otherPlayer = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
                if (null == otherPlayer)
                {
                    return;
                }
                uint level = otherPlayer.GetValueT<uint>("Level", 0);
                if ((long)level < equip.Level)
                {
                    string tips = Localization.Get("Melting_StrengthTips1");
                    tips = string.Format(tips, equip.Level);
                    TSingleton<ChatManager>.Me.AddSystemChannelMessage("[C9AC80]" + tips);
                    return;
                }
                OperateEquipPanel.Me.StrengthWeaponDirectly(OperateType.OperateType_Strengthen);
                break; 
            }
            case IntensifyType.EquipEat://升阶
            {
                UIControlEnable equip = RCD.UIControlEnable(108);
                if (equip == null)
                {
                    return;
                }
                EntityBaseComponent otherPlayer = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
                if (null == otherPlayer)
                {
                    return;
                }
                uint level = otherPlayer.GetValueT<uint>("Level", 0);
                if ((long)level < equip.Level)
                {
                    string tips = Localization.Get("Melting_StrengthTips2");
                    tips = string.Format(tips, equip.Level);
                    TSingleton<ChatManager>.Me.AddSystemChannelMessage("[C9AC80]" + tips);
                    return;
                }
                OperateEquipPanel.Me.StrengthWeaponDirectly(OperateType.OperateType_UpQuality);
                break; 
            }
            case IntensifyType.EquipRebuild://打磨
            {
                UIControlEnable equip = RCD.UIControlEnable(113);
                if (equip == null)
                {
                    return;
                }
                EntityBaseComponent otherPlayer = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
                if (null == otherPlayer)
                {
                    return;
                }
                uint level = otherPlayer.GetValueT<uint>("Level", 0);
                if ((long)level < equip.Level)
                {
                    string tips = Localization.Get("Melting_StrengthTips3");
                    tips = string.Format(tips, equip.Level);
                    TSingleton<ChatManager>.Me.AddSystemChannelMessage("[C9AC80]" + tips);
                    return;
                }
                OperateEquipPanel.Me.StrengthWeaponDirectly(OperateType.OperateType_DaMo);
                break;
            }
            case IntensifyType.EquipAddProperty://附魔
            {
                UIControlEnable equip = RCD.UIControlEnable(109);
                if (equip == null)
                {
                    return;
                }
                EntityBaseComponent otherPlayer = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
                if (null == otherPlayer)
                {
                    return;
                }
                uint level = otherPlayer.GetValueT<uint>("Level", 0);
                if ((long)level < equip.Level)
                {
                    string tips = Localization.Get("Melting_StrengthTips4");
                    tips = string.Format(tips, equip.Level);
                    TSingleton<ChatManager>.Me.AddSystemChannelMessage("[C9AC80]" + tips);
                    return;
                }
                OperateEquipPanel.Me.StrengthWeaponDirectly(OperateType.OperateType_FuMo);
                break;
            }
            case IntensifyType.DragonExchange://龙魂兑换
            {
                DragonSoulExchangePanel.Me.ShowPanel();
                break;
            }
            case IntensifyType.DragonUpLevel://龙魂升级
            case IntensifyType.DragonFeed://龙魂吞噬
            {
                // DragonUpLevel and DragonFeed share this case, and both open the list panel on
                // the soul currently shown in this panel.
                DragonSoulData data = TSingleton<DragonSoulManager>.Me.getDsDataByThisId(m_CurShowSoulId);
                if(data == null)
                {
                    BroadcastPanel.Me.AddBroadcastText("[C9AC80]" + Localization.Get("Soul_NotEquip"));
                    return;
                }

                DragonSoulListPanel.Me.ShowCurrDragonSoulPanel(data, DragonSoulListPanel.DragonSoulShowType.DragonSoulShowType_Normal);
                break;
            }
            case IntensifyType.DragonRealize://龙魂领悟
            {
                DragonSoulData data = TSingleton<DragonSoulManager>.Me.getDsDataByThisId(m_CurShowSoulId);
                if (data == null)
                {
                    BroadcastPanel.Me.AddBroadcastText("[C9AC80]" + Localization.Get("Soul_NotEquip"));
                    return;
                }

                UIControlEnable skillcontrol = RCD.UIControlEnable(110);
                if (skillcontrol == null)
                {
                    return;
                }

                // Prefers the shown soul when its level meets the requirement; otherwise it takes
                // the first equipped slot whose soul does. Example: with requirement 30, shown
                // soul level 20, slot 0 level 10 and slot 1 level 35, the slot 1 soul is chosen.
                // If no soul qualifies, a message with the required level is posted.
                DragonSoulData accordData = null;
                if (data.level >= skillcontrol.Level)
                    accordData = data;
                else
                {
                    for(int i = 0; i < TSingleton<DragonSoulManager>.Me.EquipDragonSoulThisId.Length; ++i)
                    {
                        DragonSoulData equipped = TSingleton<DragonSoulManager>.Me.getDsDataByThisId(TSingleton<DragonSoulManager>.Me.EquipDragonSoulThisId[i]);
                        if (equipped != null && equipped.level >= skillcontrol.Level)
                        {
                            accordData = equipped;
                            break;
                        }
                    }
                }

                if (accordData == null)
                {
                    string tips = Localization.Get("Soul_LingWuLevelLimit");
                    tips = string.Format(tips, skillcontrol.Level);
                    TSingleton<ChatManager>.Me.AddSystemChannelMessage("[C9AC80]" + tips);
                    return;
                }
                else
                {
                    DragonSoulListPanel.Me.ShowCurrDragonSoulPanel(accordData, DragonSoulListPanel.DragonSoulShowType.DragonSoulShowType_Normal);
                }

                break;
            }
            case IntensifyType.DragonStone://龙魂镶嵌
            {
                DragonSoulData data = TSingleton<DragonSoulManager>.Me.getDsDataByThisId(m_CurShowSoulId);
                if(null == data)
                {
                    BroadcastPanel.Me.AddBroadcastText("[C9AC80]" + Localization.Get("Soul_NotEquip"));
                    return;
                }

                UIControlEnable soulStone = RCD.UIControlEnable(122);
                if (soulStone == null)
                {
                    return;
                }
                EntityBaseComponent me = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
                if (null == me)
                {
                    return;
                }
                uint level = me.GetValueT<uint>("Level", 0);
                if (level < soulStone.Level)
                {
                    string ms = Localization.Get("Soul_StoneLevelLimit");
                    ms = string.Format(ms, soulStone.Level);
                    // This case reports through the broadcast panel, while the equipment cases
                    // post to the system chat channel.
                    BroadcastPanel.Me.AddBroadcastText("[C9AC80]" + ms);
                    return;
                }

                DragonSoulListPanel.Me.ShowCurrDragonSoulPanel(data, DragonSoulListPanel.DragonSoulShowType.DragonSoulShowType_Stone);
                break;
            }
            case IntensifyType.UpLevel_Level://升级
            {
                WorldMapPanel.Me.ShowPanel();
                break;
            }
            case IntensifyType.SkillUpLevel://技能升级
            {
                SkillPanel.Me.ShowPanel();
                break;
            }
            case IntensifyType.Wish:
            {
                // Unlike the other gated cases, a missing config or player skips the level check
                // here, and WishPanel opens anyway.
                UIControlEnable ctrl = RCD.UIControlEnable(115);
                EntityBaseComponent me = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
                if(null != me && ctrl != null)
                {
                    uint level = me.GetValueT<uint>("Level", 0);
                    if (level < ctrl.Level)
                    {
                        string ms = Localization.Get("Wish_WishNotOpen");
                        ms = string.Format(ms, ctrl.Level);
                        BroadcastPanel.Me.AddBroadcastText("[C9AC80]" + ms);
                        return;
                    }
                }
                WishPanel.Me.ShowPanel();
                break;
            }
            default:
            {
                return;
            }
        }
         
        // Reached only through a break, after a target panel has been shown.
        ClosePanel();
    }

    #endregion

    #region upFlag
    /// <summary>
    /// Sets the flag sprite named Sprite under each direct child of IntensifyWay. A child without
    /// user data, or with IntValue 0, gets its flag hidden. Otherwise the private instance method
    /// named CheckShowUpFlag_ plus IntValue is looked up, so IntValue 7 calls CheckShowUpFlag_7,
    /// and its bool result decides the flag. If no such method exists the flag stays hidden, so
    /// these methods must remain private, parameterless, bool-returning instance methods with
    /// unchanged names.
    /// </summary>
    private void CheckIntensifyWay()
    {
        if (null == IntensifyWay)
        {
            return;
        }

        foreach (Transform tf in IntensifyWay.transform)
        {
            NGUIX_UIUserData data = tf.GetComponent<NGUIX_UIUserData>();
            if(null == data || data.IntValue == 0)
            {
                CoreUtility.findGameObject(tf.gameObject, "Sprite").SetActive(false);
                continue;
            }

            bool ret = false;
            MethodInfo mi = GetType().GetMethod("CheckShowUpFlag_" + data.IntValue.ToString(), BindingFlags.NonPublic | BindingFlags.Instance);
            if (null != mi)
            {
                ret = (bool)mi.Invoke(this, null);
            }

            CoreUtility.findGameObject(tf.gameObject, "Sprite").SetActive(ret);
        }

    }

    /// <summary>
    /// True when some equipped item's level is below the player's and the player's normal money
    /// covers the strengthen cost for that item's StrengLevel at its quality. An item whose cost
    /// row is missing is skipped. Returns false when there is no player component.
    /// </summary>
    private bool CheckShowUpFlag_1()//强化
    {
        EntityBaseComponent me = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
        if(null == me)
        {
            return false;
        }

        ulong money = TSingleton<ItemManager>.Me.GetMoney(MoneyKind.MoneyKind_Normal);
        uint level = 0;
        level = me.GetValueT<uint>("Level", 0);

        Dictionary<uint, ClientItemData> itemList = TSingleton<ItemManager>.Me.GetClientItemDataByPackageType(PackageSubType.PackageSubType_Equip);
        foreach (ClientItemData data in itemList.Values)
        {
            if(data.ServerData.Level < level)
            {
                EquipStrengthen eqs = RCD.EquipStrengthen(data.ServerData.StrengLevel);
                if(null != eqs && money >= eqs.GetCost((ItemQualityType)data.ClientData.Quality))
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// True when the common package holds any equipment or weapon whose quality is 1.
    /// </summary>
    private bool CheckShowUpFlag_2()//升阶
    {
        Dictionary<uint, ClientItemData> itemList = TSingleton<ItemManager>.Me.GetClientItemDataByPackageType(PackageSubType.PackageSubType_Common);
        foreach (ClientItemData data in itemList.Values)
        {
            if (ItemUtil.IsEquipOrWeapon(data) && data.ClientData.Quality == 1)
            {
                return true;
            }
        }

        return false;
    }

    private bool CheckShowUpFlag_3()//打磨
    {
        Some some = RCD.Some();
        if (some == null)
        {
            return false;
        }

        uint dmItem = TSingleton<ItemManager>.Me.GetItemCount(some.DamoCostItem, PackageSubType.PackageSubType_Common);
        Dictionary<uint, ClientItemData> items = TSingleton<ItemManager>.Me.GetClientItemDataByPackageType(PackageSubType.PackageSubType_Common);
        foreach (ClientItemData data in items.Values)
        {
            if (ItemUtil.IsEquipOrWeapon(data))
            {
                uint itemCost = some.DamoCostNum(ItemUtil.GetDaMoStarLevel(data.ServerData.HpDamo));
                if (itemCost <= dmItem)
                {
                    return true;
                }
            }
        }

        return true;
    }

    private bool CheckShowUpFlag_4()//附魔
    {
        Some some = RCD.Some();
        if (some == null)
        {
            return false;
        }

        uint fmItem = TSingleton<ItemManager>.Me.GetItemCount(some.FumoCostItem, PackageSubType.PackageSubType_Common);
        Dictionary<uint, ClientItemData> items = TSingleton<ItemManager>.Me.GetClientItemDataByPackageType(PackageSubType.PackageSubType_Common);
        foreach (ClientItemData data in items.Values)
        {
            if (ItemUtil.IsEquipOrWeapon(data))
            {
                uint itemCost = some.FomoCostNum(data.ClientData.Quality, 0);
                if (itemCost <= fmItem)
                {
                    return true;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// True when any item listed in ItemUtil.ExpPill has a positive count in the common package.
    /// </summary>
    private bool CheckShowUpFlag_5()//龙魂升级
    {
        foreach(uint expPill in ItemUtil.ExpPill)
        {
            if(TSingleton<ItemManager>.Me.GetItemCount(expPill, PackageSubType.PackageSubType_Common) > 0)
            {
                return true;
            }
        }

        return false;
    }

    private bool CheckShowUpFlag_6()//龙魂吞噬
    {
        return TSingleton<ItemManager>.Me.GetItemCount(1012, PackageSubType.PackageSubType_Common) != 0;
    }

    /// <summary>
    /// Checks every dragon soul held by the manager, not only equipped ones. Returns true when the
    /// translate, big or end translate skill at its current level has a CostSkillPoint that the
    /// manager's SkillPoint covers. A skill without a config row is skipped.
    /// </summary>
    private bool CheckShowUpFlag_7()//龙魂领悟
    {
        uint dsPoint = TSingleton<DragonSoulManager>.Me.SkillPoint;
        foreach (DragonSoulData data in TSingleton<DragonSoulManager>.Me.DragonSoulData.Values)
        {
            DragonSkill skill = RCD.DragonSkill(data.translate_skill.id, data.translate_skill.level);
            if(skill != null && skill.CostSkillPoint <= dsPoint)
            {
                return true;
            }

            DragonSkill skill2 = RCD.DragonSkill(data.big_skill.id, data.big_skill.level);
            if(skill2 != null && skill2.CostSkillPoint <= dsPoint)
            {
                return true;
            }

            DragonSkill skill3 = RCD.DragonSkill(data.end_translate_skill.id, data.end_translate_skill.level);
            if(skill3 != null && skill3.CostSkillPoint <= dsPoint)
            {
                return true;
            }
        }

        return false;
    }

    private bool CheckShowUpFlag_8()//龙魂锻造
    {
        return true;
    }

    private bool CheckShowUpFlag_9()//龙魂嵌石
    {
        foreach (DragonSoulChip chip in RCD.m_DragonSoulChip)
        {
            if(chip.CostItem != 0 && chip.CostNum != 0)
            {
                if(TSingleton<ItemManager>.Me.GetItemCount(chip.CostItem, PackageSubType.PackageSubType_Common) >= chip.CostNum)
                {
                    return true;
                }
            }
        }

        return true;
    }

    private bool CheckShowUpFlag_10()//龙魂组装
    {
        return true;
    }

    /// <summary>
    /// True when the player has skill points and some shortcut skill's next level (SkillLevel + 1)
    /// has a SkillEntry whose NeedSkillPoint those points cover. A skill with no next-level entry
    /// is skipped. Also returns false when the player skill component or the SkillPanel instance is
    /// missing.
    /// </summary>
    private bool CheckShowUpFlag_11()//技能升级
    {
        MainPlayerSkillComponent comp = EntityManager.Me.GetPlayerComponent<MainPlayerSkillComponent>();
        if (null == comp)
        {
            return false;
        }
        if (SkillPanel.Me == null) 
		{
			return false;
		}
		uint point = comp.GetValueT<uint>("SkillPoint", 0);
		if (point == 0)
        {
            return false;
        }
        foreach (ushort key in comp.m_SkillShortcutKey)
        {
            ClientSkillData skill = comp._GetSkillData(key);
            if (skill != null)
            {
                SkillEntry entry = RCD.SkillEntry(skill.SkillId, (ushort)(skill.SkillLevel + 1));
                if (entry != null)
                {
                    if (entry.NeedSkillPoint <= point)
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// True when either wish currency is currently free on WishPanel.
    /// </summary>
    private bool CheckShowUpFlag_12()//许愿
    {
        return WishPanel.Me.IsMoneyFree || WishPanel.Me.IsRealMoneyFree;
    }

    #endregion

}
