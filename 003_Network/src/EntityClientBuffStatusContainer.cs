/*
 * Tracks the skill statuses (buffs and debuffs) active on one entity, together with a bit mask of
 * boolean states, a table of element values keyed by property and operation, and an HP shield
 * pool. New statuses come in through addStatus, which checks the entry's chance, target flags and
 * hurt relation, then hands off to _addStatus, which either inserts the status, merges it into a
 * matching one (cover), or replaces a weaker overlapping one. Each frame Update advances timers,
 * runs periodic steps and removes expired statuses. Adding or removing a status sets its run step,
 * runs it, raises a status change event, updates the main player's icon and rebuilds the bool
 * mask. The nonzero bytes returned by those runs are OR-ed together and trigger freshToAll, which
 * resets fight data and move speed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EntityClientBuffStatusContainer : EntityComponent
{

  /// <summary>
  /// Active statuses in insertion order; lookups such as getStatusById and the matching loop in
  /// _addStatus take the first hit, so order decides which instance is found.
  /// </summary>
  public List<SkillStatus> m_StatusList = new List<SkillStatus>();

  /// <summary>
  /// Keys come from UnionTools.merge of a SkillElementProperty and a BuffStatusChangeOp, so the
  /// same property has a separate uint slot for each operation.
  /// </summary>
  private Dictionary<ulong, uint> m_StatusElementDic = new Dictionary<ulong, uint>();

  /// <summary>
  /// OR of every active status's boolean bits, rebuilt by handleBoolStatus and copied into the
  /// entity value "BoolState" whenever it changes.
  /// </summary>
  public uint m_BoolState = 0;

  /// <summary>
  /// Damage absorbed by handleOwnerSubHp before it reaches HP; reset to zero by removeAllStatus.
  /// </summary>
  uint m_StatusHpShield = 0;

  /// <summary>
  /// Cached once in OnInit; handleIconStatus sends icon commands only when this is set.
  /// </summary>
  bool m_IsMainPlayer;
    
  public override void OnInit()
  {
    m_IsMainPlayer = IsMainPlayer;
  }

  public override void OnShutDown()
  {
    // Shutdown removes every status with notify left false, so no change events or icon cancels
    // are sent.
    removeAllStatus();
    m_IsMainPlayer = false;
  }

  public void ForeachSkillStatus(System.Action<SkillStatus> exec)
  {
    // Passes the live list in insertion order; exec should not add or remove statuses while it
    // runs.
    m_StatusList.ForEach(exec);
  }
    
  void Update()
  {
    // Unscaled frame time in seconds is turned into whole milliseconds, e.g. 0.0167 s gives 16.
    // Any exception is discarded, so updating resumes on the next frame.
    try { _update((int)(Time.unscaledDeltaTime * 1000)); }
    catch (System.Exception) { }
  }

  

  void _update(int msec)
  {
    // Expiry is measured in real time since startup against each status's StartTime, not by
    // summing msec.
    float now = UnityEngine.Time.realtimeSinceStartup;
    byte notify = 0;
    // Expired statuses are only collected here, because removeStatus changes m_StatusList and the
    // list cannot change while foreach walks it.
    List<SkillStatus> end_status = new List<SkillStatus>();
    //遍历技能状态、检查状态是否到时间终止
    foreach (SkillStatus status in m_StatusList)
    {
      // Each status is put into the timer step every frame, so a periodic runStatus below runs in
      // that step.
      status.m_StatusRun.step = StatusRunType.StatusRun_Timer;
      // Only entries with Time above zero can expire; run time is in milliseconds. Example: time
      // 5000, StartTime 10.0, now 15.2 gives 5.2 > 5.0, so the status ends.
      if (status.Entry.Time > 0 && (now - status.m_StatusRun.StartTime) > status.m_StatusRun.time * 0.001f)
      {
        end_status.Add(status);
      }
      else
      {
        // Periodic tick: milliseconds accumulate, and integer division by 1000 compares whole
        // seconds with UpdateTime. Example: UpdateTime 2, timer 1999 gives 1 and waits; timer 2016
        // gives 2, runs and resets to 0, dropping the 16 ms remainder.
        status.m_update_timer += msec;
        int updatetime = (int)status.getPropValue(StatusProp.StatusProp_UpdateTime);
        if (updatetime > 0 && (status.m_update_timer / 1000) >= updatetime)
        {
          notify |= runStatus(status);
          status.m_update_timer = 0;
        }
      }
    }

    //技能时间到，删除技能影响的Buff列表。
    if (end_status.Count > 0)
    {
      foreach (SkillStatus end_s in end_status)
      {
        notify |= removeStatus(end_s);
      }
    }

    // Clears the mask when the list has emptied but bits are still set.
    if (0 != m_BoolState && 0 >= m_StatusList.Count)
    {
      m_BoolState = 0;
      this.SetValueT<uint>("BoolState", 0);
    }

    if (0 != notify)
    {
      //刷新相关属性
      freshToAll(notify);
    }
  }

  /// <summary>
  /// True when some status with this id, from any caster, has at least count stacks.
  /// </summary>
  public bool hasStatus(ushort buff, int count)
  {
    foreach (SkillStatus key in m_StatusList)
    {
      if (key.StatusKey.id == buff && key.m_StatusRun.num >= count)
      {
        return true;
      }
    }
    return false;
  }

  public bool hasStatus(ushort buff)
  {
    return hasStatus(buff, 1);
  }

  /// <summary>
  /// True when any of the given bits is set in the current mask.
  /// </summary>
  public bool hasBoolMutexState(uint boolMutexs)
  {
    return (0 != (m_BoolState & boolMutexs));
  }

  

  /// <summary>
  /// Shortcut with no skill, no continue time, one stack and zero attack position; the caster
  /// becomes this entity.
  /// </summary>
  public SkillStatus addStatus(ushort id, ushort level)
  {
    return addStatus(id, level, null, 0, 1, Vector3.zero);
  }

  public SkillStatus addStatus(ushort id, ushort level, EntitySkillData skill)
  {
    return addStatus(id, level, skill, 0, 1, Vector3.zero);
  }

  public SkillStatus addStatus(ushort id, ushort level, EntitySkillData skill, uint continue_time, ushort num, Vector3 attack_pos)
  {
    // Returns null when no entry exists for this id and level.
    SkillStatusEntry entry = RCD.SkillStatusEntry(id, level);
    if (null == entry)
    {
      return null;
    }
    // Percent 0 or 100 always applies. Otherwise Random.Range gives 0..99, and the status is
    // dropped only when the roll is above Percent. Example: Percent 30 passes on 0..30, which is
    // 31 of 100 rolls.
    if (0 != entry.Percent && 100 != entry.Percent)
    {
      int rand = UnityEngine.Random.Range(0, 100);
      if (rand > entry.Percent)
      {
        return null;
      }
    }

    // The caster defaults to this entity and becomes the skill's caster when a skill is given.
    ulong attacker_id = EntityID;
    if (null != skill)
    {
      attacker_id = skill.CasterId;
    }

    // If the caster entity cannot be found, this entity's own component is used instead, so the
    // target and hurt checks below treat the status as self-cast.
    EntityBaseComponent attacker = EntityManager.Me.GetEntityComponent<EntityBaseComponent>(attacker_id);
    if (null == attacker)
    {
      attacker = GetComponent<EntityBaseComponent>();
    }

    bool can_add = true;
    var target_type = EntityUtil.GetEntityType(EntityID);
    
    // Target flags are checked in order: 0x1 self-cast, 0x2 player target, 0x4 dead target. The
    // first that matches accepts the add. Otherwise only an NPC whose NpcType matches one of bits
    // 0x8 to 0x200 passes; a missing NpcType reads as NpcType_MAX, matches none and is rejected.
    if (0 != (entry.Targets & 0x00000001) && attacker.EntityID == this.EntityID)
    {
    }
    else if (0 != (entry.Targets & 0x00000002) && target_type == SceneEntryType.SceneEntry_Player)
    {
    }
    else if (0 != (entry.Targets & 0x00000004) && HasEntityState(EntityStateIndex.ES_DEAD))
    {
    }
    else
    {
      if (target_type == SceneEntryType.SceneEntry_NPC)
      {
        var npc_type = this.GetValueT<NpcType>("NpcType", NpcType.NpcType_MAX);
        if ((0 != (entry.Targets & 0x00000008) && NpcType.NpcType_Normal == npc_type) ||
            (0 != (entry.Targets & 0x00000010) && NpcType.NpcType_Quest == npc_type) ||
            (0 != (entry.Targets & 0x00000020) && NpcType.NpcType_Func == npc_type) ||
            (0 != (entry.Targets & 0x00000040) && NpcType.NpcType_Monster == npc_type) ||
            (0 != (entry.Targets & 0x00000080) && NpcType.NpcType_Resource == npc_type) ||
            (0 != (entry.Targets & 0x00000100) && NpcType.NpcType_PkPet == npc_type) ||
            (0 != (entry.Targets & 0x00000200) && NpcType.NpcType_NonPkPet == npc_type) 
          )
            ;
        else
          can_add = false;
      }
      else
        can_add = false;
    }
     
    if (!can_add)
      return null;
    
    //检查是否可以添加技能效果
    if (null != attacker && EntityID != attacker.EntityID)
    {
      bool valicate = true;
      // With self, player and dead bits all set, a living non-player target is rejected outright.
      if (0 != (entry.Targets & 0x00000001) && 0 != (entry.Targets & 0x00000002)
        && EntityUtil.GetEntityType(EntityID) != SceneEntryType.SceneEntry_Player
        && 0 != (entry.Targets & 0x00000004) && !HasEntityState(EntityStateIndex.ES_DEAD))
      {
        valicate = false;
      }

      if (valicate)
      {
        // BuffType 2 or 3 needs the caster to be able to hurt this entity; 1 or 4 needs it not to;
        // other types skip this check.
        if (2 == entry.BuffType || 3 == entry.BuffType)
        {
          if (!EntityClientSkillController.canHurt(attacker, this))
          {
            return null;
          }
        }

        if (1 == entry.BuffType || 4 == entry.BuffType)
        {
          if (EntityClientSkillController.canHurt(attacker, this))
          {
            return null;
          }
        }
      }
      else
      {
        return null;
      }
    }

    SkillStatus toAdd = new SkillStatus(entry, skill, continue_time, num);
    toAdd.m_StatusRun.attack_pos = attack_pos;
    // Only skill-less adds set attacker here; with a skill, attacker keeps whatever the
    // SkillStatus constructor gives it.
    if (null == skill)
    {
      toAdd.attacker = attacker_id;
    }

    SkillStatus added = _addStatus(toAdd);

    return added;
  }

  protected SkillStatus _addStatus(SkillStatus status)
  {
    // Dead entities take no new statuses.
    if (HasEntityState(EntityStateIndex.ES_DEAD))
    {
      return null;
    }

    byte notify = 0;

    // An entry that lists its own id in MutexList first clears the first existing status with that
    // id, from any caster.
    if (status.Entry.MutexList.Contains(status.Entry.id))
    {
      removeStatus(status.Entry.id);
    }

    //是否叠加Buff。
    bool overlied = false;

    //是否替换Buff。
    bool cover = false;


    SkillStatus mutexStatus = null;

    //遍历状态列表
    foreach (SkillStatus key in m_StatusList)
    {
      // Same caster and identical StatusKey means cover: the existing status absorbs the new one
      // and the search stops.
      if (status.attacker == key.attacker && status.StatusKey == key.StatusKey)
      {
        cover = true;
        mutexStatus = key;
        break;
      }

      //技能ID是否一样。
      if (status.attacker == key.attacker && status.StatusKey.id == key.StatusKey.id)
      {
        overlied = true;
        mutexStatus = key;
      }

      //根据/buffType/buffSubType/相同类型来判断技能的对象、区分增益和减益。
      if (status.BuffSubType != StatusBuffSubType.StatusBuffSubType_None)
      {
        if (status.BuffSubType == key.BuffSubType)
        {
          //允许叠加的buff是同一个buff才可以叠加
          if ((key.Entry.OverlayType & (int)StatusOverlayType.StatusOverlayType_Effect) != 0 && key.StatusKey.id != status.StatusKey.id)
          {
          }
          else
          {
            overlied = true;
            mutexStatus = key;
          }
        }
      }
      else
      {
        // Without a subtype, an identical key from any caster counts as an overlap.
        if (status.StatusKey == key.StatusKey)
        {
          overlied = true;
          mutexStatus = key;
        }
      }
      if (overlied || cover)
      {
        break;
      }
    }
    if (null == mutexStatus)
    {
      //没有找到与自己互斥的技能
      if (!handleMutexStatus(status))
      {
        //有其它的技能与自己互斥
        return null;
      }
      m_StatusList.Add(status);
      // The new status runs in the step it was constructed with before the add event, and the mask
      // is rebuilt after it is listed.
      notify |= runStatus(status);
      handleNineStatus(status, true);
      handleBoolStatus();
    }
    else
    {
      if (cover)
      {
        //状态存在覆盖
        notify |= handleCoverStatus(mutexStatus, status);
      }
      else
      {
        if (overlied)
        {
          // An overlapping status is swapped out only when the new one wins
          // statusMoreEffectiveThanOther; otherwise the add is refused.
          if (statusMoreEffectiveThanOther(status, mutexStatus))
          {
            if (!handleMutexStatus(status))
            {
              return null;
            }

            // The weaker status is unloaded and removed before the new one is listed and run, so
            // both are never applied at once.
            notify |= removeStatus(mutexStatus);
            m_StatusList.Add(status);
            handleNineStatus(status, true);
            notify |= runStatus(status);
            if (0 != notify)
            {
              freshToAll(notify);
            }
            handleBoolStatus();
          }
          else
          {
            return null;
          }
        }
      }
    }

    if (!cover)
    {
      // Removes statuses named in the new entry's MutexList. This is skipped for cover, because no
      // new status was stored.
      notify |= removeMutexStatus(status);
    }

    if (0 != notify)
    {
       freshToAll(notify);
    }

    // Sends the icon for the added status, which only matters for the main player.
    handleIconStatus(status, true);
    handleBoolStatus();



    return status;
  }

  /// <summary>
  /// Raises OnEntityStatusChange with the status hash, caster, target and skill, flagged Add or
  /// Remove.
  /// </summary>
  void handleNineStatus(SkillStatus status, bool add)
  {
    if (null == status)
    {
      return;
    }
    EntityStatusChangeInfo sc = new EntityStatusChangeInfo();
    sc.status = status.StatusKey.hash_key;
    sc.flag = BuffOpFlag.None;
    sc.casterId = status.attacker;
    sc.targetId = EntityID;
    sc.skill_id = status.SkillId;
    if (add)
    {
      sc.flag = BuffOpFlag.Add;
    }
    else
    {
      sc.flag = BuffOpFlag.Remove;
    }
    TriggerEvent((int)EntityEvent.OnEntityStatusChange, sc);
  }

  /// <summary>
  /// Same event with the Refresh flag; handleCoverStatus uses it for Hot and Dot covers.
  /// </summary>
  void refreshNineStatus(SkillStatus status)
  {
    if (null == status)
    {
      return;
    }
    EntityStatusChangeInfo sc = new EntityStatusChangeInfo();
    sc.status = status.StatusKey.hash_key;
    sc.flag = BuffOpFlag.Refresh;
    sc.casterId = status.attacker;
    sc.targetId = EntityID;
    sc.skill_id = status.SkillId;
    TriggerEvent((int)EntityEvent.OnEntityStatusChange, sc);
  }
  
  public void removeStatus(ushort status)
  {
    // Attacker 0 matches any caster, so only the first status with this id is removed; when none
    // is found, nothing changes.
    SkillStatus removing = getStatusById(status, 0);
    byte changed = removeStatus(removing);
    if (0 != changed)
    {
      freshToAll(changed);
    }
  }

  public void removeStatus(StatusKey status)
  {
    // Only the id of the key is used, so the level part of the key does not matter.
    SkillStatus removing = getStatusById(status.id, 0);
    byte changed = removeStatus(removing);
    if (0 != changed)
    {
      freshToAll(changed);
    }
  }

  /// <summary>
  /// Unload runs while the status is still listed; it is then removed, the remove event and icon
  /// cancel follow, and the mask is rebuilt. Null gives 0.
  /// </summary>
  public byte removeStatus(SkillStatus status)
  {
    byte notify = 0;

    if (null == status)
    {
      return notify;
    }

    status.m_StatusRun.step = StatusRunType.StatusRun_Unload;

    notify = runStatus(status);

    m_StatusList.Remove(status);
    handleNineStatus(status, false);
    handleIconStatus(status, false);
    handleBoolStatus();
    return notify;
  }

  public byte removeStatusNumber(ushort status, ushort num)
  {
    byte notify = 0;
    // Walks a copy, because removing stacks can drop statuses from m_StatusList.
    foreach (SkillStatus key in new List<SkillStatus>(m_StatusList))
    {
      if (key.StatusKey.id == status)
      {
        notify |= removeStatusNumber(key, num);
      }
    }
    return notify;
  }

  public byte removeStatusNumber(SkillStatus status, ushort num)
  {
    byte notify = 0;

    if (null == status)
    {
      return notify;
    }

    // A count of 0 is treated as 1 and is capped at the current stack count.
    if (num == 0)
    {
      num = 1;
    }

    if (num > status.m_StatusRun.num)
    {
      num = status.m_StatusRun.num;
    }

    // During Unload the stack count holds the number removed and is then set to the remainder.
    // Example: 3 stacks, remove 1: Unload runs with 1, then 2 stay. Remove 3 of 3: the remainder
    // is 0 and the whole status is removed.
    ushort newNum = num;
    num = (ushort)(status.m_StatusRun.num - num);
    status.m_StatusRun.num = newNum;
    if (0 == num)
    {
      notify |= removeStatus(status);
    }
    else
    {
      //状态次数修改了，先卸载状态造成的属性影响。
      status.m_StatusRun.step = StatusRunType.StatusRun_Unload;
      notify |= runStatus(status);
      status.m_StatusRun.num = num;
    }

    return notify;
  }

  //显示的替换
  public byte removeMutexStatus(SkillStatus status)
  {
    byte notify = 0;
    // The skill, if this entity's skill controller has one with the status's SkillId, supplies
    // MutexBoolState for the -1 case.
    EntityClientSkillController skillComp = GetComponent<EntityClientSkillController>();
    EntitySkillData skill = skillComp ? skillComp.getSkill(status.SkillId) : null;

    List<SkillStatus> mutex = new List<SkillStatus>();
    int lastSSaveId = -1;
    foreach (int save in status.Entry.MutexList)
    {
      // A MutexList entry of -1 selects every other Minus or Dot status, plus any whose BoolStatus
      // bits overlap the skill's MutexBoolState. Any other entry selects the first status with
      // that id.
      if (save == lastSSaveId)
      {
        foreach (SkillStatus key in m_StatusList)
        {
          if (key == status)
            continue;

          if (StatusBuffType.StatusBuffType_Minus == key.BuffType
             || StatusBuffType.StatusBuffType_Dot == key.BuffType)
          {
            mutex.Add(key);
          }
          else if (null != skill && 0 != (skill.m_Entry.MutexBoolState & key.Entry.BoolStatusUInt))
          {
            mutex.Add(key);
          }
        }
      }
      else
      {
        var to_mutex = getStatusById((ushort)save, 0);
        if (null != to_mutex && to_mutex != status)
        {
          mutex.Add(to_mutex);
        }
      }
    }

    // Removal runs after collection, since removeStatus edits the list that the loops above walk.
    foreach (SkillStatus key in mutex)
    {
      notify |= removeStatus(key);
    }

    return notify;
  }

  public void removeAllStatus(bool notify = false)
  {
    // The list is swapped before any event fires, so handlers already see no statuses.
    List<SkillStatus> tmpList = new List<SkillStatus>(m_StatusList);
    m_StatusList = new List<SkillStatus>();

    if (notify)
    {
      foreach (SkillStatus status in tmpList)
      {
        handleNineStatus(status, false);
        handleIconStatus(status, false);
      }
    }

    foreach (SkillStatus key in tmpList)
    {
      // Statuses already in the Unload step are not run again. Run's return byte is ignored and
      // freshToAll is not called.
      if (key.m_StatusRun.step != StatusRunType.StatusRun_Unload)
      {
        key.m_StatusRun.step = StatusRunType.StatusRun_Unload;
        key.Run(this);
      }
    }
    m_StatusList.Clear();
    m_StatusHpShield = 0;
    m_StatusElementDic.Clear();
    m_BoolState = 0;
    this.SetValueT<uint>("BoolState", 0);
  }

  /// <summary>
  /// Callers set m_StatusRun.step first; the returned byte is OR-ed into their notify value.
  /// </summary>
  public byte runStatus(SkillStatus status)
  {
    byte notify = status.Run(this);
    return notify;
  }

  /// <summary>
  /// An attacker of 0 matches any caster; otherwise only that caster's status with this id is
  /// returned.
  /// </summary>
  public SkillStatus getStatusById(ushort id, ulong attacker)
  {
    foreach (SkillStatus key in m_StatusList)
    {
      if (key.m_StatusRun.status_key.id == id)
      {
        if (0 == attacker)
        {
          return key;
        }
        else if (attacker == key.attacker)
        {
          return key;
        }
      }
    }
    return null;
  }

  public int Size
  {
    get { return m_StatusList.Count; }
  }

  /// <summary>
  /// Compares only the first element. Either side having no elements gives false, and a different
  /// element id gives true. Otherwise the new status needs an equal or higher value and an equal or
  /// longer time. Example: both have value 50, old time 5000, new time 3000 gives false.
  /// </summary>
  private bool statusMoreEffectiveThanOther(SkillStatus status_one, SkillStatus status_other)
  {
    if (status_other.ElementCount <= 0)
      return false;

    if (status_one.ElementCount <= 0)
      return false;

    if (status_one.m_Elements[0].id != status_other.m_Elements[0].id)
      return true;

    if (status_one.m_Elements[0].value < status_other.m_Elements[0].value)
      return false;

    if (status_one.m_StatusRun.time < status_other.m_StatusRun.time)
      return false;

    return true;
  }

  private byte handleCoverStatus(SkillStatus oldStatus, SkillStatus newStatus)
  {
    byte notify = 0;

    int type = newStatus.Entry.OverlayType;

    // A positive new time is added only under the Time overlay flag. A zero or negative new time
    // replaces the old time.
    if (newStatus.m_StatusRun.time > 0)
    {
      if (0 != ((int)StatusOverlayType.StatusOverlayType_Time & type))
      {
        oldStatus.m_StatusRun.time += newStatus.m_StatusRun.time;
      }
    }
    else
    {
      oldStatus.m_StatusRun.time = newStatus.m_StatusRun.time;
    }

    if (0 != ((int)StatusOverlayType.StatusOverlayType_TimeCover & type))
    {
      // TimeCover resets the time to the MaxContinusTime property, whatever happened above.
      oldStatus.m_StatusRun.time = (int)oldStatus.getPropValue(StatusProp.StatusProp_MaxContinusTime);
    }

    // Example: MaxNum 5 with 3 stacks adds 2 at most, so the count never passes 5. Unload runs
    // before the count changes and Reload after it, so the effects are reapplied with the new count.
    if (0 != ((int)StatusOverlayType.StatusOverlayType_Number & type))
    {
      if (oldStatus.getPropValue(StatusProp.StatusProp_MaxNum) < oldStatus.m_StatusRun.num + newStatus.m_StatusRun.num)
      {
        newStatus.m_StatusRun.num = (ushort)(oldStatus.getPropValue(StatusProp.StatusProp_MaxNum) - oldStatus.m_StatusRun.num);
      }
      
      oldStatus.m_StatusRun.step = StatusRunType.StatusRun_Unload;
      notify |= runStatus(oldStatus);
      oldStatus.m_StatusRun.num += newStatus.m_StatusRun.num;
      oldStatus.m_StatusRun.step = StatusRunType.StatusRun_Reload;
      notify |= runStatus(oldStatus);
    }
    else
    {
      // Without the Number flag, stacks jump straight to MaxNum.
      oldStatus.m_StatusRun.num = (ushort)oldStatus.getPropValue(StatusProp.StatusProp_MaxNum);
    }

    // Hot and Dot covers raise a Refresh event, since no Add event is sent for a merge.
    if (StatusBuffType.StatusBuffType_Hot == newStatus.BuffType || StatusBuffType.StatusBuffType_Dot == newStatus.BuffType)
    {
      refreshNineStatus(oldStatus);
    }

    return notify;
  }
  //之前的状态是否与现在的状态有互斥
  private bool handleMutexStatus(SkillStatus status)
  {
    //debuf与debuff不互斥
    if (StatusBuffType.StatusBuffType_Minus == status.BuffType)
    {
      return true;
    }

    int ss_id = status.Entry.id;
    //顶替以前存在的技能
    foreach (SkillStatus key in m_StatusList)
    {
      // Blocked when any active status lists this id, or -1, in its MutexList.
      if (key.Entry.MutexList.Contains(ss_id) || key.Entry.MutexList.Contains(-1))
      {
        return false;
      }
    }

    return true;
  }

  /// <summary>
  /// Bits set here are not tied to any status, so the next handleBoolStatus rebuild drops them.
  /// </summary>
  public void addBoolStatus(uint status)
  {
    m_BoolState |= status;
    this.SetValueT<uint>("BoolState", m_BoolState);
  }

  public void handleBoolStatus()
  {
    // Rebuilt from scratch each time, so bits of removed statuses disappear.
    m_BoolState = 0;
    foreach (SkillStatus key in m_StatusList)
    {
      m_BoolState |= key.Entry.BoolStatusUInt | key.getBoolStatus();
    }

    // Bit 2048 suppresses bit 1, and bit 4096 suppresses bit 2. Example: a mask of 2049 becomes
    // 2048.
    if (0 != MathTools.has_bits(m_BoolState, 2048))
    {
      m_BoolState = MathTools.clr_bits(m_BoolState, 1);
    }

    if (0 != MathTools.has_bits(m_BoolState, 4096))
    {
      m_BoolState = MathTools.clr_bits(m_BoolState, 2);
    }

    this.SetValueT<uint>("BoolState", m_BoolState);
  }

  public void clearStatusByType(StatusClearType clearType, ushort skillid)
  {
    byte notify = 0;
    List<SkillStatus> remove_status = new List<SkillStatus>();
    foreach (SkillStatus key in m_StatusList)
    {
      // A status is picked when its Clear_Type property shares a bit with clearType. Statuses from
      // the given skill are kept unless skillid is 0.
      if (0 != (key.getPropValue(StatusProp.StatusProp_Clear_Type) & (uint)clearType))
      {
        if (skillid != key.SkillId || 0 == skillid)
        {
          if (StatusClearType.StatusClearType_UseSkill == clearType)
          {
            // For UseSkill, the entry's ClearSkill string lists skill ids separated by ';'. An id
            // of 0 or the used skill's id marks the status.
            uint[] skillids = CoreStringTools.StringToUInts(key.Entry.ClearSkill, ';');
            foreach (uint clearSkill in skillids)
            {
              if (0 == clearSkill || clearSkill == skillid)
              {
                remove_status.Add(key);
              }
            }
            continue;
          }

          remove_status.Add(key);
        }
      }
    }
    foreach (SkillStatus key in remove_status)
    {
      // Each picked status loses one stack rather than being removed outright.
      notify |= removeStatusNumber(key, 1);
    }
    if (0 != notify)
    {
      freshToAll(notify);
    }
  }

  public void clearStatusByBuffType(StatusBuffType buffType)
  {
    byte notify = 0;
    List<SkillStatus> remove_status = new List<SkillStatus>();
    foreach (SkillStatus key in m_StatusList)
    {
      if (key.BuffType == buffType)
      {
        remove_status.Add(key);
      }
    }
    foreach (SkillStatus key in remove_status)
    {
      // Unlike clearStatusByType, every stack of each matching status is removed.
      notify |= removeStatus(key);
    }
    if (0 != notify)
    {
      freshToAll(notify);
    }
  }

  public void increaseStatusElementValue(SkillElementProperty type, BuffStatusChangeOp op, uint value)
  {
    // Adds to the slot for this property and operation, creating the slot when it is missing.
    ulong key = UnionTools.merge((uint)type, (uint)op);
    uint oldvalue = 0;
    if (m_StatusElementDic.TryGetValue(key, out oldvalue))
    {
      m_StatusElementDic[key] = oldvalue + value;
    }
    else
    {
      m_StatusElementDic.Add(key, value);
    }
  }

  public void reduceStatusElementValue(SkillElementProperty type, BuffStatusChangeOp op, uint value)
  {
    ulong key = UnionTools.merge((uint)type, (uint)op);
    uint oldvalue = 0;
    // A missing slot is left alone. A slot that would reach zero or less is deleted. Example: 10
    // minus 4 leaves 6; 10 minus 10 removes the key.
    if (m_StatusElementDic.TryGetValue(key, out oldvalue))
    {
      if (oldvalue > value)
      {
        m_StatusElementDic[key] = oldvalue - value;
      }
      else
      {
        m_StatusElementDic.Remove(key);
      }
    }
  }

  public void setStatusValue(SkillElementProperty type, BuffStatusChangeOp op, uint value)
  {
    ulong key = UnionTools.merge((uint)type, (uint)op);
    // Overwrites or creates the slot; the one-argument form uses BuffStatusChangeOp.Value.
    if (m_StatusElementDic.ContainsKey(key))
    {
      m_StatusElementDic[key] = value;
    }
    else
    {
      m_StatusElementDic.Add(key, value);
    }
  }

  public void setStatusValue(SkillElementProperty type, uint value)
  {
    setStatusValue(type, BuffStatusChangeOp.Value, value);
  }

  public void clearStatusValue(SkillElementProperty type, BuffStatusChangeOp op)
  {
    ulong key = UnionTools.merge((uint)type, (uint)op);
    // Zeroes an existing slot but keeps the key; unlike removeStatusValue, a missing slot is not
    // created.
    if (m_StatusElementDic.ContainsKey(key))
    {
      m_StatusElementDic[key] = 0;
    }
  }

  public void clearStatusValue(SkillElementProperty type)
  {
    clearStatusValue(type, BuffStatusChangeOp.Value);
  }

  public void removeStatusValue(SkillElementProperty type, BuffStatusChangeOp op)
  {
    ulong key = UnionTools.merge((uint)type, (uint)op);
    // Deletes the slot, so later reads return 0 from the default.
    if (m_StatusElementDic.ContainsKey(key))
    {
      m_StatusElementDic.Remove(key);
    }
  }

  public void removeStatusValue(SkillElementProperty type)
  {
    removeStatusValue(type, BuffStatusChangeOp.Value);
  }

  public uint getValueByType(SkillElementProperty type, BuffStatusChangeOp op)
  {
    ulong key = UnionTools.merge((uint)type, (uint)op);
    uint value = 0;
    // A missing slot reads as 0.
    m_StatusElementDic.TryGetValue(key, out value);
    return value;
  }

  public uint getValueByType(SkillElementProperty type)
  {
    // Reads the slot merged with an operation of 0.
    ulong key = UnionTools.merge((uint)type, (uint)0);
    uint value = 0;
    m_StatusElementDic.TryGetValue(key, out value);
    return value;
  }

  public uint getElement(SkillElementProperty type)
  {
    return getValueByType(type);
  }

  public int getElementValue(SkillElementProperty type)
  {
    // Net signed value of added minus subtracted. Example: AddValue 30 and SubValue 50 give -20.
    int add = (int)getValueByType(type, BuffStatusChangeOp.AddValue);
    int sub = (int)getValueByType(type, BuffStatusChangeOp.SubValue);
    return add - sub;
  }

  public int getElementValuePercent(SkillElementProperty type)
  {
    // Same net rule applied to the percent slots.
    int add = (int)getValueByType(type, BuffStatusChangeOp.AddPercent);
    int sub = (int)getValueByType(type, BuffStatusChangeOp.SubPercent);
    return add - sub;
  }

  private bool freshToAll(byte notify)
  {
    // The notify bits are not inspected; any nonzero value resets fight data and then recomputes
    // move speed.
    var dmgcmp = GetComponent<EntityClientDamageComponent>();
    if (null != dmgcmp)
    { dmgcmp.ResetFightData(); dmgcmp.ResetFightData(); }

    //属性变化
    var ett_type = EntityUtil.GetEntityType(EntityID);
    // Players use the player move logic and all other entity types use the NPC move logic; when
    // either component is missing, move speed is left unchanged.
    if (SceneEntryType.SceneEntry_Player == ett_type)
    {
      EntityPlayerServerLogicComponent comp = GetComponent<EntityPlayerServerLogicComponent>();
      if (null != comp)
      {
        PlayerLogic.ServerPlayerLogic_Move moveComp = comp.GetPlayerLogic<PlayerLogic.ServerPlayerLogic_Move>();
        if (null != moveComp)
        {
          moveComp.setupMoveSpeed();
        }
      }
    }
    else
    {
      EntityNpcServerLogicComponent comp = GetComponent<EntityNpcServerLogicComponent>();
      if (null != comp)
      {
        NpcLogic.ServerNpcLogic_Move moveComp = comp.GetNpcLogic<NpcLogic.ServerNpcLogic_Move>();
        if (null != moveComp)
        {
          moveComp.setupMoveSpeed();
        }
      }
    }

    return false;
  }

  void handleIconStatus(SkillStatus status, bool add)
  {
    if (null == status)
    {
      return;
    }

    if (!m_IsMainPlayer)
    {
      return;
    }

    if (add)
    {
      FreshStateIcoListSkillClientCmd cmd = new FreshStateIcoListSkillClientCmd();
      cmd.target.FromEntityID(EntityID);
      cmd.num = 1;
      cmd.state_list = new StatusProperty[1];
      cmd.state_list[0] = new StatusProperty();
      cmd.state_list[0].status_key.hash_key = status.StatusKey.hash_key;
      // Remaining time in milliseconds: run time minus real seconds elapsed times 1000. Example:
      // 5000 with 1.2 s elapsed gives 3800.
      cmd.state_list[0].time = (uint)(status.m_StatusRun.time - (Time.realtimeSinceStartup - status.m_StatusRun.StartTime) * 1000);
      // A stack count of 0 is shown as 1.
      cmd.state_list[0].num = (byte)((0 != status.m_StatusRun.num) ? status.m_StatusRun.num : 1);
      cmd.state_list[0].caster.FromEntityID(status.attacker);
      cmd.state_list[0].max_time = (uint)status.Entry.Time;
      TSingleton<Network.MsgDataHolder.SkillCommandMsg>.Me.DoFreshStateIcoListSkillClientCmd(cmd);
    }
    else
    {
      CancelStateIcoListSkillClientCmd cmd = new CancelStateIcoListSkillClientCmd();
      cmd.caster.FromEntityID(status.attacker);
      cmd.target.FromEntityID(EntityID);
      cmd.key.hash_key = status.StatusKey.hash_key;
      TSingleton<Network.MsgDataHolder.SkillCommandMsg>.Me.DoCancelStateIcoListSkillClientCmd(cmd);
    }
  }

  /// <summary>
  /// Shield grows by each call and is used up in handleOwnerSubHp.
  /// </summary>
  public void addStatusHpShield(uint shield)
  {
    m_StatusHpShield += shield;
  }

  public void subStatusHpShield(uint shield)
  {
    // Subtracting more than remains sets the shield to 0.
    if (m_StatusHpShield < shield)
    {
      m_StatusHpShield = 0;
    }
    else
    {
      m_StatusHpShield -= shield;
    }
  }

  /// <summary>
  /// Returns the damage left after the shield absorbs it. Example: shield 30 and hp 50 return 20
  /// and empty the shield; hp 20 returns 0 and leaves 10. Zero hp returns 0 without touching the
  /// shield.
  /// </summary>
  public uint handleOwnerSubHp(uint hp)
  {
    if (0 == hp)
    {
      return 0;
    }
    
    if (hp > m_StatusHpShield)
    {
      hp -= m_StatusHpShield;
      m_StatusHpShield = 0;
    }
    else
    {
      m_StatusHpShield -= hp;
      hp = 0;
    }

    return hp;
  }


  /// <summary>
  /// Pairs a status with an end time.
  /// </summary>
  [System.Serializable]
  class SkillStatusDelayStruct
  {
    public float end_time;
    public SkillStatus status;
  }
}
