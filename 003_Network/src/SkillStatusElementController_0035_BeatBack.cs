/*
 * Pushes a displaceable NPC straight away from the attack position when the NPC is within range
 * and no more than 90 degrees from the attacker's facing. The push length equals the range used in
 * the check. The end point is clipped at the first obstacle, and that single point is sent both as
 * a server-controlled move and as a goTo target. Load and Reload run the same steps.
 */
using System.Collections.Generic;
using UnityEngine;
public class SkillStatusElementController_0035_BeatBack : SkillStatusElementController
{
    
    protected override StatusNotifyType StatusRun_Load(EntityClientBuffStatusContainer accept)
    {
        // 验证是否是怪物
        SceneEntryType entryType = EntityUtil.GetEntityType(accept.EntityID);
        if( SceneEntryType.SceneEntry_NPC!=entryType )
        {
            return StatusNotifyType.StatusNotifyType_None;
        }
        
        NpcProperty prop = RCD.NpcProperty((int)accept.GetValueT<uint>("LogicID",0u));
        if( null == prop || !prop.CanBeDisplacement )
        {
            return StatusNotifyType.StatusNotifyType_None;
        }
        
        // 释放技能实体是否存在
        GameObject go = EntityManager.Me.GetEntity(m_Status.attacker);
        if( null == go )
        {
            return StatusNotifyType.StatusNotifyType_None;
        }
        
        Vector3 attacker_pos = m_Status.m_StatusRun.attack_pos;
        Vector3 spellForward = go.transform.forward;

        // m_Element.space, in hundredths, sets both the reach and the push length: 500 gives 5
        // units.
        float distance = 0.01f * (float)m_Element.space;
        Vector3 hitDir = accept.transform.position-attacker_pos;
        // The range check uses the full 3D distance, measured before y is flattened.
        if( hitDir.magnitude > distance )
        {
            return StatusNotifyType.StatusNotifyType_None;
        }
        
        // Flattening keeps the push horizontal and makes the angle depend only on rotation around
        // y.
        hitDir.y = 0;
        hitDir.Normalize();
        
        // 计算角度
        float angle = Quaternion.FromToRotation(hitDir,spellForward).eulerAngles.y;
        
        float realAngle = angle;
        if( 180f<angle )
        {
            realAngle = 360f-angle;
        }
        
        // Targets more than 90 degrees off the attacker's facing are not pushed.
        if( realAngle > 90f )
        {
            return StatusNotifyType.StatusNotifyType_None;
        }
        
        Vector3 startPos = accept.transform.position;
        // No extra margin is added; the end point is exactly distance away from the target.
        Vector3 endPos = startPos + hitDir * distance;
        
        // 检测目标位置会不会碰到障碍物  
        Vector3 hitDes;
        // The ray starts at the target, so only an obstacle between the target and the end point
        // limits the push.
        if(!EntityUtil.GetFirstHitPoint(startPos,endPos,out hitDes))
        {
            hitDes = endPos;
        }
        
        List<Vector3> path = new List<Vector3>();
        // No navmesh query is made; the clipped point goes straight into the path.
        path.Add(hitDes);
        
        EntityNpcServerLogicComponent logicCom = accept.GetComponent<EntityNpcServerLogicComponent>();
        if( null != logicCom )
        {
            NpcLogic.ServerNpcLogic_Move moveLogic = logicCom.GetNpcLogic<NpcLogic.ServerNpcLogic_Move>();
            if( null != moveLogic )
            {
                moveLogic.serverCtrlMove(path,(uint)Mathf.Pow(2,17),(ushort)m_Element.value);
                moveLogic.goTo(hitDes);
            }
        }
        
        return StatusNotifyType.StatusNotifyType_None;
    }
    
    protected override StatusNotifyType StatusRun_Reload(EntityClientBuffStatusContainer accept)
    {
        return this.StatusRun_Load(accept);
    }
    
}
