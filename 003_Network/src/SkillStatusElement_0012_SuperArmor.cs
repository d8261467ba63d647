/*
 * Adds m_Element.value to the owner's SuperArmor stat with AddValue on Load and Reload, and takes
 * it back on Unload. All three steps report StatusNotifyType_PkAttribute. Unlike the other
 * attribute elements it ignores space, so it has no percent form.
 */
using UnityEngine;

public class SkillStatusElement_0012_SuperArmor : SkillStatusElementController
{
    protected override StatusNotifyType StatusRun_Load(EntityClientBuffStatusContainer accept)
    {
        accept.increaseStatusElementValue(SkillElementProperty.SuperArmor, BuffStatusChangeOp.AddValue, m_Element.value);
        return StatusNotifyType.StatusNotifyType_PkAttribute;
    }
    protected override StatusNotifyType StatusRun_Reload(EntityClientBuffStatusContainer accept)
    {
        return this.StatusRun_Load(accept);
    }
    protected override StatusNotifyType StatusRun_Unload(EntityClientBuffStatusContainer accept)
    {
        accept.reduceStatusElementValue(SkillElementProperty.SuperArmor, BuffStatusChangeOp.AddValue, m_Element.value);
        return StatusNotifyType.StatusNotifyType_PkAttribute;
    }
}
