/*
 * Lowers the holder's Anti attribute for the duration of the status. Load adds a SubValue or
 * SubPercent entry through increaseStatusElementValue, Unload takes it back through
 * reduceStatusElementValue with the same arguments, and both report StatusNotifyType_PkAttribute.
 */
using UnityEngine;

public class SkillStatusElementControllerSpeed_0019_AntiSub : SkillStatusElementController
{
    protected override StatusNotifyType StatusRun_Load(EntityClientBuffStatusContainer accept)
    {
        if (null != accept)
        {
            // Zero space picks SubPercent; every other space picks SubValue.
            if (0 != m_Element.space)
            {
                accept.increaseStatusElementValue(SkillElementProperty.Anti, BuffStatusChangeOp.SubValue, m_Element.value);
            }
            else
            {
                accept.increaseStatusElementValue(SkillElementProperty.Anti, BuffStatusChangeOp.SubPercent, m_Element.value);
            }
        }

        return StatusNotifyType.StatusNotifyType_PkAttribute;
    }

    protected override StatusNotifyType StatusRun_Reload(EntityClientBuffStatusContainer accept)
    {
        // Reload is delegated to the base StatusRun.
        return this.StatusRun(accept);
    }

    protected override StatusNotifyType StatusRun_Unload(EntityClientBuffStatusContainer accept)
    {
        if (null != accept)
        {
            // Same branch as Load, so both calls carry the same op and value.
            if (0 != m_Element.space)
            {
                accept.reduceStatusElementValue(SkillElementProperty.Anti, BuffStatusChangeOp.SubValue, m_Element.value);
            }
            else
            {
                accept.reduceStatusElementValue(SkillElementProperty.Anti, BuffStatusChangeOp.SubPercent, m_Element.value);
            }
        }

        return StatusNotifyType.StatusNotifyType_PkAttribute;
    }
}
