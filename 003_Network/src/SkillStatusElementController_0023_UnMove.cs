/*
 * Stops the holder from moving by adding StateBoolType_CannotMove to the container and recording
 * it on m_Status through setBoolStatus, unless the holder is exempt.
 */
using UnityEngine;

public class SkillStatusElementController_0023_UnMove : SkillStatusElementController
{
    protected override StatusNotifyType StatusRun_Load(EntityClientBuffStatusContainer accept)
    {
		// ICanMoveAsIWish or God returns before any flag is set, with the same
		// StatusNotifyType_Attribute as a successful load.
		if(accept.HasBoolState(StateBoolType.StateBoolType_ICanMoveAsIWish) || accept.HasBoolState(StateBoolType.StateBoolType_God))
		{
			return StatusNotifyType.StatusNotifyType_Attribute;
		}
		
		accept.addBoolStatus ( (int)StateBoolType.StateBoolType_CannotMove );
		m_Status.setBoolStatus((int)StateBoolType.StateBoolType_CannotMove);
        return StatusNotifyType.StatusNotifyType_Attribute;
    }

    protected override StatusNotifyType StatusRun_Reload(EntityClientBuffStatusContainer accept)
    {
        return StatusRun_Load(accept);
    }

    protected override StatusNotifyType StatusRun_Unload(EntityClientBuffStatusContainer accept)
    {
        return StatusNotifyType.StatusNotifyType_Attribute;
    }
}
