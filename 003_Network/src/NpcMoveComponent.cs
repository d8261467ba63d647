/*
 * Applies server movement sync messages to an NPC through its EntityTransComponent.
 * OnNpcMoveSyncMsg records the move flags and then picks one action by flag priority: an interrupt
 * for Sync_Trans, a delayed beat-back or snap-back, or following the received path. A delayed move
 * is stored as the single entry of m_DelayMovingList, and a one-shot UtilGlobalTimer callback
 * applies it 0.5 to 0.8 s later through OnDelayActiveMoveSync, which is also registered for the
 * DelayActiveMoveSync event.
 */
using UnityEngine;
using System.Collections.Generic;
using Protocols;
using GameLogic;

public class NpcMoveSyncMsg
{
    public uint type;
    public Vector3 src_pos = Vector3.zero;
    public List<Vector3> des_pos = new List<Vector3>();
}

public class NpcMoveComponent : EntityComponent
{
    private NpcMoveSyncMsg m_currMoveSync = null;

    public bool m_ShowPath = false;

    private List<DelayMovingInfo> m_DelayMovingList = new List<DelayMovingInfo>();
        
    private EntityTransComponent m_compTrans = null;

    public override void OnInit()
    {
        m_currMoveSync = null;
        m_DelayMovingList.Clear();
        m_compTrans = GetComponent<EntityTransComponent>();
        RegisterEvent((byte)EntityEvent.DelayActiveMoveSync, OnDelayActiveMoveSync);
        RegisterEvent((byte)EntityEvent.NpcMoveSyncMsg, OnNpcMoveSyncMsg);

        if (null != m_currMoveSync)
        {
            OnNpcMoveSyncMsg(m_currMoveSync);
        }
    }

    public override void OnShutDown()
    {
        m_currMoveSync = null;
        m_DelayMovingList.Clear();
    }

    /// <summary>
    /// Snaps each waypoint to the ground: a 10-unit ray cast down from 5 units above hits surfaces
    /// from 5 above to 5 below, and points with no hit keep their height.
    /// </summary>
    void PreparePath()
    {
        Ray ray = new Ray();
        ray.direction = Vector3.down;
        for (int i = 0; i < m_currMoveSync.des_pos.Count; i++)
        {
            Vector3 yolo = m_currMoveSync.des_pos[i];
            ray.origin = yolo + Vector3.up * 5f;
            RaycastHit hinfo;

            if (Physics.Raycast(ray, out hinfo, 10f))
            {
                yolo = hinfo.point;
                m_currMoveSync.des_pos[i] = yolo;
            }
        }
    }

    /// <summary>
    /// Consumes the pending delayed move; the entry is removed before its type is compared, so only
    /// the first callback after scheduling can apply it, and only when its type matches the
    /// argument.
    /// </summary>
    private void OnDelayActiveMoveSync(System.Object arg)
    {
        if (null == arg)
        {
            return;
        }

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

    // Network event
    private void OnNpcMoveSyncMsg(System.Object arg)
    {
        float f1;
        float f2;

        // The move flags are applied before the m_compTrans check, so they update even without a
        // transform component.
        m_currMoveSync = arg as NpcMoveSyncMsg;

        //MoveFlag
        EntityUtil.SetMoveFlag(this, m_currMoveSync.type);

        if (null == m_compTrans)
        {
            return;
        }

        // Flag bits are tested in the order Sync_Trans, Sync_Beat_Back, Sync_Snape_Back, so a
        // message with several bits set takes only the first matching branch.
        if (0 != (m_currMoveSync.type & (uint)PostRunState.Sync_Trans))
        {
            // AI walking also blocks the interrupt.
            if (!HasEntityState(EntityStateIndex.ES_STIFF) && !EntityUtil.HasMoveFlag(this, (uint)MovementFlagHotKey.HMF_AI_WALK))
            {
                // if stunned, then this move sync command is ignored
                m_compTrans.InterruptTrans();
            }
        }
        else if ((m_currMoveSync.type & (uint)PostRunState.Sync_Beat_Back) != 0)
        {
            DelayMovingInfo model = new DelayMovingInfo();
            model.type = MoveNetType.MoveNetType_BeatBack;
            // Random delay between 0.5 and 0.8 s; outTime records when it is due, but the timer
            // callback is what applies it.
            f1 = UnityEngine.Random.Range(0.5f, 0.8f);
            model.outTime = Time.realtimeSinceStartup + f1;

            // The knock-back goes to the last path point, or to src_pos when the path is empty.
            if (m_currMoveSync.des_pos.Count > 0)
            {
                model.pos = m_currMoveSync.des_pos[m_currMoveSync.des_pos.Count - 1];
            }
            else
            {
                model.pos = m_currMoveSync.src_pos;
            }

            // A newer delayed move replaces any pending one.
            m_DelayMovingList.Clear();
            m_DelayMovingList.Add(model);
            TSingletonX<UtilGlobalTimer>.Me.AddOnceTimer(f1, delegate() { OnDelayActiveMoveSync(MoveNetType.MoveNetType_BeatBack); });

            return;
        }
        // 收到延迟移动同步信息
        else if ((m_currMoveSync.type & (uint)PostRunState.Sync_Snape_Back) != 0)
        {
            DelayMovingInfo model = new DelayMovingInfo();
            model.type = MoveNetType.MoveNetType_SnapeBack;
            f2 = UnityEngine.Random.Range(0.5f, 0.8f);
            model.outTime = Time.realtimeSinceStartup + f2;


            if (m_currMoveSync.des_pos.Count > 0)
            {
                model.pos = m_currMoveSync.des_pos[m_currMoveSync.des_pos.Count - 1];
            }
            else
            {
                model.pos = m_currMoveSync.src_pos;
            }

            m_DelayMovingList.Clear();
            m_DelayMovingList.Add(model);
            TSingletonX<UtilGlobalTimer>.Me.AddOnceTimer(f2, delegate() { OnDelayActiveMoveSync(MoveNetType.MoveNetType_SnapeBack); });
            return;
        }
        else
        {
            // Messages with none of these bits make the NPC follow the full des_pos path.
            m_compTrans.FollowPath(m_currMoveSync.des_pos);
        }
    }






}
