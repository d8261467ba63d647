/*
 * Tracks which entities an NPC or player is fighting and picks the one to attack. Attack reports
 * arrive through addThreat, which stores or updates a GameEnemy entry in mEnemyList. It opens the
 * battle on the first entry and, for NPCs, may switch mCurTarget by comparing threat. removeEnemy,
 * clearEnemy and calcEnemyDist take entries out again, strip the skill statuses this entity put on
 * those enemies, tell the enemy's own manager to drop this entity, and end the battle through
 * LeaveBattle once nothing is left. Range and threat settings come from the NpcProperty row named
 * by the LogicID property.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class EntityEnemyManagerComponent : EntityComponent {
  /// <summary>
  /// Resets the list, target and fight state to defaults; OnLogicChanged later replaces the range
  /// and threat settings with table values.
  /// </summary>
  public override void OnPreInit()
  {
    SetAddPropertyT<float>("NpcFightTime", 0.0f);

    mEnemyList.Clear();
    mNeedSort = false;
    mCurTarget = 0;
    mFightBeginPos = Vector3.zero;
    mFightBeginTime = 0.0f;

    mThreatView = 5.0f;
    mChaseRange = 5.0f;

    mBaseThreatVal = 0;
    mThreatPercent = 1.1f;

    mIsPlayer = false;
  }

  public override void OnInit()
  {
    mIsPlayer = EntityUtil.GetEntityType(EntityID) == SceneEntryType.SceneEntry_Player;

    ConnectProperty("LogicID", OnLogicChanged);
    // Applies the current LogicID right away, with 0 as the old value, instead of waiting for a
    // change.
    OnLogicChanged("LogicID", 0u, GetValueT<uint>("LogicID"));

    SetAddProperty("TotalThreat", 0);
    SetAddProperty("TotalDamage", 0);
  }

  public override void OnShutDown() {
    mEnemyList.Clear();
  }

  void OnLogicChanged(string property, object oldArg, object newArg)
  {
    uint logic_id = (uint)newArg;
    // A zero LogicID, or one with no table row, leaves the current settings untouched.
    if (logic_id == 0)
      return;

    NpcProperty pro = RCD.NpcProperty((int)logic_id);
    if (pro == null)
      return;

    // Table values are in hundredths: a ThreatView of 500 gives 5.0, and a ThreatPercent of 110
    // gives the factor 1.1.
    mThreatView = (float)pro.ThreatView / 100.0f;
    mChaseRange = (float)pro.ChaseRange / 100.0f;

    mBaseThreatVal = (int)pro.BaseThreat;
    mThreatPercent = (float)pro.ThreatPercent / 100.0f;
  }

  public float ThreatView
  {
    get { return mThreatView; }
  }

  public float ChaseRange
  {
    get { return mChaseRange; }
  }

  /// <summary>
  /// Looks up the entry by enemy id. An existing entry adds threatVal to its stored threat but
  /// replaces tempThreatVal; a missing one is appended with both values as given. Returns the entry
  /// as stored.
  /// </summary>
  private GameEnemy addThreatToList(UInt64 enemy, int threatVal, int tempThreatVal)
  {
    for (int idx = 0; idx < mEnemyList.Count; ++idx) {
      GameEnemy ge = mEnemyList[idx];
      if (ge.enemy == enemy) {
        ge.threatVal += threatVal;
        ge.tempThreatVal = tempThreatVal;
        // Writes the changed entry back to its slot so the update holds if GameEnemy is copied by
        // value.
        mEnemyList[idx] = ge;
        return ge;
      }
    }

    GameEnemy enemy_def = new GameEnemy();
    enemy_def.enemy = enemy;
    enemy_def.threatVal = threatVal;
    enemy_def.tempThreatVal = tempThreatVal;

    mEnemyList.Add(enemy_def);

    return enemy_def;
  }

  /// <summary>
  /// Refused unless each side may hate the other. Players only record the pairing with zero threat,
  /// on both sides when recursion is set. NPCs add threat, mark the list for sorting and may change
  /// target. The first entry in an empty list starts the battle.
  /// </summary>
  public void addThreat(EntityComponent enemy, int threatVal, int tempThreatVal, bool recursion = true)
  {
    if (null == enemy)
      return;

    if (! EntityClientSkillController.canHate(this, enemy) ||
      ! EntityClientSkillController.canHate(enemy, this))
      return;

    // 对等
    bool has_junior = false;
    // has_junior records whether the list was empty before this call, that is, whether this report
    // opens a fight.
    if (Empty)
      has_junior = true;

    // 要回调
    EntityEnemyManagerComponent ai = enemy.GetComponent<EntityEnemyManagerComponent>();

    if (mIsPlayer) {
      // 玩家以受击为主
      addThreatToList(enemy.EntityID, 0, 0);

      // Writes straight into the other manager's list instead of calling its addThreat, so no
      // threat or target change happens there and the call does not bounce back.
      if (recursion && ai)
        ai.addThreatToList(this.EntityID, 0, 0);

      if (has_junior)
        EnterBattle();

      return;
    }

    // True when the enemy already has an entry, since getEnemy returns a default entry with id 0
    // when none is found. The base threat is added only on first insertion: with BaseThreat 20, a
    // first hit of 30 stores 50 and a second hit of 30 makes it 80.
    bool exit_no_threat = 0 != getEnemy(enemy.EntityID).enemy;
    GameEnemy e = addThreatToList(enemy.EntityID, (exit_no_threat ? 0 : mBaseThreatVal) + threatVal, tempThreatVal);
    mNeedSort = true;

    // The first enemy, or having no target, makes this attacker the target, records where the
    // fight began and raises the being-attacked AI event.
    if (has_junior || 0 == mCurTarget) {
      changeTarget(enemy);
      mFightBeginPos = this.transform.position;

      // 战斗逻辑
      GetComponent<EntityNpcServerLogicComponent>().SendAiEvent(AIEventEnum.AE_BE_ATTACKED);
    }
    else {
      EntityComponent target = getCurTarget();
      if (null == target) {
        changeTarget(enemy);
      }
      else {
        // Switches when the current target has no entry, or when the newcomer's threat beats the
        // current one times mThreatPercent. At 1.1 with a current threat of 100, the newcomer
        // needs more than 110.
        GameEnemy t = getEnemy(target.EntityID);
        if (0 == t.enemy) {
          changeTarget(enemy);
        }
        else if (t.Threat * mThreatPercent < e.Threat) {
          changeTarget(enemy);
        }
      }
    }

    if (has_junior)
      EnterBattle();
  }

  /// <summary>
  /// Starts a fight: zeroes the damage and threat totals and stamps the real start time. For NPCs
  /// it also stores that time and resets skill timers and move speed. Then it adds buff status 1.
  /// </summary>
  public void EnterBattle()
  {
    SetValueT("TotalDamage", 0);
    SetValueT("TotalThreat", 0);

    mFightBeginTime = Time.realtimeSinceStartup;

    if (!mIsPlayer) {
      EntityNpcServerLogicComponent npcComp = GetComponent<EntityNpcServerLogicComponent>();
      // Without the NPC logic component the method returns here, so the buff status below is not
      // added.
      if (null == npcComp)
        return; // 出问题了

      npcComp.SetValueT("NpcFightTime", mFightBeginTime);
      NpcLogic.ServerNpcLogic_AiSkill aiComp = npcComp.GetNpcLogic<NpcLogic.ServerNpcLogic_AiSkill>();
      aiComp.clearSkillUsedTime();
      GetComponent<EntityClientSkillController>().clearDoSkillTime();

      npcComp.GetNpcLogic<NpcLogic.ServerNpcLogic_Move>().setupMoveSpeed();
    }

    EntityClientBuffStatusContainer buffComp = GetComponent<EntityClientBuffStatusContainer>();
    if (buffComp)
      buffComp.addStatus((UInt16)1, (UInt16)1);
  }

  /// <summary>
  /// Ends a fight by reversing EnterBattle: clears start time and position, resets NPC skill
  /// timing, attack range and move speed, clears Killer, removes buff status 1 and zeroes the
  /// totals.
  /// </summary>
  public void LeaveBattle()
  {
    mFightBeginTime = 0.0f;
    mFightBeginPos = Vector3.zero;

    if (!mIsPlayer) {
      EntityNpcServerLogicComponent npcComp = GetComponent<EntityNpcServerLogicComponent>();
      // Returning here skips the Killer, buff and total resets below.
      if (null == npcComp)
        return;

      npcComp.SetValueT("NpcFightTime", mFightBeginTime);
      NpcLogic.ServerNpcLogic_AiSkill aiComp = npcComp.GetNpcLogic<NpcLogic.ServerNpcLogic_AiSkill>();
      if (aiComp != null) {
        aiComp.clearSkillUsedTime();
        aiComp.AttackRange = 0;
      }
      GetComponent<EntityClientSkillController>().clearDoSkillTime();

      NpcLogic.ServerNpcLogic_Move moveComp = npcComp.GetNpcLogic<NpcLogic.ServerNpcLogic_Move>();
      if (moveComp != null) {
        moveComp.setupMoveSpeed();
      }
    }

    SetValueT<UInt64>("Killer", 0u);

    EntityClientBuffStatusContainer buffComp = GetComponent<EntityClientBuffStatusContainer>();
    if (buffComp)
      buffComp.removeStatus((UInt16)1);

    SetValueT("TotalDamage", 0);
    SetValueT("TotalThreat", 0);
  }

  /// <summary>
  /// Only statuses whose attacker is this entity are removed. Their ids are gathered first and
  /// removed afterwards, so the container is not changed while ForeachSkillStatus walks it.
  /// </summary>
  private void removeEnemyStatus(EntityClientBuffStatusContainer enemy)
  {
    UInt64 my_id = this.EntityID;
    List<UInt16> delStatus = new List<UInt16>();

    enemy.ForeachSkillStatus(delegate(SkillStatus status)
    {
      if (status.attacker == my_id)
      {
        delStatus.Add(status.StatusKey.id);
      }
    });

    foreach (UInt16 status_id in delStatus)
    {
      enemy.removeStatus(status_id);
    }
  }

  /// <summary>
  /// Drops the entry, retargets if it was the current target, leaves battle when nothing remains
  /// and strips this entity's statuses from the enemy. With recursion, the enemy's manager drops
  /// this entity too; that call passes false so the two do not call each other endlessly.
  /// </summary>
  public void removeEnemy(UInt64 enemy_id, bool recursion)
  {
    foreach (GameEnemy e in mEnemyList) {
      if (e.enemy == enemy_id) {
        mEnemyList.Remove(e);
        // The break is required: continuing a foreach over a List after Remove would throw,
        // because the list changed.
        break;
      }
    }

    // A removed current target is replaced by chooseTarget's pick, or by 0 (no target) when none
    // qualifies.
    if (mCurTarget == enemy_id) {
      EntityComponent target = chooseTarget();
      if (null != target)
        changeTarget(target);
      else
        mCurTarget = 0;
    }

    if (Empty)
      LeaveBattle();

    // 要回调 - 譬如死亡
    EntityClientBuffStatusContainer enemy = EntityManager.Me.GetEntityComponent<EntityClientBuffStatusContainer>(enemy_id);
    if (enemy)
    {
      removeEnemyStatus(enemy);
      if (recursion)
      {
        EntityEnemyManagerComponent ai = enemy.GetComponent<EntityEnemyManagerComponent>();
        if (ai)
        {
          ai.removeEnemy(EntityID, false);
        }
      }
    }
  }

  public void notifyTeam(EntityComponent enemy)
  {
    if (ServerSingleInstance.GameInstance.Me == null)
      return;

    ServerSingleInstance.GameNpcTeam team = ServerSingleInstance.GameInstance.Me.getTeam(GetValueT<int>("NpcTeamId", -1));
    if (team == null)
      return;

    team.addThreat(this, enemy);
  }

  /// <summary>
  /// Empties the list from the front, giving each enemy the same status stripping and, with
  /// recursion, the same reverse removal as removeEnemy. LeaveBattle then runs even if the list was
  /// already empty.
  /// </summary>
  public void clearEnemy(bool recursion)
  {
    mCurTarget = 0;

    while (mEnemyList.Count > 0)
    {
      GameEnemy e = mEnemyList[0];

      mEnemyList.RemoveAt(0);

      EntityClientBuffStatusContainer enemy = EntityManager.Me.GetEntityComponent<EntityClientBuffStatusContainer>(e.enemy);
      if (enemy)
      {
        removeEnemyStatus(enemy);
        if (recursion)
        {
          EntityEnemyManagerComponent ai = enemy.GetComponent<EntityEnemyManagerComponent>();
          if (ai)
          {
            ai.removeEnemy(EntityID, false);
          }
        }
      }
    }

    LeaveBattle();
  }

  public bool Empty
  {
    get { return mEnemyList.Count <= 0; }
  }

  /// <summary>
  /// Sorts ascending by Threat, so index 0 holds the lowest threat and the last index the highest.
  /// </summary>
  public void sortEnemy()
  {
    mEnemyList.Sort(delegate(GameEnemy ge1, GameEnemy ge2) { return ge1.Threat.CompareTo(ge2.Threat); });
  }

  public GameEnemy getEnemy(UInt64 enemy)
  {
    foreach (GameEnemy ge in mEnemyList)
    {
      if (ge.enemy == enemy)
        return ge;
    }

    // A default entry with enemy 0 stands for "not found"; callers test for that id.
    return new GameEnemy();
  }

  public bool isEnemy(UInt64 enemy)
  {
    foreach (GameEnemy ge in mEnemyList)
    {
      if (ge.enemy == enemy)
        return true;
    }

    return false;
  }

  public EntityComponent getCurTarget()
  {
    return EntityManager.Me.GetEntityComponent<EntityBaseComponent>(mCurTarget);
  }

  /// <summary>
  /// Keeps the current target while it can still be hated. Otherwise it removes that target from
  /// both sides, returns null if no enemy is left, and picks a new one with chooseTarget, which may
  /// itself return null.
  /// </summary>
  public EntityComponent getChooseTarget()
  {
    EntityComponent cur_target = getCurTarget();
    if (!EntityClientSkillController.canHate(this, cur_target))
    {
      if (null != cur_target)
        removeEnemy(cur_target.EntityID, true);

      if (Empty)
        return null;

      cur_target = chooseTarget();
    }

    changeTarget(cur_target);

    return cur_target;
  }

  /// <summary>
  /// Sorts before indexing, so index counts up from the lowest threat; an index out of range gives
  /// null.
  /// </summary>
  public EntityComponent getEnemybyIndex(int index)
  {
    sortEnemy();

    if ((index < 0) || (index >= mEnemyList.Count)) return null;

    return EntityManager.Me.GetEntityComponent<EntityComponent>(mEnemyList[index].enemy);
  }

  /// <summary>
  /// Skips enemies that no longer exist, enemies farther than this entity's ThreatView, NPCs
  /// without a manager or beyond their own ThreatView, and vanished players while this entity also
  /// has the vanish flag. With mNeedSort set, the loop returns the last entry that passes, in the
  /// list's current order; otherwise it returns the first.
  /// </summary>
  public EntityComponent chooseTarget()
  {
    EntityComponent ret = null;
    bool isInVanish = EntityUtil.HasMoveFlag(this, (uint)MoveFlag.MF_EntryVanish);;
    foreach (GameEnemy e in mEnemyList)
    {
      EntityComponent enemy = EntityManager.Me.GetEntityComponent<EntityComponent>(e.enemy);
      if (null == enemy) continue;

      int threat = e.Threat;

      if (ThreatView < Vector3.Distance(transform.position, enemy.transform.position))
        continue; // 不能选中锁定玩家

      SceneEntryType sceneType = EntityUtil.GetEntityType(e.enemy);
      if (SceneEntryType.SceneEntry_NPC == sceneType)
      {
        EntityEnemyManagerComponent enemyComp = enemy.GetComponent<EntityEnemyManagerComponent>();
        if (null == enemyComp) continue;    // 太坏了
        if (enemyComp.ThreatView < Vector3.Distance(transform.position, enemy.transform.position))
          continue; // 不能选中锁定NPC
      }
      else if (SceneEntryType.SceneEntry_Player == sceneType)
      {
        if ((EntityUtil.HasMoveFlag(enemy, (uint)MoveFlag.MF_EntryVanish)))
        {
          if(isInVanish)
            continue;// 隐身, 玩家不捡自己
        }
      }
      ret = enemy;

      if (!mNeedSort)
        break;
    }

    return ret;
  }

  public void changeTarget(EntityComponent target)
  {
    if (null == target) {
      mCurTarget = 0;
      return;
    }

    if (target.EntityID == mCurTarget)
      return;

    if (mCurTarget != target.EntityID) {
      mCurTarget = target.EntityID;
    }
  }

  /// <summary>
  /// Appends existing enemies to _enemy_vec from the lowest threat upward, at most endIdx of them.
  /// A negative endIdx adds nothing, and 0 means up to 1000.
  /// </summary>
  public void getEnemyList(int endIdx, List<EntityComponent> _enemy_vec)
  {
    if (endIdx < 0)
      return;

    sortEnemy();

    if (endIdx == 0)
      endIdx = 1000;

    for (int idx = 0; idx < endIdx && idx < mEnemyList.Count; ++idx) {
      EntityComponent entity = EntityManager.Me.GetEntityComponent<EntityComponent>(mEnemyList[idx].enemy);
      if (entity)
        _enemy_vec.Add(entity);
    }
  }

  public Vector3 getFightBegin()
  {
    return mFightBeginPos;
  }

  /// <summary>
  /// Fills only an empty list, and only from a non-empty source. Each source entry is replayed
  /// through addThreat, so the first one starts the battle and, for an NPC, the base threat is
  /// added again: a source threatVal of 50 with BaseThreat 20 arrives as 70.
  /// </summary>
  public void copyEnemy(EntityEnemyManagerComponent src)
  {
    if (! Empty
      || null == src || src.Empty)
      return;

    foreach (GameEnemy e in src.mEnemyList) {
      EntityComponent entity = EntityManager.Me.GetEntityComponent<EntityComponent>(e.enemy);
      if (entity) {
        addThreat(entity, e.threatVal, e.tempThreatVal, true);
      }
    }
  }

  public void helpOneSide(EntityComponent src, int threatVal, int tempThreatVal)
  {
  }

  /// <summary>
  /// Drops every enemy this entity can no longer hate. The ids are collected first because
  /// removeEnemy edits mEnemyList, which the foreach is still reading.
  /// </summary>
  public void calcEnemyDist()
  {
    List<UInt64> removes = new List<UInt64>();

    foreach (GameEnemy e in mEnemyList)
    {
      EntityComponent en = EntityManager.Me.GetEntityComponent<EntityComponent>(e.enemy);
      if (!EntityClientSkillController.canHate(this, en)) {
        removes.Add(e.enemy);
      }
    }

    foreach(UInt64 remove_id in removes) {
      removeEnemy(remove_id, true);
    }
  }

  /// <summary>
  /// Accepts only players and NPCs. If this entity's Master is an existing NPC and the target has
  /// an enemy manager, the answer is simply whether the target is fighting that master. Organ-type
  /// NPCs are refused, and everything else is decided by canHate.
  /// </summary>
  public bool checkFindEnemy(EntityComponent target)
  {
    SceneEntryType sceneType = EntityUtil.GetEntityType(target.EntityID);
    if (SceneEntryType.SceneEntry_Player != sceneType && SceneEntryType.SceneEntry_NPC != sceneType)
      return false;

    UInt64 my_master = GetValueT<UInt64>("Master", 0);
    if (0 != my_master) {
      EntityComponent master = EntityManager.Me.GetEntityComponent<EntityComponent>(my_master);
      if (null != master && SceneEntryType.SceneEntry_NPC == EntityUtil.GetEntityType(my_master)) {
        EntityEnemyManagerComponent master_ai = target.GetComponent<EntityEnemyManagerComponent>();
        if (master_ai)
          return master_ai.isEnemy(my_master);
      }
    }

    NpcType targetNpcType = target.GetValueT<NpcType>("NpcType", NpcType.NpcType_MAX);
    if (SceneEntryType.SceneEntry_NPC == sceneType && targetNpcType == NpcType.NpcType_Organ)
      return false;

    return EntityClientSkillController.canHate(this, target);
  }

  /// <summary>
  /// Runs only with an empty list. For an entity within ThreatView that checkFindEnemy accepts,
  /// addThreat is called with zero threat and the delegate returns false; other entities return
  /// true.
  /// </summary>
  public void findEnemy()
  {
    if (! Empty)
      return;

    Vector3 me_pos = this.transform.position;

    EntityManager.Me.ForeachEntities(delegate(EntityComponent entity) {
      Vector3 target_pos = entity.transform.position;
      if (Vector3.Distance(me_pos, target_pos) > ThreatView)
        return true;

      if (checkFindEnemy(entity)) {
        addThreat(entity, 0, 0, true);
        return false;
      }

      return true;
    });
  }

  /// <summary>
  /// Both out values are 0 when the enemy has no entry; the return value tells the two cases apart.
  /// </summary>
  public bool getThreatVal(UInt64 enemy, out int threatVal, out int tempThreatVal)
  {
    threatVal = 0;
    tempThreatVal = 0;

    foreach (GameEnemy e in mEnemyList) {
      if (enemy == e.enemy) {
        threatVal = e.threatVal;
        tempThreatVal = e.tempThreatVal;
        return true;
      }
    }

    return false;
  }

  public void addThreatAll(int val)
  {
    if (!mIsPlayer)
      return;
  }

  /// <summary>
  /// Threat entries in insertion order until sortEnemy reorders them; addThreatToList keeps at most
  /// one entry per enemy id.
  /// </summary>
  private List<GameEnemy> mEnemyList = new List<GameEnemy>();
  /// <summary>
  /// Set by each NPC threat report, read by chooseTarget, and reset only in OnPreInit.
  /// </summary>
  private bool mNeedSort;
  /// <summary>
  /// Entity id of the current target; 0 means none.
  /// </summary>
  private UInt64 mCurTarget;
  private Vector3 mFightBeginPos = Vector3.zero;
  private float mFightBeginTime;

  private float mThreatView = 5.0f;
  private float mChaseRange = 5.0f;
  private int mBaseThreatVal = 0;
  /// <summary>
  /// Factor that a challenger's threat must beat, relative to the current target's threat, before
  /// the target switches.
  /// </summary>
  private float mThreatPercent = 1.1f;

  bool mIsPlayer = false;
}
