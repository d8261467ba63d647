/*
 * Waits for an enemy: every 100 units it rebuilds the enemy list with clearEnemy(false) followed
 * by findEnemy, and sends AE_INTO_VIEW when the list is not empty.
 */
using UnityEngine;

public class NpcAiStateWaitFight : AIState
{
    public NpcAiStateWaitFight(IAIStateMachine machine)
        : base(machine)
    {
    }

    public override AIStateEnum GetStateType()
    {
        return AIStateEnum.AS_WAIT_FIGHT;
    }

    protected override void OnEnter()
    {
        base.OnEnter();
        m_Machine.UpdateInterval = 100;
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();
        EntityEnemyManagerComponent entityenemy = m_Machine.Entity.GetComponent<EntityEnemyManagerComponent>();
        entityenemy.clearEnemy(false);
        entityenemy.findEnemy();

        if (!entityenemy.Empty)
        {
            m_Machine.SendEvent(AIEventEnum.AE_INTO_VIEW);
        }
    }
}
