using System;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// Item rules and art names the screens share: equipment attack, HP and power from strengthening
/// and polishing (damo), item kinds, special item ids, quality frames, heads and dragon soul art.
/// Percent-like values (damo, the *Per attributes) are in thousandths.
/// </summary>
public static class ItemUtil
{
    public enum SpecialItemId : uint
    {
        Reecharge98Gift = 40098,
    }

    /// <summary>
    /// Award amounts above this are shown in ten thousands.
    /// </summary>
    public const uint ExpMoneyDiffNum = 100000;

    /// <summary>
    /// Dragon soul experience pills, small to large.
    /// </summary>
    public static readonly uint[] ExpPill = new uint[] { 20301, 20302, 20303 };

    /// <summary>
    /// Soul tokens got from sacrificing dragon souls: gold, blue, red.
    /// </summary>
    public static readonly uint[] SoulTokenId = new uint[] { 20401, 20402, 20403 };

    /// <summary>
    /// The extra attributes an equipment can carry (ItemData field names), as fumo shows them.
    /// </summary>
    public static readonly string[] ItemExtraAttribute = new string[]
    {
        "HpMaxPer", "AttackPer", "DragonSoulAttPer", "DragonSoulHpMaxPer", "CritPer", "ResistPer", "VampirePer", "AntiPer",
    };

    public static readonly string[] dragonSoul_group = new string[] { "", "DragonSoul_Group1", "DragonSoul_Group2", "DragonSoul_Group3", "DragonSoul_Group4" };
    public static readonly string[] dragonSoul_groupBg = new string[] { "", "DragonSoul_GroupBg1", "DragonSoul_GroupBg2", "DragonSoul_GroupBg3", "DragonSoul_GroupBg4" };
    public static readonly string[] dragonSoul_groupMask = new string[] { "", "DragonSoul_GroupMask1", "DragonSoul_GroupMask2", "DragonSoul_GroupMask3", "DragonSoul_GroupMask4" };
    public static readonly string[] dragonSoul_fightBg = new string[] { "", "DragonSoul_FightBg1", "DragonSoul_FightBg2", "DragonSoul_FightBg3", "DragonSoul_FightBg4" };
    public static readonly string[] dragonSoulIconBg = new string[] { "", "DragonSoul_IconBg1", "DragonSoul_IconBg2", "DragonSoul_IconBg3", "DragonSoul_IconBg4" };
    public static readonly string[] dragonSoul_quality = new string[] { "", "DragonSoul_Quality1", "DragonSoul_Quality2", "DragonSoul_Quality3", "DragonSoul_Quality4", "DragonSoul_Quality5", "DragonSoul_Quality6" };
    /// <summary>
    /// By group, then by role (none, warrior, rabbi).
    /// </summary>
    public static readonly string[][] dragonSoulIcon = new string[][]
    {
        new string[] { "", "", "" },
        new string[] { "", "DragonSoul_Icon1_1", "DragonSoul_Icon1_2" },
        new string[] { "", "DragonSoul_Icon2_1", "DragonSoul_Icon2_2" },
        new string[] { "", "DragonSoul_Icon3_1", "DragonSoul_Icon3_2" },
        new string[] { "", "DragonSoul_Icon4_1", "DragonSoul_Icon4_2" },
    };

    static Dictionary<uint, ClientItemData> s_SharedTempItems = new Dictionary<uint, ClientItemData>();

    /// <summary>
    /// Attack of an equipment: the row's attack, plus its step per strengthen level and per
    /// segment, raised by the damo thousandths.
    /// </summary>
    public static uint CalcAttack(EquipDataEntry entry, uint strengLevel, uint strengSegment, uint damo, uint qualityLevel)
    {
        if (null == entry)
        {
            return 0;
        }
        ulong value = entry.Attack + (ulong)entry.AddAttack * strengLevel + (ulong)entry.AddAttackSegment * strengSegment;
        return (uint)(value + value * damo / 1000);
    }

    public static uint CalcHpMax(EquipDataEntry entry, uint strengLevel, uint strengSegment, uint damo, uint qualityLevel)
    {
        if (null == entry)
        {
            return 0;
        }
        ulong value = entry.HpMax + (ulong)entry.AddHpMax * strengLevel + (ulong)entry.AddHpMaxSegment * strengSegment;
        return (uint)(value + value * damo / 1000);
    }

    /// <summary>
    /// Fighting power: attack counts whole, HP a tenth, and each thousandth of the extra
    /// attributes a tenth of a point.
    /// </summary>
    public static uint CalcPower(uint hp, uint attack, uint dragonSoulAttPer, uint dragonSoulHpMaxPer, uint attackPer, uint hpMaxPer,
        uint critPer, uint resistPer, uint vampirePer, uint antiPer)
    {
        ulong per = (ulong)dragonSoulAttPer + dragonSoulHpMaxPer + attackPer + hpMaxPer + critPer + resistPer + vampirePer + antiPer;
        return (uint)(attack + hp / 10 + per / 10);
    }

    /// <summary>
    /// The part of a total that the damo thousandths added: total * damo / (1000 + damo).
    /// </summary>
    public static uint SplitDaMoValue(uint total, uint damo)
    {
        return (uint)((ulong)total * damo / (1000 + (ulong)damo));
    }

