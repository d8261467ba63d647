/*
 * Lowers the holder's MoveSpeed while the status is loaded and removes the reduction on unload,
 * choosing a flat or percentage op from space. Unlike the other attribute reductions, both Load
 * and Unload return StatusNotifyType_MoveSpeed, including when accept is null.
 */
using UnityEngine;

public class SkillStatusElementControllerSpeed_0015_MoveSpeedSub : SkillStatusElementController
{
    protected override StatusNotifyType StatusRun_Load(EntityClientBuffStatusContainer accept)
    {
        if (null != accept)
        {
            // space 0 means SubPercent; any other value, such as 1, means SubValue.
            if (0 != m_Element.space)
            {
                accept.increaseStatusElementValue(SkillElementProperty.MoveSpeed, BuffStatusChangeOp.SubValue, m_Element.value);
            }
            else
            {
                accept.increaseStatusElementValue(SkillElementProperty.MoveSpeed, BuffStatusChangeOp.SubPercent, m_Element.value);
            }
        }

        return StatusNotifyType.StatusNotifyType_MoveSpeed;
    }

    protected override StatusNotifyType StatusRun_Reload(EntityClientBuffStatusContainer accept)
    {
        // Reload delegates to the base StatusRun rather than re-running Load.
        return this.StatusRun(accept);
    }

    protected override StatusNotifyType StatusRun_Unload(EntityClientBuffStatusContainer accept)
    {
        if (null != accept)
        {
            if (0 != m_Element.space)
            {
                accept.reduceStatusElementValue(SkillElementProperty.MoveSpeed, BuffStatusChangeOp.SubValue, m_Element.value);
            }
            else
            {
                accept.reduceStatusElementValue(SkillElementProperty.MoveSpeed, BuffStatusChangeOp.SubPercent, m_Element.value);
            }
        }

        return StatusNotifyType.StatusNotifyType_MoveSpeed;
    }
}
