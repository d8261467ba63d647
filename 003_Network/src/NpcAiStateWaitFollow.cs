/*
 * Looks for the master every 3000 units and sends AE_FIND_FOLLOW once it is close or once the NPC
 * is sent straight toward it.
 */
using UnityEngine;

public class NpcAiStateWaitFollow : AIState
{
    public NpcAiStateWaitFollow(IAIStateMachine machine)
        : base(machine)
    {
    }

    public override AIStateEnum GetStateType()
    {
        return AIStateEnum.AS_WAIT_FOLLOW;
    }

    protected override void OnEnter()
    {
        base.OnEnter();
        m_Machine.UpdateInterval = 3000;
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();

        ulong fid = m_Machine.Entity.GetValueT<ulong>(EntityPropertyID.Master, 0);
        EntityComponent owner = EntityManager.Me.GetEntityComponent<EntityComponent>((ulong)fid);
        if (null == owner)
        {
            // A missing master raises the entity event ServerNpc_OwnerDisappear rather than a
            // state-machine event, so this state does not change it.
            m_Machine.Entity.TriggerEvent((int)EntityEvent.ServerNpc_OwnerDisappear, null);
            return;
        }

        NpcLogic.ServerNpcLogic_Move npcmove = m_Machine.Entity.GetNpcLogic<NpcLogic.ServerNpcLogic_Move>();

        Vector3 pos = owner.transform.position;
        float toDis = Vector3.Distance(pos, m_Machine.Entity.transform.position);

        if (toDis < 2)
        {
            m_Machine.SendEvent(AIEventEnum.AE_FIND_FOLLOW);
            return;
        }

        // With ViewRange 10: at 1.5 AE_FIND_FOLLOW is sent; at 15 the NPC pathfinds and stays; at
        // 25 it uses goTo and sends AE_FIND_FOLLOW at once.
        if (toDis < 2 * npcmove.ViewRange)
        {
            npcmove.goToFindPath(pos, NpcLogic.MoveMentType.MoveMent_Follow, owner);
            return;
        }

        npcmove.goTo(pos);
        m_Machine.SendEvent(AIEventEnum.AE_FIND_FOLLOW);
    }
}
