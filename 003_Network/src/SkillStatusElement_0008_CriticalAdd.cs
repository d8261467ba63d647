/*
 * Raises the owner's Critical stat on Load and takes it back on Unload. Both return
 * StatusNotifyType_PkAttribute, and a null accept changes nothing.
 */
using UnityEngine;

public class SkillStatusElement_0008_CriticalAdd : SkillStatusElementController
{
    protected override StatusNotifyType StatusRun_Load(EntityClientBuffStatusContainer accept)
    {
        if(null != accept)
        {
            // With nonzero space the amount goes in as AddValue, and with zero space as
            // AddPercent. Unload must take the same branch so the two steps cancel.
            if(0 != m_Element.space)
            {
                accept.increaseStatusElementValue(SkillElementProperty.Critical, BuffStatusChangeOp.AddValue, m_Element.value);
            }
            else
            {
                accept.increaseStatusElementValue(SkillElementProperty.Critical, BuffStatusChangeOp.AddPercent, m_Element.value);
            }
        }
        return StatusNotifyType.StatusNotifyType_PkAttribute;
    }

    protected override StatusNotifyType StatusRun_Reload(EntityClientBuffStatusContainer accept)
    {
        // Reload applies the increase once more by calling Load.
        return this.StatusRun_Load(accept);
    }

    protected override StatusNotifyType StatusRun_Unload(EntityClientBuffStatusContainer accept)
    {
        if(null != accept)
        {
            if(0 != m_Element.space)
            {
                accept.reduceStatusElementValue(SkillElementProperty.Critical, BuffStatusChangeOp.AddValue, m_Element.value);
            }
            else
            {
                accept.reduceStatusElementValue(SkillElementProperty.Critical, BuffStatusChangeOp.AddPercent, m_Element.value);
            }
        }
        return StatusNotifyType.StatusNotifyType_PkAttribute;
    }
}
