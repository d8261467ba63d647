/*
 * Pushes a player owner forward along its facing by a distance taken from the element's space. It
 * then pushes each target of the owner's matching skill event along the same facing by whatever
 * push distance is left past that target. getMoveDesPos turns a start point, a direction and a
 * length into a reachable navmesh point, or Vector3.zero on failure, and both kinds of move go
 * through it. Moves are issued to player move logic, or to NPC move logic when the NPC's property
 * allows displacement, with m_Element.value passed as a ushort.
 */
using System.Collections.Generic;
using GameLib.Maths;
using UnityEngine;

public class SkillStatusElementController_0001_MoveForward : SkillStatusElementController
{
    /// <summary>
    /// Shortens a straight move at any hit that GetFirstHitPoint reports, then snaps the result to
    /// the navmesh. It returns the last point of the found path, or Vector3.zero when no path
    /// exists, so callers treat a real zero destination as a failure too.
    /// </summary>
    Vector3 getMoveDesPos(Vector3 src_pos, Vector3 forward_dir, float dist)
    {
        Vector3 dirty_dst_pos = src_pos + forward_dir * dist;
        Vector3 cover_dst_pos = new Vector3();
        if(!EntityUtil.GetFirstHitPoint(src_pos, dirty_dst_pos, out cover_dst_pos))
        {
            cover_dst_pos = dirty_dst_pos;
        }
        else
        {
            // The end point is pulled back half a unit along the direction. For example, a start
            // at (0,0,0), facing +x, with dist 5 and a hit at x=3 gives a target of x=2.5 before
            // pathfinding.
            cover_dst_pos -= (forward_dir * 0.5f);
        }
        List<Vector3> path = new List<Vector3>();
        if(!EntityUtil.NavMeshFindPath1(src_pos, cover_dst_pos, path))
        {
            return Vector3.zero;
        }
        // Only the final path point is returned; intermediate corners are dropped.
        return path[path.Count - 1];
    }

    protected override StatusNotifyType StatusRun_Load(EntityClientBuffStatusContainer accept)
    {
        if(null == accept)
        {
            return StatusNotifyType.StatusNotifyType_None;
        }
        // space is scaled by 0.01, so a space of 500 gives a 5-unit push.
        float distance = m_Element.space * 0.01f;

        // The start is the owner's current position. Its forward vector is kept in
        // move_forward_dir and reused for pushing targets.
        Vector3 forward_dir = accept.transform.position;
        Vector3 move_forward_dir = accept.transform.forward;
        Vector3 des_pos = getMoveDesPos(forward_dir, accept.transform.forward, distance);
        // Without a navmesh path neither the owner nor any target is moved.
        if(Vector3.zero == des_pos)
        {
            return StatusNotifyType.StatusNotifyType_None;
        }
        List<Vector3> dst_path = new List<Vector3>();
        dst_path.Add(des_pos);
        SceneEntryType enitity_type = EntityUtil.GetEntityType(accept.EntityID);
        // Only player owners are moved. For any other entity type the destination is computed and
        // then dropped.
        if(SceneEntryType.SceneEntry_Player == enitity_type)
        {
            EntityPlayerServerLogicComponent plogic = accept.GetComponent<EntityPlayerServerLogicComponent>();
            if(null != plogic)
            {
                PlayerLogic.ServerPlayerLogic_Move movelogic = plogic.GetPlayerLogic<PlayerLogic.ServerPlayerLogic_Move>();
                if(null != movelogic)
                {
                    movelogic.serverCtrlMove(dst_path, (uint)CtrlType.CtrlType_SkillSelect, (ushort)m_Element.value);
                }
            }

            EntityClientSkillController skillctrl = accept.GetComponent<EntityClientSkillController>();
            if(null != skillctrl)
            {
                SkillEventBase skill_evt = skillctrl.getEventBySkillId(m_Status.SkillId);
                if(null != skill_evt)
                {
                    // Each target's push length is the push distance minus its current distance
                    // from the owner, floored at 0, plus 1. With distance 5, a target 2 away moves
                    // 4 units along the owner's facing, and a target 7 away still moves 1 unit.
                    int targetslen = skill_evt.Targets.Count;
                    for(int i = 0; i < targetslen; ++i)
                    {
                        EntityBaseComponent eitity = EntityManager.Me.GetEntityComponent<EntityBaseComponent>(skill_evt.Targets[i]);
                        if(null == eitity)
                        {
                            continue;
                        }
                        float targetdist = Vector3.Distance(accept.transform.position, eitity.transform.position);
                        float des_distance = distance - targetdist;
                        if(des_distance < 0.0f)
                        {
                            des_distance = 0.0f;
                        }
                        Vector3 targetdes_pos = getMoveDesPos(eitity.transform.position, move_forward_dir, des_distance + 1.0f);
                        if(Vector3.zero == targetdes_pos)
                        {
                            continue;
                        }
                        // The one-point list is rebuilt for each target.
                        dst_path.Clear();
                        dst_path.Add(targetdes_pos);
                        SceneEntryType targetType = EntityUtil.GetEntityType(skill_evt.Targets[i]);
                        if(SceneEntryType.SceneEntry_Player == targetType)
                        {
                            EntityPlayerServerLogicComponent targetlogic = eitity.GetComponent<EntityPlayerServerLogicComponent>();
                            if(null != targetlogic)
                            {
                                PlayerLogic.ServerPlayerLogic_Move targetmoveLogic = targetlogic.GetPlayerLogic<PlayerLogic.ServerPlayerLogic_Move>();
                                if(null != targetmoveLogic)
                                {
                                    targetmoveLogic.serverCtrlMove(dst_path, (uint)CtrlType.CtrlType_SkillSelect, (ushort)m_Element.value);
                                }
                            }
                        }
                        else if(SceneEntryType.SceneEntry_NPC == targetType)
                        {
                            EntityNpcServerLogicComponent npclogic = eitity.GetComponent<EntityNpcServerLogicComponent>();
							if(null != npclogic)
							{
	                            // An NPC is moved only when the NpcProperty looked up by its
	                            // LogicID exists and has CanBeDisplacement set. NPCs are moved
	                            // with CtrlType_DispatcherSelf, where players get
	                            // CtrlType_SkillSelect.
	                            int npcLogicID = (int)npclogic.GetValueT<uint>("LogicID", 0);
	                            NpcProperty npc_prop = RCD.NpcProperty(npcLogicID);
	                            if((null != npc_prop) && (npc_prop.CanBeDisplacement))
	                            {
		                            NpcLogic.ServerNpcLogic_Move npcmoveLogic = npclogic.GetNpcLogic<NpcLogic.ServerNpcLogic_Move>();
		                            if(null != npcmoveLogic)
		                            {
		                                npcmoveLogic.serverCtrlMove(dst_path, (uint)CtrlType.CtrlType_DispatcherSelf, (ushort)m_Element.value);
		                            }
	                            }
							}
                        }
                    }
                }
            }
        }
        // Returns None on every path, whether or not anything moved.
        return StatusNotifyType.StatusNotifyType_None;
    }
    protected override StatusNotifyType StatusRun_Reload(EntityClientBuffStatusContainer accept)
    {
        // Reload runs the whole push again from wherever the owner now stands.
        return this.StatusRun_Load(accept);
    }
}
