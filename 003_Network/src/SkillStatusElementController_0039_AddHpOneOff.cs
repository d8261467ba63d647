/*
 * Heals the target once, by a flat amount or by a percentage of max HP, and for players raises the
 * attack-result event with a heal flag. Load and Reload share the same code, so each reload heals
 * again.
 */
using UnityEngine;
public class SkillStatusElementController_0039_AddHpOneOff : SkillStatusElementController
{
    
    protected override StatusNotifyType StatusRun_Load(EntityClientBuffStatusContainer accept)
    {
        EntityClientDamageComponent prop = accept.GetComponent<EntityClientDamageComponent>();
        if( null == prop )
        {
            return StatusNotifyType.StatusNotifyType_None;
        }
        
        uint value = 0u;
        // A space of exactly 1 means a flat amount. Any other space means a percentage: MaxHp 5000
        // with value 20 gives 1000, and integer division drops any fraction.
        if( 1u == m_Element.space)
        {
            value = m_Element.value;
        }
        else
        {
            value = prop.MaxHp*m_Element.value/100u;
        }
        
        prop.addHp(value);
        
        SceneEntryType entryType = EntityUtil.GetEntityType(accept.EntityID);
        
        if( SceneEntryType.SceneEntry_Player==entryType )
        {
            // The caster fields stay zero; only the target id and type are filled in, from the
            // receiving entity.
            EffectStateSkillClientCmd cmd = new EffectStateSkillClientCmd();
            cmd.caster.target_id = 0;
            cmd.caster.target_type = 0;
            cmd.target.target_id = EntityUtil.GetEntityId(accept.EntityID);
            cmd.target.target_type = (byte)EntityUtil.GetEntityType(accept.EntityID);
            cmd.value = value;
            cmd.flag = (uint)eSkillResult.SKILL_HEAL;

            // The event is raised on the healed entity itself and carries the healed amount.
            accept.TriggerEvent( (int)EntityEvent.OnAttackResultSkillClientCmd,cmd );
        }
        
        return StatusNotifyType.StatusNotifyType_None;
    }
    
    protected override StatusNotifyType StatusRun_Reload(EntityClientBuffStatusContainer accept)
    {
        return this.StatusRun_Load(accept);
    }
}
