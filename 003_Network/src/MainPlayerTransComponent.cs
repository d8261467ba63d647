/*
 * Moves the main player's transform each fixed step, bending movement around wind zones and, while
 * a ghost, following a watched player. _Move checks wind at the midpoint of the step. When a
 * detour applies, it snaps to the last point of a navmesh path toward the shifted target;
 * otherwise it adds the plain offset. FixedUpdate runs ghost following before UpdateMove.
 * LateUpdate applies wind pushes when idle, then grounds the entity, updates the camera and
 * refreshes panels, in that order.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 主角的变换组件, 这个组件只记录逻辑数值的T/R/S
/// </summary>
public class MainPlayerTransComponent : EntityTransComponent
{
    public const float GHOST_FOLLOW_MIN_DISTANCE = 2f;

    /// <summary>
    /// Movement is stepped by the physics timestep because it runs from FixedUpdate.
    /// </summary>
    public override float movingDeltaTime
    {
        get { return Time.fixedDeltaTime; }
    }

    public Vector3 CurrentPosition
    {
        get { return Vector3.zero; }
    }

    public override void OnInit()
    {
        // Cached before base.OnInit and used on every LateUpdate.
        m_CameraController = GetComponent<MainPlayerCameraController>();

        base.OnInit();

        ConnectProperty("LookAtPlayerId", OnLookAtPlayerIdChanged);
        OnLookAtPlayerIdChanged("", 0, GetValueT<ulong>("LookAtPlayerId"));
    }
	
    private void OnLookAtPlayerIdChanged(string id, object oldVal, object newVal)
    {
        m_LookAtPlayerId = (ulong)newVal;
    }

    protected override void _Move(Vector3 offset)
    {
        // Wind is sampled halfway along the step: an offset of (2,0,0) from (0,0,0) samples at
        // (1,0,0).
        Vector3 testpos = cacheTransform.position + offset * 0.5f;
        Vector3 detourVector = TSingleton<NpcWindZoneManager>.Me.CheckWindZoneOffset(movingDeltaTime, testpos);

        var targetPos = cacheTransform.position + (offset + detourVector);

        Vector3 destination = targetPos;
        m_TempPath.Clear();

        if(detourVector != Vector3.zero)
        {
            EntityUtil.NavMeshFindPath1(cacheTransform.position, destination, m_TempPath);
        }
        // If the detour produced no path points, or no detour was needed, the plain offset is
        // applied.
        if (m_TempPath.Count > 0)
        {
            cacheTransform.position = m_TempPath[m_TempPath.Count - 1];
        }
        else
        {
            cacheTransform.position = cacheTransform.position + offset;
        }
        // Marks the shadow for a refresh after any move.
        m_NeedUpdateShadow = true;
    }

    private void ProcessGhostMove()
    {
        if(0 != m_LookAtPlayerId)
        {
            GameObject player = EntityManager.Me.GetEntity(m_LookAtPlayerId);
            if(null != player)
            {
                Vector3 temp = cacheTransform.position - player.transform.position;
                temp.y = 0;
                // Pathing starts only when the player is not already following a path and the
                // horizontal gap exceeds 2 units (squared distance over 4); height difference is
                // ignored.
                if(EntityFollowMode.FollowPath != m_followMode && temp.sqrMagnitude > GHOST_FOLLOW_MIN_DISTANCE * GHOST_FOLLOW_MIN_DISTANCE)
                {
                    List<Vector3> path = new List<Vector3>();
                    if(EntityUtil.NavMeshFindPath(cacheTransform.position, player.transform.position, path))
                    {
                        FollowPath(path);
                    }
                }
            }
        }
    }


    void FixedUpdate()
    {
		// 在每个逻辑帧中, 插值到服务器同步下来的目标位置
        if (GetValueT<SceneEntryState>("SceneEntryState", SceneEntryState.SceneEntryState_MAX) == SceneEntryState.SceneEntryState_Ghost)
        {
            ProcessGhostMove();
        }
        UpdateMove();
    }

    /// <summary>
    /// Pushes an idle player by the wind offset through the navmesh, leaving the position unchanged
    /// when the offset is zero or no path is found.
    /// </summary>
    private void CheckIdleWindZoneOffset(float deltaTime)
    {
        Vector3 detourVector = TSingleton<NpcWindZoneManager>.Me.CheckWindZoneOffset(deltaTime, cacheTransform.position);
        if(Vector3.zero == detourVector)
        {
            return;
        }

        EntityUtil.NavMeshFindPath1(cacheTransform.position, cacheTransform.position + detourVector, m_TempPath);
        if(m_TempPath.Count > 0)
        {
            cacheTransform.position = m_TempPath[m_TempPath.Count - 1];
            m_NeedUpdateShadow = true;
        }
    }

    public override void LateUpdate()
    {
        base.LateUpdate();

		if(EntityFollowMode.None == FollowMode)
		{
           CheckIdleWindZoneOffset(Time.deltaTime);
		}

        CheckEntityOnGround();
        m_CameraController.UpdateCamera();
        // 因为玩家跑步需要obj原点，因此顶部Panel延后刷新
        PanelManager.Me.UpdateAfterCamera();
    }
    #region member
    /// <summary>
    /// 0 means there is no player to follow.
    /// </summary>
    private ulong m_LookAtPlayerId;
    private MainPlayerCameraController m_CameraController;
    // 用于FixedUpdate排斥检测，减少内存分配
    private List<Vector3> m_TempPath = new List<Vector3>();
    #endregion
}
