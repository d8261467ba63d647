/*
 * Runs story Lua callbacks for an NPC when its HP crosses configured percentage thresholds and
 * when it dies. OnPreInit registers the script path and threshold string as properties with empty
 * defaults; OnInit reads both, hooks HP and entity state changes, and re-reads either property
 * whenever it changes. m_LuaModule and m_HpCondition are the state the callbacks consult, and
 * every Lua call is guarded by the module existing and defining the function.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 负责Npc/Monster对剧情相关的Lua处理，不能用于普通的脚本处理
/// </summary>
public class EntityNpcAiConditionComponent : EntityComponent
{
    public const string LuaFunc_OnHpChanged = "on_hp_changed";
    public const string LuaFunc_OnNpcDead = "on_npc_dead";

    protected UniLuaCSharpModule m_LuaModule = null;
    
    public override void OnPreInit()
    {
        SetAddProperty(EntityPropertyID.AiScriptUrl, "");
        SetAddPropertyT<string>(EntityPropertyID.AiHpCondition, "");

    }

    public override void OnInit()
    {
        string luaFileName = GetValueT<string>(EntityPropertyID.AiScriptUrl, "");
        if (!string.IsNullOrEmpty(luaFileName))
        {
            m_LuaModule = UniLuaCSharpModule.Find(luaFileName);
        }
        ConnectProperty(EntityPropertyID.HP, OnHpChanged);
        AddHpCondition(GetValueT<string>(EntityPropertyID.AiHpCondition, ""));
        RegisterEvent((int)EntityEvent.EntityStateChanged, OnEntityStateChanged);

        ConnectProperty(EntityPropertyID.AiScriptUrl, OnAiScriptUrlChanged);
        ConnectProperty(EntityPropertyID.AiHpCondition, OnAiHpCondition);
    }

    void OnAiScriptUrlChanged(string propertyId, object oldValue, object newValue)
    {
        string luaFileName = GetValueT<string>(EntityPropertyID.AiScriptUrl, "");
        // An empty path leaves the previously found module in place.
        if (!string.IsNullOrEmpty(luaFileName))
        {
            m_LuaModule = UniLuaCSharpModule.Find(luaFileName);
        }
    }

    void OnAiHpCondition(string propertyId, object oldValue, object newValue)
    {
        AddHpCondition(GetValueT<string>(EntityPropertyID.AiHpCondition, ""));
    }

    void OnEntityStateChanged(object arg)
    {
        EntityStateChangedInfo info = (EntityStateChangedInfo)arg;
        // Fires only when the dead state is switched on, not when it is cleared.
        if (EntityStateIndex.ES_DEAD == info.entityStateIndex && info.newState)
        {
            if (m_LuaModule != null && m_LuaModule.HasMethod(LuaFunc_OnNpcDead))
            {
                m_LuaModule.CallMethod<ulong>(LuaFunc_OnNpcDead, EntityID);
            }
        }
    }

    void OnHpChanged(string propertyId, object oldValue, object newValue)
    {
        uint maxHp = GetValueT<uint>(EntityPropertyID.MaxHP, 0);
        if (0 == maxHp)
        {
            return;
        }

        // A null old value counts as 0 HP, so the first HP assignment cannot cross any threshold.
        uint oldHp = oldValue == null ? 0 : (uint)oldValue;
        uint currHp = (uint)newValue;

        // Rates truncate to whole percents: with MaxHP 1000, HP falling from 520 to 480 gives 52
        // then 48 and crosses a threshold of 50, while 505 to 500 gives 50 then 50 and does not;
        // rising HP never fires.
        uint oldRate=(uint)(100.0f * (float)oldHp / (float)maxHp);
        uint newRate =(uint)(100.0f * (float)currHp / (float)maxHp);
        // Every threshold passed by one change fires, in list order, so a drop from 80 to 10
        // percent calls Lua for both 50 and 20 when both are listed.
        foreach (uint hpRate in m_HpCondition)
        {
            if (oldRate > hpRate && newRate <= hpRate)
            {
                if (m_LuaModule != null && m_LuaModule.HasMethod(LuaFunc_OnHpChanged))
                {
                    m_LuaModule.CallMethod<ulong, uint>(LuaFunc_OnHpChanged, EntityID, hpRate);
                }
            }
        }
    }

    public void AddHpCondition(string condition)
    {
        // Clearing first makes each call replace the thresholds; a null or empty parse result
        // leaves the list empty.
        m_HpCondition.Clear();
        uint[] uints = CoreStringTools.StringToUInts(condition, '|');
        if (null == uints || uints.Length <= 0)
        {
            return;
        }
        m_HpCondition.AddRange(uints);
    }

    protected List<uint> m_HpCondition = new List<uint>();
}
