/*
 * Moves a player owner to the skill event's cast target point through goTo, on both Load and
 * Reload. The point is first shortened to the first obstacle hit that GetFirstHitPoint reports
 * between the owner and DesPos. No navmesh path is searched, so goTo receives that point directly.
 */
using UnityEngine;

public class SkillStatusElementController_0004_FlashMove : SkillStatusElementController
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
        Vector3 src_pos = accept.transform.position;
        Vector3 dirty_dst_pos = Vector3.zero;
        // When no hit is reported, dirty_dst_pos is ignored and DesPos is used unchanged.
        if(EntityUtil.GetFirstHitPoint(src_pos, des_pos, out dirty_dst_pos))
        {
            des_pos = dirty_dst_pos;
        }
        SceneEntryType enitity_type = EntityUtil.GetEntityType(accept.EntityID);
        // Only players are moved. Any other owner type returns None with no effect.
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
