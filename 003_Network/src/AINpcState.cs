/*
 * Defines the NPC AI states. Each state reports its AIStateEnum kind and steers the machine only
 * by setting UpdateInterval and sending events. Call-help and flee read the chosen target from the
 * NPC's EntityEnemyManagerComponent and send AE_LOSE_ENEMY when that target is gone or out of
 * range. Past those checks, call-help ends with AE_END_CALL_HELP on every path, while flee keeps
 * fleeing on each update. Muzzy waits a configured interval and then sends AE_WEAK_UP; the
 * remaining states only report their kind.
 */
using System;
using UnityEngine;

public class NpcAiStateCallHelp : AIState
{
	public NpcAiStateCallHelp(IAIStateMachine machine) : base(machine)
	{

	}

	public override AIStateEnum GetStateType()
	{
		return AIStateEnum.AS_CALL_HELP;
	}

	protected override void OnEnter()
	{
		base.OnEnter();
		// The zero interval lasts only until the first OnUpdate raises it to 600.
		m_Machine.UpdateInterval = 0;
		// Helper is cleared before callHelper, so a nonzero value read in OnUpdate is not left
		// over from an earlier entry; OnExit clears it too.
		m_Machine.Entity.SetValueT<UInt64>("Helper", 0ul);
		NpcLogic.ServerNpcLogic_Move move = m_Machine.Entity.GetNpcLogic<NpcLogic.ServerNpcLogic_Move>();
		move.callHelper();
	}

	protected override void OnUpdate()
	{
		base.OnUpdate();
		m_Machine.UpdateInterval = 600;

		EntityEnemyManagerComponent manager = m_Machine.Entity.GetComponent<EntityEnemyManagerComponent>();
		EntityComponent enemy = manager.getChooseTarget();
		if (null == enemy)
		{
			m_Machine.SendEvent(AIEventEnum.AE_LOSE_ENEMY);
			return;
		}

		NpcLogic.ServerNpcLogic_Move move = m_Machine.Entity.GetNpcLogic<NpcLogic.ServerNpcLogic_Move>();
		Vector3 targetpos = enemy.transform.position;
		float range = Vector3.Distance(m_Machine.Entity.transform.position, targetpos);
		// Range here is the move logic's ChaseRange, measured from the NPC to the target; a target
		// beyond it is removed from the enemy list before the loss is reported.
		if (range > move.ChaseRange)
		{
			manager.removeEnemy(enemy.EntityID, true);
			m_Machine.SendEvent(AIEventEnum.AE_LOSE_ENEMY);
			return;
		}

		// With no helper found, Helper is cleared and a new call is made; if Helper is still zero
		// after that, the state ends.
		if (null == move.checkHelper())
		{
			m_Machine.Entity.SetValueT<UInt64>("Helper", 0ul);
			move.callHelper();
		}

		if (0ul == m_Machine.Entity.GetValueT<UInt64>("Helper", 0ul))
		{
			m_Machine.SendEvent(AIEventEnum.AE_END_CALL_HELP);
			return;
		}

		EntityComponent helper = move.checkHelper();
		if (null == helper)
		{
			m_Machine.SendEvent(AIEventEnum.AE_END_CALL_HELP);
			return;
		}
		Vector3 helperpos = helper.transform.position;
        Vector3 killerpos = m_Machine.Entity.transform.position;
		float rangerhelper = Vector3.Distance(killerpos, helperpos);
		float rangehelper = Vector3.Distance(helperpos, targetpos);
		EntityEnemyManagerComponent helper_manager = helper.GetComponent<EntityEnemyManagerComponent>();
		// The helper copies this NPC's enemies only when it is within 5 units of this NPC and the
		// target lies inside the helper's ThreatView. For example, a helper 4 units away, with the
		// target 8 units from it and a ThreatView of 10, qualifies.
		if (rangerhelper < 5.0f && rangehelper < helper_manager.ThreatView)
		{
			helper_manager.copyEnemy(m_Machine.Entity.GetComponent<EntityEnemyManagerComponent>());
			helper_manager.getChooseTarget();
			m_Machine.SendEvent(AIEventEnum.AE_END_CALL_HELP);
			return;
		}

		// A found helper ends the state whether or not it took the enemies.
		m_Machine.SendEvent(AIEventEnum.AE_END_CALL_HELP);
	}

