/*
 * Pushes a player forward along its own facing by a configured distance, which is shortened or
 * cancelled when monsters that cannot be displaced stand in the way. Load and Reload run the same
 * steps. First the distance is scaled and checkGoToWeight finds the heaviest blocking monster on
 * the straight line. Then the end point is clipped at the first obstacle, a navmesh path is
 * resolved, and only the last point of that path goes to the player's server move logic.
 * checkGoToWeight is static and uses only its arguments and the monster list.
 */
using System.Collections.Generic;
using GameLib.Maths.Shapes2D;
using UnityEngine;
public class SkillStatusElementController_0032_MoveForward : SkillStatusElementController
{
    
    /// <summary>
    /// There is no separate setup on load; it runs the same push as Reload.
    /// </summary>
    protected override StatusNotifyType StatusRun_Load(EntityClientBuffStatusContainer accept)
    {
        return this.StatusRun_Reload(accept);
    }
    
    protected override StatusNotifyType StatusRun_Reload(EntityClientBuffStatusContainer accept)
    {
        if( null == accept )
        {
            return StatusNotifyType.StatusNotifyType_None;
        }
        
        // Only players are moved; NPCs and every other entry type return with no effect.
        SceneEntryType entryType = EntityUtil.GetEntityType(accept.EntityID);
        if( SceneEntryType.SceneEntry_Player!=entryType )
        {
            return StatusNotifyType.StatusNotifyType_None;
        }
        
        
        // space is stored in hundredths of a unit, so space 300 gives a distance of 3.0.
        float distance = 0.01f * (float)m_StaticElement.space;
        
        Vector3 startPos = accept.transform.position;
        // An extra 0.5 is added beyond the distance, so space 300 aims 3.5 units ahead of the
        // player.
        Vector3 endPos = startPos + accept.transform.forward * (distance+0.5f);
        
        Vector3 hitDes = Vector3.zero;
        
        // The raw space value is passed here, not the scaled distance, and it is compared directly
        // with getSkillBvDist results.
        int weight = checkGoToWeight(startPos,endPos,m_StaticElement.space);
        // A weight of 100 or more blocks the move completely.
        if( weight >= 100 )
        {
            return StatusNotifyType.StatusNotifyType_None;
        }
        // Weights of 20 or less leave the distance unchanged. Above that, the weight cuts the
        // distance as a percentage: weight 60 with distance 3.0 gives 3.0*40*0.01 = 1.2, so the
        // end point lands 1.7 ahead.
        if( weight > 20 )
        {
            distance = distance * (100-weight) * 0.01f;
            endPos = startPos + accept.transform.forward * (distance+0.5f);
        }
        // When something is hit, the first hit point caps the push; otherwise the straight end
        // point stands.
        if(!EntityUtil.GetFirstHitPoint(startPos,endPos,out hitDes))
        {
            hitDes = endPos;
        }
        
        List<Vector3> path = new List<Vector3>();
            
        // If no navmesh path is found, the player does not move at all.
        if(!EntityUtil.NavMeshFindPath(startPos,hitDes,path))
        {
            return StatusNotifyType.StatusNotifyType_None;
        }
        
        List<Vector3> path1 = new List<Vector3>();
        // Only the final waypoint is kept, so the move goes straight to where the navmesh path
        // ends and does not follow its corners.
        path1.Add(path[path.Count-1]);
        
        // A missing logic component or move logic skips the move silently; the return value is the
        // same either way.
        EntityPlayerServerLogicComponent logicCom = accept.GetComponent<EntityPlayerServerLogicComponent>();
        if( null != logicCom )
        {
            PlayerLogic.ServerPlayerLogic_Move moveLogic = logicCom.GetPlayerLogic<PlayerLogic.ServerPlayerLogic_Move>();
            if( null != moveLogic )
            {
                moveLogic.serverCtrlMove(path1,(uint)Mathf.Pow(2,16),(ushort)m_Element.value);
            }
        }

        return StatusNotifyType.StatusNotifyType_None;
    }
    
    /// <summary>
    /// Returns the highest Weight among monsters whose circle the src-to-des segment crosses, or 0
    /// when none does. The work is done on the XZ plane: the y of both points is dropped.
    /// </summary>
    public static int checkGoToWeight(Vector3 src,Vector3 des,uint out_dist)
    {
        int weight = 0;
        
        // 构造射线
        RayCastInput rayIn = new RayCastInput();
        rayIn.MaxFraction = 1.0f;
        rayIn.Point1 = new GameLib.Maths.Vector2(src.x,src.z);
        rayIn.Point2 = new GameLib.Maths.Vector2(des.x,des.z);
        // The circles are built in world XZ coordinates already, so an identity transform is
        // passed to the ray cast.
        GameLib.Maths.Shapes2D.Transform NullTran = new GameLib.Maths.Shapes2D.Transform();
        NullTran.SetIdentity();
        
        // Every callback returns true. weight is captured by the lambda and can only rise.
        TSingleton<ServerSingleInstance.GameNpcManager>.Me.ForeachNpcByType(
        NpcType.NpcType_Monster,(EntityComponent npc)=>
        {
            NpcProperty prop = RCD.NpcProperty((int)npc.GetValueT<uint>("LogicID",0u));
            if( null == prop )
            {
                // Monsters with no config entry are ignored.
                return true;
            }
            // Displaceable monsters never block; only monsters that cannot be pushed count toward
            // the weight.
            if( prop.CanBeDisplacement )
            {
                return true;
            }
            
            // 先排除一批距离很远的
            float dist = EntitySkillCastProcesser.getSkillBvDist(npc,src);
            if( dist > out_dist )
            {
                return true;
            }
            
            Vector3 xianyuPos = npc.transform.position;
            
            // 构造圆形
            CircleShape circle = new CircleShape();
            // The bounding radius is scaled by 0.01, the same hundredths scale used for the push
            // distance.
            circle.Radius = EntitySkillCastProcesser.getEntityBVR(npc)*0.01f;
            circle.Position = new GameLib.Maths.Vector2( xianyuPos.x,xianyuPos.z );
            
            RayCastOutput rayout;
            // If the circle does not intersect the segment, this monster is not in the way.
            if( !circle.RayCast(out rayout,ref rayIn,ref NullTran,0) )
            {
                return true;
            }
            
            // 在射线网，那么看下鱼的重量  
            if( prop.Weight > weight )
            {
                weight = prop.Weight;
            }
            
            return true;
        }
        );
        
        
        return weight;
        
    }
}
