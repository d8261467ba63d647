/*
 * Parks the NPC: on entering it stops movement, turns to its birth direction and sets the interval
 * to int.MaxValue, and it defines no update work.
 */
using UnityEngine;

public class NpcAiStateGuard : AIState
{
    public NpcAiStateGuard(IAIStateMachine machine)
        : base(machine)
    {
    }

    public override AIStateEnum GetStateType()
    {
        return AIStateEnum.AS_GUARD;
    }

    protected override void OnEnter()
    {
        base.OnEnter();
        m_Machine.UpdateInterval = int.MaxValue;

        NpcLogic.ServerNpcLogic_Move npcmove = m_Machine.Entity.GetNpcLogic<NpcLogic.ServerNpcLogic_Move>();
        npcmove.stopMove();

        npcmove.changeDir(npcmove.BirthDirection);
    }
}