	protected override void OnExit()
	{
		base.OnExit();
		m_Machine.Entity.SetValueT<UInt64>("Helper", 0ul);
		NpcLogic.ServerNpcLogic_Move move = m_Machine.Entity.GetNpcLogic<NpcLogic.ServerNpcLogic_Move>();
		move.HelpRange = 0.0f;
	}
}

public class NpcAiStateFlee : AIState
{
	public NpcAiStateFlee(IAIStateMachine machine) : base(machine)
	{

	}

	public override AIStateEnum GetStateType()
	{
		return AIStateEnum.AS_FLEE;
	}

	protected override void OnEnter()
	{
		base.OnEnter();

	    m_Machine.UpdateInterval = 0;
	}

	protected override void OnUpdate()
	{
		base.OnUpdate();
		m_Machine.UpdateInterval = 1000;

		EntityEnemyManagerComponent manager = m_Machine.Entity.GetComponent<EntityEnemyManagerComponent>();
		EntityComponent enemy = manager.getChooseTarget();
		if (null == enemy)
		{
			m_Machine.SendEvent(AIEventEnum.AE_LOSE_ENEMY);
			return;
		}
		// Flee measures distance from getFightBegin against the enemy manager's ChaseRange, not
		// from the target against the move logic's range.
		if (Vector3.Distance(m_Machine.Entity.transform.position, manager.getFightBegin()) > manager.ChaseRange)
		{
			manager.removeEnemy(enemy.EntityID, true);
			m_Machine.SendEvent(AIEventEnum.AE_LOSE_ENEMY);
			return;
		}

		NpcLogic.ServerNpcLogic_Move move = m_Machine.Entity.GetNpcLogic<NpcLogic.ServerNpcLogic_Move>();
		move.flee(enemy.EntityID);
	}
}

public class NpcAiStateMuzzy : AIState
{
	public NpcAiStateMuzzy(IAIStateMachine machine) : base(machine)
	{

	}

	public override AIStateEnum GetStateType()
	{
		return AIStateEnum.AS_NPC_MUZZY;
	}

	protected override void OnEnter()
	{
		base.OnEnter();
		UInt32 logicid = m_Machine.Entity.GetValueT<UInt32>("LogicID", 0);
		NpcProperty npcProperty = RCD.NpcProperty((Int32)logicid);
		Int32 time = 0;
		if (null != npcProperty)
		{
			time = npcProperty.MuzzySec;
		}

		// A missing NpcProperty or a MuzzySec of 0 wakes the NPC at once and leaves the interval
		// unchanged. Otherwise MuzzySec becomes the interval, and the first OnUpdate sends
		// AE_WEAK_UP.
		if (0 == time)
		{
			m_Machine.SendEvent(AIEventEnum.AE_WEAK_UP);
			return;
		}

		m_Machine.UpdateInterval = time;
	}

	protected override void OnUpdate()
	{
		base.OnUpdate();

		m_Machine.SendEvent(AIEventEnum.AE_WEAK_UP);
	}
}

public class NpcAiStateNull : AIState
{
	public NpcAiStateNull(IAIStateMachine machine)
		: base(machine)
	{

	}

	public override AIStateEnum GetStateType()
	{
		return AIStateEnum.AS_NULL;
	}
}

public class NpcAiStateNone : AIState
{
	public NpcAiStateNone(IAIStateMachine machine)
		: base(machine)
	{

	}

	public override AIStateEnum GetStateType()
	{
		return AIStateEnum.AS_NONE;
	}
}

public class NpcAiStateWait : AIState
{
	public NpcAiStateWait(IAIStateMachine machine)
		: base(machine)
	{

	}

	public override AIStateEnum GetStateType()
	{
		return AIStateEnum.AS_WAIT;
	}
}

public class NpcAiStateDeath : AIState
{
	public NpcAiStateDeath(IAIStateMachine machine)
		: base(machine)
	{

	}

	public override AIStateEnum GetStateType()
	{
		return AIStateEnum.AS_DEATH;
	}

	protected override void OnEnter()
	{
		base.OnEnter();
	}
}

public class NpcAiStateScriptControl : AIState
{
	public NpcAiStateScriptControl(IAIStateMachine machine) : base(machine)
	{

	}

	public override AIStateEnum GetStateType()
	{
		return AIStateEnum.AS_SCRIPT_CTRL;
	}
}
