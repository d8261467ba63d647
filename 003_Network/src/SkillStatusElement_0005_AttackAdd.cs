/*
 * Raises the owner's Attack stat while the status is loaded and lowers it by the same amount on
 * unload. Both steps return StatusNotifyType_PkAttribute, and a null owner is skipped but still
 * reports that type.
 */
using UnityEngine;

public class SkillStatusElement_0005_AttackAdd : SkillStatusElementController
{
    protected override StatusNotifyType StatusRun_Load(EntityClientBuffStatusContainer accept)
    {
        if(null != accept)
        {
            // space chooses the op: nonzero uses AddValue and zero uses AddPercent, with
            // m_Element.value as the amount. Unload repeats the same test so the reduction matches
            // the increase.
            if(0 != m_Element.space)
            {
                accept.increaseStatusElementValue(SkillElementProperty.Attack, BuffStatusChangeOp.AddValue, m_Element.value);
            }
            else
            {
                accept.increaseStatusElementValue(SkillElementProperty.Attack, BuffStatusChangeOp.AddPercent, m_Element.value);
            }
        }
        return StatusNotifyType.StatusNotifyType_PkAttribute;
    }

    protected override StatusNotifyType StatusRun_Reload(EntityClientBuffStatusContainer accept)
    {
        return this.StatusRun_Load(accept);
    }

    protected override StatusNotifyType StatusRun_Unload(EntityClientBuffStatusContainer accept)
    {
        if(null != accept)
        {
            if(0 != m_Element.space)
            {
                accept.reduceStatusElementValue(SkillElementProperty.Attack, BuffStatusChangeOp.AddValue, m_Element.value);
            }
            else
            {
                accept.reduceStatusElementValue(SkillElementProperty.Attack, BuffStatusChangeOp.AddPercent, m_Element.value);
            }
        }
        return StatusNotifyType.StatusNotifyType_PkAttribute;
    }
}
