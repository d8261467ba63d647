/*
 * Casts skills on the client. SpellCastTarget turns an attack command into a source point, an aim
 * point, a destination and a target. Two event classes then use it to run the cast.
 * SkillSpellEvent is a state machine: prepare registers it, cancels the caster's current spell and
 * calls execute(0); each execute then picks the next state from the cast, last, delay and continus
 * times and runs that state's entry action. SpellEventNew waits out a delay on the real-time
 * clock, pays costs and applies damage once, then stops at an end time. Both hold per-target
 * SkillHurt results in m_hurt_map.
 */
using System;
using System.Collections.Generic;
using UnityEngine;



/// <summary>
/// Holds where a cast starts and where it aims, filled by one of the read overloads before an event
/// uses it. DesPos and Target look the target up again on every access, so they report the entity's
/// current state.
/// </summary>
public class SpellCastTarget
{
	//当前释放目标
    protected SkillTarget m_Target;
    //施法距离
    protected UInt16 m_Range;
    //原始位置
    protected Vector3 m_SrcPos;
    //目标位置
    protected Vector3 m_DesPos;
	//技能释放方向
	protected Vector3 m_DirPos;

	//释放
    public bool read(AttackSkillClientCmd cmd, EntityClientSkillController caster, SkillEntry skill_entry)
    {
		// The command's des_pos is kept as the aim point. Front skills build their destination
		// from the direction between the caster and this point.
		m_DirPos = cmd.des_pos.XYZ;
		m_SrcPos = caster.transform.position;

		if ((int)SkillReleaseType.SkillReleaseType_Self == skill_entry.ReleaseType)
		{
			m_Target = cmd.target;
		}
		else if ((int)SkillReleaseType.SkillReleaseType_Target == skill_entry.ReleaseType)
		{
			// A Target skill whose entity is not known locally is rejected here, while the other
			// overload keeps going in that case.
			if (null == EntityManager.Me.GetEntity(cmd.target.GetEntityID())) return false;
			m_Target = cmd.target;
		}

		// Example for Front with DistanceFar 10: a caster at (0,0,0) aiming at (3,0,4) gets
		// direction (0.6,0,0.8) and destination (6,0,8). With a distance of zero or less, the
		// destination is the caster's own position.
		Vector3 rowDir = m_DirPos - m_SrcPos;
		rowDir = rowDir.normalized;

        if ((int)SkillReleaseType.SkillReleaseType_Front == skill_entry.ReleaseType)
        {
            float distance = skill_entry.DistanceFar;
            if ( distance > 0.0f )
            {
                m_DesPos = m_SrcPos + rowDir * distance;
            }
            else
            {
                m_DesPos = m_SrcPos;
            }
        }

        // Grid skills are centred on the caster. Release types not handled here leave m_DesPos
        // unchanged.
        if ((int)SkillReleaseType.SkillReleaseType_Grid == skill_entry.ReleaseType )
        {
             m_DesPos = m_SrcPos;
        }

        return true;
    }

	/// <summary>
	/// 根据技能释放类型读取cast结构
	/// </summary>
	public bool read(NewAttackSkillClientCmd cmd, EntityClientSkillController caster, SkillEntry skill_entry)
	{
		// A missing command or caster fails the read before any field is written.
		if (null == cmd || null == caster)
		{
			return false;
		}
		
		m_DirPos = cmd.des_pos.XYZ;
		m_SrcPos = caster.transform.position;

		switch ((SkillReleaseType)(int)skill_entry.ReleaseType)
		{
			//施放者
			case SkillReleaseType.SkillReleaseType_Self:
				{
					// For Self, the target is the command's caster, not its target list.
					m_Target = cmd.caster;
					break;
				}
			//单体
			case SkillReleaseType.SkillReleaseType_Target:
				{
					// Only the first listed target is used. If the list is empty or that entity is
					// not found, m_Target is left unchanged and the read still returns true.
					if (null != cmd.target && cmd.target.Length > 0)
					{
						if (null != EntityManager.Me.GetEntity(cmd.target[0].GetEntityID()))
						{
							m_Target = cmd.target[0];
						}
					}
					break;
				}
			//方向
			case SkillReleaseType.SkillReleaseType_Front:
				{
					Vector3 rowDir = m_DirPos - m_SrcPos;
					rowDir = rowDir.normalized;
					// Here the table distance is divided by 100. DistanceFar 500, with the caster
					// at (0,0,0) aiming at (3,0,4), gives direction (0.6,0,0.8) times 5, so the
					// destination is (3,0,4).
					float distance = skill_entry.DistanceFar/100.0f;
					if ( distance > 0.0f )
					{
						m_DesPos = m_SrcPos + rowDir * distance;
					}
					else
					{
						m_DesPos = m_SrcPos;
					}
					break;
				}
			// Other release types set neither m_Target nor m_DesPos.
			default:
				break;
		}

		return true;
	}

