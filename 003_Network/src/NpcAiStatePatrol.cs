/*
 * Walks the patrol path every 200 interval units whenever checkMove allows, and on exit records
 * where patrolling stopped.
 */
using UnityEngine;

public class NpcAiStatePatrol : AIState
{
    public NpcAiStatePatrol(IAIStateMachine machine)
        : base(machine)
    {
    }

    public override AIStateEnum GetStateType()
    {
        return AIStateEnum.AS_PATROL;
    }

    protected override void OnEnter()
    {
        base.OnEnter();
        m_Machine.UpdateInterval = 200;
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();

        NpcLogic.ServerNpcLogic_Move npcmove = m_Machine.Entity.GetNpcLogic<NpcLogic.ServerNpcLogic_Move>();

        if (npcmove.checkMove())
        {
            npcmove.patrol();
        }
    }

    protected override void OnExit()
    {
        base.OnExit();

        // 保存当前巡逻位置.
        NpcLogic.ServerNpcLogic_Move npcmove = m_Machine.Entity.GetNpcLogic<NpcLogic.ServerNpcLogic_Move>();
        // GoHome reads PatrolBreakPos as its return target, so leaving patrol for any reason sets
        // where the NPC resumes.
        npcmove.PatrolBreakPos = m_Machine.Entity.transform.position;

        // Patrol_Not_GoOn is kept; any other patrol state becomes Patrol_Go_Back.
        if (NpcLogic.PatrolState.Patrol_Not_GoOn != npcmove.m_PatrolState)
        {
            npcmove.m_PatrolState = NpcLogic.PatrolState.Patrol_Go_Back;
        }
    }
}
