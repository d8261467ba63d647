/*
 * Creates the entity actor from display info EntityDisplayId, then writes EntityPosition and
 * FaceAngle into the new entity component as RolePos and Direction. Gizmos, tooltip and both
 * path-tracker points describe that single spawn point.
 */
using UnityEngine;


// 不依赖于服务器， 创建一个客户端临时 Actor 便于展示。
public class SD_Action_Entity_Create : SD_Action_EntityBase , ISD_Action_Entity_Path_Tracker
{
    
    public int EntityDisplayId;

    //下面字段,用于创建的时候给服务器传递参数. 
    // 来自 sc_player[new] 字段[Role＿init_X,Role＿init_z] 和 字段[facedir]
    public Vector3 EntityPosition;
    public float FaceAngle;

    public override void start()
    {
        base.start();
        SD_Actor_Entity aEntityActor = (Actor as SD_Actor_Entity);
        // The component is read only after creation, so a failed creation simply skips the
        // property writes.
        aEntityActor.CreateByEntityDispalyInfo(EntityDisplayId);
        
        EntityBaseComponent comp = aEntityActor.getEntity();
        if (comp)
        {
            // Both properties are written unconditionally whenever the component exists.
            comp.SetAddProperty("RolePos", EntityPosition);
            comp.SetAddProperty("Direction", FaceAngle);
        }
    }

    public override void OnGUI()
    {
    }

    public override void OnDrawGizmos()
    {
        base.OnDrawGizmos();

        Gizmos.DrawWireCube(EntityPosition + Vector3.up, new Vector3(0.6f, 2.0f, 0.6f));  

        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(EntityPosition, 0.2f);  
    }

    public override string GetToolTips()
    {
        return base.GetToolTips() + "\n 创建角色 ， 角色外形为 EntityDisplayInfo 【"+ EntityDisplayId + "】";
    }

    #region ISD_Action_Entity_Path_Tracker

    public Vector3 getStartPoint()
    {
        return EntityPosition;
    }

    public Vector3 getEndPoint()
    {
        return EntityPosition;
    }

    #endregion
}
