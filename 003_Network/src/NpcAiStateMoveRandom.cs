/*
 * Idle wandering: an NPC with a patrol path hands over through AE_PATROL, and others wander at
 * randomized intervals.
 */
using UnityEngine;

public class NpcAiStateMoveRandom : AIState
{
    public NpcAiStateMoveRandom(IAIStateMachine machine)
        : base(machine)
    {
    }

    public override AIStateEnum GetStateType()
    {
        return AIStateEnum.AS_MOVE_RANDOM;
    }

    protected override void OnEnter()
    {
        base.OnEnter();

        // An NPC with near-zero speed sets int.MaxValue and skips the random interval.
        if (m_Machine.Entity.GetValueT<float>(EntityPropertyID.MoveSpeed, 0.0f) < 0.0001f)
        {
            m_Machine.UpdateInterval = int.MaxValue;
            return;
        }

        // Random.Range with int bounds excludes the maximum, so the interval is 3000 to 3999, and
        // each tick draws a new one.
        m_Machine.UpdateInterval = (2000 + UnityEngine.Random.Range(1000, 2000));
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();

        NpcLogic.ServerNpcLogic_Move npcmove = m_Machine.Entity.GetNpcLogic<NpcLogic.ServerNpcLogic_Move>();

        // 巡逻.
        if (npcmove.hasPatrolPath)
        {
            m_Machine.SendEvent(AIEventEnum.AE_PATROL);
            return;
        }

        // 闲逛.
        m_Machine.UpdateInterval = (2000 + UnityEngine.Random.Range(1000, 2000));

        // The interval is reset before checkMove, so a tick that cannot move still waits a fresh
        // random time.
        if (!npcmove.checkMove())
        {
            return;
        }

        npcmove.wander();
    }
}