    //技能来源位置
    public Vector3 SrcPos
    {
        get { return m_SrcPos; }
    }
    //位置结束位置
    public Vector3 DesPos
    {
        get
        {
            // The live entity position wins over the stored destination. m_DesPos is used only
            // when the target entity cannot be found.
            GameObject entity = EntityManager.Me.GetEntity(m_Target.GetEntityID());
            if (null == entity)
                return m_DesPos;

            return entity.transform.position;
        }
    }

	//技能释放方向
	public Vector3 DirPos
	{
		get { return m_DirPos; }
	}

    //获得目标，可能需要换成Entity类型
    public EntityBaseComponent Target
    {
        // Looked up on each access; refresh treats a null result as a missing target.
        get { return EntityManager.Me.GetEntityComponent<EntityBaseComponent>(m_Target.GetEntityID()); }
    }
}

/// <summary>
/// Drives one cast through SkillState values. The current state lives in m_TempData. execute moves
/// it on by comparing m_execTime with the skill's time props, and changeSpellState runs the action
/// tied to entering each state.
/// </summary>
public class SkillSpellEvent : SkillEventBase
{
	public enum SpellModeType
	{
		//提供一种已经存在的技能，从中取得需要的数据
		ExistSkill = 100,
		//临时技能，不需要获得eClientCmd::MSG_getSkillData的生成技能方式
		TempSkill = 101,
	};

	/// <summary>
	/// Working data for one cast: the center used when hurts are applied, the current state,
	/// whether cast() has run yet, and the prepare timestamp.
	/// </summary>
	public struct SkillTempData
	{
		public Vector3 CastPosition;
		public Vector3 Center;
		public SkillState SpellState;
		public bool IsFirstCast;
		public double LastPrepareTime;
	};
	/// <summary>
	/// Wraps a skill the caster already owns. The entry constructor below instead builds a
	/// temporary EntitySkillData from a table entry. Both constructors start in STATE_START with
	/// IsFirstCast set.
	/// </summary>
	public SkillSpellEvent(EntitySkillData skill, EntityClientSkillController caster, SpellCastTarget target)
	{
		m_TempData = new SkillTempData();
		m_TempData.IsFirstCast = true;
		m_TempData.SpellState = SkillState.STATE_START;
		m_SkillData = skill;
		skill_id = skill.m_Skill.id;
		m_Caster = caster;
		m_Target = target;
		m_SpellMode = SpellModeType.ExistSkill;
	}
	public SkillSpellEvent(SkillEntry entry, EntityClientSkillController caster, SpellCastTarget target)
	{
		m_TempData = new SkillTempData();
		m_TempData.IsFirstCast = true;
		m_TempData.SpellState = SkillState.STATE_START;
		m_Caster = caster;
		m_Target = target;
		m_SkillData = new EntitySkillData(entry,m_Caster);
		m_SpellMode = SpellModeType.TempSkill;
	}
    /// <summary>
    /// One tick. Once aborted it returns false. Otherwise it moves to the next state if that
    /// differs, which runs the entry action, and then applies any queued hurts.
    /// </summary>
    public override bool execute(int interval)
    {
		if (m_abort)
			return false;

        SkillState next_state = getNextSpellState(m_TempData.SpellState);
        if (next_state != m_TempData.SpellState )
        {
            changeSpellState(next_state);
        }

        doUpdateState();

        return true;
    }


	/// <summary>
	/// Only sets the flag; the next execute call returns false.
	/// </summary>
	public override void abort()
	{
		m_abort = true;
	}

	protected SkillTempData	 m_TempData;

	public bool IsFirstCast
	{
		get { return m_TempData.IsFirstCast; }
	}

	protected SpellModeType m_SpellMode = SpellModeType.ExistSkill;
	/// <summary>
	/// Starts the cast. It must run before any execute so that the event is registered and its
	/// center is set.
	/// </summary>
	public virtual bool prepare()
	{
		m_Caster.addEvent(this);
		m_TempData.LastPrepareTime = Util.systemTime;
		// Center 1 centres the spell on the cast source and any other value on DesPos. refresh may
		// move the center again when cast() runs.
		if (1 == m_SkillData.m_Entry.Center)
		{
			m_TempData.Center = m_Target.SrcPos;
		}
		else
		{
			m_TempData.Center = m_Target.DesPos;
		}


		// Any spell the caster is running is cancelled before this one can claim the current-spell
		// slot below.
		SkillEventBase base_event = m_Caster.getCurrentSpell();
		if (base_event != null)
		{
			//技能打断计算时间
			base_event.cancel();
		}

		//做技能计算
		if ( m_SkillData.getPropValue(SkillProp.SkillPropValue_CastTime) > 0
			|| m_SkillData.getPropValue(SkillProp.SkillPropValue_LastTime) > 0
			)
		{
			// Only spells with a cast or last time become the caster's current spell, so only
			// those are cancelled by the next prepare.
			m_Caster.setCurrentSpell(m_event_id);
		}

		uint dart_id = m_SkillData.m_Entry.DartId;
		if (SkillType.SkillType_Initiative == (SkillType)m_SkillData.m_Entry.PassiveLoadType )
		{
			//主动技能同步攻击时间
			m_Caster.updateDoSkillTime(m_SkillData.m_Entry.ExhibitTime, m_skill_id);
		}


		//做技能计算
		sendCastResult(AttackResultType.AttackResultType_Success);

		//立马执行以确保开始做技能的计算
		execute(0);//做技能计算

		// By this point execute(0) has left STATE_START, so a skill with no timing props has
		// already reached STATE_CAST and run cast().
		return true;
	}

