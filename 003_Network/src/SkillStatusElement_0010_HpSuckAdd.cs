/*
 * Raises the owner's HpSuck stat while loaded and lowers it again on unload. Both steps report
 * StatusNotifyType_PkAttribute.
 */
using UnityEngine;

public class SkillStatusElement_0010_HpSuckAdd : SkillStatusElementController
{
    protected override StatusNotifyType StatusRun_Load(EntityClientBuffStatusContainer accept)
    {
        if(null != accept)
        {
            // The op is AddValue when space is nonzero and AddPercent when it is zero. Unload
            // checks space the same way so it reverses the matching op with the same value.
            if(0 != m_Element.space)
            {
                accept.increaseStatusElementValue(SkillElementProperty.HpSuck, BuffStatusChangeOp.AddValue, m_Element.value);
            }
            else
            {
                accept.increaseStatusElementValue(SkillElementProperty.HpSuck, BuffStatusChangeOp.AddPercent, m_Element.value);
            }
        }
        return StatusNotifyType.StatusNotifyType_PkAttribute;
    }

    protected override StatusNotifyType StatusRun_Reload(EntityClientBuffStatusContainer accept)
    {
        // Calling Load from Reload applies the increase once more, so Reload is not a refresh of
        // the same amount.
        return this.StatusRun_Load(accept);
    }

    protected override StatusNotifyType StatusRun_Unload(EntityClientBuffStatusContainer accept)
    {
        if(null != accept)
        {
            if(0 != m_Element.space)
            {
                accept.reduceStatusElementValue(SkillElementProperty.HpSuck, BuffStatusChangeOp.AddValue, m_Element.value);
            }
            else
            {
                accept.reduceStatusElementValue(SkillElementProperty.HpSuck, BuffStatusChangeOp.AddPercent, m_Element.value);
            }
        }
        return StatusNotifyType.StatusNotifyType_PkAttribute;
    }
}
