/*
 * Lowers the holder's MaxHP for the life of the status by passing a SubValue or SubPercent entry
 * to increaseStatusElementValue on load and the same entry to reduceStatusElementValue on unload.
 * It reports StatusNotifyType_Attribute in every case, including a null accept.
 */
using UnityEngine;

public class SkillStatusElementControllerSpeed_0030_MaxHPSub : SkillStatusElementController
{
    protected override StatusNotifyType StatusRun_Load(EntityClientBuffStatusContainer accept)
    {
        if (null != accept)
        {
            // A nonzero space makes value a flat SubValue; zero makes it SubPercent.
            if (0 != m_Element.space)
            {
                accept.increaseStatusElementValue(SkillElementProperty.MaxHP, BuffStatusChangeOp.SubValue, m_Element.value);
            }
            else
            {
                accept.increaseStatusElementValue(SkillElementProperty.MaxHP, BuffStatusChangeOp.SubPercent, m_Element.value);
            }
        }

        return StatusNotifyType.StatusNotifyType_Attribute;
    }

    protected override StatusNotifyType StatusRun_Reload(EntityClientBuffStatusContainer accept)
    {
        // Reload is routed through the base StatusRun.
        return this.StatusRun(accept);
    }

    protected override StatusNotifyType StatusRun_Unload(EntityClientBuffStatusContainer accept)
    {
        if (null != accept)
        {
            // Mirrors Load's branch so op and value match.
            if (0 != m_Element.space)
            {
                accept.reduceStatusElementValue(SkillElementProperty.MaxHP, BuffStatusChangeOp.SubValue, m_Element.value);
            }
            else
            {
                accept.reduceStatusElementValue(SkillElementProperty.MaxHP, BuffStatusChangeOp.SubPercent, m_Element.value);
            }
        }

        return StatusNotifyType.StatusNotifyType_Attribute;
    }
}