    //各种基础计算.发怪物通知技能释放
    public void cast()
    {
		//刷新一下技能计施放者时间，进行位置修正
		refresh();
        // Targets are picked again on every cast, so a CASTING or CONTINUS loop re-picks them each
        // time it comes back to STATE_CAST.
        m_Targets = fillTarget();

		//读取技能属性，编辑经典和现在模式通用参数
		int continus_time = m_SkillData.getPropValue(SkillProp.SkillPropValue_ContinusTime);
		int last_time = m_SkillData.getPropValue(SkillProp.SkillPropValue_LastTime);
		int delay_time = m_SkillData.getPropValue(SkillProp.SkillPropValue_DelayTime);

        //如果是瞬发型，用这个，做技能计算
		if (0 == continus_time
			&& 0 == last_time
			&& 0 == delay_time
			)
        {
            // With these three times all zero, the spell never enters DELAYED, CASTING or
            // CONTINUS, the states whose entry sends the play message, so it is sent here instead.
            sendPlayResult();
        }

		//如果是新模式pk,在这里就做伤害的计算
		if (m_SkillData.m_Entry.Ispk)
        {
            // Caps the number of hurt targets. TargetMaxNum 3 with 5 targets hurts the first 3;
            // TargetMaxNum 0 or 8 with 5 targets hurts all 5.
            UInt16 max_target_num = m_SkillData.m_Entry.TargetMaxNum != 0 ? (UInt16)m_SkillData.m_Entry.TargetMaxNum : (UInt16)m_Targets.Count;
            if (max_target_num > m_Targets.Count)
            {
                max_target_num = (UInt16)m_Targets.Count;
            }

            for (int i = 0; i < max_target_num; ++i)
            {
                SkillHurt hurt = new SkillHurt();
                // Hurts are only computed here. doUpdateState applies them right after the state
                // change, in the same execute.
                hurt.calculate(m_Caster, EntityManager.Me.GetEntityComponent<EntityBaseComponent>(m_Targets[i]), m_SkillData);
                m_hurt_map.Add(m_Targets[i], hurt);
            }
        }

		EntityClientBuffStatusContainer buff_status_container = m_Caster.GetComponent<EntityClientBuffStatusContainer>();
		// Self statuses and rage cost are handled on the first cast only, and only when the caster
		// has a buff container.
		if ( m_TempData.IsFirstCast && buff_status_container )
		{
			if (m_SkillData.m_Entry.Ispk)
			{
				//技能第一次攻击的时候用来清楚buffer,技能消耗也在这里处理(20100811)
                buff_status_container.clearStatusByType(StatusClearType.StatusClearType_UseSkill, m_SkillData.m_Entry.id);
			}

			//给唆使者添加状态集
			List<std_pair<int, int>> result = SkillStatusUtil.skillKeyParse(m_SkillData.m_Entry.SelfStatus);
			// Each parsed pair is passed as the two status arguments, added to the caster.
			foreach ( std_pair<int, int> iter in result)
			{
				buff_status_container.addStatus((UInt16)iter.first, (UInt16)iter.second, m_SkillData);
			}

			//处理技能消耗
			EntityClientDamageComponent damage_component = buff_status_container.GetComponent<EntityClientDamageComponent>();
			if ( null != damage_component )
			{
                Int32 rage_cost = m_SkillData.getPropValue(SkillProp.SkillPropValue_RageCost);
                //消耗怒气，冲前发技能机制
                if (rage_cost > 0)
				{	
					damage_component.subRage((uint)rage_cost);
				}
                else if (rage_cost < 0 && m_hurt_map.Count > 0)
                {
                    // A negative cost refunds rage (for example -20 adds 20), but only when
                    // m_hurt_map holds at least one entry.
                    damage_component.addRage((uint)-rage_cost);
                }
			}
		}

		//开始进行类型都有的计算
		//计算触发技能
        List<std_pair<int, int>> output = SkillStatusUtil.skillKeyParse(m_SkillData.m_Entry.TouchSkill);
        // The first value of each parsed pair names a skill on the caster. Skills the caster owns
        // are prepared as new events sharing this target; unknown ids are skipped.
        foreach (std_pair<int, int> elem in output)
        {
            EntitySkillData skill = m_Caster.getSkill((UInt16)elem.first);
			if (null != skill)
			{
				SkillSpellEvent spell = new SkillSpellEvent(skill, m_Caster, m_Target);
				spell.prepare();
			}
        }
		//做技能计算
		m_TempData.IsFirstCast = false;
    }

