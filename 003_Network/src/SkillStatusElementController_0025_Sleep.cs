/*
 * Puts the holder to sleep by setting CannotMove and CannotUseSkill together on both the container
 * and m_Status, unless it holds IAmAwakeAsIWish or God.
 */
using UnityEngine;

public class SkillStatusElementController_0025_Sleep : SkillStatusElementController
{
    protected override StatusNotifyType StatusRun_Load(EntityClientBuffStatusContainer accept)
    {
		if(accept.HasBoolState(StateBoolType.StateBoolType_IAmAwakeAsIWish) || accept.HasBoolState(StateBoolType.StateBoolType_God))
		{
			return StatusNotifyType.StatusNotifyType_Attribute;
		}
		
		
        // The two flags are OR-ed into one int so a single call carries both.
        accept.addBoolStatus ( (int)(StateBoolType.StateBoolType_CannotMove | StateBoolType.StateBoolType_CannotUseSkill) );
		m_Status.setBoolStatus((int)(StateBoolType.StateBoolType_CannotMove | StateBoolType.StateBoolType_CannotUseSkill));
		return StatusNotifyType.StatusNotifyType_Attribute;
    }

    protected override StatusNotifyType StatusRun_Reload(EntityClientBuffStatusContainer accept)
    {
        // Reload re-runs Load, including its exemption check.
        return StatusRun_Load(accept);
    }

    protected override StatusNotifyType StatusRun_Unload(EntityClientBuffStatusContainer accept)
    {
		return StatusNotifyType.StatusNotifyType_Attribute;
    }
}
