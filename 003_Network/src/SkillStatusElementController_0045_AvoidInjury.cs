/*
 * Raises the target's AvoidInjury status value while the status is active and lowers it again on
 * unload. A non-zero m_StaticElement.space selects a flat AddValue change; zero selects
 * AddPercent. Unload repeats the same test, so it reverses the same kind of change by the same
 * amount. Load hands off to Reload.
 */
using UnityEngine;
//免伤技能
public class SkillStatusElementController_0045_AvoidInjury : SkillStatusElementController
{
    
    protected override StatusNotifyType StatusRun_Load(EntityClientBuffStatusContainer accept)
    {
        return this.StatusRun_Reload(accept);
    }
    
    protected override StatusNotifyType StatusRun_Reload(EntityClientBuffStatusContainer accept)
    {
        if( m_StaticElement.space != 0u )
        {
            accept.increaseStatusElementValue(SkillElementProperty.AvoidInjury,BuffStatusChangeOp.AddValue,m_StaticElement.value);
        }
        else
        {
            accept.increaseStatusElementValue(SkillElementProperty.AvoidInjury,BuffStatusChangeOp.AddPercent,m_StaticElement.value);
        }
        return StatusNotifyType.StatusNotifyType_PkAttribute;
    }
    protected override StatusNotifyType StatusRun_Unload(EntityClientBuffStatusContainer accept)
    {
        // This branch must match the one in Reload, or the wrong kind of change would be taken
        // back.
        if( m_StaticElement.space != 0u )
        {
            accept.reduceStatusElementValue(SkillElementProperty.AvoidInjury,BuffStatusChangeOp.AddValue,m_StaticElement.value);
        }
        else
        {
            accept.reduceStatusElementValue(SkillElementProperty.AvoidInjury,BuffStatusChangeOp.AddPercent,m_StaticElement.value);
        }
        return StatusNotifyType.StatusNotifyType_PkAttribute;
    }
}