    /// <summary>
    /// Cancelling marks the event aborted, so the next execute returns false.
    /// </summary>
    public override bool cancel()
    {
        finish();
		setAbort(true);
        return true;
    }

    public void update(float difftime)
    {
    }

    public bool finish()
    {
		return false;
    }

	public void addStatusByHurtType(UInt64 target,UInt32 type)
	{
	}

	/// <summary>
	/// Reports the cast outcome through the caster's event system; prepare sends Success.
	/// </summary>
	public void sendCastResult( AttackResultType result )
	{ 
		//发释放结果
		AttackResultSkillClientCmd attack_cmd = new AttackResultSkillClientCmd();
		attack_cmd.caster.FromEntityID(m_SkillData.CasterId);
		attack_cmd.skill_key = m_SkillData.m_Skill;
		attack_cmd.result = (byte)result;
		m_Caster.TriggerEvent((int)EntityEvent.OnAttackResultSkillClientCmd, attack_cmd);
	}

	public void sendPlayResult()
	{
		//发动画播放
		RetAttackSkillClientCmd ret_attack_cmd = new RetAttackSkillClientCmd();
		ret_attack_cmd.caster.FromEntityID(m_SkillData.CasterId);
		ret_attack_cmd.skill_key = m_SkillData.m_Skill;
		// The reply lists whatever m_Targets holds at the time of the call, and num equals that
		// count.
		ret_attack_cmd.target = new SkillTarget[m_Targets.Count];
		ret_attack_cmd.num = (UInt16)m_Targets.Count;
		// des_pos carries the aim point from the original command, not the computed destination.
		ret_attack_cmd.des_pos.XYZ = m_Target.DirPos;

		for (int i = 0; i < m_Targets.Count; ++i)
		{
			ret_attack_cmd.target[i].FromEntityID(m_Targets[i]);
		}

		// The skill's last prepare time is stamped before the event is raised.
		m_SkillData.setLastPrepareTime();
		m_Caster.TriggerEvent((int)EntityEvent.OnRetAttackSkillClientCmd, ret_attack_cmd);

	}

	/// <summary>
	/// Asks EntitySkillCastProcesser for targets. A failed Init or CheckTarget yields an empty list
	/// rather than null.
	/// </summary>
	private List<UInt64> fillTarget()
	{
		List<UInt64> output = new List<UInt64>();
		EntitySkillCastProcesser processer = new EntitySkillCastProcesser();

		if (!processer.Init(m_SkillData.m_Entry, false, m_Caster))
		{
			return output;
		}

		if (!processer.CheckTarget())
		{
			return output;
		}

		foreach (var target in processer.m_Targets)
		{
			output.Add(target);
		}

		return output;
	}

