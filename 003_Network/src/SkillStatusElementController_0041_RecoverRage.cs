/*
 * Adds rage to the target on each Load or Reload, either as a flat amount or as a percentage of
 * MaxRange, provided the status has an attacker.
 */
using UnityEngine;
public class SkillStatusElementController_0041_RecoverRage : SkillStatusElementController
{
    
    protected override StatusNotifyType StatusRun_Load(EntityClientBuffStatusContainer accept)
    {
        if( 0ul == m_Status.attacker )
        {
            // 没技能发出就直接退出
            return StatusNotifyType.StatusNotifyType_None;
        }
        
        EntityClientDamageComponent prop = accept.GetComponent<EntityClientDamageComponent>();
        if( null == prop )
        {
            return StatusNotifyType.StatusNotifyType_None;
        }
        
        // 处理怒气值增加
        uint value = 0;
        // A space of 0 means a percentage: MaxRange 200 with value 50 gives 100. Any other space
        // means a flat amount.
        if( m_Element.space == 0u )
        {
            value = prop.MaxRange*m_Element.value/100u;
        }
        else
        {
            value = m_Element.value;
        }
        prop.addRage(value);
        
        return StatusNotifyType.StatusNotifyType_None;
    }
    
    protected override StatusNotifyType StatusRun_Reload(EntityClientBuffStatusContainer accept)
    {
        return this.StatusRun_Load(accept);
    }
}
