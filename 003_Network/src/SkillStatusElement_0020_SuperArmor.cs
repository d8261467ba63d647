/*
 * Load calls reduceStatusElementValue on SuperArmor with AddValue and the element value, and
 * Unload calls increaseStatusElementValue with the same arguments, the reverse of the attribute
 * controllers' order; both return StatusNotifyType_Attribute.
 */
using UnityEngine;

public class SkillStatusElement_0020_SuperArmor : SkillStatusElementController
{
    protected override StatusNotifyType StatusRun_Load(EntityClientBuffStatusContainer accept)
    {
        accept.reduceStatusElementValue(SkillElementProperty.SuperArmor, BuffStatusChangeOp.AddValue, m_Element.value);
        return StatusNotifyType.StatusNotifyType_Attribute;
    }

    protected override StatusNotifyType StatusRun_Reload(EntityClientBuffStatusContainer accept)
    {
        // Reload repeats the Load call.
        return StatusRun_Load(accept);
    }

    protected override StatusNotifyType StatusRun_Unload(EntityClientBuffStatusContainer accept)
    {
        accept.increaseStatusElementValue(SkillElementProperty.SuperArmor, BuffStatusChangeOp.AddValue, m_Element.value);
        return StatusNotifyType.StatusNotifyType_Attribute;
    }
}