	/// <summary>
	/// Only decides: it reads m_execTime and the time props and returns the state to move to. Any
	/// change is left to changeSpellState.
	/// </summary>
	public SkillState getNextSpellState(SkillState curr_state)
	{
		//下个技能的状态
		SkillState next_state = curr_state;

		//执行时间
		int exec_time = m_execTime;

		switch (curr_state)
		{
			// The order of checks sets priority, so a skill with both CastTime and LastTime goes
			// through PREPARING first.
			case SkillState.STATE_START:
				{
					//下个阶段是施法时间
					if (m_SkillData.getPropValue(SkillProp.SkillPropValue_CastTime) > 0)
						next_state = SkillState.STATE_PREPARING;
					else if (m_SkillData.getPropValue(SkillProp.SkillPropValue_LastTime) > 0)
						next_state = SkillState.STATE_CASTING;
					else if (m_SkillData.getPropValue(SkillProp.SkillPropValue_DelayTime) > 0)
						next_state = SkillState.STATE_DELAYED;
					else if (m_SkillData.getPropValue(SkillProp.SkillPropValue_ContinusTime) > 0)
						next_state = SkillState.STATE_CONTINUS;
					else
						next_state = SkillState.STATE_CAST;
				}
				break;
			// The comparison is strict, so with CastTime 1000 the spell leaves PREPARING only once
			// m_execTime is above 1000. DELAYED is never reached from here.
			case SkillState.STATE_PREPARING:
				{
					//施法时间结束
					if ( exec_time > m_SkillData.getPropValue(SkillProp.SkillPropValue_CastTime))
					{
						if ( m_SkillData.getPropValue(SkillProp.SkillPropValue_LastTime) > 0 )
							next_state = SkillState.STATE_CASTING;
						else if (m_SkillData.getPropValue(SkillProp.SkillPropValue_ContinusTime) > 0)
							next_state = SkillState.STATE_CONTINUS;
						else
							next_state = SkillState.STATE_CAST;
					}
				}
				break;
			// With CastInterval 500 and LastTime 2000, an m_execTime of 500, 1000, 1500 or 2000
			// triggers a cast. At 2000 the cast wins over finishing, and STATE_CAST then moves to
			// FINISHED because 2000 is not below LastTime. Casts happen only on exact multiples of
			// the interval.
			case SkillState.STATE_CASTING:
				{
					//持续状态，在间隔的倍数时进入施法
					if (exec_time > 0 && m_SkillData.getPropValue(SkillProp.SkillPropValue_CastInterval) != 0 && exec_time % m_SkillData.getPropValue(SkillProp.SkillPropValue_CastInterval) == 0)
					{
						next_state = SkillState.STATE_CAST;
					}
					//超过了施法时间
					else if (exec_time >= m_SkillData.getPropValue(SkillProp.SkillPropValue_LastTime))
					{
						next_state = SkillState.STATE_FINISHED;
					}
				}
				break;
			case SkillState.STATE_DELAYED:
				{
					//施法时间结束
					if (exec_time >= m_SkillData.getPropValue(SkillProp.SkillPropValue_DelayTime))
					{	
						if (m_SkillData.getPropValue(SkillProp.SkillPropValue_ContinusTime) > 0)
							next_state = SkillState.STATE_CONTINUS;
						else
							next_state = SkillState.STATE_CAST;
					}
				}
				break;
			// After a cast, the spell goes back to its repeating state while time remains, and
			// otherwise finishes. LastTime is checked before ContinusTime.
			case SkillState.STATE_CAST:
				{
					//如果是施法状态
					if (m_SkillData.getPropValue(SkillProp.SkillPropValue_LastTime) > 0)
					{
						if (exec_time < m_SkillData.getPropValue(SkillProp.SkillPropValue_LastTime))
						{
							next_state = SkillState.STATE_CASTING;
						}
						else
						{
							next_state = SkillState.STATE_FINISHED;
						}
					}
					else if (m_SkillData.getPropValue(SkillProp.SkillPropValue_ContinusTime) > 0)
					{
						if (exec_time < m_SkillData.getPropValue(SkillProp.SkillPropValue_ContinusTime))
						{
							next_state = SkillState.STATE_CONTINUS;
						}
						else
						{
							next_state = SkillState.STATE_FINISHED;
						}
					}
					else
					{
						next_state = SkillState.STATE_FINISHED;
					}
				}
				break;
			case SkillState.STATE_CONTINUS:
				{
					//间隔时间
					int cast_interval = m_SkillData.getPropValue(SkillProp.SkillPropValue_CastInterval);
					// With CastInterval 0 the spell goes to STATE_CAST on every tick in CONTINUS,
					// so it alternates between CONTINUS and CAST until ContinusTime is used up.
					if (cast_interval == 0)
					{
						next_state = SkillState.STATE_CAST;
					}
					//持续状态，在间隔的倍数时进入施法
					else if (exec_time > 0 && exec_time % cast_interval == 0)
					{
						next_state = SkillState.STATE_CAST;
					}
					//超过了逻辑持续时间
					else if (exec_time >= m_SkillData.getPropValue(SkillProp.SkillPropValue_ContinusTime))
					{
						next_state = SkillState.STATE_FINISHED;
					}
				}
				break;
			// Any other state, STATE_FINISHED included, maps to FINISHED, so a finished spell
			// stays there.
			default:
				{
					next_state = SkillState.STATE_FINISHED;
				}
				break;
		}
		return next_state;
	}

	/// <summary>
	/// Runs the entry action for the new state, then records it.
	/// </summary>
	public void changeSpellState(SkillState state)
	{
		//根据技能状态参数做技能表现，播放动作之类
		switch (state)
		{
			case SkillState.STATE_DELAYED:
				{
					// Entering DELAYED restarts the clock, so DelayTime is measured from here.
					m_execTime = 0;
					sendPlayResult();
				}
				break;
			case SkillState.STATE_CASTING:
				{
					// This runs only before the first cast. Later returns to CASTING after a cast
					// keep m_execTime running, so LastTime counts from the first entry.
					if (IsFirstCast)
					{
						m_execTime = 0;
						sendPlayResult();
					}
				}
				break;
			case SkillState.STATE_CAST:
				{
					//计算技能是否使用，消耗，HitPoints
					//发动作播放计算技能
					cast();
				}
				break;
			case SkillState.STATE_CONTINUS:
				{
					if (IsFirstCast)
					{
						m_execTime = 0;
						sendPlayResult();
					}
				}
				break;
			case SkillState.STATE_FINISHED:
				{
					//发送结束消息
					finish();
				}
				break;
			case SkillState.STATE_PREPARING:
				{
				}
				break;
			// States without a case, such as STATE_START, abort the spell.
			default:
				{
					abort();
				}
				break;
		};
		// The state is stored after the action, so cast() and finish() still see the previous
		// state in m_TempData.
		m_TempData.SpellState = state;
	}

