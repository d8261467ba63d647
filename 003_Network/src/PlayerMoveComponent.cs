/*
 * Applies server movement sync for a player entity through its EntityTransComponent.
 * OnPlayerMoveSyncMsg records the move flags, places the player straight at the server position
 * when it is more than 10 units away, and otherwise chooses by flag bit between following the
 * point, scheduling a delayed beat-back or snap-back, or rushing. Delayed moves are kept as a
 * single entry in m_DelayMovingList and applied by a one-shot UtilGlobalTimer callback into
 * OnDelayActiveMoveSync.
 */
using UnityEngine;
using System.Collections.Generic;
using Protocols;
using GameLogic;

public class PlayerMoveComponent : EntityComponent
{
    private List<DelayMovingInfo> m_DelayMovingList = new List<DelayMovingInfo>();

    private EntityTransComponent m_compTrans = null;

    public override void OnInit()
    {
        m_DelayMovingList.Clear();
        m_compTrans = GetComponent<EntityTransComponent>();
        RegisterEvent((byte)EntityEvent.PlayerMoveSyncMsg, OnPlayerMoveSyncMsg);
        RegisterEvent((byte)EntityEvent.DelayActiveMoveSync, OnDelayActiveMoveSync);
    }

    public override void OnShutDown()
    {
        m_DelayMovingList.Clear();
    }

    /// <summary>
    /// Applies the pending delayed move only if one is stored and its type matches the argument;
    /// the list is emptied before the type check either way.
    /// </summary>
    private void OnDelayActiveMoveSync(System.Object arg)
    {
        if (null == arg) return;
        // 玩家前方Hit抖动的进入
        if (m_DelayMovingList.Count <= 0)
        {
            return;
        }
        MoveNetType info = (MoveNetType)arg;
        DelayMovingInfo delayMovingInfo = m_DelayMovingList[0];
        m_DelayMovingList.Clear();

        if (delayMovingInfo.type != info)
        {
            return;
        }

        if (MoveNetType.MoveNetType_BeatBack == delayMovingInfo.type)
        {
            m_compTrans.BeatBack(delayMovingInfo.pos);
        }
        else if (MoveNetType.MoveNetType_SnapeBack == delayMovingInfo.type)
        {
            m_compTrans.SnapeBack(delayMovingInfo.pos);
        }
    }

    /*
     *  回调
     */
    private void OnPlayerMoveSyncMsg(System.Object arg)
    {
        if (null == arg)
        {
            return;
        }

        PlayerMoveMentClientCmd recv = (PlayerMoveMentClientCmd)arg;
        EntityUtil.SetMoveFlag(this, recv.flag);

        if (null == m_compTrans)
        {
            return;
        }


        //从自己这次位置和服务器返回的位置做附加距离检查，如果比较远则直接设置位置
        {
            // Example: a server position 12 units away is applied with ForceSetPosition and no
            // flag branch runs, though the flags set above still stand.
            if (Vector3.Distance(this.transform.position, recv.pos.XYZ) > 10f)
            {
                EntityUtil.ForceSetPosition(this, recv.pos.XYZ);
                return;
            }
        }

        // Move direction is synced unless the Stop_R flag is set on the entity.
        bool sync_move_dir = IsNeedSyncPlayerMoveDir(GetComponent<EntityBaseComponent>());

        // 本人的瞬移同步信息
        // 如果角色在Idle状态下，那么可以应用该消息
        // 否则 丢弃
        if (0 != (recv.flag & (uint)PostRunState.Sync_Trans))
        {
            // if stunned, then this move sync command is ignored
            if (!HasEntityState(EntityStateIndex.ES_STIFF) && !EntityUtil.HasMoveFlag(this, (uint)MovementFlagHotKey.HMF_AI_WALK))
            {
                // Sync_Trans moves to the server point and plays the stop animation on arrival.
                m_compTrans.FollowPoint(recv.pos.XYZ, sync_move_dir);
                m_compTrans.ArrivedPlayStopAnim = true;
            }
        }
        // 收到玩家方向同步信息,前方被击退的情况
        else if ((recv.flag & (uint)PostRunState.Sync_Beat_Back) != 0)
        {
            DelayMovingInfo model = new DelayMovingInfo();
            model.type = MoveNetType.MoveNetType_BeatBack;
            // The delayed beat-back target is the server position itself, applied 0.5 to 0.8 s
            // later by the timer callback.
            float f1 = UnityEngine.Random.Range(0.5f, 0.8f);
            model.outTime = Time.realtimeSinceStartup + f1;

            model.pos = recv.pos.XYZ;

            // Replacing the list keeps at most one delayed move pending.
            m_DelayMovingList.Clear();
            m_DelayMovingList.Add(model);
            TSingletonX<UtilGlobalTimer>.Me.AddOnceTimer(f1, delegate() { OnDelayActiveMoveSync(MoveNetType.MoveNetType_BeatBack); });

            return;
        }
        // 收到玩家方向同步信息,前方被击退的情况
        else if ((recv.flag & (uint)PostRunState.Sync_Snape_Back) != 0)
        {
            DelayMovingInfo model = new DelayMovingInfo();
            model.type = MoveNetType.MoveNetType_SnapeBack;
            float f1 = UnityEngine.Random.Range(0.5f, 0.8f);
            model.outTime = Time.realtimeSinceStartup + f1;
            model.pos = recv.pos.XYZ;

            m_DelayMovingList.Clear();
            m_DelayMovingList.Add(model);
            TSingletonX<UtilGlobalTimer>.Me.AddOnceTimer(f1, delegate() { OnDelayActiveMoveSync(MoveNetType.MoveNetType_SnapeBack); });
            return;
        }
        else if (0 != (recv.flag & (uint)PostRunState.Sync_Rush))
        {
            // Rush takes a one-point path built from the server position.
            List<Vector3> des = new List<Vector3>();
            des.Add(recv.pos.XYZ);
            m_compTrans.RushTo(des);
        }
        else
        {
            // A message with none of the handled bits walks toward the server position.
            m_compTrans.FollowPoint(recv.pos.XYZ, sync_move_dir);
        }
    }

    /// <summary>
    /// 根据移动标记判断是否需要同步移动方向
    /// </summary>
    static public bool IsNeedSyncPlayerMoveDir(EntityBaseComponent player)
    {
        bool sync_move_dir = true;
        if (EntityUtil.HasMoveFlag(player, (uint)PostRunState.Stop_R))
        {
            sync_move_dir = false;
        }

        return sync_move_dir;
    }
}