    /// <summary>
    /// One star for each 50 thousandths (5%), ten stars at most.
    /// </summary>
    public static uint GetDaMoStarLevel(uint damo)
    {
        return Math.Min(10u, damo / 50);
    }

    public static uint GetDaMoStarPercent(uint damo)
    {
        return damo / 10;
    }

    /// <summary>
    /// The damo an equipment of this quality can reach: two stars a grade.
    /// </summary>
    public static uint GetMaxDaMoValue(ItemQualityType quality)
    {
        return (uint)quality * 100;
    }

    public static bool hasAttackProperty(ItemSubType type)
    {
        return ItemGeneralType.ItemGeneType_Weapon == item_define.getGeneralType(type) || ItemSubType.ItemSubType_Ornament == type;
    }

    public static bool hasHpMaxProperty(ItemSubType type)
    {
        return ItemGeneralType.ItemGeneType_Equip == item_define.getGeneralType(type);
    }

    public static bool IsEquipOrWeapon(ClientItemData item)
    {
        if (null == item || null == item.ClientData)
        {
            return false;
        }
        ItemGeneralType type = item.GetItemGeneralType();
        return ItemGeneralType.ItemGeneType_Equip == type || ItemGeneralType.ItemGeneType_Weapon == type;
    }

    public static bool IsGiftItem(ClientItemData item)
    {
        return null != item && ItemSubType.ItemSubType_Gift == item.GetItemSubType();
    }

    public static bool IsMoneyOrExp(uint itemId)
    {
        return (uint)EPlayerAttributes.money == itemId || (uint)EPlayerAttributes.exp == itemId;
    }

    /// <summary>
    /// Things used straight from the bag.
    /// </summary>
    public static bool ItemCanUseInCommonPackage(ClientItemData item)
    {
        return null != item && null != item.ClientData && ItemGeneralType.ItemGeneType_Consumable == item.GetItemGeneralType();
    }

    /// <summary>
    /// True when the equipment carries the named extra attribute; value gets it.
    /// </summary>
    public static bool ItemHasAttribute(string name, ItemData data, ref uint value)
    {
        FieldInfo field = typeof(ItemData).GetField(name);
        if (null == data || null == field)
        {
            return false;
        }
        value = Convert.ToUInt32(field.GetValue(data));
        return 0 != value;
    }

    /// <summary>
    /// A temp equipment of the base id, set up by an equipment customisation row when its id is
    /// not 0.
    /// </summary>
    public static ClientItemData GenerateOneEquip(uint baseId, uint customizationId)
    {
        ClientItemData item = TSingleton<ItemManager>.Me.AddTempItemByBaseId1(baseId);
        EquipDataEntry equip = RCD.EquipDataEntry(baseId);
        if (null != equip)
        {
            item.ServerData.HpMax = equip.HpMax;
            item.ServerData.Attack = equip.Attack;
        }
        if (0 != customizationId)
        {
            EquipCustomization custom = RCD.EquipCustomization(customizationId);
            if (null != custom)
            {
                custom.ToUpdateClientItemData(item);
            }
        }
        return item;
    }

    /// <summary>
    /// One temp item a base id, made once and kept, for showing icons and tips.
    /// </summary>
    public static ClientItemData GetSharedTempItem(uint baseId)
    {
        ClientItemData item;
        if (!s_SharedTempItems.TryGetValue(baseId, out item) || null == TSingleton<ItemManager>.Me.GetTempItem(item.ItemThisID))
        {
            item = TSingleton<ItemManager>.Me.AddTempItemByBaseId1(baseId);
            s_SharedTempItems[baseId] = item;
        }
        return item;
    }

    /// <summary>
    /// The dragon soul group of a dragon ball (its id is the soul's active item id).
    /// </summary>
    public static ushort GetDragonBallGroup(uint itemId)
    {
        DragonSoulEntry entry = RCD.DragonSoulEntryByActiveID((int)itemId);
        return null != entry ? entry.Group : (ushort)0;
    }

    /// <summary>
    /// The dragon soul group of a dragon soul piece (through the chip that costs it).
    /// </summary>
    public static ushort GetDragonPieceGroup(uint itemId)
    {
        DragonSoulChip chip = RCD.GetDragonSoulChipByCostId(itemId);
        return null != chip ? GetDragonBallGroup(chip.ItemOne) : (ushort)0;
    }

    /// <summary>
    /// An equipment's Tag holds the male and female model names as "male;female"; one name
    /// serves both.
    /// </summary>
    public static string GetEquipTagBySex(string tag, Sex sex)
    {
        string[] tags = (tag ?? "").Split(';');
        return (Sex.Sex_Female == sex && tags.Length > 1) ? tags[1] : tags[0];
    }

    public static string GetHeadIcon(Role role)
    {
        return "Head_" + (int)role;
    }

    public static string GetHeadDisableIcon(Role role)
    {
        return "Head_" + (int)role + "_Disable";
    }

    public static string GetHead1Icon(Role role)
    {
        return "Head1_" + (int)role;
    }

    /// <summary>
    /// Quality frame sprites: the prefix joined with a size by the callers, and the small frame.
    /// </summary>
    public static string GetQualityFrameNamePrefix(uint quality)
    {
        return "QualityFrame_" + quality;
    }

    public static string GetQualityFrameNameLow(uint quality)
    {
        return "QualityFrame_" + quality + "_Low";
    }
}
