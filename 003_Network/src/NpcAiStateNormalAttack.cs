/*
 * Attack state entered from other states: it stops any movement, tries an attack at once, and
 * paces later attacks by the skill controller's LastExhibitTime.
 */
using UnityEngine;

//普攻状态，用于其他状态切换过来的时候
//非普攻状态不要切换到这个状态

//和NpcAiStateUseSkill的区别：NpcAiStateNormalAttack的初始化阶段停止移动，避免Npc一边移动一遍施放技能的问题

public class NpcAiStateNormalAttack : AIState
{
    public NpcAiStateNormalAttack(IAIStateMachine machine)
        : base(machine)
    {
    }

    public override AIStateEnum GetStateType()
    {
        return AIStateEnum.AS_NORMAL_ATTACK;
    }

    protected override void OnEnter()
    {
        base.OnEnter();

        NpcLogic.ServerNpcLogic_Move npcMove = m_Machine.Entity.GetNpcLogic<NpcLogic.ServerNpcLogic_Move>();
        if (npcMove.isMoving)
        {
            npcMove.stopMove();
        }

        if (NpcAiStateUseSkill.updateAttack(m_Machine))
        {
            EntityClientSkillController skillctrl = m_Machine.Entity.GetComponent<EntityClientSkillController>();
            if (skillctrl)
            {
                // LastExhibitTime is scaled by 1000, so 1.25 gives an interval of 1250; a failed
                // first attack leaves the interval the previous state set.
                m_Machine.UpdateInterval = (int)(skillctrl.LastExhibitTime * 1000);
            }
        }
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();

        NpcLogic.ServerNpcLogic_AiSkill aiskill = m_Machine.Entity.GetNpcLogic<NpcLogic.ServerNpcLogic_AiSkill>();

        // doAiSkill is tried first and updateAttack only if it fails; when both fail the interval
        // stays unchanged.
        if (!aiskill.doAiSkill() && !NpcAiStateUseSkill.updateAttack(m_Machine))
        {
            return;
        }

        // 攻击间隔
        EntityClientSkillController skillctrl = m_Machine.Entity.GetComponent<EntityClientSkillController>();
        if (skillctrl)
        {
            m_Machine.UpdateInterval = (int)(skillctrl.LastExhibitTime * 1000);
        }
    }
}
