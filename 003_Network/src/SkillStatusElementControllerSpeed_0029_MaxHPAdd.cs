/*
 * Raises the holder's MaxHP while the status is loaded, as a flat AddValue or an AddPercent chosen
 * by space, and passes the same op and value to reduceStatusElementValue on unload. Results are
 * StatusNotifyType_Attribute, not the PkAttribute used by the combat-stat reductions.
 */
using UnityEngine;

public class SkillStatusElementControllerSpeed_0029_MaxHPAdd : SkillStatusElementController
{
    protected override StatusNotifyType StatusRun_Load(EntityClientBuffStatusContainer accept)
    {
        if (null != accept)
        {
            // Nonzero space means AddValue; zero means AddPercent.
            if (0 != m_Element.space)
            {
                accept.increaseStatusElementValue(SkillElementProperty.MaxHP, BuffStatusChangeOp.AddValue, m_Element.value);
            }
            else
            {
                accept.increaseStatusElementValue(SkillElementProperty.MaxHP, BuffStatusChangeOp.AddPercent, m_Element.value);
            }
        }

        return StatusNotifyType.StatusNotifyType_Attribute;
    }

    protected override StatusNotifyType StatusRun_Reload(EntityClientBuffStatusContainer accept)
    {
        // Reload delegates to the base StatusRun.
        return this.StatusRun(accept);
    }

    protected override StatusNotifyType StatusRun_Unload(EntityClientBuffStatusContainer accept)
    {
        if (null != accept)
        {
            // Same space test as Load, so both calls carry the same op.
            if (0 != m_Element.space)
            {
                accept.reduceStatusElementValue(SkillElementProperty.MaxHP, BuffStatusChangeOp.AddValue, m_Element.value);
            }
            else
            {
                accept.reduceStatusElementValue(SkillElementProperty.MaxHP, BuffStatusChangeOp.AddPercent, m_Element.value);
            }
        }

        return StatusNotifyType.StatusNotifyType_Attribute;
    }
}
