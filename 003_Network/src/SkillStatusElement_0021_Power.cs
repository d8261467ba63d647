/*
 * Load calls reduceStatusElementValue on Power with SubValue and the element value; Unload makes
 * the matching increaseStatusElementValue call and then returns whatever the base StatusRun_Unload
 * returns rather than a fixed result.
 */
using UnityEngine;

//* 技能效果：降低属性
public class SkillStatusElement_0021_Power : SkillStatusElementController
{
    protected override StatusNotifyType StatusRun_Load(EntityClientBuffStatusContainer accept)
    {
        // accept must not be null; it is used unchecked.
        accept.reduceStatusElementValue(SkillElementProperty.Power, BuffStatusChangeOp.SubValue, m_Element.value);
        return StatusNotifyType.StatusNotifyType_Attribute;
    }

    protected override StatusNotifyType StatusRun_Reload(EntityClientBuffStatusContainer accept)
    {
        return StatusRun_Load(accept);
    }

    protected override StatusNotifyType StatusRun_Unload(EntityClientBuffStatusContainer accept)
    {
        accept.increaseStatusElementValue(SkillElementProperty.Power, BuffStatusChangeOp.SubValue, m_Element.value);
        return base.StatusRun_Unload(accept);
    }
}
