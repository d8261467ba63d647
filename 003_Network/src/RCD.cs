/*
 * Serves as the lookup layer over the configuration tables that the RCD partial class keeps in its
 * public static fields. Foreach walks those fields by reflection and hands each dictionary or
 * list, with its record and key types, to a callback; the loaders and get_record are built on it.
 * get_record indexes every table once, by record type and by field name, and SelectDic and
 * SelectTopList query through that index. The remaining accessors read one named table directly,
 * by dictionary lookup or by scanning a list. Most of them return null, an empty list or zero when
 * nothing matches, including before the tables have been loaded.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Reflection;
using UnityEngine;

//! Runtime configuration data register
//! 这个Class作为前端策划配置表的一个代理转接。以前这个类是通过lua来实现的，目前全面以C#语言重构。
//! 另外RCD类更多的是作为一个框架来使用。
public static partial class RCD
{
    /// <summary>
    /// A relative path, so File.Exists resolves it against the process's current directory and CSV
    /// loading depends on where the process runs from; load_from_csv tries this folder first.
    /// </summary>
    public const string csvPath = "../editordata/csv/";
    /// <summary>
    /// Fallback folder, consulted only when a table's file is absent from csvPath.
    /// </summary>
    public const string csvPath_client_only = "../editordata/client_only_csv/";

    /// <summary>
    /// Relative name of the binary package: the writer and the synchronous reader prefix
    /// ResManager.ResPath, and the coroutine reader passes it through ResManager.WWW_Path.
    /// </summary>
    public static string binaryPackagePath
    {
        get { return "data/csv_data.package"; }
    }

    /// <summary>
    /// Cache from record type to table, filled by get_record on its first call; when several fields
    /// share a record type (the three IconSource tables, for instance) only one of them stays
    /// reachable through this map.
    /// </summary>
    private static Dictionary<Type, ICollection> _rcd = null;
    /// <summary>
    /// Cache from field name, such as "m_SkillIconSource", to table, so a caller can pick one table
    /// among several that share a record type.
    /// </summary>
    private static Dictionary<string, ICollection> _rcd1 = null;

    /// <summary>
    /// Returns a table as a non-generic ICollection, found by field name when rcd_name is given and
    /// by record type otherwise; null when the matching cache has no entry.
    /// </summary>
    public static ICollection get_record(Type value_type, string rcd_name)
    {
        //第一次调用的时候初始化
        if (_rcd == null)
        {
            // The caches hold the fields' own collection objects; the loaders clear and refill
            // those same objects, so as long as the fields are not reassigned the entries stay
            // current after a reload and one build is enough.
            _rcd = new Dictionary<Type, ICollection>();
            _rcd1 = new Dictionary<string, ICollection>();
            // For a record type used by several fields, whichever of them Foreach visits last ends
            // up in _rcd; GetFields does not promise an order, so such tables should be fetched by
            // name.
            Foreach((field, dic, list, record_type, key_type) =>
            {
                // A field holding null arrives with both list and dic null and is left out of both
                // caches.
                if (list != null)
                {
                    _rcd[record_type] = list as ICollection;
                    _rcd1[field.Name] = list as ICollection;
                }
                else if (dic != null)
                {
                    _rcd[record_type] = dic as ICollection;
                    _rcd1[field.Name] = dic as ICollection;
                }
            });
        }

        ICollection collection = null;
        // A null or empty rcd_name selects the lookup by type; TryGetValue leaves collection null
        // on a miss.
        if (string.IsNullOrEmpty(rcd_name))
        {
            _rcd.TryGetValue(value_type, out collection);
        }
        else
        {
            _rcd1.TryGetValue(rcd_name, out collection);
        }
        return collection;
    }
    
    /// <summary>
    /// Callback shape for Foreach: at most one of dic and list is set, both being null when the
    /// field holds null; record_type is the element or value type and key_type is the dictionary
    /// key type, or null for lists.
    /// </summary>
    public delegate void RCD_FUNC(FieldInfo fieldInfo, IDictionary dic, IList list, Type record_type, Type key_type);
    public static void Foreach(RCD_FUNC func)
    {
        // Public and Static flags exclude private statics such as _rcd and _rcd1, and the
        // IsGenericType test below drops non-generic fields, so only the public generic tables are
        // visited.
        FieldInfo[] fields = typeof(RCD).GetFields(BindingFlags.Public | BindingFlags.Static);
        foreach(FieldInfo field in fields)
        {
            if (field.FieldType.IsGenericType)
            {
                try
                {
                    Type[] generic_param_types = field.FieldType.GetGenericArguments();
                    if (generic_param_types == null || generic_param_types.Length <= 0) continue;
                    var collection_object = field.GetValue(null) as ICollection;
                    // GetInterface with the bare name matches System.Collections.IDictionary,
                    // which Dictionary<,> implements; for Dictionary<uint, SkillEntry> the
                    // callback receives record_type SkillEntry and key_type uint.
                    if (field.FieldType.GetInterface("IDictionary") != null && generic_param_types.Length > 1)
                    {
                        func(field, collection_object as IDictionary, null, generic_param_types[1], generic_param_types[0]);
                        continue;
                    }
                    // Lists pass their single type argument as record_type, e.g. List<SkillCombo>
                    // gives SkillCombo, with key_type null.
                    if (field.FieldType.GetInterface("IList") != null && generic_param_types.Length > 0)
                    {
                        func(field, null, collection_object as IList, generic_param_types[0], null);
                        continue;
                    }
                }
                catch (System.Exception) { }
            }
        }
    }



    //![1] 优化建议。当key为uint的时候，用SelectDic来代替SelectTopList，这样的效果是O(1)，后者是O(n)
    public static RECORD SelectDic<TKEY, RECORD>(TKEY key) where RECORD : class
    {
        // Passes an empty name, so the table is chosen by RECORD's type alone.
        return SelectDic<TKEY, RECORD>(key, string.Empty);
    }

    public static RECORD SelectDic<TKEY, RECORD>(TKEY key, string rcd_name) where RECORD : class
    {
        // The cast yields null unless TKEY and RECORD exactly match the dictionary's type
        // arguments: SelectDic<uint, InstanceEntry> against the Dictionary<ushort, InstanceEntry>
        // returns null rather than converting the key, and a list table also gives null.
        IDictionary<TKEY, RECORD> dic = get_record(typeof(RECORD), rcd_name) as IDictionary<TKEY, RECORD>;
        if (dic == null)
        {
            return null;
        }
        RECORD result = null;
        // TryGetValue leaves result null when the key is absent.
        dic.TryGetValue(key, out result);
        return result;
    }

    //top list index selector
    public static RECORD SelectTopList<TFIELD, RECORD>(TFIELD field, string fieldName) where RECORD : class
    {
        // Passes an empty name, so the table is chosen by RECORD's type alone.
        return SelectTopList<TFIELD, RECORD>(field, fieldName, string.Empty);
    }

    /// <summary>
    /// The first record, in table order, whose field fieldName equals field.
    /// </summary>
    public static RECORD SelectTopList<TFIELD, RECORD>(TFIELD field, string fieldName, string rcd_name) where RECORD : class
    {
        // Works on either table kind: a dictionary is reduced to its Values, searched in the
        // dictionary's enumeration order, while a list is searched in stored order.
        System.Collections.IEnumerable records = get_record(typeof(RECORD), rcd_name) as System.Collections.IEnumerable;
        if (records is System.Collections.IDictionary)
        {
            records = ((System.Collections.IDictionary)records).Values;
        }
        // GetField finds only a public field with exactly this name; a property or a differently
        // cased name gives null and the method returns null.
        System.Reflection.FieldInfo info = typeof(RECORD).GetField(fieldName);
        if (records == null || info == null)
        {
            return null;
        }
        foreach (object record in records)
        {
            // object.Equals compares boxed values, so the argument's type must match the field's:
            // a uint field holding 5 does not equal an int 5 argument, and the search then finds
            // nothing.
            if (object.Equals(info.GetValue(record), field))
            {
                return (RECORD)record;
            }
        }
        return null;
    }

    public static ICollection<RECORD> SelectAll<RECORD>(string rcd_name, string where, string order)
    {
        return null;
    }

    //! 以下代码是工程化之后添加的C#容器操作函数

    public static DragonSkillBook DragonSkillBook(uint id)
    {
        // Linear scan in table order; the first record with a matching id is returned, null when
        // none matches or the list is empty.
        DragonSkillBook result = null;
        for (int i = 0, iMax = m_DragonSkillBook.Count; i < iMax; i++)
        {
            if (m_DragonSkillBook[i].id == id)
            {
                result = m_DragonSkillBook[i];
                break;
            }
        }

        return result;
    }

    /// <summary>
    /// Both bounds are inclusive: with rows [1,3] and [4,10], rank 3 matches the first row and rank
    /// 4 the second; where ranges overlap the earlier row wins, and a rank outside every range
    /// gives null.
    /// </summary>
    public static List<AwardItem> GetShadowPriceByRank(uint rank)
    {
        List<AwardItem> retVal = null;
        for (int i = 0, iMax = m_ShadowPrise.Count; i < iMax; i++)
        {
            if (rank >= m_ShadowPrise[i].MinLevel && rank <= m_ShadowPrise[i].MaxLevel)
            {
                // The record's own Awards list is handed out, so changes a caller makes to it
                // alter the loaded table.
                retVal = m_ShadowPrise[i].Awards;
                break;
            }
        }
        return retVal;
    }

    public static ActivityConfig ActivityConfig(uint id)
    {
        // First record whose Id equals id, in list order; null when none.
        ActivityConfig result = null;
        for (int i = 0, iMax = m_ActivityConfig.Count; i < iMax; i++)
        {
            ActivityConfig current = m_ActivityConfig[i];
            if (current.Id == id)
            {
                result = current;
                break;
            }
        }

        return result;
    }

    public static GiftItem GiftItem(uint id)
    {
        // Same first-match scan, comparing the record's lowercase id field.
        GiftItem result = null;
        for (int i = 0, iMax = m_GiftItem.Count; i < iMax; i++)
        {
            GiftItem item = m_GiftItem[i];
            if (item.id == id)
            {
                result = item;
                break;
            }
        }
        return result;
    }

    public static AutoTalk RandAutoTalk(uint groupId)
    {
        // Collects every line of the group into a new list, then picks one of them uniformly.
        var list = new List<AutoTalk>();
        for (int i = 0, imax = m_AutoTalk.Count; i < imax; ++i)
        {
            if (m_AutoTalk[i].Group == groupId)
            {
                list.Add(m_AutoTalk[i]);
            }
        }
        if (list.Count > 0)
        {
            // Random.Range with int arguments excludes the upper bound, so with three matches the
            // index is 0, 1 or 2; an unknown group skips this and gives null.
            return list[UnityEngine.Random.Range(0, list.Count)];
        }
        return null;
    }

    public static List<MovieInfo> MovieInfoList(uint groupid)
    {
        // Returns a new list of every record in the group, in table order; empty rather than null
        // when none match.
        var list = new List<MovieInfo>();
        for (int i = 0, imax = m_MovieInfo.Count; i < imax; ++i)
        {
            if (m_MovieInfo[i].Group == groupid)
            {
                list.Add(m_MovieInfo[i]);
            }
        }
        return list;
    }

    public static DragonFragmentShop DragonFragmentShop(uint id)
    {
        // Returns the first record with this Id straight from the loop; null after a full scan
        // without a match.
        for (int i = 0, iMax = m_DragonFragmentShop.Count; i < iMax; i++)
        {
            if (m_DragonFragmentShop[i].Id == id)
            {
                return m_DragonFragmentShop[i];
            }
        }

        return null;
    }

    public static DragonSacrifice DragonSacrifice(uint id)
    {
        // First record with this Id, in list order; null when none.
        for (int i = 0, iMax = m_DragonSacrifice.Count; i < iMax; i++)
        {
            if (m_DragonSacrifice[i].Id == id)
            {
                return m_DragonSacrifice[i];
            }
        }

        return null;
    }

    public static DragonSacrifice GetDragonSacrificeByStar(uint starNum)
    {
        // Matches on Star rather than Id, so when several rows share a star count only the first
        // is ever returned.
        for (int i = 0, iMax = m_DragonSacrifice.Count; i < iMax; i++)
        {
            if (m_DragonSacrifice[i].Star == starNum)
            {
                return m_DragonSacrifice[i];
            }
        }

        return null;
    }

    public static AssistText AssistText(uint id)
    {
        // First record with this Id; null when none.
        for (int i = 0, iMax = m_AssistText.Count; i < iMax; i++)
        {
            if (m_AssistText[i].Id == id)
            {
                return m_AssistText[i];
            }
        }
        return null;
    }

    public static AutoFightSkill AutoFightSkill(ushort id)
    {
        // Dictionary lookup by ushort key, so no scan; null on a miss.
        AutoFightSkill result = null;
        m_AutoFightSkill.TryGetValue(id, out result);
        return result;
    }

    public static ActivationKey ActivationKey(uint id)
    {
        ActivationKey result = null;
        // Scans every row with foreach and stops at the first Id match; null when none.
        foreach (ActivationKey item in m_ActivationKey)
        {
            if (item.Id == id)
            {
                result = item;
                break;
            }
        }
        return result;
    }

    public static GiftDataEntry GiftDataEntry(uint id)
    {
        GiftDataEntry result = null;
        // Same first-match scan over m_GiftDataEntry, comparing the lowercase id field.
        foreach (GiftDataEntry item in m_GiftDataEntry)
        {
            if (item.id == id)
            {
                result = item;
                break;
            }
        }
        return result;
    }

    public static FirstChargeGift FirstChargeGift(ushort id)
    {
        FirstChargeGift result = null;
        // The ushort argument is compared with each record's id; the first match ends the loop.
        for (int i = 0, iMax = m_FirstChargeGift.Count; i < iMax; i++)
        {
            if (id == m_FirstChargeGift[i].id)
            {
                result = m_FirstChargeGift[i];
                break;
            }
        }
        return result;
    }

    public static MallItem MallItem(uint id)
    {
        // result is never assigned, so it only supplies the null returned after a fruitless scan.
        MallItem result = null;
        for (int i = 0, iMax = m_MallItem.Count; i < iMax; i++)
        {
            if (m_MallItem[i].id == id)
                return m_MallItem[i];
        }

        return result;
    }
    public static EquipCustomization EquipCustomization(uint id)
    {
        // Returns the first record whose ID matches; null otherwise.
        EquipCustomization result = null;
        for (int i = 0, iMax = m_EquipCustomization.Count; i < iMax; i++)
        {
            if (m_EquipCustomization[i].ID == id)
                return m_EquipCustomization[i];
        }

        return result;
    }

    public static Well Well(uint id)
    {
        // Returns the first record whose ID matches; null otherwise.
        Well result = null;
        for (int i = 0, iMax = m_Well.Count; i < iMax; i++)
        {
            if (m_Well[i].ID == id)
                return m_Well[i];
        }

        return result;
    }

    public static DragonSoulChip DragonSoulChip(uint id)
    {
        // First chip whose id matches; null otherwise.
        DragonSoulChip result = null;
        for (int i = 0, iMax = m_DragonSoulChip.Count; i < iMax; i++)
        {
            if (id == m_DragonSoulChip[i].id)
                return m_DragonSoulChip[i];
        }

        return result;
    }

    public static DragonSoulChip GetDragonSoulChipByCostId(uint id)
    {
        // Searches by the chip's CostItem instead of its id; the first row using that cost item is
        // returned.
        DragonSoulChip result = null;
        for (int i = 0, iMax = m_DragonSoulChip.Count; i < iMax; i++)
        {
            if (id == m_DragonSoulChip[i].CostItem)
                return m_DragonSoulChip[i];
        }

        return result;
    }
    public static uint GetDragonBallIdByDragonPieceId(uint id)
    {
        // Same CostItem search as GetDragonSoulChipByCostId, returning the matched chip's ItemOne
        // instead of the chip; 0 when no chip uses this item.
        for (int i = 0, iMax = m_DragonSoulChip.Count; i < iMax; i++)
        {
            if (id == m_DragonSoulChip[i].CostItem)
                return m_DragonSoulChip[i].ItemOne;
        }

        return 0;
    }


    public static string SysString(uint id)
    {
        // Returns the record's Value, or an empty string when the id has no record.
        SysString result = null;
        m_SysStrings.TryGetValue(id, out result);
        if (result != null)
        {
            return result.Value;
        }
        return "";
    }

    public static GuildPvp GuildPvp()
    {
        // Reads the table as one settings row, the row whose Id is 1; null when that row is
        // missing.
        foreach (var item in m_GuildPvp)
        {
            if (1 == item.Id)
                return item;
        }
        return null;
    }

    public static GuildPvpConfig GuildPvpConfig(uint id)
    {
        // First config row whose Id matches; null when none.
        GuildPvpConfig result = null;
        foreach (GuildPvpConfig item in m_GuildPvpConfig)
        {
            if (id == item.Id)
            {
                result = item;
                break;
            }
        }
        return result;
    }




    public static SceneEnvConfig SceneEnvConfig(string scene_name)
    {
        // Keyed by scene name; a null scene_name makes TryGetValue throw ArgumentNullException
        // instead of returning null.
        SceneEnvConfig result = null;
        m_SceneEnvConfig.TryGetValue(scene_name, out result);
        return result;
    }

    public static EntityDisplayInfo EntityDisplayInfo(int id)
    {
        // Dictionary lookup by int id; null on a miss.
        EntityDisplayInfo result = null;
        m_EntityDisplayInfos.TryGetValue(id, out result);
        return result;
    }

    public static ItemDataEntry ItemDataEntry(uint id)
    {
        ItemDataEntry result = null;
        m_ItemDataEntry.TryGetValue(id, out result);
        return result;
    }

    public static EquipDataEntry EquipDataEntry(uint id)
    {
        EquipDataEntry result = null;
        m_EquipDataEntry.TryGetValue(id, out result);
        return result;
    }

    public static MapData MapData(uint id)
    {
        MapData result = null;
        m_MapData.TryGetValue(id, out result);
        return result;
    }

    public static IconSource IconSouce(uint id)
    {
        // Three IconSource tables exist; this reads m_IconSource, while the next two methods read
        // the skill and instance icon tables, each loaded from its own file.
        IconSource result = null;
        m_IconSource.TryGetValue(id, out result);
        return result;
    }

    public static IconSource SkillIconSouce(uint id)
    {
        // Reads m_SkillIconSource, loaded from SkillIconSource rather than the IconSource file.
        IconSource result = null;
        m_SkillIconSource.TryGetValue(id, out result);
        return result;
    }

    public static IconSource InstanceIconSource(uint id)
    {
        // Reads m_InstanceIconSource, loaded from InstanceIconSource.
        IconSource result = null;
        m_InstanceIconSource.TryGetValue(id, out result);
        return result;
    }

    public static SkillEntry SkillEntry(ushort skillId, ushort level)
    {
        // The table is keyed by UnionTools.merge of skill id then level; the loader builds merged
        // keys from two record fields in the same order, so the arguments must stay in this order.
        uint hash_key = UnionTools.merge(skillId, level);
        SkillEntry result = null;
        m_SkillEntry.TryGetValue(hash_key, out result);
        return result;
    }

    public static SkillEntry SkillEntry(uint skill_hash_key)
    {
        ushort skill_id = 0;
        ushort level = 0;
        // reduce splits the combined key, delivering level first and skill id second; the pair is
        // then merged again by the overload above to form the lookup key.
        UnionTools.reduce(skill_hash_key, out level, out skill_id);
        return SkillEntry(skill_id, level);
    }

    public static Spell Spell(uint id)
    {
        Spell result = null;
        // Dictionary lookup by uint id; null on a miss.
        m_Spell.TryGetValue(id, out result);
        return result;
    }

    public static InitAttributeEntry InitAttributeEntry(uint role, uint sex, uint level)
    {
        // First row whose Profession equals role and whose Level equals level; null when none.
        foreach (var item in m_InitAttributeEntry)
        {
            if (item.Profession == role && item.Level == level)
                return item;
        }

        return null;
    }

    public static SkillStatusEntry SkillStatusEntry(ushort status_id, ushort level)
    {
        // Merged key of status id then level, built like the SkillEntry key.
        uint hash_key = UnionTools.merge(status_id, level);
        SkillStatusEntry result = null;
        m_SkillStatusEntry.TryGetValue(hash_key, out result);
        return result;
    }

    public static SkillStatusEffect SkillStatusEffect(int id)
    {
        SkillStatusEffect result = null;
        // Dictionary lookup by int id; null on a miss.
        m_SkillStatusEffect.TryGetValue(id, out result);
        return result;
    }

    public static SysInfo SysInfo(uint id)
    {
        SysInfo result = null;
        // Dictionary lookup by uint id; null on a miss.
        m_SysInfo.TryGetValue(id, out result);
        return result;
    }

    public static Dictionary<string, ItemShowProperty> GetItemShowPropertyDic()
    {
        // Hands out the loaded dictionary itself; edits made by the caller change the shared
        // table.
        return m_ItemShowProperty;
    }

    public static NpcProperty NpcProperty(int id)
    {
        NpcProperty result = null;
        // Dictionary lookup by int id; null on a miss.
        m_NpcProperty.TryGetValue(id, out result);
        return result;
    }

    public static List<Shop> Shop(ushort id)
    {
        // m_Shop is keyed by a merged key, so the goods of one shop are collected by scanning
        // every value for a matching id; an empty list when there are none.
        List<Shop> result = new List<Shop>();
        foreach (Shop item in m_Shop.Values)
        {
            if (item.id == id)
            {
                result.Add(item);
            }
        }

        return result;
    }
    public static Shop Shop(ushort id, ushort goodid)
    {
        // Scans for the row whose id and GoodsID both match; null when absent.
        foreach (Shop item in m_Shop.Values)
        {
            if (item.id == id && item.GoodsID == goodid)
            {
                return item;
            }
        }

        return null;
    }

    public static InstanceEntry InstanceEntry(ushort id)
    {
        // Dictionary lookup by ushort id; null on a miss.
        InstanceEntry result = null;
        m_InstanceEntry.TryGetValue(id, out result);
        return result;
    }

    public static Dictionary<ushort, InstanceEntry>.ValueCollection AllInstanceEntry()
    {
        // Returns the dictionary's live ValueCollection, which reflects later reloads; enumerating
        // it while the table is being refilled throws.
        return m_InstanceEntry.Values;
    }

    public static InstanceGroupEntry InstanceGroup(ushort id)
    {
        // Dictionary lookup by group id; null on a miss.
        InstanceGroupEntry result = null;
        m_InstanceGroup.TryGetValue(id, out result);
        return result;
    }

    public static InstanceGroupEntry GetMyInstanceGroup(ushort instanceId)
    {
        // First group, in dictionary enumeration order, whose IncludeIdList contains the instance;
        // when an instance sits in several groups, which one comes back depends on that order.
        foreach (KeyValuePair<ushort, InstanceGroupEntry> item in m_InstanceGroup)
        {
            if (item.Value.IncludeIdList.Contains(instanceId))
                return item.Value;
        }
        return null;
    }

    public static List<ushort> GetAllInstanceGroupId()
    {
        // Copies the group ids into a new list, in dictionary enumeration order.
        List<ushort> ids = new List<ushort>();
        foreach (KeyValuePair<ushort, InstanceGroupEntry> kvp in m_InstanceGroup)
        {
            ids.Add(kvp.Key);
        }
        return ids;
    }

    public static DartLike DartLike(ushort id)
    {
        // m_DartLike carries no auto-load attribute, so none of the loaders fill it.
        DartLike result = null;
        m_DartLike.TryGetValue(id, out result);
        return result;
    }

    public static Welfare Welfare(ushort id)
    {
        Welfare result = null;
        // First row whose Id matches; null when none.
        for (int i = 0, iMax = m_Welfare.Count; i < iMax; i++)
        {
            if (m_Welfare[i].Id == id)
            {
                result = m_Welfare[i];
                break;
            }
        }

        return result;
    }

    public static ProfessionDefaultSkill ProfessionDefaultSkill(int role)
    {
        ProfessionDefaultSkill result = null;
        // Keyed by profession number; null on a miss.
        m_ProfessionDefaultSkill.TryGetValue(role, out result);
        return result;
    }

    public static DragonSoulEntry DragonSoulEntry(int id)
    {
        DragonSoulEntry result = null;
        // Lookup by the dictionary key; the two methods below search by ActiveItemId instead.
        m_DragonSoulEntry.TryGetValue(id, out result);
        return result;
    }

    public static ShadowAchievementPrise ShadowAchievementPrise(uint id)
    {
        // First row whose Id matches; null when none.
        for (int i = 0, iMax = m_ShadowAchievementPrise.Count; i < iMax; i++)
        {
            if (m_ShadowAchievementPrise[i].Id == id)
                return m_ShadowAchievementPrise[i];
        }
        return null;
    }

    public static DragonSoulEntry DragonSoulEntryByActiveID(int id)
    {
        DragonSoulEntry result = null;
        // Compares each value's ActiveItemId, not the dictionary key; the first match in
        // enumeration order is returned.
        foreach (DragonSoulEntry item in m_DragonSoulEntry.Values)
        {
            if (item.ActiveItemId == id)
            {
                result = item;
                break;
            }
        }

        return result;
    }

    public static DragonSoulEntry getDsEntryByBaseId(int nBaseId)
    {
        // Searches the same ActiveItemId field as DragonSoulEntryByActiveID, so both return the
        // same record for the same argument.
        foreach (DragonSoulEntry nValue in m_DragonSoulEntry.Values)
        {
            if (nValue.ActiveItemId == nBaseId)
                return nValue;
        }
        return null;
    }

    public static List<int> GetAllDragonSoulId()
    {
        // Copies the keys into a new list, so later changes to the table do not alter it.
        List<int> allIds = new List<int>(m_DragonSoulEntry.Keys);
        return allIds;
    }

    public static EquipStrengthen EquipStrengthen(uint id)
    {
        EquipStrengthen result = null;
        // Dictionary lookup by uint id; null on a miss.
        m_EquipStrengthen.TryGetValue(id, out result);
        return result;
    }

    public static GuildParam GuildParam(ushort id)
    {
        GuildParam result = null;
        // Dictionary lookup by ushort id; null on a miss.
        m_GuildParam.TryGetValue(id, out result);
        return result;
    }

    public static DragonSoulSkillChange DragonSoulSkillChange(ushort chgId, ushort skillId)
    {
        // Merged key of the change id then the skill id; swapping the arguments produces a
        // different key.
        uint key = UnionTools.merge(chgId, skillId);
        DragonSoulSkillChange result = null;
        m_DragonSoulSkillChange.TryGetValue(key, out result);
        return result;
    }

    public static QuestDaily QuestDaily(int id)
    {
        QuestDaily result = null;
        // Dictionary lookup by int id; null on a miss.
        m_QuestDaily.TryGetValue(id, out result);
        return result;
    }

    public static QuestAward QuestAward(int id)
    {
        QuestAward result = null;
        // Dictionary lookup by int id; null on a miss.
        m_QuestAward.TryGetValue(id, out result);
        return result;
    }


    public static QuestAward QuestAwardByInstanceid(uint instanceid)
    {
        // Compares each record's id field with instanceid instead of using the dictionary key;
        // first match in enumeration order, null when none.
        foreach (QuestAward at in m_QuestAward.Values)
        {
            if (instanceid == at.id)
                return at;
        }
        return null;
    }
    public static QuestLegend QuestLegend(int id)
    {
        QuestLegend result = null;
        m_QuestLegend.TryGetValue(id, out result);
        return result;
    }

    public static QuestLegend QuestLegendByInstanceid(uint instanceid)
    {
        // Same value scan as QuestAwardByInstanceid, over m_QuestLegend.
        foreach (QuestLegend at in m_QuestLegend.Values)
        {
            if (instanceid == at.id)
                return at;
        }
        return null;
    }

    public static GuildConfig GuildConfig(ushort id)
    {
        GuildConfig result = null;
        // Dictionary lookup by ushort id; null on a miss.
        m_GuildConfig.TryGetValue(id, out result);
        return result;
    }

    public static GuildShopConfig GuildShopConfig(ushort id)
    {
        GuildShopConfig result = null;
        // Dictionary lookup by ushort id; null on a miss.
        m_GuildShopConfig.TryGetValue(id, out result);

        return result;
    }

    public static OperaEntry OperaEntry(int id)
    {
        OperaEntry result = null;
        // Dictionary lookup by int id; null on a miss.
        m_OperaEntry.TryGetValue(id, out result);
        return result;
    }

    public static OperaSubtitleContent OperaSubtitleContent(int id)
    {
        OperaSubtitleContent result = null;
        // Dictionary lookup by int id; null on a miss.
        m_OperaSubtitleContent.TryGetValue(id, out result);
        return result;
    }

    public static ActiveFunction ActiveFunction(int id)
    {
        ActiveFunction result = null;
        // Dictionary lookup by int id; null on a miss.
        m_ActiveFunction.TryGetValue(id, out result);
        return result;
    }

    public static List<ActiveFunction> ActiveFunctions(int level)
    {
        // Probes the keys 1 through Count one by one, so every row is found only when the keys run
        // contiguously from 1: with keys 1, 2 and 5, Count is 3 and key 5 is never probed.
        List<ActiveFunction> result = new List<ActiveFunction>();
        // An empty table returns the new empty list without probing.
        if (m_ActiveFunction.Count == 0)
        {
            return result;
        }
        for (int i = 1; i <= m_ActiveFunction.Count; i++)
        {
            ActiveFunction func = ActiveFunction(i);
            if (func != null)
            {
                // Inclusive comparison: a function with ActiveLevel 10 is listed at level 10.
                if (func.ActiveLevel <= level)
                {
                    result.Add(func);
                }
            }
        }
        return result;
    }

    //根据功能名 获取该功能开放的等级
    public static int FunctionActiveLevel(string funcName)
    {
        // string.Equals here is ordinal and case-sensitive; the first match in enumeration order
        // gives its ActiveLevel, and 0 is returned when no function has that name.
        foreach (ActiveFunction item in m_ActiveFunction.Values)
        {
            if (string.Equals(item.Function, funcName))
            {
                return item.ActiveLevel;
            }
        }
        return 0;
    }

    public static List<SkillCombo> SkillCombo(ushort SkillId)
    {
        // A SkillId of 0 returns an empty list without scanning; otherwise every combo row of the
        // skill is collected in table order.
        List<SkillCombo> result = new List<SkillCombo>();
        if (SkillId == 0)
        {
            return result;
        }
        foreach (SkillCombo item in m_SkillCombo)
        {
            if (item.SkillId == SkillId)
            {
                result.Add(item);
            }
        }

        return result;
    }

    public static SkillCombo SkillCombo(ushort SkillId, ushort ComboSkillId)
    {
        // First row matching both the skill and its combo skill; null when none.
        foreach (SkillCombo item in m_SkillCombo)
        {
            if (item.SkillId == SkillId && item.ComboSkill == ComboSkillId)
            {
                return item;
            }
        }
        return null;
    }

    public static ComboSkillInSameShortcut ComboSkillInSameShortcut(ushort SkillId)
    {
        ComboSkillInSameShortcut result = null;
        // Dictionary lookup by skill id; null on a miss.
        m_ComboSkillInSameShortcut.TryGetValue(SkillId, out result);
        return result;
    }

    public static FontEffect FontEffect(ushort id)
    {
        FontEffect result = null;
        // Dictionary lookup by ushort id; null on a miss.
        m_FontEffect.TryGetValue(id, out result);
        return result;
    }

    public static NewFontEffect NewFontEffect(ushort id)
    {
        NewFontEffect result = null;
        // Dictionary lookup by ushort id; null on a miss.
        m_NewFontEffect.TryGetValue(id, out result);
        return result;
    }

    public static List<NpcTalkContent> NpcTalkContentByNpcId(uint npc_id)
    {
        // An npc_id of 0 returns an empty list at once; otherwise each talk row of that NPC is
        // collected in enumeration order.
        List<NpcTalkContent> result = new List<NpcTalkContent>();
        if (npc_id == 0)
        {
            return result;
        }
        foreach (NpcTalkContent item in m_NpcTalkContent.Values)
        {
            if (item.NpcId == npc_id)
            {
                result.Add(item);
            }
        }

        return result;
    }

    public static NpcTalkContent NpcTalkContent(uint Id)
    {
        NpcTalkContent result = null;
        // Dictionary lookup by uint id; null on a miss.
        m_NpcTalkContent.TryGetValue(Id, out result);
        return result;
    }

    public static InstanceRateEntry InstanceRateEntry()
    {
        // Reads the row stored under byte key 0; null when that row is absent.
        InstanceRateEntry result = null;
        m_InstanceRateEntry.TryGetValue(0, out result);
        return result;
    }

    public static VIP Vip(uint id)
    {
        VIP result = null;
        // Dictionary lookup by uint id; null on a miss.
        m_Vip.TryGetValue(id, out result);
        return result;
    }

    public static GameSet GameSet()
    {
        // Returns the row with Id 1; null when the table lacks it.
        GameSet retVal = null;
        foreach (GameSet record in m_GameSet)
        {
            if (1 == record.Id)
            {
                retVal = record;
                break;
            }
        }

        return retVal;
    }

    public static Some Some()
    {
        // A missing row with id 1 yields a fresh default Some, so unlike GameSet this accessor
        // does not return null.
        foreach (Some record in m_Some)
        {
            if (1 == record.id)
            {
                return record;
            }
        }
        return new Some();
    }

    public static EquipRandEntry EquipRandEntry()
    {
        // Reads the row stored under byte key 0; null when absent.
        EquipRandEntry result = null;
        m_EquipRandEntry.TryGetValue(0, out result);
        return result;
    }

    public static ScoreGift ScoreGift(ushort id)
    {
        ScoreGift result = null;
        // Dictionary lookup by ushort id; null on a miss.
        m_ScoreGift.TryGetValue(id, out result);
        return result;
    }

    public static List<ushort> ScoreGiftIds()
    {
        // Key 0 is left out; the other keys follow dictionary enumeration order.
        List<ushort> ids = new List<ushort>();
        foreach (ushort id in m_ScoreGift.Keys)
        {
            if (id == 0)
                continue;
            ids.Add(id);
        }
        return ids;
    }

    public static SumConsume SumConsume(ushort id)
    {
        SumConsume result = null;
        m_SumConsume.TryGetValue(id, out result);
        return result;
    }

    public static List<ushort> SumConsumeIds()
    {
        // Unlike ScoreGiftIds, every key is copied, 0 included.
        List<ushort> ids = new List<ushort>();
        foreach (ushort id in m_SumConsume.Keys)
        {
            ids.Add(id);
        }
        return ids;
    }

    public static SumRecharge SumRecharge(ushort id)
    {
        SumRecharge result = null;
        m_SumRecharge.TryGetValue(id, out result);
        return result;
    }

    public static List<ushort> SumRechargeIds()
    {
        // Every key is copied, in enumeration order.
        List<ushort> ids = new List<ushort>();
        foreach (ushort id in m_SumRecharge.Keys)
        {
            ids.Add(id);
        }
        return ids;
    }

    public static LevelGift LevelGift(ushort id)
    {
        LevelGift result = null;
        m_LevelGift.TryGetValue(id, out result);
        return result;
    }

    public static List<ushort> LevelGiftIds()
    {
        // Every key is copied, in enumeration order.
        List<ushort> ids = new List<ushort>();
        foreach (ushort id in m_LevelGift.Keys)
        {
            ids.Add(id);
        }
        return ids;
    }

    public static FontCss FontCss(string id)
    {
        // Keyed by string; a null id makes TryGetValue throw ArgumentNullException.
        FontCss result = null;
        m_FontCss.TryGetValue(id, out result);
        return result;
    }

    /// <summary>
    /// Reverse index from each resource name to the package that holds it; built from
    /// m_MutliEffectInOnePackage on the first call and kept afterwards, so a later reload of that
    /// table does not change it.
    /// </summary>
    static Dictionary<string, string> _MultiEffectInOnePackageReverse = null;
    public static string MultiEffectInOnePackage(string effect_name)
    {
        if (_MultiEffectInOnePackageReverse == null)
        {
            _MultiEffectInOnePackageReverse = new Dictionary<string, string>();
            foreach (MultiResourceInOnePackage r in m_MutliEffectInOnePackage.Values)
            {
                foreach (string s in r.AllResources)
                {
                    // When a resource is listed under several packages, the package enumerated
                    // last wins.
                    _MultiEffectInOnePackageReverse[s] = r.Package;
                }
            }
        }

        string result = "";
        // On a miss TryGetValue overwrites result with null, so an unknown name returns null
        // rather than the empty string.
        _MultiEffectInOnePackageReverse.TryGetValue(effect_name, out result);
        return result;
    }

    public static DragonSoulShowInfo DragonSoulShowInfo(string name)
    {
        DragonSoulShowInfo result = null;
        // Keyed by name string; null on a miss.
        m_DragonSoulShowInfo.TryGetValue(name, out result);
        return result;
    }

    public static NpcExhibitEffect NpcExhibitEffect(uint npc_id)
    {
        NpcExhibitEffect result = null;
        // Lookup by NPC id; null on a miss.
        m_NpcExhibitEffect.TryGetValue(npc_id, out result);
        return result;
    }

    public static SoundClipEntry SoundClipEntry(int id)
    {
        SoundClipEntry result = null;
        m_SoundClipEntry.TryGetValue(id, out result);
        return result;
    }

    public static SubSkillType SubSkillType(int id)
    {
        SubSkillType result = null;
        m_SubSkillType.TryGetValue(id, out result);
        return result;
    }

    public static SysPlacardCfg GetSysPlacardCfg(ushort Id)
    {
        SysPlacardCfg result = null;
        // Dictionary lookup by ushort id; null on a miss.
        m_SysPlacardCfg.TryGetValue(Id, out result);
        return result;
    }

    public static Dictionary<ushort, SysPlacardCfg> GetSysPlacardCfg_Dict()
    {
        // Returns the loaded dictionary itself; callers share and can change it.
        return m_SysPlacardCfg;
    }

    public static NewPlayerGuide NewPlayerGuide(int guide_id)
    {
        NewPlayerGuide result = null;
        // Dictionary lookup by guide id; null on a miss.
        m_NewPlayerGuide.TryGetValue(guide_id, out result);
        return result;
    }

    public static ImitateMove ImitateMove(int id)
    {
        ImitateMove result = null;
        m_ImitateMove.TryGetValue(id, out result);
        return result;
    }

    public static List<int> ImitateMoveId()
    {
        // Copies the ids into a new list, in enumeration order.
        List<int> ids = new List<int>();
        foreach (int id in m_ImitateMove.Keys)
        {
            ids.Add(id);
        }
        return ids;
    }

    public static DragonSkill DragonSkill(ushort nId, ushort nLevel)
    {
        // Merged key of skill id then level, built like the other merged tables.
        uint nKey = UnionTools.merge(nId, nLevel);
        DragonSkill nValue = null;
        m_dragonSkill.TryGetValue(nKey, out nValue);
        return nValue;
    }

    public static DragonSoulStone DragonSoulStone(int nId, int nLevel)
    {
        // Merged key of stone id then level, stored as long to match the keys of
        // m_dragonSoulStone.
        long nKey = UnionTools.merge(nId, nLevel);
        DragonSoulStone nValue = null;
        m_dragonSoulStone.TryGetValue(nKey, out nValue);
        return nValue;
    }

    public static int getDragonSoulStoneMaxLevel(int nId)
    {
        // Gathers every level row of the stone, then keeps the highest level: rows at levels 1, 2
        // and 3 give 3; no rows gives 0.
        List<DragonSoulStone> stoneList = new List<DragonSoulStone>();
        foreach (DragonSoulStone nValue in m_dragonSoulStone.Values)
        {
            if (nValue.id == nId)
                stoneList.Add(nValue);
        }
        int maxLevel = 0;
        foreach (var item in stoneList)
        {
            if (item.level > maxLevel)
            {
                maxLevel = item.level;
            }
        }
        return maxLevel;
    }

    public static DragonSoulStoneProcedu DragonSoulStoneProcedu(int nId)
    {
        // Dictionary lookup by int id; null on a miss.
        DragonSoulStoneProcedu result = null;
        m_dragonSoulStoneProcedu.TryGetValue(nId, out result);
        return result;
    }

    public static InstanceBoxEntry InstanceBoxEntry(ushort Id)
    {
        // Dictionary lookup by ushort id; null on a miss.
        InstanceBoxEntry result = null;
        m_InstanceBoxEntry.TryGetValue(Id, out result);
        return result;
    }

    public static UIControlEnable UIControlEnable(int id)
    {
        // Dictionary lookup by int id; null on a miss.
        UIControlEnable result = null;
        m_UIControlEnable.TryGetValue(id, out result);
        return result;
    }

    public static BuyStarStone BuyStarStone(uint id)
    {
        // Dictionary lookup by uint id; null on a miss.
        BuyStarStone result = null;
        m_BuyStarStone.TryGetValue(id, out result);
        return result;
    }

    public static List<BuyStarStone> BuyStarStoneList(ushort type)
    {
        // Collects every offer of the given Type into a new list; empty when none match.
        List<BuyStarStone> result = new List<BuyStarStone>();
        foreach (BuyStarStone buyStarStone in m_BuyStarStone.Values)
        {
            if (buyStarStone.Type == type)
            {
                result.Add(buyStarStone);
            }
        }
        return result;
    }

    public static List<uint> BuyStarStoneIds()
    {
        // Copies the ids into a new list, in enumeration order.
        List<uint> ids = new List<uint>();
        foreach (uint id in m_BuyStarStone.Keys)
        {
            ids.Add(id);
        }
        return ids;
    }

    public static Activeness Activeness(ushort id)
    {
        Activeness result = null;
        // The loop does not stop at a match, so with duplicate ids the last matching row is
        // returned.
        for (int i = 0, iMax = m_Activeness.Count; i < iMax; i++)
        {
            if (m_Activeness[i].id == id)
            {
                result = m_Activeness[i];
            }
        }
        return result;
    }

    public static DragonSoulExpItem DragonSoulExpItem(uint nId)
    {
        // Dictionary lookup by uint id; null on a miss.
        DragonSoulExpItem result = null;
        m_DragonSoulExpItem.TryGetValue(nId, out result);
        return result;
    }

  
}
