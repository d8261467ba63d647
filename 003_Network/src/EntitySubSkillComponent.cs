/*
 * Tracks sub-skill agents and one SubSkillTargetCollector per agent, both identified by an agent
 * id plus a stamp id. Agent start and destroy events add and remove entries. Update ticks the
 * collectors each frame for the main player or for an entity holding a trust key. A collector
 * whose OnTick returns false is removed with its destroy effects. Incoming client commands find a
 * collector to play attack effects at its position or hit effects on a target.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 技能附随组件
/// </summary>
[EntityComponent(typeof(ISubSkillComponent))]
public class EntitySubSkillComponent : EntityComponent{
	protected uint m_TrustSkillId = 0;		/// 信任技能版本Id
	protected uint m_TrustVerifyKey = 0;	/// 信任授权Key

	private bool m_IsMainPlayer = false;	/// 是否为主角

	/// 设置Npc验证密钥
	public void SetNpcVerifyKey(uint skillId, uint verify_key)
	{
		// Only NPC and UI entities accept a key. For any other type the call is ignored, and the
		// previous values stay.
		var entityType = EntityUtil.GetEntityType(EntityID);
		if(entityType != SceneEntryType.SceneEntry_NPC && entityType != SceneEntryType.SceneEntry_UI)
		{
			return;
		}
		m_TrustSkillId = skillId;
		m_TrustVerifyKey = verify_key;
	}

	public override void OnInit ()
	{
		// Both lists and the trust values are reset, so a reused component starts empty.
		m_SubSkillAgentList.Clear();
		m_SubSkillAgentInfoList.Clear();

		m_TrustSkillId = 0;
		m_TrustVerifyKey = 0;

		//事件注册
		RegisterEvent((int)EntityEvent.OnCasterEffectStateSkillClientCmd, OnCasterEffectStateSkillClientCmd);
		RegisterEvent((int)EntityEvent.OnNewSubAttackSkillClientCmd, OnNewSubAttackSkillClientCmd);

		RegisterEvent((int)EntityEvent.SDSubSkillAgent_Start, OnSubSkillAgent_Start);
		RegisterEvent((int)EntityEvent.SDSubSkillAgent_Destroy, OnSubSkillAgent_End);
	}
	public override void OnShutDown ()
	{
		m_SubSkillAgentList.Clear();
		m_SubSkillAgentInfoList.Clear();

		m_TrustSkillId = 0;
		m_TrustVerifyKey = 0;
	}
	
	/// <summary>
	/// Returns true whenever the entity is the main player or holds a nonzero key, even if nothing
	/// acted on the command. Otherwise it returns false and nothing is sent. UI entities handle the
	/// command locally. Without a local game instance the command goes to the server, stamped with
	/// caster and key. With a local instance, EntityClientSkillController casts it.
	/// </summary>
	public virtual bool SendSubSkillAttackCommand(NewSubAttackSkillClientCmd cmd)
	{
		bool bHandled = false;
		if (IsMainPlayer || m_TrustVerifyKey != 0)	/// 主角或者是Npc并且携带授权Key
		{
			var entityType = EntityUtil.GetEntityType(EntityID);
			if (SceneEntryType.SceneEntry_UI == entityType)
			{
				OnNewSubAttackSkillClientCmd(cmd);
			}
			else
			{
				if (ServerSingleInstance.GameInstance.Me == null)
				{
					cmd.caster.FromEntityID(EntityID);
					cmd.verify_key = m_TrustVerifyKey;
					Network.Message.SendCommand(ClientCmdFirstNumber.SKILL_CLIENTCMD, skill_command.NEW_SUB_ATTACK_SKILL_CLIENTCMD_C, cmd);
				}
				else
				{
					var clientSkillController = GetComponent<EntityClientSkillController>();
					if (null != clientSkillController)
					{
						clientSkillController.CastSubSkill(cmd);
					}
				}
			}
			bHandled = true;
		}
		return bHandled;
	}
	/// 获取子技能容器
	private SDSubSkillAgent GetSubSkillAgent(int agent_id, uint stamp_id)
	{
		// Both ids must match; the stamp id separates repeated instances of the same agent id.
		foreach(SDSubSkillAgent agent in m_SubSkillAgentList)
		{
			if (agent.SubSkillAgentId == agent_id && agent.SubSkillStampId == stamp_id)
			{
				return agent;
			}
		}
		return null;
	}
	
	/// 获取子技能收集器
	private SubSkillTargetCollector GetSubSkillTargetCollector(int agent_id, uint stamp_id)
	{
		foreach(SubSkillTargetCollector collector in m_SubSkillAgentInfoList)
		{
			if( collector.m_AgentInfo.SubSkillAgentId == agent_id && collector.m_AgentInfo.SubSkillStampId == stamp_id)
			{
				return collector;
			}
		}
		return null;
	}

	protected virtual void Update()
	{
		if (IsMainPlayer || m_TrustVerifyKey != 0) {
			TickSubSkill();
		}
	}
	protected virtual void TickSubSkill()
	{
		// Removals are gathered and done after the loop, because RemoveSubSkillCollector removes
		// from the list being enumerated.
		List<std_pair<int, uint>>remove_list = new List<std_pair<int, uint>>();
		foreach(SubSkillTargetCollector collector in m_SubSkillAgentInfoList)
		{
			// With a key, only collectors of the trusted skill id tick. With key 0 (the main
			// player), every collector ticks.
			if(m_TrustVerifyKey == 0 || collector.m_AgentInfo.m_SkillId == m_TrustSkillId)
			{
				var agent = GetSubSkillAgent(collector.m_AgentInfo.SubSkillAgentId, collector.m_AgentInfo.SubSkillStampId);
				// Once the agent is destroyed this check fails, so the collector keeps its last
				// position and direction.
				if(agent){
					collector.m_CurrentPos = agent.transform.position;
					collector.m_Forward = agent.transform.forward;
				}

				if(!collector.OnTick()){
					remove_list.Add(new std_pair<int, uint>(collector.m_AgentInfo.SubSkillAgentId, collector.m_AgentInfo.SubSkillStampId) );
				}
			}
		}

		foreach(var item in remove_list)
		{
			RemoveSubSkillCollector(item.first, item.second);
		}
	}

	/// 新式附随触发执行客户端命令(目标对象->服务器->应用到附随对象客户端)
	void OnNewSubAttackSkillClientCmd(object cmd)
	{
		NewSubAttackSkillClientCmd skillCmd = cmd as NewSubAttackSkillClientCmd;
		if( skillCmd == null)
		{
			return;
		}

		// effect_id and time_stamp act as the agent id and stamp id; a zero in either matches no
		// collector.
		if (skillCmd.effect_id == 0 || skillCmd.time_stamp == 0)
		{
			return;
		}

		var collector = GetSubSkillTargetCollector((int)skillCmd.effect_id, skillCmd.time_stamp);
		if (null == collector)
		{
			return;
		}

		var entityEffectComponent = GetComponent<EntityEffectComponent>();
		if(null == entityEffectComponent)
		{
			return;
		}

		var prm = new EffectOptionParameter();
		prm.CasterId = EntityID;
		// Attack effects play at the collector's last tracked position, not at a target entity.
		prm.TargetPosition = collector.m_CurrentPos;
		prm.ForceTargetAsPosition = true;
		var agentInfo = collector.m_AgentInfo;
		entityEffectComponent.TriggerEffect(agentInfo.AttackEffectList, prm);

		// The collector decides whether this hit ends the agent; the collector itself stays
		// registered.
		if (collector.CanDestroySubSkillAgent())
		{
			DestroySubSkillAgent((int)skillCmd.effect_id, skillCmd.time_stamp);
		}
	}
	/// 当受击对象收到伤害命令顺次执行客户端命令
	void OnCasterEffectStateSkillClientCmd(object cmd)
	{
		if (cmd == null)
		{
			return;
		}

		// This is a direct cast, so any object other than EffectStateSkillClientCmd throws here.
		EffectStateSkillClientCmd skillCmd = (EffectStateSkillClientCmd) cmd;
		if (skillCmd.effect_id == 0 || skillCmd.time_stamp == 0)
		{
			return;
		}
		// Hurt text is shown before the effect-component and collector checks, so it appears even
		// when no hit effects play.
		EntitySpellComponent.ShowHurtText(skillCmd.flag, skillCmd.target.GetEntityID(), skillCmd.caster.GetEntityID(), skillCmd.value);
		
		var entityEffectComponent = EntityManager.Me.GetEntityComponent<EntityEffectComponent>(skillCmd.target.GetEntityID());
		if(null == entityEffectComponent)
		{
			return;
		}

		var collector = GetSubSkillTargetCollector((int)skillCmd.effect_id, skillCmd.time_stamp);
		if (null == collector)
		{
			return;
		}

		var prm = new EffectOptionParameter();
		prm.CasterId = skillCmd.caster.GetEntityID();
		// Hit effects play on the target's component, with the caster given as both CasterId and
		// TargetId.
		prm.TargetId = skillCmd.caster.GetEntityID();
		entityEffectComponent.TriggerHitEffect(collector.m_AgentInfo.HurtEffectList, collector.m_AgentInfo.HurtAnimList, collector.m_AgentInfo.HurtWithBeatBack, prm);
	}
	
	
	//___________________________________________________________________
	protected List<SDSubSkillAgent> m_SubSkillAgentList = new List<SDSubSkillAgent>();
	protected List<SubSkillTargetCollector> m_SubSkillAgentInfoList = new List<SubSkillTargetCollector>();
	void OnSubSkillAgent_Start(object arg)
	{
		SDSubSkillAgent agent = arg as SDSubSkillAgent;
		if (null == agent)
		{
			return;
		}

		// The agent is recorded even if its collector fails Init; only a collector that
		// initialized is kept.
		m_SubSkillAgentList.Add(agent);

		var agentInfo = agent.GetSubSkillAgentInfo();

		SubSkillTargetCollector collector = new SubSkillTargetCollector();
		collector.m_AgentInfo = agentInfo;
		collector.m_StartPos = agent.transform.position;
		collector.m_CurrentPos = agent.transform.position;
		collector.m_Forward = agent.transform.forward;

		if(collector.Init(this))
		{
			m_SubSkillAgentInfoList.Add(collector);
		}

		// Requesting these effect lists now gets the attack, destroy and hurt effects loading
		// before they are triggered.
		EffectResourceDatabase.Me.RequestResourceList(agentInfo.AttackEffectList);
		EffectResourceDatabase.Me.RequestResourceList(agentInfo.DestroyEffectList);
		EffectResourceDatabase.Me.RequestResourceList(agentInfo.HurtEffectList);
	}
	void OnSubSkillAgent_End(object arg)
	{
		SDSubSkillAgent agent = arg as SDSubSkillAgent;
		if (null == agent)
		{
			return;
		}

		m_SubSkillAgentList.Remove(agent);

		var subSkillType = RCD.SubSkillType(agent.SubSkillTypeId);
		if(null==subSkillType || subSkillType.DestroyOnEffectAgentDestroy != 0)
		{
			//给点时间让命中特效存活,然后清除
			if(TSingletonX<UtilGlobalTimer>.Me != null)
			{
				// The lambda reads the agent's ids two seconds later. Without a timer singleton,
				// the collector stays in the list.
				TSingletonX<UtilGlobalTimer>.Me.AddOnceTimer(2.0f, ()=>{
					RemoveSubSkillCollector(agent.SubSkillAgentId, agent.SubSkillStampId);
				});
			}
		}
	}
	
	/// 销毁子技能容器
	public void DestroySubSkillAgent(int agent_id, uint stamp_id)
	{
		// The loop breaks right after Remove, so enumeration does not continue over the changed
		// list. Any exception raised inside is swallowed.
		try
		{
			foreach(var agent in m_SubSkillAgentList)
			{
				if (agent.SubSkillAgentId == agent_id && agent.SubSkillStampId == stamp_id)
				{
					m_SubSkillAgentList.Remove(agent);
					agent.DestroyGameObject();
					break;
				}
			}
		}
		catch (Exception )
		{
		}
	}
	/// <summary>
	/// Shuts down and removes the first matching collector. If an EntityEffectComponent exists, its
	/// destroy effects then play at the collector's last position.
	/// </summary>
	private void RemoveSubSkillCollector(int agent_id, uint stamp_id)
	{
		foreach(SubSkillTargetCollector collector in m_SubSkillAgentInfoList)
		{
			if( agent_id == collector.m_AgentInfo.SubSkillAgentId && stamp_id == collector.m_AgentInfo.SubSkillStampId)
			{
				collector.ShutDown();
				m_SubSkillAgentInfoList.Remove(collector);

				var entityEffectComponent = GetComponent<EntityEffectComponent>();
				if(null == entityEffectComponent)
				{
					break;
				}
				var prm = new EffectOptionParameter();
				prm.CasterId = EntityID;
				prm.TargetPosition = collector.m_CurrentPos;
				prm.ForceTargetAsPosition = true;
				entityEffectComponent.TriggerEffect(collector.m_AgentInfo.DestroyEffectList, prm);

				break;
			}
		}
	}
}
