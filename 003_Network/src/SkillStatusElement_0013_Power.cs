/*
 * Adds m_Element.value to the holder's Power as a flat AddValue on load, always ignoring space,
 * and passes the same arguments to reduceStatusElementValue on unload; both return
 * StatusNotifyType_PkAttribute.
 */
using UnityEngine;

public class SkillStatusElement_0013_Power : SkillStatusElementController 
{
    protected override StatusNotifyType StatusRun_Load(EntityClientBuffStatusContainer accept)
    {
        // accept is used without a null check, so the caller must supply a container.
        accept.increaseStatusElementValue(SkillElementProperty.Power, BuffStatusChangeOp.AddValue, m_Element.value);
        return StatusNotifyType.StatusNotifyType_PkAttribute;
    }

    protected override StatusNotifyType StatusRun_Reload(EntityClientBuffStatusContainer accept)
    {
        return StatusRun_Load(accept);
    }

    protected override StatusNotifyType StatusRun_Unload(EntityClientBuffStatusContainer accept)
    {
        accept.reduceStatusElementValue(SkillElementProperty.Power, BuffStatusChangeOp.AddValue, m_Element.value);
        return StatusNotifyType.StatusNotifyType_PkAttribute;
    }
}
