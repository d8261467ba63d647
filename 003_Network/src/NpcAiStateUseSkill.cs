/*
 * Skill-casting state that ticks every 200 units, trying AI skills and then the target attack, and
 * paces itself through the skill controller. updateAttack is shared with NpcAiStateNormalAttack
 * and chooses between losing the enemy, falling out of range and casting.
 */
using UnityEngine;

public class NpcAiStateUseSkill : AIState
{
    public NpcAiStateUseSkill(IAIStateMachine machine)
        : base(machine)
    {
    }

    public override AIStateEnum GetStateType()
    {
        return AIStateEnum.AS_USE_SKILL;
    }

    protected override void OnEnter()
    {
        base.OnEnter();
        m_Machine.UpdateInterval = 200;
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();

        NpcLogic.ServerNpcLogic_AiSkill aiskill = m_Machine.Entity.GetNpcLogic<NpcLogic.ServerNpcLogic_AiSkill>();

        // With no AI skill logic the condition is false, so the tick goes on to the interval check
        // instead of returning.
        if (null != aiskill && !aiskill.doAiSkill() && !updateAttack(m_Machine))
        {
            return;
        }

        // 攻击间隔
        EntityClientSkillController skillctrl = m_Machine.Entity.GetComponent<EntityClientSkillController>();

        // The interval becomes LastExhibitTime times 1000 only when checkSkillShareColdTime
        // returns false; otherwise it stays as set.
        if (skillctrl && !skillctrl.checkSkillShareColdTime())
        {
            m_Machine.UpdateInterval = (int)(skillctrl.LastExhibitTime * 1000);
            return;
        }
    }

    public static bool updateAttack(IAIStateMachine machine)
    {
        if (machine.Entity.HasEntityState(EntityStateIndex.ES_DEAD))
        {
            return false;
        }

        if (machine.Entity.HasBoolState(StateBoolType.StateBoolType_CannotUseSkill))
        {
            return false;
        }

        NpcLogic.ServerNpcLogic_AiSkill aiskill = machine.Entity.GetNpcLogic<NpcLogic.ServerNpcLogic_AiSkill>();
        EntityEnemyManagerComponent entityenemy = machine.Entity.GetComponent<EntityEnemyManagerComponent>();
        EntityComponent target = entityenemy.getChooseTarget();

        if (null == target)
        {
            // With no target, an NPC that has a master still casts its normal skill on its own
            // position if that skill's release type is self, then reports AE_LOSE_ENEMY.
            if (machine.Entity.GetValueT<ulong>(EntityPropertyID.Master, 0) != 0)
            {
                EntitySkillData skillData = aiskill.getSkill(aiskill.m_NormalSkillId);
                if (skillData != null&&skillData.m_Entry.ReleaseType==(int)SkillReleaseType.SkillReleaseType_Self)
                {
                    aiskill.useSkill(skillData, machine.Entity.transform.position);
                }
            }
            machine.SendEvent(AIEventEnum.AE_LOSE_ENEMY);
            return false;
        }

        uint maxDis = EntitySkillCastProcesser.getSkillBvDist(machine.Entity, target);
        // Only a strictly greater distance counts as out of range, so a distance equal to
        // AttackRange still casts.
        if (maxDis > aiskill.AttackRange)
        {
            machine.SendEvent(AIEventEnum.AE_ENEMY_LEAVE_RANGE);
            return false;
        }

        return aiskill.useSkill(target);
    }
}
