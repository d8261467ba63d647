/*
 * Applies an attack reduction to the buff container while the status is loaded and withdraws it
 * when unloaded. Unload repeats Load's property, op and value but calls reduceStatusElementValue,
 * so the op picked in each branch must stay in step.
 */
using UnityEngine;

public class SkillStatusElementControllerSpeed_0014_AttackSub : SkillStatusElementController
{
    protected override StatusNotifyType StatusRun_Load(EntityClientBuffStatusContainer accept)
    {
        if (null != accept)
        {
            // Nonzero space selects the flat SubValue op and zero selects SubPercent; both pass
            // m_Element.value unchanged.
            if (0 != m_Element.space)
            {
                accept.increaseStatusElementValue(SkillElementProperty.Attack, BuffStatusChangeOp.SubValue, m_Element.value);
            }
            else
            {
                accept.increaseStatusElementValue(SkillElementProperty.Attack, BuffStatusChangeOp.SubPercent, m_Element.value);
            }
        }
		return StatusNotifyType.StatusNotifyType_PkAttribute;
    }

    protected override StatusNotifyType StatusRun_Reload(EntityClientBuffStatusContainer accept)
    {
        // Reload goes through the base StatusRun, not StatusRun_Load.
        return this.StatusRun(accept);
    }

    protected override StatusNotifyType StatusRun_Unload(EntityClientBuffStatusContainer accept)
    {
        if (null != accept)
        {
            if (0 != m_Element.space)
            {
                accept.reduceStatusElementValue(SkillElementProperty.Attack, BuffStatusChangeOp.SubValue, m_Element.value);
            }
            else
            {
                accept.reduceStatusElementValue(SkillElementProperty.Attack, BuffStatusChangeOp.SubPercent, m_Element.value);
            }
        }
		return StatusNotifyType.StatusNotifyType_PkAttribute;
    }
}