	/// <summary>
	/// Applies all queued hurts and then drops them, so each computed hurt lands once, at the
	/// current center.
	/// </summary>
	public void doUpdateState()
	{
		foreach( var iter in m_hurt_map )
		{
			//服务器通知技能，(行效果)
			EntityBaseComponent entity = EntityManager.Me.GetEntityComponent<EntityBaseComponent>(iter.Key);
			if ( null == entity )
				continue;

			//如果正在死亡状态不做施法运算
			if (entity.HasEntityState(EntityStateIndex.ES_DEAD))
				continue;

			//技能伤害计算不要用服务器的数据
			iter.Value.implyResult(m_Caster, entity, m_SkillData, m_TempData.Center);
		}
		m_hurt_map.Clear();

		// A finished spell is aborted here, so the execute after this one returns false.
		if (m_TempData.SpellState == SkillState.STATE_FINISHED)
		{
			//技能执行完了,下个劲度销毁
			abort();
			finish();
		}
	}

	//刷新技能中心点
	public void refresh()
	{
		// Center 2 tracks the target entity and falls back to DesPos. Center 1 tracks the caster
		// and falls back to SrcPos. Other values keep the center set by prepare.
		if (2 == m_SkillData.m_Entry.Center)
		{
			EntityComponent target = m_Target.Target;
			if ( target != null )
				m_TempData.Center = target.transform.position;
			else
				m_TempData.Center = m_Target.DesPos;
		}
		else if (1 == m_SkillData.m_Entry.Center)
		{
			if ( null != m_Caster )
				m_TempData.Center = m_Caster.transform.position;
			else
				m_TempData.Center = m_Target.SrcPos;
		}
	}

	public bool isFinished
	{
		get { return m_TempData.SpellState == SkillState.STATE_FINISHED; }
	}

	public SkillState SpellState
	{
		get { return m_TempData.SpellState; }
		set { m_TempData.SpellState = value; }
	}

	//用技能自身的技能释放目标进行筛选目标
	public void filterSubSkillTartGet(SkillTarget[] targets )
	{
		// Replaces the targets and hurts with those from the given array. Missing or dead entries
		// get target_id 0 in that array, which the caller also sees.
		m_Targets.Clear();
		m_hurt_map.Clear();
		//用其他模块传递过来的SkilTarget进行筛选
		for( int i = 0; i < targets.Length; ++i )
		{
			EntityBaseComponent target = EntityManager.Me.GetEntityComponent<EntityBaseComponent>(targets[i].GetEntityID());
			if (null == target || target.HasEntityState(EntityStateIndex.ES_DEAD) )
			{
				targets[i].target_id = 0;
				continue;
			}

			//存储最后的目标
			m_Targets.Add(target.EntityID);

			//存储技能目标效果
			SkillHurt hurt = new SkillHurt();
			hurt.calculate(m_Caster, target, m_SkillData);
			// Indexing rather than Add lets a repeated id overwrite its hurt, while m_Targets gets
			// the id a second time.
			m_hurt_map[target.EntityID] = hurt;
		}
	}

	/// <summary>
	/// Applies the stored hurts at desPos without clearing them, so a second call applies them
	/// again.
	/// </summary>
	public void castSubSkill(Vector3 desPos)
	{
		foreach( var iter in m_hurt_map )
		{
			//服务器通知技能，(行效果)
			EntityBaseComponent entity = EntityManager.Me.GetEntityComponent<EntityBaseComponent>(iter.Key);
			if (null == entity )
				continue;

			//如果正在死亡状态不做施法运算
			if (entity.HasEntityState(EntityStateIndex.ES_DEAD))
				continue;

			//技能伤害计算不要用服务器的数据
			iter.Value.implyResult(m_Caster, entity, m_SkillData, desPos);
		}
	}
};

//技能事件参考SkillAction（担心并不是每个技能都有SkillAction）
//什么时候计算什么时候

public class SpellEventNew : SkillEventBase
{
	/// <summary>
	/// Times are in seconds of Time.realtimeSinceStartup. A negative m_delay_time means no wait,
	/// and an m_finish_time of zero means no end time.
	/// </summary>
	protected float m_delay_time;
	protected float m_use_time;
	protected float m_finish_time;
	protected bool  m_first_cast;
	protected Vector3 m_center;
	/// <summary>
	/// The effect id and timestamp go to one implyResult call and are then reset to zero.
	/// </summary>
	protected UInt32 m_effect_id;
	protected UInt32 m_time_stamp;
	
    /// <summary>
    /// The center starts at the source point and is replaced in prepare.
    /// </summary>
    public SpellEventNew(EntitySkillData skill, EntityClientSkillController caster, SpellCastTarget target)
    {
		m_Caster = caster;
		m_Target = target;
		m_SkillData = skill;
		skill_id = skill.m_Skill.id;
		m_first_cast = true;
		m_finish_time = 0.0f;
		m_effect_id = m_time_stamp = 0;
		m_center = target.SrcPos;
		m_delay_time = -1.0f;
    }

