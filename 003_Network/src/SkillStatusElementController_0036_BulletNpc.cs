/*
 * Moves an NPC straight ahead along its own facing in a single step. m_StaticElement.space is the
 * distance in hundredths of a unit, and m_StaticElement.value is passed as the last argument of
 * the move. The end point stops at the first obstacle hit. Load and Reload share the same code.
 */
using System.Collections.Generic;
using UnityEngine;
public class SkillStatusElementController_0036_BulletNpc : SkillStatusElementController
{
    
    
    protected override StatusNotifyType StatusRun_Load(EntityClientBuffStatusContainer accept)
    {
        SceneEntryType entryType = EntityUtil.GetEntityType(accept.EntityID);
        if( SceneEntryType.SceneEntry_NPC!=entryType )
        {
            return StatusNotifyType.StatusNotifyType_None;
        }
        
        uint distance = m_StaticElement.space;
        uint time = m_StaticElement.value;
        
        Vector3 pos = accept.transform.position;

        Vector3 forward = accept.transform.forward;
        
        // Dividing the uint by 100.0f keeps the fraction, so space 850 gives 8.5 units.
        Vector3 des = pos + forward * (distance/100.0f);
        
        Vector3 hitDes = Vector3.zero;
        // When nothing is hit, the full distance is used.
        if(!EntityUtil.GetFirstHitPoint(pos,des,out hitDes))
        {
            
            hitDes = des;
        }
        
        List<Vector3> path = new List<Vector3>();
        // The path is the single clipped point; no navmesh query is made.
        path.Add(hitDes);
        
        EntityNpcServerLogicComponent logicCom = accept.GetComponent<EntityNpcServerLogicComponent>();
        if( null != logicCom )
        {
            NpcLogic.ServerNpcLogic_Move moveLogic = logicCom.GetNpcLogic<NpcLogic.ServerNpcLogic_Move>();
            if( null != moveLogic )
            {
                moveLogic.serverCtrlMove(path,(uint)Mathf.Pow(2,13),(ushort)time);
            }
        }

        return StatusNotifyType.StatusNotifyType_None;
    }
    
    
    protected override StatusNotifyType StatusRun_Reload(EntityClientBuffStatusContainer accept)
    {
        return this.StatusRun_Load(accept);
    }
}
