/*
 * Sends a player owner straight to the skill event's cast target point on Load or Reload. It looks
 * up the event for this status's SkillId and calls the move logic's goTo with DesPos. Unlike
 * FlashMove, it runs no obstacle test first, so the point is used exactly as given.
 */
using UnityEngine;

public class SkillStatusElementController_0003_FlashJump : SkillStatusElementController
{
    protected override StatusNotifyType StatusRun_Load(EntityClientBuffStatusContainer accept)
    {
        if(null == accept)
        {
            return StatusNotifyType.StatusNotifyType_None;
        }
        EntityClientSkillController skillctr = accept.GetComponent<EntityClientSkillController>();
        if(null == skillctr)
        {
            return StatusNotifyType.StatusNotifyType_None;
        }
        SkillEventBase evt = skillctr.getEventBySkillId(m_Status.SkillId);
        if((null == evt) || (null == evt.CastTarget))
        {
            return StatusNotifyType.StatusNotifyType_None;
        }
        Vector3 des_pos = evt.CastTarget.DesPos;
        // Owners that are not players stay where they are. The result is None in every case.
        SceneEntryType enitity_type = EntityUtil.GetEntityType(accept.EntityID);
        if(SceneEntryType.SceneEntry_Player == enitity_type)
        {
            EntityPlayerServerLogicComponent plogic = accept.GetComponent<EntityPlayerServerLogicComponent>();
            if(null != plogic)
            {
				PlayerLogic.ServerPlayerLogic_Move movelogic = plogic.GetPlayerLogic<PlayerLogic.ServerPlayerLogic_Move>();
				if (null != movelogic)
				{
					movelogic.goTo(des_pos);
				}
            }
        }
        return StatusNotifyType.StatusNotifyType_None;
    }
    protected override StatusNotifyType StatusRun_Reload(EntityClientBuffStatusContainer accept)
    {
        return this.StatusRun_Load(accept);
    }
}