	/// <summary>
	/// Sets the clock base, the delay and the end time, cancels the caster's current spell, then
	/// calls execute(0). When there is no delay, that call runs the first cast at once.
	/// </summary>
	public bool prepare()
	{
		m_Caster.addEvent(this);
		//解析技能数据，
        float realtime = Time.realtimeSinceStartup;
		m_use_time = realtime;
		calc_delay_time();
        
		int continus_time = m_SkillData.getPropValue(SkillProp.SkillPropValue_ContinusTime);
        
		m_Caster.addEvent(this);
		// Time props are milliseconds, so ContinusTime 1500 ends the event 1.5 s after prepare.
		// With 0, the end time equals the prepare time, so the first execute with a later clock
		// reading finishes it.
		m_finish_time = realtime + continus_time * 0.001f;

		SkillEventBase base_event = m_Caster.getCurrentSpell();
		if (base_event != null)
		{
			//技能打断计算时间
			base_event.cancel();
		}

		//做技能计算
		if ( m_SkillData.getPropValue(SkillProp.SkillPropValue_CastTime) > 0
			|| m_SkillData.getPropValue(SkillProp.SkillPropValue_LastTime) > 0
			)
		{
			m_Caster.setCurrentSpell(m_event_id);
		}

		if (m_SkillData.m_Entry.PassiveLoadType == (int)SkillType.SkillType_Initiative )
		{
			//主动技能同步攻击时间
			m_Caster.updateDoSkillTime(m_SkillData.m_Entry.ExhibitTime, skill_id);
		}


		//计算中心点
		m_center = 1 != m_SkillData.m_Entry.Center ? m_Target.DesPos : m_Target.SrcPos;

		//做技能计算
		execute(0);

		return true;
	}

	/// <summary>
	/// Adds DelayTime to a flight time toward the nearest target. Example: DelayTime 500 and
	/// MissileFlySpeed 1500, with the nearest target 30 units away, give 0.5 + 30/15 = 2.5 s.
	/// </summary>
	private void calc_delay_time()
	{
		float delay_time         = 0.0f;   //生命期间预延迟
		float delay_time_missile = 0.0f;  //飞行类型

		int spell_time = m_SkillData.getPropValue(SkillProp.SkillPropValue_DelayTime);
		if ( spell_time > 0 )
		{
			delay_time = (float)spell_time * 0.001f;
		}

		if( m_SkillData.m_Entry.MissileFlySpeed > 0 )
		{
			float speed = (float)m_SkillData.m_Entry.MissileFlySpeed * 0.01f;
			Vector3 from = m_Target.SrcPos;
			float min_dist = 10000000.0f;
			// Targets whose position comes back as the zero vector are skipped. The large starting
			// value marks that no target was measured.
			foreach( var target_id in m_Targets )
			{
				Vector3 pos = EntityUtil.GetEntityPosition(target_id);
				if( pos == Vector3.zero ) continue;

				float dist = Vector3.Distance(pos, from);
				if( dist < min_dist )
				{
					min_dist = dist;
				}
			}
			// A target closer than 0.0001 units adds no flight time.
			if( min_dist > 0.0001f && min_dist < 10000000.0f )
			{
				delay_time_missile = min_dist / speed;
			}
		}
		
		m_delay_time = delay_time + delay_time_missile;
		// A total below 0.0001 s is stored as -1 so that execute does not wait.
		if( m_delay_time < 0.0001f )
		{
			m_delay_time = -1.0f;

		}
	}
	
	/// <summary>
	/// Until the delay has passed, the event only waits. Then it does its one-time cast, and it
	/// ends once the clock passes the finish time.
	/// </summary>
	public override bool execute(int interval)
	{
		if (m_abort) return false;

		float realtime = Time.realtimeSinceStartup;
		if (m_delay_time > 0.0f && (realtime - m_use_time) < m_delay_time)
		{
			return true;
		}

		if (m_first_cast)
		{
			firstCast();
            // Hurts are applied here only for skills flagged MainSkillHurt; otherwise execute does
            // not apply them.
            if (m_SkillData.m_Entry.MainSkillHurt)
            {
			    implyResult(m_center);
            }
		}
        if (realtime > m_finish_time && m_finish_time > 0.001f)
        {
            finish();
            return false;
        }
		return true;
	}

	public override void abort()
	{
	}

