/*
 * Heals the holder over time: Load fixes a base heal amount in m_Status.m_StatusRun.value, and
 * each Timer tick randomizes it, adds it to the holder's HP and, for players only, raises an
 * OnAttackResultSkillClientCmd event flagged as treatment. Every path returns
 * StatusNotifyType_None.
 */
using UnityEngine;

public class SkillStatusElement_0031_AddHp : SkillStatusElementController
{
    protected override StatusNotifyType StatusRun_Load(EntityClientBuffStatusContainer accept)
    {
        if (null == accept)
        {
            return StatusNotifyType.StatusNotifyType_None;
        }

        EntityClientDamageComponent entityClientDamageComponent = accept.GetComponent<EntityClientDamageComponent>();
        if (null == entityClientDamageComponent)
        {
            return StatusNotifyType.StatusNotifyType_None;
        }

        // space 1 stores value as flat HP; any other space takes value percent of the holder's
        // MaxHp, so MaxHp 2000 with value 5 stores 100.
        if (1 == m_Element.space)
        {
            m_Status.m_StatusRun.value = m_Element.value;
        }
        else
        {
            m_Status.m_StatusRun.value = entityClientDamageComponent.MaxHp * m_Element.value / 100;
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

        // The int overload of Random.Range excludes 111, giving a factor of 90 to 110; a stored
        // 100 heals 90 to 110 per tick.
        int random = UnityEngine.Random.Range(90, 111);
        uint healHP = (uint)(m_Status.m_StatusRun.value * random / 100.0f);

        // A zero heal skips both addHp and the event.
        if (0 == healHP)
        {
            return StatusNotifyType.StatusNotifyType_None;
        }
        entityClientDamageComponent.addHp(healHP);

        SceneEntryType sceneEntryType = EntityUtil.GetEntityType(accept.EntityID);
        if (SceneEntryType.SceneEntry_Player == sceneEntryType)
        {
            EffectStateSkillClientCmd cmd = new EffectStateSkillClientCmd();

            // Attacker 0 leaves the caster fields zero; otherwise they are filled from the
            // attacker id through EntityUtil.
            if (0 == m_Status.attacker)
            {
                cmd.caster.target_id = 0;
                cmd.caster.target_type = 0;
            }
            else
            {
                cmd.caster.target_id = EntityUtil.GetEntityId(m_Status.attacker);
                cmd.caster.target_type = (byte)EntityUtil.GetEntityType(m_Status.attacker);
            }

            cmd.target.target_id = EntityUtil.GetEntityId(accept.EntityID);
            cmd.target.target_type = (byte)EntityUtil.GetEntityType(accept.EntityID);

            cmd.value = healHP;
            cmd.flag = (uint)(SkillHurtType.SkillHurtType_Treat);

            accept.TriggerEvent((int)EntityEvent.OnAttackResultSkillClientCmd, cmd);
        }

        return StatusNotifyType.StatusNotifyType_None;
    }
}
