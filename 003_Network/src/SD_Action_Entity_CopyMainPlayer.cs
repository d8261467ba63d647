/*
 * Builds the entity actor as a copy of the main player, then places it at EntityPosition facing
 * FaceAngle. Placement happens twice: directly on the actor transform and, when an entity
 * component exists, through its RolePos and Direction properties along with weapon state. Gizmos
 * and path-tracker points all use EntityPosition.
 */
using UnityEngine;


// 不依赖于服务器， 创建一个客户端临时 Actor 便于展示。
public class SD_Action_Entity_CopyMainPlayer : SD_Action_EntityBase, ISD_Action_Entity_Path_Tracker
{

    //下面字段,用于创建的时候给服务器传递参数. 
    // 来自 sc_player[new] 字段[Role＿init_X,Role＿init_z] 和 字段[facedir]
    public Vector3 EntityPosition;  //如果定时夹的是 NPC 或者 怪物的话，那么这个字段 是被配置表 服务器出生点覆盖掉的。
    public float FaceAngle;
    public bool WeaponFightState;

    public override void start()
    {
        base.start();
        SD_Actor_Entity aEntityActor = (Actor as SD_Actor_Entity);
        aEntityActor.CreateByCopyMainPlayer();
        // FaceAngle is used as a yaw in degrees around Y; X and Z rotation are forced to 0.
        Actor.setWorldPosition(EntityPosition);
        Actor.setWorldRotationEuler(new Vector3(0, FaceAngle, 0));

        EntityBaseComponent comp = aEntityActor.getEntity();
        if (comp)
        {
            // Unlike the attach actions, these writes are unconditional whenever the component
            // exists.
            comp.SetAddProperty("RolePos", EntityPosition);
            comp.SetAddProperty("Direction", FaceAngle);
            comp.SetValueT<PlayerWeaponState>("WeaponState", (PlayerWeaponState)((uint)(WeaponFightState ? 1 : 0)));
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
        return base.GetToolTips() + "\n 复制主角";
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