	/// <summary>
	/// One-time costs and self statuses for the cast. execute calls it only while m_first_cast is
	/// set.
	/// </summary>
	private void firstCast()
	{
		EntityClientBuffStatusContainer buff_status_container = m_Caster.GetComponent<EntityClientBuffStatusContainer>();
		EntityClientDamageComponent damage_component = m_Caster.GetComponent<EntityClientDamageComponent>();
		//技能第一次攻击的时候用来清楚buffer,技能消耗也在这里处理(20100811)
		if (m_SkillData.m_Entry.Ispk)
		{
			buff_status_container.clearStatusByType(StatusClearType.StatusClearType_UseSkill, skill_id);
		}
		//做技能计算
		Int32 rage_cost = m_SkillData.getPropValue(SkillProp.SkillPropValue_RageCost);
		//消耗怒气，冲前发技能机制
		UInt32 hp_cost = (UInt32)((int)m_SkillData.getPropValue(SkillProp.Prop_Hp_Cost_Percent) * (int)m_Caster.GetValueT<UInt32>("MaxHP", (UInt32)0)) / 100;
		damage_component.subHp(hp_cost, skill_id);
		// A positive rage cost is paid; a negative one is added back only when m_hurt_map holds
		// entries.
		if (rage_cost > 0)
		{
			damage_component.subRage((uint)rage_cost);
		}
		else if (rage_cost < 0 && m_hurt_map.Count > 0)
		{
			damage_component.addRage((uint)Mathf.Abs(rage_cost));
		}
		//给唆使者添加状态集
		List<std_pair<int, int>> result = SkillStatusUtil.skillKeyParse(m_SkillData.m_Entry.SelfStatus);
		foreach (std_pair<int, int> iter in result)
		{
			buff_status_container.addStatus((UInt16)iter.first, (UInt16)iter.second, m_SkillData);
		}
		m_first_cast = false;
	}

	//用技能自身的技能释放目标进行筛选目标
	public void filterTarget(SkillTarget[] targets)
	{
		m_Targets.Clear();
		m_hurt_map.Clear();

		// Treat and Help skills keep targets from the caster's own country. Hurt, Harm and any
		// other type keep targets from other countries.
		bool is_help = false;
		switch ((SkillHurtType)(int)m_SkillData.m_Entry.HurtType)
		{
			case SkillHurtType.SkillHurtType_Hurt:	
				is_help = false;
				break;
			case SkillHurtType.SkillHurtType_Harm:	
				is_help = false;
				break;
			case SkillHurtType.SkillHurtType_Treat:	
				is_help = true;
				break;
			case SkillHurtType.SkillHurtType_Help:	
				is_help = true;
				break;
		}

		// An entity with no Country value reads as Country_Num, so two such entities count as the
		// same country.
		Country country = m_Caster.GetValueT<Country>("Country", Country.Country_Num);

		//用其他模块传递过来的SkilTarget进行筛选
		for (int i = 0; i < targets.Length; ++i)
		{
			EntityBaseComponent target = EntityManager.Me.GetEntityComponent<EntityBaseComponent>(targets[i].GetEntityID());
			if (null == target || target.HasEntityState(EntityStateIndex.ES_DEAD))
			{
				targets[i].target_id = 0;
				continue;
			}
			// Targets of the caster's own country are dropped for non-help skills.
			if (!is_help && country == target.GetValueT<Country>("Country", Country.Country_Num))
			{
				targets[i].target_id = 0;
				continue;
			}
			//如果技能是辅助类技能
			if (is_help && country != target.GetValueT<Country>("Country", Country.Country_Num))
			{
				targets[i].target_id = 0;
				continue;
			}

			//存储最后的目标
			m_Targets.Add(target.EntityID);

			//存储技能目标效果
			SkillHurt hurt = new SkillHurt();
			hurt.calculate(m_Caster, target, m_SkillData);
			m_hurt_map[target.EntityID] = hurt;
		}
	}

	/// <summary>
	/// Applies the stored hurts at center with the current effect id and timestamp. The map is
	/// kept, but the id and timestamp are reset so they apply to this call only.
	/// </summary>
	public void implyResult( Vector3 center )
	{
		foreach( var iter in m_hurt_map )
		{
			//服务器通知技能，(行效果)
			EntityBaseComponent entity = EntityManager.Me.GetEntityComponent<EntityBaseComponent>(iter.Key);
			if (null == entity)
				continue;

			//如果正在死亡状态不做施法运算
			if (entity.HasEntityState(EntityStateIndex.ES_DEAD))
				continue;

			//技能伤害计算不要用服务器的数据
			iter.Value.implyResult(m_Caster, entity, m_SkillData, center,m_effect_id,m_time_stamp );
		}
		m_effect_id = 0;
		m_time_stamp = 0;
	}
	/// <summary>
	/// Marks the event aborted; the next execute returns false.
	/// </summary>
	public void finish()
	{
        setAbort(true);
	}
	/// <summary>
	/// Set before implyResult to tag the next application of hurts.
	/// </summary>
	public void setEffectIDAndTimeStamp(UInt32 effect_id, UInt32 timestamp_id)
	{
		m_effect_id = effect_id;
		m_time_stamp = timestamp_id;
	}
};
