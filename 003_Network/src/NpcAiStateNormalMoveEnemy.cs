/*
 * Chases the chosen enemy, ticking every 100 interval units, until it comes within attack range.
 * AI skills take priority over moving on each tick. updateMoveEnemy is public static and takes the
 * machine; it does the range check and the chase, and raises AE_LOSE_ENEMY or AE_ENEMY_INTO_RANGE.
 */
using UnityEngine;

public class NpcAiStateNormalMoveEnemy : AIState
{
    public NpcAiStateNormalMoveEnemy(IAIStateMachine machine)
        : base(machine)
    {
    }

    public override AIStateEnum GetStateType()
    {
        return AIStateEnum.AS_MV_ENEMY;
    }

    protected override void OnEnter()
    {
        base.OnEnter();
        m_Machine.UpdateInterval = 100;
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();

        // Other code can change the interval while this state runs, so each tick puts it back to
        // 100.
        if (100 != m_Machine.UpdateInterval)
        {
            m_Machine.UpdateInterval = 100;
        }

        NpcLogic.ServerNpcLogic_AiSkill aiskill = m_Machine.Entity.GetNpcLogic<NpcLogic.ServerNpcLogic_AiSkill>();

        if (aiskill.doAiSkill())
        {
            // While a skill runs the NPC halts unless it carries the MF_Cross move flag, and this
            // tick skips chasing.
            if (!EntityUtil.HasMoveFlag(m_Machine.Entity, (uint)MoveFlag.MF_Cross))
            {
                NpcLogic.ServerNpcLogic_Move npcMove = m_Machine.Entity.GetNpcLogic<NpcLogic.ServerNpcLogic_Move>();
                npcMove.stopMove();
            }

            return;
        }

        updateMoveEnemy(m_Machine);
    }

    /// <summary>
    /// Returns false when the NPC is dead, cannot move, has no enemy manager, has no target or
    /// fails checkMove, and true when the enemy is in range or the chase step was reached; OnUpdate
    /// ignores the result.
    /// </summary>
    public static bool updateMoveEnemy(IAIStateMachine machine)
    {
        if (machine.Entity.HasEntityState(EntityStateIndex.ES_DEAD))
        {
            return false;
        }

        if (machine.Entity.HasBoolState(StateBoolType.StateBoolType_CannotMove))
        {
            return false;
        }

        EntityEnemyManagerComponent entityenemy = machine.Entity.GetComponent<EntityEnemyManagerComponent>();
        if (null == entityenemy)
        {
            return false;
        }

        EntityComponent target = entityenemy.getChooseTarget();
        if (null == target)
        {
            machine.SendEvent(AIEventEnum.AE_LOSE_ENEMY);
            return false;
        }

        NpcLogic.ServerNpcLogic_Move npcMove = machine.Entity.GetNpcLogic<NpcLogic.ServerNpcLogic_Move>();
        
        NpcLogic.ServerNpcLogic_AiSkill aiskill = machine.Entity.GetNpcLogic<NpcLogic.ServerNpcLogic_AiSkill>();
        uint curDis = EntitySkillCastProcesser.getSkillBvDist(machine.Entity, target);
        // The test is strict: a distance equal to AttackRange is not in range, so the NPC keeps
        // chasing.
        if (curDis < aiskill.AttackRange)
        {
            if (npcMove.isMoving)
            {
                npcMove.stopMove();
            }

            machine.SendEvent(AIEventEnum.AE_ENEMY_INTO_RANGE);
            return true;
        }

        if (!npcMove.checkMove())
        {
            return false;
        }

        // An NPC with near-zero speed still returns true without moving and stays in this state
        // until the enemy comes within range.
        if (machine.Entity.GetValueT<float>(EntityPropertyID.MoveSpeed, 0.0f) > 0.001f)
        {
            // 寻路
            npcMove.goToFindPath(target.transform.position, NpcLogic.MoveMentType.MoveMent_Chase, target);
        }

        return true;
    }
}
