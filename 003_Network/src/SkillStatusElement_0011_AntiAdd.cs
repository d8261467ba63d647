/*
 * Raises the owner's Anti stat on Load and takes it back on Unload. Both steps return
 * StatusNotifyType_PkAttribute, and a null accept is skipped.
 */
using UnityEngine;

public class SkillStatusElement_0011_AntiAdd : SkillStatusElementController
{
    protected override StatusNotifyType StatusRun_Load(EntityClientBuffStatusContainer accept)
    {
        if(null != accept)
        {
            // A nonzero space picks AddValue and zero picks AddPercent for m_Element.value. Unload
            // tests space again, so Load and Unload cancel only if space stays the same between
            // them.
            if(0 != m_Element.space)
            {
                accept.increaseStatusElementValue(SkillElementProperty.Anti, BuffStatusChangeOp.AddValue, m_Element.value);
            }
            else
            {
                accept.increaseStatusElementValue(SkillElementProperty.Anti, BuffStatusChangeOp.AddPercent, m_Element.value);
            }
        }
        return StatusNotifyType.StatusNotifyType_PkAttribute;
    }

    protected override StatusNotifyType StatusRun_Reload(EntityClientBuffStatusContainer accept)
    {
        // Reload repeats Load, so it adds the amount once more.
        return this.StatusRun_Load(accept);
    }

    protected override StatusNotifyType StatusRun_Unload(EntityClientBuffStatusContainer accept)
    {
        if(null != accept)
        {
            if(0 != m_Element.space)
            {
                accept.reduceStatusElementValue(SkillElementProperty.Anti, BuffStatusChangeOp.AddValue, m_Element.value);
            }
            else
            {
                accept.reduceStatusElementValue(SkillElementProperty.Anti, BuffStatusChangeOp.AddPercent, m_Element.value);
            }
        }
        return StatusNotifyType.StatusNotifyType_PkAttribute;
    }
}
