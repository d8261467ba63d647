/*
 * Pushes a player backward from the attack position: the destination lies behind the holder's
 * facing, is clipped to the first hit point, resolved on the nav mesh and handed to the player's
 * server move logic. Other entity types run the checks but are not moved.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkillStatusElementController_0027_HitBack : SkillStatusElementController
{
    protected override StatusNotifyType StatusRun_Load(EntityClientBuffStatusContainer accept)
    {
        Vector3 oriPos = m_Status.m_StatusRun.attack_pos;
        // The static value is in hundredths, so 300 gives 3.0 units; a holder farther than that
        // from attack_pos is not pushed.
        float distance = (float)m_StaticElement.value * 0.01f;
        if (Vector3.Distance(oriPos, accept.transform.position) > distance)
        {
            return StatusNotifyType.StatusNotifyType_None;
        }

        // The target is measured from attack_pos, not from the holder, against the holder's
        // forward direction.
        Vector3 targetPos = oriPos - accept.transform.forward * distance;
        Vector3 hitPoint;
        if (!EntityUtil.GetFirstHitPoint(oriPos, targetPos, out hitPoint))
        {
            hitPoint = targetPos;
        }

        List<Vector3> pathPoints = new List<Vector3>();
        if (!EntityUtil.NavMeshFindPath1(oriPos, hitPoint, pathPoints))
        {
            return StatusNotifyType.StatusNotifyType_None;
        }

        List<Vector3> points = new List<Vector3>();
        // Only the final path point is sent to the move logic.
        points.Add(pathPoints[pathPoints.Count - 1]);

        SceneEntryType sceneEntryType = EntityUtil.GetEntityType(accept.EntityID);
        if (SceneEntryType.SceneEntry_Player == sceneEntryType)
        {
            EntityPlayerServerLogicComponent playerServerLogicComponent = accept.GetComponent<EntityPlayerServerLogicComponent>();
            if (null != playerServerLogicComponent)
            {
                var moveLogic = playerServerLogicComponent.GetPlayerLogic<PlayerLogic.ServerPlayerLogic_Move>();
                if (moveLogic != null)
                {
                    moveLogic.serverCtrlMove(points, (uint)PostRunState.Sync_Beat_Back, 500);
                }
            }
        }

        return StatusNotifyType.StatusNotifyType_None;
    }

    protected override StatusNotifyType StatusRun_Reload(EntityClientBuffStatusContainer accept)
    {
        return StatusRun_Load(accept);
    }
}
