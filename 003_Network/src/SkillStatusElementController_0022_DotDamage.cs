/*
 * Computes a per-tick damage amount on load and deals it on each timer tick. Load stores the
 * amount in m_Status.m_StatusRun.value; Timer randomizes it, calls subHp on the holder and reports
 * the hit through an OnAttackResultSkillClientCmd event. Every path returns StatusNotifyType_None.
 */
using UnityEngine;

//* 技能效果：持续伤害
public class SkillStatusElementController_0022_DotDamage : SkillStatusElementController
{
    protected override StatusNotifyType StatusRun_Load(EntityClientBuffStatusContainer accept)
    {
        if (null == accept)
        {
            return StatusNotifyType.StatusNotifyType_None;
        }

        // Both damage components must exist, even in modes that read only one.
        EntityClientDamageComponent entityClientDamageComponentA = EntityManager.Me.GetEntityComponent<EntityClientDamageComponent>(m_Status.attacker);
        EntityClientDamageComponent entityClientDamageComponentB = accept.GetComponent<EntityClientDamageComponent>();
        if (null == entityClientDamageComponentA
            || null == entityClientDamageComponentB)
        {
            return StatusNotifyType.StatusNotifyType_None;
        }

        // space 1 stores value as a flat amount, 2 takes value percent of the attacker's Attack
        // (Attack 500, value 20 stores 100), and any other space takes value percent of the
        // holder's MaxHp.
        if(1 == m_Element.space)
        {
            m_Status.m_StatusRun.value = m_Element.value;
        }
        else if ( 2 == m_Element.space)
        {
            m_Status.m_StatusRun.value = entityClientDamageComponentA.Attack * m_Element.value / 100;
        }
        else 
        {
            m_Status.m_StatusRun.value = entityClientDamageComponentB.MaxHp * m_Element.value / 100;
        }

        return StatusNotifyType.StatusNotifyType_None;

    }

    protected override StatusNotifyType StatusRun_Reload(EntityClientBuffStatusContainer accept)
    {
        return StatusRun_Load(accept);
    }

    protected override StatusNotifyType StatusRun_Timer(EntityClientBuffStatusContainer accept)
    {
        EntityClientDamageComponent entityClientDamageComponent = accept.GetComponent<EntityClientDamageComponent>();
        if (null == entityClientDamageComponent)
        {
            return StatusNotifyType.StatusNotifyType_None;
        }

        // The int overload of Random.Range excludes 111, so the factor runs 90 to 110; a stored
        // 100 with factor 95 deals 95.
        int random = UnityEngine.Random.Range(90, 111);
        uint damage = (uint)(m_Status.m_StatusRun.value * random / 100.0f);

        // A zero result ends the tick with no HP change and no event.
        if ( 0 == damage)
        {
            return StatusNotifyType.StatusNotifyType_None;
        }
        entityClientDamageComponent.subHp(damage, 0);

        //显示
        EffectStateSkillClientCmd cmd = new EffectStateSkillClientCmd();

         // Caster fields are zero, so the event names only the target.
         cmd.caster.target_id = 0;
         cmd.caster.target_type = 0;

         cmd.target.target_id = EntityUtil.GetEntityId(accept.EntityID);
         cmd.target.target_type = (byte)EntityUtil.GetEntityType(accept.EntityID);
         cmd.skill_id = 0;
         cmd.skill_level = 0;

         cmd.value = damage;
         cmd.flag  = (uint)(SkillHurtType.SkillHurtType_Hurt);
         cmd.effect_id = 0;
         cmd.time_stamp = 0;

        accept.TriggerEvent((int)EntityEvent.OnAttackResultSkillClientCmd, cmd);
        return StatusNotifyType.StatusNotifyType_None;

    }
}
