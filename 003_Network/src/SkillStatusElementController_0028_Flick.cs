/*
 * Knocks the holder straight away from the attack position on the horizontal plane, for any entity
 * whose NpcProperty allows displacement. The destination is clipped at the first hit point,
 * resolved on the nav mesh, and only its last point goes to the player or NPC server move logic as
 * Sync_Snape_Back; every path returns StatusNotifyType_None.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkillStatusElementController_0028_Flick : SkillStatusElementController
{
    protected override StatusNotifyType StatusRun_Load(EntityClientBuffStatusContainer accept)
    {
        if (null == m_Status || 0 == m_Status.attacker)
        {
            return StatusNotifyType.StatusNotifyType_None;
        }

        // Only the attacker's presence is checked; its component is not read further.
        EntityBaseComponent entityBase = EntityManager.Me.GetEntityComponent<EntityBaseComponent>(m_Status.attacker);
        if (null == entityBase)
        {
            return StatusNotifyType.StatusNotifyType_None;
        }
        //怪物是否能被击退
        NpcProperty npcprop = RCD.NpcProperty((int)accept.GetValueT<uint>("LogicID", 0));
        // The row is looked up by the holder's LogicID, defaulting to 0; a missing row blocks the
        // push just as CanBeDisplacement false does.
        if (npcprop == null || npcprop.CanBeDisplacement == false)
            return StatusNotifyType.StatusNotifyType_None;

        Vector3 newDir = accept.transform.position - m_Status.m_StatusRun.attack_pos;      
        Vector3 oriPos = accept.transform.position;
        // The static value is in hundredths, so 250 pushes 2.5 units.
        float distance = (float)m_StaticElement.value * 0.01f;
        // Zeroing y keeps the push flat; if both positions coincide horizontally, Normalize yields
        // a zero vector and the target is the holder's own spot.
        newDir.y = 0;
        newDir.Normalize();
        Vector3 targetPos = oriPos + distance * newDir;
        Vector3 hitPoint;
        if (!EntityUtil.GetFirstHitPoint(oriPos, targetPos, out hitPoint))
        {
            hitPoint = targetPos;
        }
        else
        {
            // newDir has length 1, so the stop point is pulled one unit back from the obstacle.
            hitPoint -= newDir;
        }

        List<Vector3> pathPoints = new List<Vector3>();
        if (!EntityUtil.NavMeshFindPath1(oriPos, hitPoint, pathPoints))
        {
            return StatusNotifyType.StatusNotifyType_None;
        }

        //只取最后点
        List<Vector3> points = new List<Vector3>();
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
                    moveLogic.serverCtrlMove(points, (uint)PostRunState.Sync_Snape_Back, 500);
                }
            }
        }
        else if (SceneEntryType.SceneEntry_NPC == sceneEntryType)
        {
            EntityNpcServerLogicComponent component = accept.GetComponent<EntityNpcServerLogicComponent>();
            if (null != component)
            {
                var moveLogic = component.GetNpcLogic<NpcLogic.ServerNpcLogic_Move>();
                if (moveLogic != null)
                {
                    moveLogic.serverCtrlMove(points, (uint)PostRunState.Sync_Snape_Back, 500);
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
