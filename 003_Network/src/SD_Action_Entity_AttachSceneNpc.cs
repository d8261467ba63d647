/*
 * Finds a scene NPC whose LogicID matches EntityDisplayId, attaches the entity actor to it, and
 * can realign its position and facing. start() sets Duration to 0 first, so the action is
 * instantaneous even when it exits early. The search runs through GameNpcManager's NPC iteration,
 * and the first match wins. Gizmos and the path tracker both use EntityPosition as a single point.
 */
using System;
using UnityEngine;


// 不依赖于服务器， 创建一个客户端临时 Actor 便于展示, 。 持续时间是0 . 
//挂接一个当前场景服务器上已经存在DisplayId 为 EntityDisplayId 的npc。
public class SD_Action_Entity_AttachSceneNpc : SD_Action_EntityBase, ISD_Action_Entity_Path_Tracker
{

    /// <summary>
    /// 0 means not configured, and start() then attaches nothing.
    /// </summary>
    public int EntityDisplayId;

    //下面字段,用于创建的时候给服务器传递参数. 
    // 来自 sc_player[new] 字段[Role＿init_X,Role＿init_z] 和 字段[facedir]
    public Vector3 EntityPosition;  //如果定时夹的是 NPC 或者 怪物的话，那么这个字段 是被配置表 服务器出生点覆盖掉的。
    public bool AlignPosition;
    public float FaceAngle;

    public override void start()
    {
        base.start();
        //场景中的npc是本地generate的 , 不需要有环境渐隐等等过程。 没有env是为了屏蔽原来的setactive true 会引起闪烁
        Duration = 0;
        // This returns after Duration has already been zeroed, so an unset id still yields a
        // zero-length action.
        if (0 == EntityDisplayId)
        {
            return;
        }
        SD_Actor_Entity aEntityActor = (Actor as SD_Actor_Entity);
        UInt64 target_id = 0;
        // The lambda records the first NPC whose LogicID equals EntityDisplayId and returns false
        // for it, true for every other NPC.
        ServerSingleInstance.GameNpcManager.Me.ForeachNpc(
        (EntityComponent npc) =>
        {
            if ((int)npc.GetValueT<uint>("LogicID") == EntityDisplayId)
            {
                target_id = npc.EntityID;
                return false;
            }

            return true;
        });

        // target_id is still 0 when no NPC matched, so the actor stays unattached.
        if (0 == target_id)
        {
            return;
        }
        aEntityActor.AttackExist(target_id);

        EntityBaseComponent comp = aEntityActor.getEntity();
        if (comp)
        {
            // Unlike AttachExist, Direction is also written only inside this branch, so without
            // alignment both position and facing are left as the NPC has them.
            if (null == RunHandler.Me || AlignPosition)
            {
                comp.SetAddProperty("RolePos", EntityPosition);
                comp.SetAddProperty("Direction", FaceAngle);
            }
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
        return base.GetToolTips() + "\n 创建定制玩家角色";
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
