/*
 * Dashes a player owner toward the skill's target and stops on the first monster or the main
 * player lying across the dash line. The destination starts as the cast target's DesPos, is
 * replaced by the position of the first listed target when that entity exists, and is cut short at
 * the first hit GetFirstHitPoint reports. A 2D ray over x and z is then tested against each
 * candidate's bounding circle, and a struck entity's position becomes the destination. The final
 * point is snapped to the navmesh and sent to the player's move logic. Load and Reload behave the
 * same.
 */
using System.Collections.Generic;
using GameLib.Maths;
using GameLib.Maths.Shapes2D;
using UnityEngine;

public class SkillStatusElementController_0002_MoveHitEntity : SkillStatusElementController
{
    protected override StatusNotifyType StatusRun_Reload(EntityClientBuffStatusContainer accept)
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
        // A live entity in Targets[0] overrides the ground target. If that entity is not found,
        // DesPos stays.
        if(evt.Targets.Count > 0)
        {
            GameObject targetEntity = EntityManager.Me.GetEntity(evt.Targets[0]);
            if(null != targetEntity)
            {
                des_pos = targetEntity.transform.position;
            }
        }
        Vector3 src_pos = accept.transform.position;
        Vector3 dirty_dst_pos = Vector3.zero;
        if(EntityUtil.GetFirstHitPoint(src_pos, des_pos, out dirty_dst_pos))
        {
            des_pos = dirty_dst_pos;
        }
        // The ray runs on x and z only, from the owner to the possibly shortened destination.
        // MaxFraction 1 limits it to that segment.
        RayCastInput rayIn = new RayCastInput();
        rayIn.MaxFraction = 1.0f;
        rayIn.Point1 = new GameLib.Maths.Vector2(src_pos.x, src_pos.z);
        rayIn.Point2 = new GameLib.Maths.Vector2(des_pos.x, des_pos.z);
        GameLib.Maths.Shapes2D.Transform NullTran = new GameLib.Maths.Shapes2D.Transform();
        bool hited = false;
        // Returning true moves on to the next monster, and returning false after a hit ends the
        // walk. The winner is therefore the first monster in iteration order whose circle the ray
        // crosses, not necessarily the nearest. The owner is skipped so it cannot block its own
        // dash.
        TSingleton<ServerSingleInstance.GameNpcManager>.Me.ForeachNpcByType(NpcType.NpcType_Monster, (EntityComponent npc)=> {
            if(npc.EntityID == accept.EntityID)
            {
                return true;
            }
            Vector3 worldpos = npc.transform.position;
            CircleShape cShape = new CircleShape();
            // getEntityBVR is scaled by 0.01, so a value of 80 gives a 0.8 radius.
            cShape.Radius = EntitySkillCastProcesser.getEntityBVR(npc) * 0.01f;
            cShape.Position = new GameLib.Maths.Vector2(worldpos.x, worldpos.z);
            RayCastOutput rayOut;
            if(!cShape.RayCast(out rayOut, ref rayIn, ref NullTran, 0))
            {
                return true;
            }
            hited = true;
            des_pos = worldpos;
            return false;
        });
        // 如果没有中目标，并且不是自己
        if(!hited && !accept.IsMainPlayer)
        {
            EntityBaseComponent ThePlayer = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
            if(ThePlayer)
            {
                Vector3 worldpos = ThePlayer.transform.position;
                CircleShape cShape = new CircleShape();
                cShape.Radius = EntitySkillCastProcesser.getEntityBVR(ThePlayer) * 0.01f;
                cShape.Position = new GameLib.Maths.Vector2(worldpos.x, worldpos.z);
                RayCastOutput rayOut;
                // The main player is tested with the same circle check as the monsters, so a hit
                // here also ends the dash at the player's position.
                if(cShape.RayCast(out rayOut, ref rayIn, ref NullTran, 0))
                {
                    hited = true;
                    des_pos = worldpos;
                }
            }
        }
        List<Vector3> path = new List<Vector3>();
        // No navmesh path means no move. Otherwise the last path point becomes the single
        // destination.
        if(!EntityUtil.NavMeshFindPath1(src_pos, des_pos, path))
        {
            return StatusNotifyType.StatusNotifyType_None;
        }
        List<Vector3> dst_path = new List<Vector3>();
        dst_path.Add(path[path.Count - 1]);
        SceneEntryType enitity_type = EntityUtil.GetEntityType(accept.EntityID);
        if(SceneEntryType.SceneEntry_Player == enitity_type)
        {
            EntityPlayerServerLogicComponent plogic = accept.GetComponent<EntityPlayerServerLogicComponent>();
            if(null != plogic)
            {
                PlayerLogic.ServerPlayerLogic_Move movelogic = plogic.GetPlayerLogic<PlayerLogic.ServerPlayerLogic_Move>();
                if(null != movelogic)
                {
                    // This move uses control type 0 and a fixed 500, not an element value as
                    // MoveForward does.
                    movelogic.serverCtrlMove(dst_path, 0, 500);
                }
            }
        }
        // The result is None on every path.
        return StatusNotifyType.StatusNotifyType_None;
    }
    protected override StatusNotifyType StatusRun_Load(EntityClientBuffStatusContainer accept)
    {
        return this.StatusRun_Reload(accept);
    }
}
