/*
 * Attaches the entity actor to an existing entity chosen by kind, id and name, then pushes
 * position, facing and weapon state into its entity component. The work happens once in start(),
 * after base.start(), and relies on Actor being an SD_Actor_Entity. Editor gizmos mark
 * EntityPosition, and both path-tracker points return that same position, so the path is a single
 * point.
 */
using System;
using UnityEngine;


// 不依赖于服务器， 创建一个客户端临时 Actor 便于展示。
public class SD_Action_Entity_AttachExist : SD_Action_EntityBase, ISD_Action_Entity_Path_Tracker
{
    //下面字段,用于创建的时候给服务器传递参数. 
    // 来自 sc_player[new] 字段[Role＿init_X,Role＿init_z] 和 字段[facedir]
    public Vector3 EntityPosition;  //如果定时夹的是 NPC 或者 怪物的话，那么这个字段 是被配置表 服务器出生点覆盖掉的。
    /// <summary>
    /// When true, RolePos is written even if RunHandler.Me exists.
    /// </summary>
    public bool AlignPosition;
    public float FaceAngle;
    public string Name = "";
    public bool WeaponFightState;


    //所属种类类型
    public SceneEntryType m_EntryType;
    //所属 id
    public int Id;
    public int EntityDisplayId_forDebug;

    public override void start()
    {
        base.start();
        SD_Actor_Entity aEntityActor = (Actor as SD_Actor_Entity);
        aEntityActor.AttackExist(m_EntryType, (UInt32)Id , Name);

        EntityBaseComponent comp = aEntityActor.getEntity();
        if (comp)
        {
            // RolePos is written only when RunHandler.Me is null or AlignPosition is set;
            // Direction and WeaponState are always written.
            if (null == RunHandler.Me || AlignPosition)
            {
                comp.SetAddProperty("RolePos", EntityPosition);
            }
            comp.SetAddProperty("Direction", FaceAngle);
            // true maps to state value 1 and false to 0.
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

    #region ISD_Action_Entity_Path_Tracker

    /// <summary>
    /// Start and end are equal, so the tracker sees a zero-length path.
    /// </summary>
    public Vector3 getStartPoint()
    {
        return EntityPosition;
    }

    public Vector3 getEndPoint()
    {
        return EntityPosition;
    }

    #endregion

    public override string GetToolTips()
    {
        return base.GetToolTips() + "\n 创建定制玩家角色";
    }
}
