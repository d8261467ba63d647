/*
 * Shared auto-fight state machine for player entities, advanced by Update. A tick passes through
 * PreUpdate, the on switch, busy-state checks, PreChooseTarget, FindAttackTarget,
 * AfterChooseTarget, dragon soul or big skill use, PreChooseSkill, skill choice and
 * AfterChoseSkill, then casts or runs toward the target. Any hook returning false ends the tick.
 * Targets come from a scan of all entities filtered by the m_CanSerchType mask and country. The
 * scan prefers the special target, then the nearest player, then the nearest monster. Subclasses
 * set the mask and decide how casting, transformation and big skills are carried out.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlayerAutoFightBaseComponent : EntityComponent
{
    /// <summary>
    /// Values are also combined as a bitmask in m_CanSerchType; ForeachTarget tests only the
    /// Monster (1) and Player (2) bits.
    /// </summary>
    public enum SearchTargetType : uint
    {
        AttackTargetType_None = 0,
        AttackTargetType_Monster,
        AttackTargetType_Player,
        AttackTargetType_SpecialMonster,
        AttackTargetType_Trigger,
    }

    /// <summary>
    /// Minimum seconds between casts accepted by CheckCastSkill.
    /// </summary>
    public const float m_MinNormalSkillTime = 0.1f;
    /// <summary>
    /// Minimum seconds between HP-based dragon soul checks in Update.
    /// </summary>
    public const float m_MinSoulTransTime = 1.0f;
    /// <summary>
    /// Minimum seconds between big skill attempts in Update.
    /// </summary>
    public const float m_MinSoulBigSkillTime = 1.0f;
    /// <summary>
    /// Bitmask of SearchTargetType values allowed in the scan; 0 disables target search.
    /// </summary>
    protected uint m_CanSerchType = 0;
    /// <summary>
    /// Entity id of the current target; 0 means none.
    /// </summary>
    protected ulong m_TargetId = 0;
    protected SearchTargetType m_CurTargetType = SearchTargetType.AttackTargetType_None;
    /// <summary>
    /// Non-null while running toward the target before a cast. It is processed each tick until it
    /// succeeds or loses the target.
    /// </summary>
    protected SkillCastAutoLockProcesser m_SkillAutoLockProcesser = null;
    /// <summary>
    /// Pending skill id chosen by ChooseSkill; 0 means none.
    /// </summary>
    protected ushort m_SkillId = 0;
    /// <summary>
    /// Last non-normal skill picked; it is left out of the next random pick when other skills are
    /// usable.
    /// </summary>
    protected ushort m_LastUseSkill = 0;
    /// <summary>
    /// Cast range in world units, derived as DistanceFar * 0.01.
    /// </summary>
    protected float m_SkillUseDis = 0f;
    protected bool m_IsOn = false;
    /// <summary>
    /// Master gate: when false, Update does nothing and FinishAutoFight returns early, while
    /// StartAutoFight fails.
    /// </summary>
    protected bool m_CanOnAutoFight = true;
    protected bool m_CheckDragonSoul = false;
    protected bool m_CheckSoulBigSkill = false;
    /// <summary>
    /// Player position captured before sorting candidates; used as the distance origin in
    /// SortTarget.
    /// </summary>
    protected Vector3 m_PlayerPos = Vector3.zero;
    protected Country m_PlayerCountry = Country.Country_Neutral;
    /// <summary>
    /// HP fraction at or below which the dragon soul transform is tried.
    /// </summary>
    protected float m_DragonSouHpLimit = 0.5f;
    protected float m_LastNormalSkillTime = 0f;
    protected float m_LastSoulTransCheckTime = 0f;
    protected float m_LastSoulBigSkillTime = 0f;
    /// <summary>
    /// NPC logic id of the special target. m_TempSpecialId is the entity with that logic id found
    /// in the latest scan.
    /// </summary>
    protected uint m_SpecialLogicId = 0;
    protected ulong m_TempSpecialId = 0;
    /// <summary>
    /// Candidate ids gathered by ForeachTarget during one scan.
    /// </summary>
    protected List<ulong> m_EnemyMonsters = new List<ulong>();
    protected List<ulong> m_EnemyPlayers = new List<ulong>();

    public bool CanOnAutoFight
    {
        get { return m_CanOnAutoFight; }
    }

    public bool IsOn
    {
        get { return m_IsOn; }
    }

    /// <summary>
    /// Caches the player's country and keeps it current through property changes; it is the
    /// reference for friend-or-foe checks.
    /// </summary>
    public override void OnInit()
    {
        base.OnInit();
        ConnectProperty("Country", OnPropertyCountryChanged);
        RegisterEvent((int)EntityEvent.EntityStateChanged, OnEntityStateChanged);
        RegisterEvent((int)EntityEvent.OnPlayerDie, OnPlayerDie);

        m_PlayerCountry = GetValueT("Country", Country.Country_Num);
    }

    /// <summary>
    /// Resets targeting and skill state but leaves m_IsOn alone; callers that stop auto-fight set
    /// it themselves.
    /// </summary>
    public virtual void Clear()
    {
        m_SkillId = 0;
        m_CheckDragonSoul = false;
        m_CheckSoulBigSkill = false;
        m_CurTargetType = SearchTargetType.AttackTargetType_None;
        m_PlayerPos = Vector3.zero;
        m_TargetId = 0;
        m_SpecialLogicId = 0;
        m_TempSpecialId = 0;
        m_EnemyMonsters.Clear();
        m_EnemyPlayers.Clear();
    }

    public void OnPlayerCanTrans(bool can)
    {
        m_CheckDragonSoul = can;
    }

    public void OnPlayerCanUseBigSkill(bool can)
    {
        m_CheckSoulBigSkill = can;
    }

    private void OnPropertyCountryChanged(string property, object oldVal, object newVal)
    {
        m_PlayerCountry = GetValueT("Country", Country.Country_Num);
    }

    protected void SetSpecialTargetId(uint id)
    {
        m_SpecialLogicId = id;
    }

    /// <summary>
    /// The current target stays valid only while its entity exists, is not dead and is not of the
    /// player's country.
    /// </summary>
    protected virtual bool CheckLastTargetValid()
    {
        EntityBaseComponent component = EntityManager.Me.GetEntityComponent<EntityBaseComponent>(m_TargetId);
        if (null != component)
        {
            if (component.HasEntityState(EntityStateIndex.ES_DEAD))
            {
                return false;
            }

            if (component.GetValueT("Country", Country.Country_Num) == m_PlayerCountry)
            {
                return false;
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Keeps a valid target. Otherwise it clears the target and rescans, unless the player is
    /// casting or stiff, in which case it stays 0.
    /// </summary>
    protected virtual void FindAttackTarget()
    {
        if (m_CanSerchType == 0)
        {
            m_TargetId = 0;
            return;
        }

        if (CheckLastTargetValid())
        {
            return;
        }

        m_TargetId = 0;

        if (HasEntityState(EntityStateIndex.ES_USEING_SKILL))
        {
            return;
        }

        if (HasEntityState(EntityStateIndex.ES_STIFF))
        {
            return;
        }

        // Scan results are rebuilt each time, so candidates never carry over between scans.
        m_TempSpecialId = 0;
        m_EnemyMonsters.Clear();
        m_EnemyPlayers.Clear();

        EntityManager.Me.ForeachEntities(ForeachTarget);

        // Priority: the special target, then the nearest enemy player, then the nearest monster.
        if (0 != m_TempSpecialId)
        {
            m_CurTargetType = SearchTargetType.AttackTargetType_SpecialMonster;
            m_TargetId = m_TempSpecialId;
        }
        else if (m_EnemyPlayers.Count>0)
        {
            m_CurTargetType = SearchTargetType.AttackTargetType_Player;
            m_PlayerPos = EntityUtil.GetEntityPosition(EntityManager.Me.GetPlayerId());
            m_EnemyPlayers.Sort(SortTarget);
            m_TargetId = m_EnemyPlayers[0];
		}
		else if (m_EnemyMonsters.Count>0)
        {
            m_CurTargetType = SearchTargetType.AttackTargetType_Monster;
            m_PlayerPos = EntityUtil.GetEntityPosition(EntityManager.Me.GetPlayerId());
            m_EnemyMonsters.Sort(SortTarget);
            m_TargetId = m_EnemyMonsters[0];
        }
    }

    /// <summary>
    /// Compares by distance from m_PlayerPos, nearer first. With the player at the origin, a target
    /// at (3,0,4) is 5 away and one at (0,0,2) is 2 away, so the latter sorts first. A zero
    /// position on either side compares as equal.
    /// </summary>
    protected virtual int SortTarget(ulong left, ulong right)
    {
        Vector3 leftPos = EntityUtil.GetEntityPosition(left);
        Vector3 rightPos = EntityUtil.GetEntityPosition(right);
        if (Vector3.zero == leftPos || Vector3.zero == rightPos)
        {
            return 0;
        }

        Vector3 dele = leftPos - m_PlayerPos;
        return dele.magnitude.CompareTo((rightPos - m_PlayerPos).magnitude);
    }

    /// <summary>
    /// Sorts each entity into the candidate lists; every path returns true.
    /// </summary>
    protected virtual bool ForeachTarget(EntityComponent entity)
    {
        if (entity.HasEntityState(EntityStateIndex.ES_DEAD))
        {
            return true;
        }

        SceneEntryType type = EntityUtil.GetEntityType(entity.EntityID);
        // NPCs are candidates only when the Monster bit is set and their config marks them as
        // attack NPCs with a name panel.
        if (SceneEntryType.SceneEntry_NPC == type && 0 != (m_CanSerchType & (uint)SearchTargetType.AttackTargetType_Monster))
        {
            uint logicid = entity.GetValueT<uint>("LogicID", 0);
            NpcProperty entry = RCD.NpcProperty((int)logicid);
            if (null == entry)
            {
                return true;
            }

            if ((int)NPC_TYPE.ATTACK_NPC != entry.Type)
            {
                return true;
            }

            if ((int)NpcNamePanelType.NONE == entry.HasNamePanel)
            {
                return true;
            }

            // When players are also searchable, NPCs of the player's own country are skipped as
            // allies.
            if (0 != (m_CanSerchType & (uint)SearchTargetType.AttackTargetType_Player))
            {
                Country country = entity.GetValueT("Country", Country.Country_Neutral);
                if (m_PlayerCountry == country)
                {
                    return true;
                }
            }

            // Only the first NPC with the special logic id becomes the special target, but it is
            // still added to the monster list.
            if (0 == m_TempSpecialId && logicid == m_SpecialLogicId)
            {
                m_TempSpecialId = entity.EntityID;
            }

            m_EnemyMonsters.Add(entity.EntityID);
        }
        else if (SceneEntryType.SceneEntry_Player == type && 0 != (m_CanSerchType & (uint)SearchTargetType.AttackTargetType_Player))
        {
            if (entity.EntityID == EntityID)
            {
                return true;
            }

            // A player of Country_YuLiu5 treats every other player as an enemy, whatever their
            // country.
            if (Country.Country_YuLiu5 == m_PlayerCountry)
            {
                m_EnemyPlayers.Add(entity.EntityID);
                return true;
            }

            Country country = entity.GetValueT("Country", Country.Country_Neutral);
            if (m_PlayerCountry == country)
            {
                return true;
            }

            m_EnemyPlayers.Add(entity.EntityID);
        }

        return true;
    }

    /// <summary>
    /// Shortcut slot 0 holds the normal attack, and slots 1 to 3 are checked for other skills. One
    /// usable skill is taken directly. With several, the one used last is removed and one of the
    /// rest is picked at random, e.g. usable [11, 12, 13] after 12 picks 11 or 13. With none, the
    /// normal attack is used, unless the player cannot move and the target is beyond its range,
    /// which returns 0.
    /// </summary>
    protected virtual ushort ChooseSkill()
    {
        IPlayerSkillComponent skillComponent = GetComponent<IPlayerSkillComponent>();
        m_SkillId = 0;
        m_SkillUseDis = 0;

        ushort[] cur = skillComponent.CurrentSkillShortCutKey;

        List<ushort> canUseList = new List<ushort>();
        for (ushort i = 1; i < 4; ++i)
        {
            ushort id = cur[i];
            if (CheckSkillCanUse(id))
            {
                canUseList.Add(id);
            }
        }

        if (canUseList.Count > 0)
        {
            if (1 == canUseList.Count)
            {
                m_SkillId = canUseList[0];
                m_LastUseSkill = m_SkillId;
            }
            else
            {
                canUseList.Remove(m_LastUseSkill);
                m_SkillId = canUseList[UnityEngine.Random.Range(0, canUseList.Count)];
                m_LastUseSkill = m_SkillId;
            }
        }

        if (0 == m_SkillId)
        {
            m_SkillId = cur[0];
            ClientSkillData skillentry = skillComponent._GetSkillData(m_SkillId);
            if (null != skillentry)
            {
                // DistanceFar is scaled by 0.01, e.g. 350 gives a range of 3.5.
                m_SkillUseDis = skillentry.SkillEntry.DistanceFar * 0.01f;
            }

            if (HasBoolState(StateBoolType.StateBoolType_CannotMove)
                && Vector3.Distance(transform.position, EntityUtil.GetEntityPosition(m_TargetId)) > m_SkillUseDis)
            {
                m_SkillId = 0;
            }
        }
        else
        {
            ClientSkillData skillentry = skillComponent._GetSkillData(m_SkillId);
            if (null != skillentry)
            {
                m_SkillUseDis = skillentry.SkillEntry.DistanceFar * 0.01f;
            }
        }

        return m_SkillId;
    }

    /// <summary>
    /// A skill is usable when its data exists, rage covers CostRage and it is off cooldown. The
    /// extra auto-fight cooldown from config must also have passed, and the target must be in range
    /// if the player cannot move.
    /// </summary>
    protected virtual bool CheckSkillCanUse(ushort id)
    {
        IPlayerSkillComponent skillComponent = GetComponent<IPlayerSkillComponent>();
        if (null == skillComponent)
        {
            return false;
        }

        uint rage = GetValueT<uint>("Rage", 0);

        ClientSkillData skilldata = skillComponent._GetSkillData(id);
        if (null == skilldata)
        {
            return false;
        }

        if (rage < skilldata.SkillEntry.CostRage)
        {
            return false;
        }

        if (skilldata.IsInCD(Time.time))
        {
            return false;
        }

        AutoFightSkill cfg = RCD.AutoFightSkill(id);
        // CdTime is in milliseconds. With CdTime 3000 and the skill used 2 s ago, 2000 < 3000, so
        // the skill is rejected.
        if (null != cfg && ((Time.realtimeSinceStartup - skilldata.LastUseTime) * 1000 < cfg.CdTime))
        {
            return false;
        }

        if (HasBoolState(StateBoolType.StateBoolType_CannotMove)
                && Vector3.Distance(transform.position, EntityUtil.GetEntityPosition(m_TargetId)) > skilldata.SkillEntry.DistanceFar * 0.01f)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// True when the skill being cast is the one in shortcut slot 0.
    /// </summary>
    protected bool CurSkillIsNormal()
    {
        IPlayerSkillComponent skillComponent = GetComponent<IPlayerSkillComponent>();
        if (null == skillComponent)
        {
            return false;
        }

        return skillComponent.CurrentSkillShortCutKey[0] == skillComponent.CurCastSkillId;
    }

    /// <summary>
    /// Stiffness stops the local player's path following.
    /// </summary>
    private void OnEntityStateChanged(object arg)
    {
        if (HasEntityState(EntityStateIndex.ES_STIFF))
        {
            EntityTransComponent transComponent = EntityManager.Me.GetPlayerComponent<EntityTransComponent>();
            if (transComponent.IsMoving)
            {
                transComponent.FollowPathStop();
            }
        }
    }

    /// <summary>
    /// Finds the skill's shortcut slot, or 0 if absent. A cast is then allowed only if 0.1 s have
    /// passed since the last accepted one. On success, movement is interrupted and the time is
    /// stamped.
    /// </summary>
    public virtual bool CheckCastSkill(ushort id, out int index)
    {
        index = 0;

        IPlayerSkillComponent skillComponent = GetComponent<IPlayerSkillComponent>();
        if (null == skillComponent)
        {
            return false;
        }

        ushort[] cur = skillComponent.CurrentSkillShortCutKey;
        for (int i = 0, size = cur.Length; i < size; ++i)
        {
            if (id == cur[i])
            {
                index = i;
                break;
            }
        }

        if ((Time.realtimeSinceStartup - m_LastNormalSkillTime) < m_MinNormalSkillTime)
        {
            return false;
        }

        EntityTransComponent transComponent = EntityManager.Me.GetPlayerComponent<EntityTransComponent>();
        if (null != transComponent && transComponent.IsMoving)
        {
            transComponent.InterruptTrans();
        }

        m_LastNormalSkillTime = Time.realtimeSinceStartup;
        return true;
    }

    /// <summary>
    /// Hook for subclasses to add conditions; the base allows everything.
    /// </summary>
    protected virtual bool CheckCanBeAutoFight()
    {
        return true;
    }

    public virtual bool StartAutoFight()
    {
        if (!m_CanOnAutoFight)
        {
            return false;
        }

        // The country is refreshed before the checks so friend-or-foe filtering uses the current
        // value.
        m_PlayerCountry = GetValueT("Country", Country.Country_Neutral);
        if (!CheckCanBeAutoFight())
        {
            return false;
        }

        m_IsOn = true;
        return true;
    }

    /// <summary>
    /// Turns auto-fight off, clears state and stops path following; does nothing while auto-fight
    /// is not allowed.
    /// </summary>
    public virtual void FinishAutoFight()
    {
        if (!m_CanOnAutoFight)
        {
            return;
        }

        m_IsOn = false;
        Clear();
        EntityTransComponent transComponent = GetComponent<EntityTransComponent>();
        if (null != transComponent)
        {
            transComponent.FollowPathStop();
        }
    }

    protected virtual void OnPlayerDie(object arg)
    {
        FinishAutoFight();
    }

    /// <summary>
    /// Subclasses decide how casting, transformation and big skills happen; the base does nothing.
    /// </summary>
    protected virtual void CastSkill(ushort id)
    {
    }

    public virtual void TransToDragonSoul()
    {
    }

    protected virtual void UseBigSkill()
    {
    }

    /// <summary>
    /// Hooks called by Update in order; returning false ends that tick.
    /// </summary>
    protected virtual bool PreUpdate()
    {
        return true;
    }

    protected virtual bool PreChooseTarget()
    {
        return true;
    }

    protected virtual bool AfterChooseTarget()
    {
        return true;
    }

    protected virtual bool PreChooseSkill()
    {
        return true;
    }

    protected virtual bool AfterChoseSkill()
    {
        return true;
    }

    protected virtual bool PreCastSkill()
    {
        return true;
    }

    protected virtual bool AfterCastSkill()
    {
        return true;
    }

    public void Update()
    {
        if (!m_CanOnAutoFight)
        {
            return;
        }

        if (!PreUpdate())
        {
            return;
        }

        if (!m_IsOn)
        {
            return;
        }

        // The tick waits out any skill cast other than the normal attack.
        if (HasEntityState(EntityStateIndex.ES_USEING_SKILL) && !CurSkillIsNormal())
        {
            return;
        }

        if (HasEntityState(EntityStateIndex.ES_STIFF))
        {
            return;
        }

        if (!PreChooseTarget())
        {
            return;
        }

        FindAttackTarget();
        if (!AfterChooseTarget())
        {
            return;
        }

        //hp limit
        float hpPercent = 0f;
        // HP is read only when the dragon soul check is on.
        if (m_CheckDragonSoul)
        {
            uint maxhp = GetValueT<uint>("MaxHP", 0);
            uint hp = GetValueT<uint>("HP", 0);
            hpPercent = (float)hp / (float)maxhp;
        }

        if (m_CheckDragonSoul)
        {
            if (0 != m_TempSpecialId)
            {
                // A special target from the scan within 5 units triggers the transform regardless
                // of HP.
                if (Vector3.Distance(transform.position, EntityUtil.GetEntityPosition(m_TempSpecialId)) < 5f)
                {
                    TransToDragonSoul();
                }
            }
            else
            {
                // Otherwise HP is checked once per second; e.g. 400 of 1000 HP is 0.4, which
                // passes the default 0.5 limit.
                if ((Time.realtimeSinceStartup - m_LastSoulTransCheckTime) > m_MinSoulTransTime)
                {
                    m_LastSoulTransCheckTime = Time.realtimeSinceStartup;
                    if (hpPercent <= m_DragonSouHpLimit)
                    {
                        TransToDragonSoul();
                    }
                }
            }
        }
        else
        {
            // Without dragon soul checks, the big skill is tried at most once per second when
            // enabled.
            if (m_CheckSoulBigSkill && ((Time.realtimeSinceStartup - m_LastSoulBigSkillTime) > m_MinSoulBigSkillTime))
            {
                m_LastSoulBigSkillTime = Time.realtimeSinceStartup;
                UseBigSkill();
            }
        }

        if (!PreChooseSkill())
        {
            return;
        }

        // While the normal attack is being cast, the pending choice is dropped so a fresh one is
        // made.
        if (m_SkillId != 0 && CurSkillIsNormal())
        {
            m_SkillId = 0;
        }

        // A pending skill that has become unusable is replaced.
        if (m_SkillId == 0 || !CheckSkillCanUse(m_SkillId))
        {
            ChooseSkill();
        }

        if (!AfterChoseSkill())
        {
            return;
        }

        //auto lock
        if (HasBoolState(StateBoolType.StateBoolType_CannotMove))
        {
            // A player who cannot move cannot run to the target, so any lock-on run is dropped.
            m_SkillAutoLockProcesser = null;
            m_SkillUseDis = 0;
        }

        if (null != m_SkillAutoLockProcesser)
        {
            // Succeed casts and resets the choice, LostTarget drops the run, and other results
            // keep it for the next tick.
            SkillCastAutoLockResult result = m_SkillAutoLockProcesser.ProcessAndCheckFinish(this);
            if (SkillCastAutoLockResult.Succeed == result)
            {
                CastSkill(m_SkillId);
                m_SkillAutoLockProcesser = null;
                m_SkillId = 0;
                m_SkillUseDis = 0;
            }
            else if (SkillCastAutoLockResult.LostTarget == result)
            {
                m_SkillAutoLockProcesser = null;
            }
        }
        else if (0 != m_TargetId && 0 != m_SkillId)
        {
            IPlayerSkillComponent skillComponent = GetComponent<IPlayerSkillComponent>();
            if (null == skillComponent)
            {
                return;
            }

            // A pending combo blocks new casts.
            if (skillComponent.HasCombo)
            {
                return;
            }

            // Range comes from the Job_Knight skill entry. In range, the player faces the target
            // and casts.
            SkillEntry skillentry = RCD.SkillEntry(m_SkillId, (ushort)PlayerJob.Job_Knight);
            if (null != skillentry)
            {
                Vector3 targetpos = EntityUtil.GetEntityPosition(m_TargetId);

                if (Vector3.Distance(transform.position, targetpos) <= (skillentry.DistanceFar * 0.01f))
                {
                    EntityTransComponent transComponent = GetComponent<EntityTransComponent>();
                    transComponent.FaceToTarget(targetpos, true);
                    CastSkill(m_SkillId);
                    return;
                }
            }

            // Out of range, or with no entry, a run toward the target within m_SkillUseDis starts
            // before the cast.
            m_SkillAutoLockProcesser = new SkillCastAutoLockProcesser();
            m_SkillAutoLockProcesser.Init(m_TargetId, m_SkillId, 0, m_SkillUseDis, SkillCastAutoLockMode.RunToTarget);
        }
    }
}
