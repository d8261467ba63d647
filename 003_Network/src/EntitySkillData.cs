/*
 * Holds one learned skill for a caster: its id and level, the SkillEntry table row behind them,
 * per-skill property overrides and the time of the last prepare. getPropValue resolves numeric
 * properties, returning an override when one is set and otherwise the table value or a derived
 * figure; the cooldown, rage and buff checks read through it. checkColdTime, checkPreStatus and
 * checkCastEntity are called from EntityClientSkillController.checkCastSkill, and the HurtType bit
 * tests classify the skill as harmful, helpful or healing.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class EntitySkillData
{
    public SkillKey m_Skill = new SkillKey();
    public SkillEntry m_Entry;
    /// <summary>
    /// Overrides set through setPropValue, addPropValue or subPropValue; getPropValue consults them
    /// before any table default.
    /// </summary>
    protected Dictionary<SkillProp, int> m_SkillValueMap = new Dictionary<SkillProp, int>();
    protected EntityClientSkillController m_Caster;
    /// <summary>
    /// Starts at double.MinValue so the first checkColdTime passes before any prepare.
    /// </summary>
    protected double m_LastPrepareTime = double.MinValue;

    /// <summary>
    /// Loads the table row for the given key; a missing row gives an empty SkillEntry, so m_Entry
    /// is never null.
    /// </summary>
    public EntitySkillData(SkillKey skill, EntityClientSkillController caster)
    {
        m_Skill = skill;
        m_Caster = caster;
        m_Entry = (SkillEntry)RCD.SkillEntry(m_Skill.id, skill.level);
        if (null == m_Entry) {
            m_Entry = new SkillEntry();
        }
    }

    /// <summary>
    /// Copies id and level from an already resolved entry; entry must not be null because its
    /// fields are read at once.
    /// </summary>
    public EntitySkillData(SkillEntry entry, EntityClientSkillController caster)
    {
        m_Skill.id = entry.id;
        m_Skill.level = entry.Level;
        m_Caster = caster;
        m_Entry = entry;
    }

    public UInt64 CasterId {
        get {
            // Returns 0 when m_Caster tests false, as it does when unset.
            if (m_Caster) {
                return m_Caster.EntityID;
            }

            return 0;
        }
    }

    public bool isNormalSkill
    {
        get
        {
            // A missing Role reads as Role_Num. The skill is the normal attack only when that
            // role's ProfessionDefaultSkill row exists and names this id.
            Role role = m_Caster.GetValueT<Role>("Role", Role.Role_Num);
            ProfessionDefaultSkill cmdD = RCD.ProfessionDefaultSkill((int)role);
            return cmdD != null && cmdD.CommonSkillId == m_Skill.id;
        }
    }

    /// <summary>
    /// Raises the level by inc and reloads the entry, falling back to an empty one. It also resets
    /// the cooldown so the new level can be used at once; overrides in m_SkillValueMap are kept.
    /// </summary>
    public void addGrade(UInt16 inc)
    {
        m_Skill.level += inc;
        m_Entry = (SkillEntry)RCD.SkillEntry(m_Skill.id, m_Skill.level);
        if (null == m_Entry) {
            m_Entry = new SkillEntry();
        }

        m_LastPrepareTime = double.MinValue;
    }

    public bool checkColdTime()
    {
       // ColdTime 3000 at the default 100 percent gives 3.0 s, so the skill is ready once more
       // than 3 s have passed since setLastPrepareTime.
       double lastTime = Time.realtimeSinceStartup - m_LastPrepareTime;
       return lastTime > ((double)getPropValue(SkillProp.SkillPropValue_ColdTime)) / 1000.0;
    }

    /// <summary>
    /// Checks run from state flags through the team and safe-zone rules to the hurt/help pairing
    /// and the entry's target mask; any failure rejects the target.
    /// </summary>
    public bool checkCastEntity(EntityComponent target)
    {
        if(null == target)
        {
            return false;
        }

        if(m_Caster.HasBoolState(StateBoolType.StateBoolType_CannotUseSkill))
        {
            return false;
        }

        if(target.HasBoolState(StateBoolType.StateBoolType_God))
        {
            return false;
        }

        if(false == m_Caster.GetValueT<bool>("IsCanFight", true))
        {
            return false;
        }

        if (false == target.GetValueT<bool>("IsCanFight", true))
        {
            return false;
        }

        // Help skills skip the same-team and safe-zone tests, so they still apply to allied NPCs
        // and to targets in safe zones.
        if (false == isHelpSkill())
        {
            /* 如果两个实体都是npc， 并且是同阵营的话， 则不允许被施法 */
            if(SceneEntryType.SceneEntry_NPC == EntityUtil.GetEntityType(m_Caster.EntityID) && 
                SceneEntryType.SceneEntry_NPC == EntityUtil.GetEntityType(target.EntityID) &&
                ServerSingleInstance.GameNpcTeam.isSameTeam(m_Caster, target)
                )
            {
                return false;
            }

            /* 如果被施法者处在安全区内部 该技能被认为没有效果 */
            if(ServerSingleInstance.ServerMapUtil.IsInMapPoint(target.transform.position, MapPointType.MapPointType_Safe))
            {
                return false;
            }
        }

        bool isCanHurt = EntityClientSkillController.canHurt(m_Caster, target);
        // A hurtable target needs a harmful skill and an unhurtable one a helpful skill. A
        // healing-only skill (HurtType 2) aimed at an entity that canHurt accepts is rejected.
        if((isCanHurt && false == hasBadEffect()) || (false == isCanHurt && false == hasHelpEffect()))
        {
            return false;
        }

        // A Targets mask of 0 allows no kind of target.
        if(0 == m_Entry.Targets)
        {
            return false;
        }

        if(false == EntitySkillUtil.checkSkillTargetMask(m_Entry.Targets, m_Entry.TargetCombinationOp, m_Caster, target))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// HurtType is a bit mask: bit 1 marks healing, bit 2 or healing marks help, and bits 0 or 3
    /// mark harm. HurtType 9 (bits 0 and 3) is harmful only, while 3 is both harmful and healing.
    /// </summary>
    public bool isTreatSkill()
    {
        return (1u << 1) == ((1u << 1) & m_Entry.HurtType);
    }

    public bool isHelpSkill()
    {
        return (1u << 2) == ((1u << 2) & m_Entry.HurtType) || isTreatSkill();
    }

    public bool hasBadEffect()
    {
        return (1u << 0) == ((1u << 0) & m_Entry.HurtType) || (1u << 3) == ((1u << 3) & m_Entry.HurtType);
    }

    public bool hasHelpEffect()
    {
        return isHelpSkill();
    }

    /// <summary>
    /// Parses PreStatus into (status id, count) pairs. For the first pair, a positive
    /// Prop_BuffNum_Cost (0 unless overridden) means the caster needs that status with that many
    /// stacks; otherwise, holding the status with a positive count blocks the cast. Every later
    /// pair must pass hasStatus with its count. No buff container fails, and an empty list passes.
    /// </summary>
    public bool checkPreStatus()
    {

        EntityClientBuffStatusContainer bufContainer = m_Caster.GetComponent<EntityClientBuffStatusContainer>();
        if(null == bufContainer)
        {
            return false;
        }

        bool bFirst = true;
        List<std_pair<int, int>> statusList = SkillStatusUtil.skillKeyParse(m_Entry.PreStatus);
        foreach(std_pair<int, int> status in statusList)
        {
            if (bFirst)
            {
                /* @brief  deduct buff or dispel buff is first skill*/
                int buffNumCost = getPropValue(SkillProp.Prop_BuffNum_Cost);
                if(0 < buffNumCost)
                {/* @brief cannot contain key == res or stacks cast number >= needed*/
                    if (false == bufContainer.hasStatus((ushort)status.first, buffNumCost))
                    {
                        return false;
                    }
                }
                else if (bufContainer.hasStatus((ushort)status.first) && 0 < status.second)
                {/* @brief contain the key && need >0*/
                    return false;
                }

                bFirst = false;
                continue;
            }

            if (false == bufContainer.hasStatus((ushort)status.first) && 0 < status.second)
            {/* @brief not found but needed */
                return false;
            }

            /* @brief satisfy's condition if the found buff's stacks is >= cond*/
            if(false == bufContainer.hasStatus((ushort)status.first, status.second))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Starts from the current value, default included, and stores the sum as an override: adding
    /// 500 to an un-overridden ColdTime of 2000 stores 2500.
    /// </summary>
    public void addPropValue(SkillProp prop, int value)
    {
        setPropValue(prop, getPropValue(prop) + value);
    }

    public void subPropValue(SkillProp prop, int value)
    {
        setPropValue(prop, getPropValue(prop) - value);
    }

    /// <summary>
    /// Applies every TargetStatus pair to the target's buff container when HurtType shares a bit
    /// with hurtMask. The test does not depend on the pair, so either all pairs are applied or
    /// none. A null target, a zero mask or a missing container does nothing.
    /// </summary>
    public void addStatusByHurtType(EntityComponent target, uint hurtMask, Vector3 attack_pos)
    {
        if (null == target || 0 == hurtMask)
        {
            return;
        }

        EntityClientBuffStatusContainer bufContainer = target.GetComponent<EntityClientBuffStatusContainer>();
        if (null == bufContainer)
        {
            return;
        }

        List<std_pair<int, int>> statusList = SkillStatusUtil.skillKeyParse(m_Entry.TargetStatus);
        foreach(std_pair<int, int> stateSkillKey in statusList)
        {
            if((m_Entry.HurtType & hurtMask) > 0)
            {
                bufContainer.addStatus((ushort)stateSkillKey.first, (ushort)stateSkillKey.second, this, 0, 1, attack_pos);
            }
        }
    }

    public void setPropValue(SkillProp prop, int value)
    {
        m_SkillValueMap[prop] = value;
    }

    /// <summary>
    /// Overrides win. Otherwise table fields are returned, percent properties default to 100, and
    /// SkillPropValue_ entries combine value and percent with integer division. Because that
    /// combination calls getPropValue again, overriding either part changes the result: ColdTime
    /// 2000 with Prop_ColdTime_Percent set to 50 yields 1000. Unlisted properties return 0.
    /// </summary>
    public int getPropValue(SkillProp prop)
    {
        if(m_SkillValueMap.ContainsKey(prop))
        {
            return m_SkillValueMap[prop];
        }

        switch(prop)
        {
            case SkillProp.Prop_TargetHp_Value:
                return (int)m_Entry.TargetHpLowerValue;
            case SkillProp.Prop_ColdTime_Value:
                return (int)m_Entry.ColdTime;
            case SkillProp.Prop_ColdTime_Percent:
                return 100;
            case SkillProp.Prop_RageCost_Value:
                return (int)m_Entry.CostRage;
            case SkillProp.Prop_Rage_Cost_Percent:
                return (int)m_Entry.CostRagePercent;
            case SkillProp.Prop_CastTime_Value:
                return 0;
            case SkillProp.Prop_CastTime_Percent:
                return 100;
            case SkillProp.Prop_LastTime_Value:
                return (int)m_Entry.LastTime;
            case SkillProp.Prop_LastTime_Percent:
                return 100;
            case SkillProp.Prop_ContinusTime_Value:
                return (int)m_Entry.ContinusTime;
            case SkillProp.Prop_Distance_Far:
                return (int)m_Entry.DistanceFar;
            case SkillProp.SkillPropValue_DelayTime:
                return (int)m_Entry.DelayTime;
            case SkillProp.SkillPropValue_ColdTime:
                return ((int)getPropValue(SkillProp.Prop_ColdTime_Value) * getPropValue(SkillProp.Prop_ColdTime_Percent)) / 100;
            case SkillProp.SkillPropValue_RageCost:
                return getPropValue(SkillProp.Prop_RageCost_Value);
            case SkillProp.SkillPropValue_CastTime:
                return ((int)getPropValue(SkillProp.Prop_CastTime_Value) * getPropValue(SkillProp.Prop_CastTime_Percent)) / 100;
            case SkillProp.SkillPropValue_LastTime:
                return ((int)getPropValue(SkillProp.Prop_LastTime_Value) * getPropValue(SkillProp.Prop_LastTime_Percent)) / 100;
            case SkillProp.SkillPropValue_ContinusTime:
                return getPropValue(SkillProp.Prop_ContinusTime_Value);
            case SkillProp.Prop_Attack_value:
                return (int)m_Entry.SkillAttackValue;
            case SkillProp.Prop_Attack_percent:
                return (int)m_Entry.SkillAttackPercent;
            case SkillProp.Prop_Treat_value:
                return (int)m_Entry.SkillTreatValue;
            case SkillProp.Prop_Treat_percent:
                return (int)m_Entry.SkillTreatPercent;
            case SkillProp.Prop_Threat_value:
                return (int)m_Entry.Threat;
            case SkillProp.Prop_Threat_percent:
                return (int)m_Entry.ThreatRatio;
            case SkillProp.Prop_CastInterval_Value:
                return (int)m_Entry.AttackInterval;
            case SkillProp.Prop_CastInterval_Percent:
                return 100;
            case SkillProp.SkillPropValue_CastInterval:
                return ((int)getPropValue(SkillProp.Prop_CastInterval_Value) * getPropValue(SkillProp.Prop_CastInterval_Percent)) / 100;
            case SkillProp.Prop_Distance_Near:
                return (int)m_Entry.DistanceNear;
            case SkillProp.Prop_Hp_Cost_Percent:
                return (int)m_Entry.CostHpPercent;
            case SkillProp.Prop_BuffNum_Cost:
                return 0;
            case SkillProp.Prop_Interrupt_Percent:
                return m_Entry.InterruptPercent;
            case SkillProp.Prop_Interrupt_Resistence_Percent:
                return m_Entry.InterruptResistencePercent;
            case SkillProp.Prop_InterruptType_Value:
                return m_Entry.Interrupt;
            case SkillProp.Prop_Dispel_Percent:
                return m_Entry.DispelPercent;
            case SkillProp.SkillPropValue_EffectDelay:
                return 0;
        }

        return 0;
    }

    /// <summary>
    /// Starts the cooldown that checkColdTime measures.
    /// </summary>
    public void setLastPrepareTime()
    {
        m_LastPrepareTime = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// True when the caster's buff container holds the entry's mutex bool state; without a
    /// container it is false.
    /// </summary>
    public bool isSpecialSkill()
    {
        EntityClientBuffStatusContainer bufStatus = m_Caster.GetComponent<EntityClientBuffStatusContainer>();
        return null != bufStatus && bufStatus.hasBoolMutexState(m_Entry.MutexBoolState);
    }

    public bool canCastByClientRequest()
    {
        return false;
    }
}
