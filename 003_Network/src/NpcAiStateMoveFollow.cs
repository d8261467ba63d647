/*
 * Keeps an NPC near its master entity while moving at battle speed, switching back to normal speed
 * on exit. Each tick looks up the master by the Master property and sends AE_LOST_FOLLOW if that
 * entity is not found.
 */
using UnityEngine;

public class NpcAiStateMoveFollow : AIState
{
    /// <summary>
    /// Beyond this distance the NPC pathfinds toward its master; within it the NPC stays where it
    /// is.
    /// </summary>
    public const float NeedFollowDistance = 4.0f;

    public NpcAiStateMoveFollow(IAIStateMachine machine)
        : base(machine)
    {
    }

    public override AIStateEnum GetStateType()
    {
        return AIStateEnum.AS_MOVE_FOLLOW;
    }

    protected override void OnEnter()
    {
        base.OnEnter();
        m_Machine.UpdateInterval = 600;

        NpcLogic.ServerNpcLogic_Move npcmove = m_Machine.Entity.GetNpcLogic<NpcLogic.ServerNpcLogic_Move>();
        npcmove.forceSetBattleSpeed();
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();

        ulong fid = m_Machine.Entity.GetValueT<ulong>(EntityPropertyID.Master, 0);
        EntityComponent owner = EntityManager.Me.GetEntityComponent<EntityComponent>((ulong)fid);
        if (null == owner)
        {
            m_Machine.SendEvent(AIEventEnum.AE_LOST_FOLLOW);
            return;
        }

        NpcLogic.ServerNpcLogic_Move npcmove = m_Machine.Entity.GetNpcLogic<NpcLogic.ServerNpcLogic_Move>();

        Vector3 pos = owner.transform.position;
        float toDis = Vector3.Distance(pos, m_Machine.Entity.transform.position);

        // Past ViewRange it moves by goTo without pathfinding: with ViewRange 10, a master 12 away
        // gets goTo, one 6 away gets a pathfinding follow, and one 3 away nothing.
        if (toDis > npcmove.ViewRange)
        {
            npcmove.goTo(pos);
            return;
        }

        // The speed check keeps an NPC with near-zero speed from requesting a path.
        if (toDis > NeedFollowDistance && m_Machine.Entity.GetValueT<float>(EntityPropertyID.MoveSpeed, 0.0f)>0.001f)
        {
            npcmove.goToFindPath(pos, NpcLogic.MoveMentType.MoveMent_Follow, owner);
        }
    }

    protected override void OnExit()
    {
        base.OnExit();

        NpcLogic.ServerNpcLogic_Move npcmove = m_Machine.Entity.GetNpcLogic<NpcLogic.ServerNpcLogic_Move>();
        npcmove.forceSetNormalSpeed();
    }
}
