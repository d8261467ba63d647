/*
 * Walks an NPC back to its patrol break point or birth position with fighting disabled, then
 * raises an event naming which case it reached. Enter clears IsCanFight and Exit sets it again and
 * restores move speed, so any transition out of this state re-enables combat.
 */
using UnityEngine;

public class NpcAiStateGoHome : AIState
{
    public NpcAiStateGoHome(IAIStateMachine machine)
        : base(machine)
    {
    }

    public override AIStateEnum GetStateType()
    {
        return AIStateEnum.AS_GO_HOME;
    }

    protected override void OnEnter()
    {
        base.OnEnter();
        m_Machine.Entity.SetValueT<bool>(EntityPropertyID.IsCanFight, false);
        m_Machine.UpdateInterval = 600;
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();

        // Enter's 600 makes the first tick come sooner; from then on each tick sets the interval
        // to 2000.
        if (2000 != m_Machine.UpdateInterval)
        {
            m_Machine.UpdateInterval = 2000;
        }

        NpcLogic.ServerNpcLogic_Move npcmove = m_Machine.Entity.GetNpcLogic<NpcLogic.ServerNpcLogic_Move>();

        if (!npcmove.checkMove())
        {
            return;
        }

        AIEventEnum evt = AIEventEnum.AE_NONE;

        Vector3 target = Vector3.zero;

        if (npcmove.hasPatrolPath)
        {
            target = npcmove.PatrolBreakPos;

            // A zero break position is treated as unset, so the NPC heads for its birth position
            // and still reports AE_PATROL on arrival.
            if (Vector3.zero == target)
            {
                target = npcmove.BirthPos;
            }

            evt = AIEventEnum.AE_PATROL;
        }
        else
        {
            // Without a patrol path, an NPC with a master leaves at once through AE_LOST_FOLLOW
            // instead of walking home.
            if (0 != m_Machine.Entity.GetValueT<ulong>(EntityPropertyID.Master, 0))
            {
                m_Machine.SendEvent(AIEventEnum.AE_LOST_FOLLOW);
                return;
            }

            target = npcmove.BirthPos;
            evt = AIEventEnum.AE_ARRIVED_HOME;
        }

        // Within 0.5 units of the target counts as arrived and sends the chosen event.
        if (Vector3.Distance(m_Machine.Entity.transform.position, target) < 0.5f)
        {
            m_Machine.SendEvent(evt);
            return;
        }

        // A zero target is reported as AE_ARRIVED_HOME even for a patrol NPC, so no path is
        // requested toward the origin.
        if (Vector3.zero == target)
        {
            m_Machine.SendEvent(AIEventEnum.AE_ARRIVED_HOME);
            return;
        }

        npcmove.goToFindPath(target, NpcLogic.MoveMentType.MoveMent_GoHome, null);
    }

    protected override void OnExit()
    {
        base.OnExit();
        m_Machine.Entity.SetValueT<bool>(EntityPropertyID.IsCanFight, true);

        NpcLogic.ServerNpcLogic_Move npcmove = m_Machine.Entity.GetNpcLogic<NpcLogic.ServerNpcLogic_Move>();
        npcmove.setupMoveSpeed();
    }
}
