/*
 * Raises the owner's Resist stat on Load and removes it on Unload. Both return
 * StatusNotifyType_PkAttribute, even when accept is null.
 */
using UnityEngine;

public class SkillStatusElement_0009_ResistAdd : SkillStatusElementController
{
    protected override StatusNotifyType StatusRun_Load(EntityClientBuffStatusContainer accept)
    {
        if(null != accept)
        {
            // Nonzero space means AddValue and zero means AddPercent, each using m_Element.value.
            // The Unload branch mirrors this so the stat returns to where it was.
            if(0 != m_Element.space)
            {
                accept.increaseStatusElementValue(SkillElementProperty.Resist, BuffStatusChangeOp.AddValue, m_Element.value);
            }
            else
            {
                accept.increaseStatusElementValue(SkillElementProperty.Resist, BuffStatusChangeOp.AddPercent, m_Element.value);
            }
        }
        return StatusNotifyType.StatusNotifyType_PkAttribute;
    }

    protected override StatusNotifyType StatusRun_Reload(EntityClientBuffStatusContainer accept)
    {
        // Reload runs Load again, which applies the increase a second time.
        return this.StatusRun_Load(accept);
    }

    protected override StatusNotifyType StatusRun_Unload(EntityClientBuffStatusContainer accept)
    {
        if(null != accept)
        {
            if(0 != m_Element.space)
            {
                accept.reduceStatusElementValue(SkillElementProperty.Resist, BuffStatusChangeOp.AddValue, m_Element.value);
            }
            else
            {
                accept.reduceStatusElementValue(SkillElementProperty.Resist, BuffStatusChangeOp.AddPercent, m_Element.value);
            }
        }
        return StatusNotifyType.StatusNotifyType_PkAttribute;
    }
}
