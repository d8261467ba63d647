/*
 * Runs skill casting for a robot player. A shortcut slot press is turned into a skill id, passed
 * through the gate checks, and then either cast at once, queued as a timed combo, or stored for a
 * later retry. Update polls the auto-lock processor, the combo queue, the clear timeout and the
 * stored skill on each frame, in that order. Server commands refresh skill data and the four-slot
 * shortcut table. Changes to DragsoulTransId rebuild a parallel dragon-soul table and add or
 * remove the transform skills, using RobotDragonSoulManageComponent.CurTransDragonData.
 * m_TriggerState records the last cast and links CastSkill to the combo, timeout and result
 * handlers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RobotPlayerSkillComponent : EntityComponent, IPlayerSkillComponent
{
    /// <summary>
    /// ProcessStoreSkill discards a stored skill once it is older than this many seconds.
    /// </summary>
    public const float ComboSkillOutTime = 0.3f;
    /// <summary>
    /// A shortcut press within this many seconds of the last cast start is ignored.
    /// </summary>
    public const float MinSkillRepeatTime = 0.2f;

    // skilldata
    public Dictionary<ushort, ClientSkillData> m_ClientSkillData = new Dictionary<ushort, ClientSkillData>();

    /// <summary>
    /// Seconds after CastStartTime before CheckClearSkillTrigger resets the trigger state. Only a
    /// positive value arms it.
    /// </summary>
    float m_ClearTime = 0;
    
    // shortcut key 
    public ushort[] m_SkillShortcutKey = new ushort[4];
    /// <summary>
    /// Each slot holds the replacement for the skill in the same slot of m_SkillShortcutKey while
    /// transformed, and 0 marks a disabled slot.
    /// </summary>
    public ushort[] m_SkillShortcutKeyByDargonSoul = new ushort[4];
    public ushort[] CurrentSkillShortCutKey
    {
        get
        {
            if(this.GetValueT<uint>(EntityPropertyID.DragsoulTransId) != 0)
            {
                return m_SkillShortcutKeyByDargonSoul;
            }
            return m_SkillShortcutKey;
        }
    }

    // combo and anim
    SkillTriggerState m_TriggerState = new SkillTriggerState();
    public UInt16 CurCastSkillId
    {
        get
        {
            if (!HasEntityState(EntityStateIndex.ES_USEING_SKILL))
                return 0;
            return m_TriggerState.ShortcutKeySkillId;
        }
    }

    //储存当前技能释放，当没有技能CD，无技能连击时 再释放存储的技能; 添加这个功能是为了 说施放技能RunToTarget的时候 还能施放技能
    ushort m_StoreSkillId = 0;
    /// <summary>
    /// The store time is checked against both the 0.15s swap/drag window and the ComboSkillOutTime
    /// expiry.
    /// </summary>
    float m_LastStoreSkillTime = 0f;
    public void ClearStoreSkill()
    {
        m_StoreSkillId = 0;
    }

    //连击判断
    List<ComboSkillCastInfo> m_ComboSkillQueue = new List<ComboSkillCastInfo>();
    /// <summary>
    /// DoComboSkill only adds to the queue when it is empty, so the queue holds at most one entry.
    /// </summary>
    public bool HasCombo { get { return m_ComboSkillQueue.Count > 0; } }

    //搜索自动锁定
    public ulong LastWantAttackTarget;

    /// <summary>
    /// Set when a cast must first run toward an auto-locked target, and polled each frame by
    /// ProcessAutoLock. A new shortcut press or RunHandler_Leave drops it.
    /// </summary>
    SkillCastAutoLockProcesser m_SkillCastAutoLockProcesser;

    #region public function
    public UInt16[] SkillShortcutKey
    {
        get
        {
            return m_SkillShortcutKey;
        }
    }

    //根据技能id获取某个技能的数据
    public ClientSkillData _GetSkillData(ushort skillId)
    {
        ClientSkillData data = null;
        m_ClientSkillData.TryGetValue(skillId, out data);
        return data;
    }
    /// <summary>
    /// A new entry is kept only if Init succeeds. An existing entry is re-initialised in place with
    /// the given level, and the result of that call is not checked.
    /// </summary>
    private ClientSkillData _AddSkillData(ushort skillId, ushort skillLevel)
    {
        ClientSkillData data = _GetSkillData(skillId);
        if (null == data)
        {
            data = new ClientSkillData();
            if (!data.Init(skillId, skillLevel))
                return null;
            m_ClientSkillData.Add(skillId, data);
        }
        else
        {
            data.Init(skillId, skillLevel);
        }
        return data;
    }
    #endregion

    #region Unity callback
    /// <summary>
    /// Resets all casting state, then runs the transform handler once so the dragon-soul table
    /// matches the current DragsoulTransId.
    /// </summary>
    public override void OnInit()
    {
        m_ClientSkillData.Clear();
        m_SkillShortcutKey = new ushort[4];
        m_SkillShortcutKeyByDargonSoul = new ushort[4];
        
        m_ClearTime = 0;
        LastWantAttackTarget = 0;

        m_StoreSkillId = 0;
        m_LastStoreSkillTime = 0;

        m_ComboSkillQueue.Clear();

        UtilGlobalEvent._RegisterEvent(GlobalEvent.RunHandler_Leave, OnRunHandlerLeave);

        RegisterEvent((int)EntityEvent.OnShortCutKeyClicked, OnShortCutKeyClicked);
        RegisterEvent((int)EntityEvent.OnAttackResultSkillClientCmd, OnAttackResultSkillClientCmd);
        RegisterEvent((int)EntityEvent.OnRefreshSkillSkillClientCmd, OnRefreshSkillSkillClientCmd);
        RegisterEvent((int)EntityEvent.EntitySpellAnimDeactived, OnEntitySpellAnimDeactived);
        RegisterEvent((int)EntityEvent.OnRefreshSkillSlotClientCmd, OnRefreshSkillSlotClient);
        
        ConnectProperty(EntityPropertyID.DragsoulTransId, OnDragsoulTransIdChanged);
        OnDragsoulTransIdChanged(EntityPropertyID.DragsoulTransId, null, GetPropertyValue(EntityPropertyID.DragsoulTransId));
    }

    public override void OnShutDown()
    {
        UtilGlobalEvent._UnregisterEvent(GlobalEvent.RunHandler_Leave, OnRunHandlerLeave);

        m_ClientSkillData.Clear();
        m_ComboSkillQueue.Clear();
    }

    void OnRunHandlerLeave(object arg)
    {
        m_SkillCastAutoLockProcesser = null;
    }

    void OnDragsoulTransIdChanged(string property, object oldValue, object newValue)
    {
        // The property must hold a boxed uint. Zero ends the transform, and any other value is a
        // dragon-soul id.
        UInt32 value = (UInt32)newValue;
        if (value != 0)
        {
            SetNewSkillByDragonSoulId(value);
        }
        else
        {
            ReSetSkillByDragonSoulEnd();
        }
    }

    // 尝试发动连击技能
    private bool DoComboSkill( ushort ShortcutSkillId)
    {
        if (m_ComboSkillQueue.Count > 0)
            return false;

        // 看看是否属于连击技能（是否是同技能链下的）
        ushort srcSkillId = m_TriggerState.SkillData.SkillId;
        ushort dstSkillId = ShortcutSkillId;
        int step = 0;
       
        if (m_TriggerState.ShortcutKeySkillId == ShortcutSkillId)
        {
            // The step advances and wraps at MaxStep. For example, with ComboStep 1 the next step
            // is 2, unless 2 equals MaxStep, which wraps it to 0.
            step = (m_TriggerState.ComboStep + 1) % ComboSkillInSameShortcut.MaxStep;
            dstSkillId = ComboSkillInSameShortcut.StepSkill(ShortcutSkillId,step);
            if (dstSkillId == 0)
            {
                // 回到起始step
                dstSkillId = ShortcutSkillId;
                step = 0;
                return false;
            }
        }
        else
        {
            srcSkillId = m_TriggerState.SkillData.SkillId;
            dstSkillId = ShortcutSkillId;
            step = 0;
            return false;
        }

         // The combo row for the current skill and the next one sets the time window measured from
         // CastStartTime.
         SkillCombo skillCombo = RCD.SkillCombo(srcSkillId, dstSkillId);
        if (skillCombo == null)
            return false;

        // 当前时间间隔
        float curTime = Time.time;
        float diffTime = curTime - m_TriggerState.CastStartTime;
        // For example, with AllowMinTime 0.2, AllowMaxTime 0.8 and ComboTime 0.5, a diff of 0.6
        // casts at once, while a diff of 0.3 queues the cast for curTime + 0.2.
        if (diffTime >= skillCombo.AllowMinTime && diffTime <= skillCombo.AllowMaxTime)
        {
            if (diffTime >= skillCombo.ComboTime)
            {
                // The current action is cleared before the immediate cast so the next step
                // replaces it.
                TriggerEvent((int)EntityEvent.OnClearSpellAction, null);
                // 如果已经超过组合指令，立刻释放
                CastSkill(dstSkillId, ShortcutSkillId, step);
            }
            else
            {
                // 如果是合法组合指令，记录到队列中，等时间合适的时候进行处理
                ComboSkillCastInfo info = new ComboSkillCastInfo();
                info.skillId = dstSkillId;
                info.wantCastTime = curTime + (skillCombo.ComboTime - diffTime);
                info.ShortcutSkillId = ShortcutSkillId;
                info.step = step;
                m_ComboSkillQueue.Add(info);
            }
            return true;
        }

        return false;
    }

    #endregion

    #region event function

    void OnShortCutKeyClicked(object index)
    {
        // 这里不用再finish上次任务，一个技能包含普攻的任务
        m_SkillCastAutoLockProcesser = null;

        if (m_TriggerState != null)
        {
            // CastStartTime is the time of the last CastSkill, so a double press within
            // MinSkillRepeatTime is dropped.
            if (Time.time - m_TriggerState.CastStartTime < RobotPlayerSkillComponent.MinSkillRepeatTime)
            {
                return;
            }
        }

        // 高速移动技能状态中不能释放技能
        if (EntityUtil.HasMoveFlag(this, (uint)MapPlayerMoveFlag.MapPlayerMoveFlag_SpeedMove)
            && !EntityUtil.HasMoveFlag(this, (uint)MapPlayerMoveFlag.MapPlayerMoveFlag_HighSpeedRun))
            return;

        // dragon soul
        if (HasBoolState(StateBoolType.StateBoolType_CannotUseSkill))
            return;

        if (HasEntityState(EntityStateIndex.ES_STIFF))
            return;

        // index must be a boxed int between 0 and 3.
        int intIndex = (int)index;
        if (intIndex < 0 || intIndex >= 4)
            return;

        // While a stored skill is waiting, new presses are ignored and ProcessStoreSkill retries
        // the stored skill.
        if (m_StoreSkillId != 0)
            return;

        // 获取ShortcutKey对应的技能Id
        ushort skillId = CurrentSkillShortCutKey[intIndex];

        // 触发技能
        TriggerSkillCast(skillId);
    }

    //客户端触发技能施放
    void TriggerSkillCast(ushort skillId)
    {
        // 该技能技能存在
        ClientSkillData skillData = _GetSkillData(skillId);
        if (skillData == null)
            return;

        // 技能处于CD中
        if (skillData.IsInCD(Time.time))
            return;

        // 当前动作中，判断是否发射连击指令
        if (HasEntityState(EntityStateIndex.ES_USEING_SKILL) || m_TriggerState.ShortcutKeySkillId == skillId)
        {
            if (!DoComboSkill(skillId))
            {
                // A failed combo is kept as the stored skill and timestamped, and any queued combo
                // is dropped, so the skill fires once the current action ends.
                m_StoreSkillId = skillId;
                m_LastStoreSkillTime = Time.time;
                m_ComboSkillQueue.Clear();
                return;
            }
            else
            {
                m_StoreSkillId = 0;
            }
        }
        else
        {
            ushort storeSkillId = 0;
            // If a different skill was stored under 0.15s ago, the stored one is cast first and
            // the pressed one takes its place. For example, A stored at 10.00 and B pressed at
            // 10.10 casts A and stores B.
            if (m_StoreSkillId != 0 && skillId != m_StoreSkillId 
                && Time.time < m_LastStoreSkillTime + 0.15f // store skill 可能已经过期了，不应该影响正常的skill
                )
            {
                storeSkillId = skillId;
                skillId = (ushort)m_StoreSkillId;
            }

            m_StoreSkillId = 0;

            // 清除上一个动作
            TriggerEvent((int)EntityEvent.OnClearSpellAction, null);

            // 发动技能
            CastSkill(skillId, skillId, 0);

            if (storeSkillId != 0)
            {
                m_StoreSkillId = storeSkillId;
                m_LastStoreSkillTime = Time.time;
            }
        }
    }

    public void CastSkill(ushort skillId, ushort ShortcutKeySkillId, int step)
    {
        CastSkill(skillId, ShortcutKeySkillId, step, false);
    }

    /// <summary>
    /// When auto is false and no target is in range, the first lock-able enemy starts an auto-lock
    /// run and the cast returns early. ProcessAutoLock later recasts with auto true, which skips
    /// that branch and casts after facing the target.
    /// </summary>
    public void CastSkill(ushort skillId, ushort ShortcutKeySkillId, int step, bool auto)
    {
        ClientSkillData skillData = _GetSkillData(skillId);
        if (skillData == null)
            return;

        EntitySkillCastProcesser processer = new EntitySkillCastProcesser();
        if (!processer.Init(skillData.SkillEntry, true, this))
        {
            return;
        }
        if (!processer.CheckAll())
        {
            return;
        }
        if (processer.m_Targets.Count <= 0)
        {
            ulong target = processer.NoTargetAutoLock();
            if (0 != target)
            {
                EntityBaseComponent enemy = EntityManager.Me.GetEntityComponent<EntityBaseComponent>(target);
                if (null != enemy)
                {
                    GetComponent<EntityTransComponent>().FaceToTarget(enemy.transform.position, true);
                    if (!auto)
                    {
                        SkillCastAutoLockProcesser p = new SkillCastAutoLockProcesser();
                        if (p.Init(target, skillData.SkillId, step, processer.m_MaxDist, processer.m_AutoLockMode))
                        {
                            m_SkillCastAutoLockProcesser = p;
                            return;
                        }
                    }
                    // Checks run again after turning, so the processor can pick up the enemy now
                    // in front.
                    processer.CheckAll();
                }
            }
        }
        // 开始技能前的动画状态   
        SetEntityState(EntityStateIndex.ES_USEING_SKILL, true);

        processer.SendToServer();
        // The skill's ExhibitTime, scaled by GlobalLogic.VALUE_0_001F, sets the base timeout.
        m_ClearTime = (float)skillData.SkillEntry.ExhibitTime * GlobalLogic.VALUE_0_001F;

        // 设置触发动作的快捷键
        m_TriggerState.SkillData = skillData;
        m_TriggerState.ShortcutKeySkillId = ShortcutKeySkillId;
        m_TriggerState.ComboStep = step;
        m_TriggerState.CastStartTime = Time.time;

        // 延长清除动作表现时间 
        UInt16 nextSkillId = ComboSkillInSameShortcut.StepSkill(ShortcutKeySkillId, step + 1);
        if (nextSkillId != 0 && skillId != nextSkillId)
        {
            SkillCombo skillCombo = RCD.SkillCombo(skillId, nextSkillId);
            if (skillCombo != null && skillCombo.AllowMaxTime > m_ClearTime)
            {
                m_ClearTime = skillCombo.AllowMaxTime;
            }
        }
        // 重置优先释放技能
        m_StoreSkillId = 0;

        // 重置连击队列
        m_ComboSkillQueue.Clear();

        // 设置技能CD
        skillData.SetLastUseTime(Time.time);
    }


    void Update()
    {
        // A frame that fires an auto-lock cast skips the combo, timeout and stored-skill steps.
        if (ProcessAutoLock())
        {
            return;
        }

        ProcessComboSkillQueue();
        CheckClearSkillTrigger();
        ProcessStoreSkill();
    }
    bool ProcessAutoLock()
    {
        // 任务重新设置
        if (m_SkillCastAutoLockProcesser != null)
        {
            // Any result other than Pending ends the run. The processor is cleared before the
            // recast so the recast cannot see it.
            SkillCastAutoLockResult result = m_SkillCastAutoLockProcesser.ProcessAndCheckFinish(this);
            if (result != SkillCastAutoLockResult.Pending)
            {
                UInt16 skillId =  m_SkillCastAutoLockProcesser.SkillId;
                int step = m_SkillCastAutoLockProcesser.Step;
                m_SkillCastAutoLockProcesser = null;
                CastSkill(skillId, skillId, step,true);
                return true;
            }
        }
        return false;
    }
    void ProcessStoreSkill()
    {
        // 如果有储存的技能，发动
        if (m_StoreSkillId == 0) return;
        float curTime = Time.time;
        // For example, a skill stored at 5.0 is discarded after 5.3 without being cast.
        if (curTime > m_LastStoreSkillTime + ComboSkillOutTime)
        {
            m_StoreSkillId = 0;
            return;
        }
        // A pending combo takes priority, so the stored skill waits for it.
        if (m_ComboSkillQueue.Count > 0) return;
        if (curTime > m_LastStoreSkillTime + 0.15f && !HasEntityState(EntityStateIndex.ES_USEING_SKILL) && JoyStick.IsDraging)
        {
            // 轮询法没意义
            m_StoreSkillId = 0;
            return;
        }

        ushort skillId = m_StoreSkillId;
        // The stored id is cleared before the retrigger, so TriggerSkillCast does not treat it as
        // a stored skill to swap with.
        m_StoreSkillId = 0;
        TriggerSkillCast((ushort)skillId);
    }

    void ProcessComboSkillQueue()
    {
        if (m_ComboSkillQueue.Count <= 0)
            return;

        ComboSkillCastInfo info = m_ComboSkillQueue[0];
        float curtime = Time.time;
        if (curtime > info.wantCastTime)
        {
            // The queue is emptied before casting, and CastSkill clears it again in any case.
            m_ComboSkillQueue.Clear();

            CastSkill(info.skillId, info.ShortcutSkillId, info.step);

        }
    }

    void CheckClearSkillTrigger()
    {
        if (m_ClearTime > 0)
        {
            // 判断超时，恢复默认状态
            if (Time.time > m_TriggerState.CastStartTime + m_ClearTime)
            {
                ClearSkillTrigger();
            }
        }
    }
    #endregion

    #region server skill update
    // 服务器通知添加skill数据
    void OnRefreshSkillSkillClientCmd(object arg)
    {
        RefreshSkillSkillClientCmd cmdCast = arg as RefreshSkillSkillClientCmd;
        // Commands without skill entries are ignored.
        if (cmdCast == null || cmdCast.num == 0 || cmdCast.skill_pro == null)
            return;

        foreach (SkillProperty i in cmdCast.skill_pro)
        {
            // Entries whose id or level is 0 are skipped.
            if (i.skill_key.id != 0 && i.skill_key.level != 0)
            {
                // 如果是新技能添加初始化，如果是老技能属性不变不处理，如果属性改变刷新之
                ClientSkillData skillData = _AddSkillData(i.skill_key.id, i.skill_key.level);
                if (null != skillData)
                {
                    // Each refreshed skill has its cooldown reset. A changed hash key means
                    // changed properties, so the data is re-initialised.
                    skillData.ClearLastUseTime();
                    if (skillData.SkillHashKey != i.skill_key.hash_key)
                    {
                        skillData.Init(i.skill_key.id, i.skill_key.level);
                    }
                }
            }
        }
    }

    void OnAttackResultSkillClientCmd(object arg)
    {
        AttackResultSkillClientCmd cmdCast = arg as AttackResultSkillClientCmd;
        if (cmdCast == null)
            return;

        // A result of 1 is treated as success, but it only ends the cast when its hash key matches
        // the skill that m_TriggerState recorded, so a late result for an earlier combo step is
        // ignored.
        if (1 == cmdCast.result)
        {
            // 判断触发技能和返回技能是否相同，防止产生连击的时候技能状态判断出错等问题
            if (m_TriggerState.SkillData != null && cmdCast.skill_key.hash_key == m_TriggerState.SkillData.SkillHashKey)
            {
                // 技能发射确认成功
                SetEntityState(EntityStateIndex.ES_USEING_SKILL, false);
                m_TriggerState.Reset();

                m_ComboSkillQueue.Clear();
            }
        }
        else
        {
            // 判断失败原因
            DragonSoulData dsData = null;
            RobotDragonSoulManageComponent drsmComp = GetComponent<RobotDragonSoulManageComponent>();
            if (null != drsmComp)
            {
                dsData = drsmComp.CurTransDragonData;
            }
            // On failure while transformed, if the failing skill is the soul's big skill, the
            // auto-fight component is told it cannot use it.
            if (null != dsData)
            {
                HashKey maxSKill = dsData.RealBigSkill;
                if (cmdCast.skill_key.id == maxSKill.id)
                {
                    PlayerAutoFightComponent pafc = GetComponent<PlayerAutoFightComponent>();
                    if (null != pafc)
                    {
                        pafc.OnPlayerCanUseBigSkill(false);
                    }
                }
            }
        }
    }


    void OnEntitySpellAnimDeactived(object arg)
    {
        // 停止只能过短导致动作播放出问题
        if (m_TriggerState.SkillData == null)
            return;

        // arg must be a boxed UInt16 holding the skill entry id whose animation ended.
        UInt16 skillId = (UInt16)arg;
        if (skillId != m_TriggerState.SkillData.SkillEntry.id)
        {
            return;
        }

        ClearSkillTrigger();
    }

    void ClearSkillTrigger()
    {
        // 复制默认值
        m_ClearTime = GlobalLogic.VALUE_N1;
        m_TriggerState.Reset();

        // 去掉技能动作
        SetEntityState(EntityStateIndex.ES_USEING_SKILL, false);
        CrossFadeAnimation(EntityUtil.GetEntityIdleClipName(this));

        // 平滑化高速跑技能判断
        EntityUtil.SubMoveFlag(this, (uint)MapPlayerMoveFlag.MapPlayerMoveFlag_HighSpeedRun);

    }
    #endregion

    #region skill shortcut
    // 后台改变了快捷栏的技能设定
    void OnRefreshSkillSlotClient(object cmd)
    {
        if (cmd == null)
            return;
        
        // skillidArr is expected to hold at most four ids, the size of m_SkillShortcutKey.
        ResfeshSkillSlotClientCmd cmdCast = (ResfeshSkillSlotClientCmd)cmd;

        UInt16 checkSkillId = cmdCast.skillidArr[0];

        for (UInt16 i = 0; i < cmdCast.skillidArr.Length; i++)
        {
            m_SkillShortcutKey[i] = cmdCast.skillidArr[i];
        }
        
        // The dragon-soul table is rebuilt from the new slots whenever a transform is active.
        OnDragsoulTransIdChanged(EntityPropertyID.DragsoulTransId, null, GetPropertyValue(EntityPropertyID.DragsoulTransId));
    }

    /// <summary>
    /// Fills the dragon-soul table slot by slot. An empty slot or a missing change row gives 0, and
    /// a found row gives NewSkillId, with skill data added for it. The current soul's transform,
    /// end-transform and big skills are then added.
    /// </summary>
    private void SetNewSkillByDragonSoulId(UInt32 id)
    {
        if (id == 0)
        {
            ReSetSkillByDragonSoulEnd();
            return;
        }

        DragonSoulEntry dse = RCD.DragonSoulEntry((int)id);
        if (null == dse)
        {
            ReSetSkillByDragonSoulEnd();
            return;
        }

        // 先设置快捷更换按钮的
        int index = 0;
        for (index = 0; index < 4; index++)
        {
            if (m_SkillShortcutKey[index] != 0)
            {
                DragonSoulSkillChange dssc = RCD.DragonSoulSkillChange(dse.SkillChangeId, m_SkillShortcutKey[index]);
                if (null == dssc)
                {
                    // 新技能id为0，表示禁用这个技能
                    m_SkillShortcutKeyByDargonSoul[index] = 0;
                }
                else
                {
                    m_SkillShortcutKeyByDargonSoul[index] = dssc.NewSkillId;
                    // 修改目标技能列表
                    _AddDragonSkillBySkillIdInShortcut(m_SkillShortcutKey[index], dssc);
                }
            }
            else
            {
                m_SkillShortcutKeyByDargonSoul[index] = 0;
            }
        }

        DragonSoulData dsData = null;
        RobotDragonSoulManageComponent drsmComp = GetComponent<RobotDragonSoulManageComponent>();
        if (null != drsmComp)
        {
            dsData = drsmComp.CurTransDragonData;
        }

        if (null != dsData)
        {
            HashKey skill = dsData.RealTranslateSkill;
            if (skill.id != 0)
            {
                _AddSkillData(skill.id, skill.level);
            }
            skill = dsData.RealEndTranslateSkill;
            if (skill.id != 0)
            {
                _AddSkillData(skill.id, skill.level);
            }
            skill = dsData.RealBigSkill;
            if (skill.id != 0)
            {
                _AddSkillData(skill.id, skill.level);
            }
        }
    }

    // 添加ShortcutSkillId改变为dragonSkillChange.NewSkillId的时cast的技能
    void _AddDragonSkillBySkillIdInShortcut(ushort skillId, DragonSoulSkillChange dragonSkillChange)
    {
        // 添加快捷键相应技能
        ClientSkillData cs = _GetSkillData(skillId);
        if (null != cs)
        {
            _AddSkillData(dragonSkillChange.NewSkillId, cs.SkillLevel);
        }

        // 添加连击技能里包含的技能
        ComboSkillInSameShortcut csinc = RCD.ComboSkillInSameShortcut(skillId);
        if (csinc == null)
            return;

        List<ushort> ids = new List<ushort>();
        if (csinc.Step2SkillId != 0)
            ids.Add(csinc.Step2SkillId);
        if (csinc.Step3SkillId != 0)
            ids.Add(csinc.Step3SkillId);
        if (csinc.Step4SkillId != 0)
            ids.Add(csinc.Step4SkillId);

        foreach (ushort i in ids)
        {
            // A combo step is added only when it has a change row and the original step skill is
            // known, so its level can be copied.
            DragonSoulSkillChange dssc = RCD.DragonSoulSkillChange(dragonSkillChange.id, i);
            if (dssc != null)
            {
                ClientSkillData skillDataComboStep2 = _GetSkillData(i);
                if (skillDataComboStep2 != null)
                {
                    _AddSkillData(dssc.NewSkillId, skillDataComboStep2.SkillLevel);
                }
            }
        }

    }

    /// <summary>
    /// Removes the skill data of every dragon-soul slot and zeroes those slots, then removes the
    /// current soul's transform skills that were looked up per group.
    /// </summary>
    private void ReSetSkillByDragonSoulEnd()
    {
        // 重设快捷更换按钮的
        int index = 0;
        for (index = 0; index < 4; index++)
        {
            if (m_SkillShortcutKeyByDargonSoul[index] != 0)
            {
                m_ClientSkillData.Remove(m_SkillShortcutKeyByDargonSoul[index]);
                
                m_SkillShortcutKeyByDargonSoul[index] = 0;
            }
        }

        DragonSoulData dsData = null;
        RobotDragonSoulManageComponent drsmComp = GetComponent<RobotDragonSoulManageComponent>();
        if (null != drsmComp)
        {
            dsData = drsmComp.CurTransDragonData;
        }

        if (null != dsData)
        {
            DragonSkill skilldata = RCD.DragonSkill(dsData.translate_skill.id, dsData.translate_skill.level);
            if (null != skilldata)
                m_ClientSkillData.Remove(skilldata[dsData.Entry.Group]);

            skilldata = RCD.DragonSkill(dsData.end_translate_skill.id, dsData.end_translate_skill.level);
            if (null != skilldata)
                m_ClientSkillData.Remove(skilldata[dsData.Entry.Group]);

            skilldata = RCD.DragonSkill(dsData.big_skill.id, dsData.big_skill.level);
            if (null != skilldata)
                m_ClientSkillData.Remove(skilldata[dsData.Entry.Group]);
        }


    }
    #endregion
}
