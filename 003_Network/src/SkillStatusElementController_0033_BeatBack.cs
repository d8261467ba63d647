/*
 * Knocks a displaceable NPC back, bending the push partly from the NPC's own facing toward the
 * direction it was hit from. Load and Reload share the same steps. The code validates the target
 * and takes the signed angle between the NPC's forward and the attacker-to-NPC vector. It shrinks
 * that angle by a factor chosen by its size and rotates the forward by the result. It then clips
 * the push at the first obstacle, resolves a navmesh path and sends the path's last point to the
 * NPC move logic.
 */
using System.Collections.Generic;
using UnityEngine;
public class SkillStatusElementController_0033_BeatBack : SkillStatusElementController
{
    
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
        
        // Only NPC entries are pushed.
        SceneEntryType entryType = EntityUtil.GetEntityType(accept.EntityID);
        if( SceneEntryType.SceneEntry_NPC!=entryType )
        {
            return StatusNotifyType.StatusNotifyType_None;
        }
        
        NpcProperty prop = RCD.NpcProperty((int)accept.GetValueT<uint>("LogicID",0u));
        // NPCs with no config, or not flagged as displaceable, are left in place.
        if( null == prop || !prop.CanBeDisplacement )
        {
            return StatusNotifyType.StatusNotifyType_None;
        }
        
        // The attacker's skill controller is used only as an existence check; if the attacker has
        // none, nothing happens.
        EntityClientSkillController skillCtrl = EntityManager.Me.GetEntityComponent<EntityClientSkillController>(this.m_Status.attacker);
        if( null == skillCtrl )
        {
            return StatusNotifyType.StatusNotifyType_None;
        }
        
        Vector3 attackerPos = m_Status.m_StatusRun.attack_pos;
        // A zero attack_pos falls back to the target's own position. hitDir then becomes zero,
        // Vector3.Angle returns 0 and the push goes straight along the NPC's forward.
        if( UnityEngine.Vector3.zero == attackerPos )
        {
            attackerPos = accept.transform.position;
        }
        
        // Despite its name, spellForward is the target's forward, not the attacker's.
        Vector3 spellForward = accept.transform.forward;
        Vector3 hitDir = accept.transform.position - attackerPos;
        
        float angle = Vector3.Angle(spellForward,hitDir);
        // Vector3.Angle is unsigned (0 to 180). A negative cross y means hitDir lies to the left,
        // so the angle is turned into a clockwise value from 0 to 360.
        if( Vector3.Cross(spellForward,hitDir).y < 0f )
        {
            angle = 360f-angle;
        }
        float angleReal = angle;
        // Above 180 the angle becomes signed, negative to the left, and angleReal keeps its size:
        // 300 becomes -60 with angleReal 60.
        if( angle > 180f )
        {
            angleReal = 360f-angle;
            angle -= 360f;
        }
        
        // 越接近于90度 越得把击退方向旋转回去
        if( angleReal < 15f )
        {
            angle /= 2f;
        }
        else if( angleReal < 45f )
        {
            angle /= 3f;
        }
        else if( angleReal < 90f )
        {
            angle /= 4;
        }
        
        Vector3 realDir = spellForward;
        // Negative angles are brought back into 0 to 360 before the Euler rotation, so -15 becomes
        // 345.
        if( angle < 0f )
        {
            angle = 360f+angle;
        }
        realDir = Quaternion.Euler(new Vector3(0,angle,0)) * spellForward;

        // space is in hundredths of a unit; value is passed as the last argument of the move.
        float distance = 0.01f * (float)m_StaticElement.space;
        uint value = (uint)m_StaticElement.value;

        Vector3 startPos = accept.transform.position;
        // 0.5 is added beyond the distance, so space 200 aims 2.5 units along realDir.
        Vector3 endPos = startPos + realDir * (distance+0.5f);
        
        Vector3 hitDes = Vector3.zero;
        if(!EntityUtil.GetFirstHitPoint(startPos,endPos,out hitDes))
        {
            hitDes = endPos;
        }
        
        List<Vector3> path = new List<Vector3>();
            
        // If no navmesh path is found, the knockback is cancelled.
        if(!EntityUtil.NavMeshFindPath1(startPos,hitDes,path))
        {
            return StatusNotifyType.StatusNotifyType_None;
        }
        
        List<Vector3> path1 = new List<Vector3>();
        // Only the final point of the path is sent to the move logic.
        path1.Add(path[path.Count-1]);
        
        EntityNpcServerLogicComponent logicCom = accept.GetComponent<EntityNpcServerLogicComponent>();
        if( null != logicCom )
        {
            NpcLogic.ServerNpcLogic_Move moveLogic = logicCom.GetNpcLogic<NpcLogic.ServerNpcLogic_Move>();
            if( null != moveLogic )
            {
                moveLogic.serverCtrlMove(path1,(uint)Mathf.Pow(2,17),(ushort)value);
            }
        }
        
        return StatusNotifyType.StatusNotifyType_None;
    }
    
}
