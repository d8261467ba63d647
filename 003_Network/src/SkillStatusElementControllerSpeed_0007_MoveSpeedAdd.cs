/*
 * Raises the owner's move-speed stat while the status is loaded and takes the same amount back on
 * unload. Both steps return StatusNotifyType_MoveSpeed, even when accept is null.
 */
using UnityEngine;

public class SkillStatusElementControllerSpeed_0007_MoveSpeedAdd : SkillStatusElementController
{
    protected override StatusNotifyType StatusRun_Load(EntityClientBuffStatusContainer accept)
    {
        if(null != accept)
        {
            // A nonzero space selects AddValue and zero selects AddPercent, each with
            // m_Element.value. Unload makes the same choice so that it removes exactly what Load
            // added.
            if(0 != m_Element.space)
            {
                accept.increaseStatusElementValue(SkillElementProperty.MoveSpeed, BuffStatusChangeOp.AddValue, m_Element.value);
            }
            else
            {
                accept.increaseStatusElementValue(SkillElementProperty.MoveSpeed, BuffStatusChangeOp.AddPercent, m_Element.value);
            }
        }
        return StatusNotifyType.StatusNotifyType_MoveSpeed;
    }

    protected override StatusNotifyType StatusRun_Reload(EntityClientBuffStatusContainer accept)
    {
        // Reload calls Load again, so it applies the increase once more.
        return this.StatusRun_Load(accept);
    }

    protected override StatusNotifyType StatusRun_Unload(EntityClientBuffStatusContainer accept)
    {
        if(null != accept)
        {
            if(0 != m_Element.space)
            {
                accept.reduceStatusElementValue(SkillElementProperty.MoveSpeed, BuffStatusChangeOp.AddValue, m_Element.value);
            }
            else
            {
                accept.reduceStatusElementValue(SkillElementProperty.MoveSpeed, BuffStatusChangeOp.AddPercent, m_Element.value);
            }
        }
        return StatusNotifyType.StatusNotifyType_MoveSpeed;
    }
}
