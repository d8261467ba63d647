/*
 * Holds the dragon-soul data that a watched robot player carries, and keeps that player's
 * dragon-baby entities in line with it. ParseDragonSoulInfo is the entry point. It clears both
 * dictionaries, stores a DragonSoulData and a ShadowBattleValue for each filled battle slot, then
 * calls UpdateDragonBaby. UpdateDragonBaby destroys babies with no matching soul and spawns babies
 * for souls that have none. TransThisId picks which stored soul CurTransDragonData returns, and
 * RobotPlayerSkillComponent reads that to find the active transform's skills.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 机器人在围观的玩家身上逐渐添加和维护ManageComponent的数据
/// </summary>
public class RobotDragonSoulManageComponent : EntityComponent
{
    public const uint MaxStoneLevel = 10;
    public const int MAX_QUALITY_NUM = 5;
    //分别表示0:无龙魂 1,2,3:龙魂的孵化四个档次
    Dictionary<UInt16, DragonSoulData> m_DragonSoulData = new Dictionary<UInt16, DragonSoulData>();
    /// <summary>
    /// Uses the same this_id keys as m_DragonSoulData, and the two are filled together in
    /// _AddDragonSoul.
    /// </summary>
    Dictionary<UInt16, ShadowBattleValue> m_DragonSoulBattle = new Dictionary<UInt16, ShadowBattleValue>();
    //龙魂变身状态
    ushort m_RobotPlayerTransThisId = 0;//机器人龙魂变身的ThisId, 来自于MapScreenPlayerData的Moveflag值

    /// <summary>
    /// 获取当前 变身状态 的数据
    /// </summary>
    public DragonSoulData CurTransDragonData
    {
        // Key 0 is never stored, so with TransThisId at 0 this returns null.
        get
        {
            DragonSoulData data = null;
            m_DragonSoulData.TryGetValue(m_RobotPlayerTransThisId, out data);
            return data;
        }
    }
    //仅供外部坑爹的代码使用,请不要随意更改
    public UInt16[] EquipDragonSoulThisId
    {
        get
        {
            return m_DragonSoulData.Keys.ToArray();
        }
    }
    public UInt16 TransThisId
    {
        get
        {
            return m_RobotPlayerTransThisId;
        }
        set
        {
            m_RobotPlayerTransThisId = value;
        }
    }

    public void Reset()
    {
        m_DragonSoulData.Clear();
        m_RobotPlayerTransThisId = 0;
    }

    public DragonSoulData getDsDataByThisId(UInt16 nDsId)
    {
        DragonSoulData data = null;
        if (m_DragonSoulData.TryGetValue(nDsId, out data))
        {
            return data;
        }
        return null;
    }

    /// <summary>
    /// Both branches return whatever TryGetValue left in data. On a miss, that is the default value
    /// of ShadowBattleValue rather than the instance constructed above.
    /// </summary>
    public ShadowBattleValue getDsBattleDataByThisId(UInt16 nDsId)
    {
        ShadowBattleValue data = new ShadowBattleValue();
        if (m_DragonSoulBattle.TryGetValue(nDsId, out data))
        {
            return data;
        }
        return data;
    }

    //这里添加纯数据属性的龙魂信息
    private void _AddDragonSoul(DragonSoulData data, ShadowBattleValue battle)
    {
        if (null == data)
        {
            return;
        }
        // Dictionary.Add throws on a key that is already present. ParseDragonSoulInfo clears both
        // dictionaries first, so each slot's this_id is new when it arrives here.
        m_DragonSoulData.Add(data.this_id, data);
        m_DragonSoulBattle.Add(data.this_id, battle);
    }

    /// <summary>
    /// Only ParseDragonSoulInfo calls this, and only after a clear, so the lookup always misses and
    /// a fresh DragonSoulData is built.
    /// </summary>
    private void SetDragonSoulInfo(ShadowDragonBattle info, ShadowBattleValue battle, UInt16 thisId)
    {
        DragonSoulData data = null;
        m_DragonSoulData.TryGetValue(thisId, out data);
        if(null == data)
        {
            data = new DragonSoulData();
            data.this_id = thisId;
        }
        // The entry is added before its fields are filled. That works because the dictionary holds
        // a reference to the same object, so the assignments below show up in the stored entry.
        _AddDragonSoul(data, battle);
        data.base_id          = (UInt16)info.m_dragon_soul_id; ;
        data.translate_time = info.m_dragon_time;
        data.quality = (UInt16)info.m_dragon_quality;
        data.speed = info.m_dragon_speed;
        data.translate_skill = info.m_dragon_translate_skill;
        data.end_translate_skill = info.m_dragon_end_translate_skill;
        data.big_skill = info.m_dragon_big_skill;
    }

    public void UpdateDragonBaby()
    {
        // Every baby spawned below gets the master's Role, with Role_Num used when the property is
        // unset.
        Role role = this.GetValueT<Role>(EntityPropertyID.Role, Role.Role_Num);
        List<DragonBabyBaseComponent> babylist = DragonBabyBaseComponent.FindByMaster(EntityID);
        // A snapshot of the keys, used by both passes so they see the same soul set.
        UInt16[] dslist = m_DragonSoulData.Keys.ToArray();

        //先清除多余的龙宝宝
        foreach (DragonBabyBaseComponent i in babylist)
        {
            bool hasDs = false;
            for (int j = 0; j < dslist.Length; j++)
            {
                // A zero this_id never counts as a match, so such a key cannot keep a baby alive.
                if (dslist[j] == 0)
                    continue;
                if (i.m_BabyThisId == dslist[j])
                {
                    hasDs = true;
                    break;
                }
            }
            if (!hasDs)
            {
                EntityManager.Me.DestroyEntityCache(i.EntityID);
                continue;
            }
        }
        //再增加宝宝
        for (int j = 0; j < m_DragonSoulData.Count; j++)
        {
            if (dslist[j] == 0)
                continue;
            bool hasBaby = false;
            // babylist still includes babies destroyed in the first pass, but those matched no
            // soul, so they never satisfy this check.
            foreach (DragonBabyBaseComponent i in babylist)
            {
                if (i.m_BabyThisId == dslist[j])
                {
                    hasBaby = true;
                    break;
                }
            }
            if (!hasBaby)
            {
                DragonSoulData data = getDsDataByThisId(dslist[j]);
                if (data == null)
                    continue;
                ulong id = DragonBabyBaseComponent.GetNewBabyId();
                // Reuses a pooled DragonBaby entity when one is available and only builds a new
                // GameObject when the cache returns null. A pooled object gets the new entity id
                // assigned directly.
                GameObject obj = EntityComponentCache.FetchEntity(SceneEntryType.SceneEntry_DragonBaby, typeof(DragonBabyBaseComponent));
                if (null == obj)
                {
                    obj = new GameObject();
                    EntityCreator.CreateDragonBaby(obj, id);
                }
                else
                {
                    EntityBaseComponent comp = obj.GetComponent<EntityBaseComponent>();
                    comp.set_entityid(id);
                }
                // For example, an entity id of 7 and a base_id of 12 give the name
                // "DragonBaby_7_12".
                obj.name = "DragonBaby_" + EntityUtil.GetEntityId(id) + "_" + data.base_id.ToString();
                obj.transform.parent = Util.DragonBabyRoot.transform;
                // The order matters: PreInitEntity runs first, then SetBabyInfo gives the baby its
                // soul, quality and master, and InitEntity runs last.
                EntityUtil.PreInitEntity(obj);
                DragonBabyBaseComponent newbaby = obj.GetComponent<DragonBabyBaseComponent>();
                newbaby.SetBabyInfo(data.base_id, data.this_id, (byte)data.quality, EntityID, role);
                EntityUtil.InitEntity(obj);
            }
        }
    }

    //服务器需要消息
    public void ParseDragonSoulInfo(ShadowBattleInfo info)
    {
        m_DragonSoulData.Clear();
        m_DragonSoulBattle.Clear();
        int i;
        // Battle slots 0–2 map to this_id 1–3. For example, a nonzero soul in slot 1 is stored
        // under key 2.
        for (i = 0; i < 3; i++)
        {
            if(info.m_dragon_battle[i].m_dragon_soul_id != 0)//m_dragon_battle 就是前端逻辑中说说的isBattle为true的那个龙魂
            {
                SetDragonSoulInfo(info.m_dragon_battle[i], info.m_battle_value_dragon_soul[i], (UInt16)(i+1));
            }
        }
        UpdateDragonBaby();
    }
}
