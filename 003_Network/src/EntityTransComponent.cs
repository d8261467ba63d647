/*
 * Moves an entity's transform toward queued waypoints, turns it gradually toward targets, picks
 * move or idle animations and, for the main player, reports movement to the server at a throttled
 * rate. Callers start a movement with FollowPoint, FollowPath, FollowOffset, RushTo, BeatBack or
 * SnapeBack. Each of these sets m_followMode through set_follow_mode and fills m_Path, and
 * UpdateMove then rotates and steps along m_Path each frame. LateUpdate calls UpdateMove only for
 * entities other than the main player. Reaching the last waypoint, or any stop call, goes through
 * OnDestinationArrived_SetFollowModeToNone, which resets the mode to None and runs the stored
 * arrival callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EntityTransComponent : EntityComponent
{
    /// <summary>
    /// Units per second used by ProcessCommonMove. It is reloaded from the MoveSpeed property on
    /// every set_follow_mode call, so BeatBack's doubling holds only until the next mode change.
    /// </summary>
    public float m_EntitySpeed = 5f;
    /// <summary>
    /// Degrees per second used by ProcessRotate. OnInit overrides it with 1440, or with a
    /// weight-based value for NPCs.
    /// </summary>
    protected float m_RotateSpeed = 720f;
    /// <summary>
    /// Speed change per second, applied as m_DeltaSpeed / 100. Zero means constant speed. It
    /// becomes non-zero only in BeatBack and SnapeBack, and returns to zero when another mode is
    /// entered, when the speed reaches 0, or when MoveSpeed changes.
    /// </summary>
    protected float m_DeltaSpeed;
    
    
    public EntityFollowMode m_followMode; //处于何种移动状态
    
    /// <summary>
    /// Signed yaw in degrees still left for ProcessRotate to turn. Zero means no turn is pending.
    /// </summary>
    public float m_RotateAngle;  //需要旋转到的角度
    /// <summary>
    /// Absolute yaw at which the current turn ends. ProcessRotate snaps to it to correct drift, and
    /// it is sent to the server as the direction.
    /// </summary>
    public float m_RotateFinalAngle; //旋转结束的角度
    protected List<EntityMoveBaseSpeed> m_MoveBaseSpeed = new List<EntityMoveBaseSpeed>(); //相关动作的基本速度
    protected List<Vector3> m_Path = new List<Vector3>(); //移动路径
    protected OnArrivedDestination m_ArriveDesCallback; //到达目的地后的回调
    protected float m_LastSendTime = 0; //最后发送同步移动消息的时间
    protected GameObject cacheGameObject;
    protected Transform cacheTransform;
    protected bool m_NeedUpdateShadow = false; //是否需要更新影子位置
    protected bool m_ArrivedPlayStopAnim = false; //到达目的地后是否播放站立动作
    protected float m_LastCheckTransAnimationTime = 0f; //最后检查动作播放时间

    /// <summary>
    /// Also used as the interval between CheckTransAnimation calls in LateUpdate.
    /// </summary>
    public const float ENTITY_MOVE_SYNC_TIME = 0.2f; //移动消息发送间隔太小时大量发送会导致移动频繁卡顿

    public bool IsMoving
    {
        get
        {
            return m_followMode != EntityFollowMode.None;
        }
    }

    public float MoveSpeed
    {
        get
        {
            return m_EntitySpeed;
        }        
    }

    public bool ArrivedPlayStopAnim
    {
        set
        {
            m_ArrivedPlayStopAnim = value;
        }
    }

    public EntityFollowMode FollowMode
    {
        get
        {
            return m_followMode;
        }
    }

    public Vector3 MoveTarget
    {
        get
        {
            // Returns Vector3.zero when there is no path; otherwise it returns the last waypoint,
            // which is the final destination.
            if (m_Path == null || m_Path.Count <= 0) return Vector3.zero;
            return m_Path[m_Path.Count - 1];
        }
    }

    /// <summary>
    /// Frame time used by every move and rotate step. It is virtual so a subclass can drive
    /// movement with another clock.
    /// </summary>
    public virtual float movingDeltaTime
    {
        get { return Time.deltaTime; }
    }

    /// <summary>
    /// Empties the path in place, and recreates the list if ProcessCommonMove set it to null on
    /// arrival.
    /// </summary>
    private void CheckClearPath()
    {
        if (m_Path != null) m_Path.Clear();
        else m_Path = new List<Vector3>();
    }

    public override void OnInit()
    {   
        m_EntitySpeed = 5f;
        m_RotateSpeed = 1440;
        m_DeltaSpeed = 0.0f;
        m_followMode = EntityFollowMode.None;
        m_RotateAngle = 0;
        m_RotateFinalAngle = 0;
        m_MoveBaseSpeed = new List<EntityMoveBaseSpeed>();
        m_Path = new List<Vector3>();
        m_ArriveDesCallback = null;
        m_LastSendTime = 0;
        m_NeedUpdateShadow = false;
        m_ArrivedPlayStopAnim = false;
        m_LastCheckTransAnimationTime = 0f;
        cacheGameObject = gameObject;
        cacheTransform = transform;

        RegisterEvent((int)EntityEvent.EntityStateChanged, OnEntityStateChanged);
        RegisterEvent((int)EntityEvent.InterruptMoving, OnMovingInterrupt);
        ConnectProperty("MoveSpeed", OnMoveSpeedChanged);
        ConnectProperty("Direction", OnDirectionChanged);
        ConnectProperty("RolePos", OnRolePosChanged);
        // Replaying RolePos clears any pending path and places the entity before the direction is
        // applied.
        OnRolePosChanged(null, null, GetPropertyValue("RolePos"));
        if (m_Path.Count > 0) FollowPath(m_Path);
        OnDirectionChanged(null, null, GetPropertyValue("Direction"));
        OnMoveSpeedChanged(null, null, GetPropertyValue("MoveSpeed"));
        ConnectProperty("ModelName", OnModelNameChanged);
        OnModelNameChanged("", null, GetPropertyValue("ModelName"));
        // Forces a shadow update on the first LateUpdate even when RolePos matched the current
        // position.
        m_NeedUpdateShadow = true;

        if (GetComponent<NpcBaseComponent>())
        {
            // For NPCs, turn speed falls as table weight rises: weight 100 gives 240 degrees/s,
            // weight 50 gives 240 + 50 * 1.2 = 300, and weight 0 gives 360. When there is no table
            // row, 360 is used.
            NpcProperty property1 = RCD.NpcProperty((int)GetValueT<uint>("LogicID", 0));
            if (property1 != null)
            {
                m_RotateSpeed = 240 + (100 - property1.Weight) * 1.2f; //增加转向速度
            }
            else
            {
                m_RotateSpeed = 360.0f;
            }
        }
    }

    public override void OnShutDown()
    {
        m_EntitySpeed = 5f;
        // Returns to the field initializer's 720. OnInit sets its own value again on the next
        // start.
        m_RotateSpeed = 720;
        m_DeltaSpeed = 0.0f;
        m_followMode = EntityFollowMode.None;
        m_RotateAngle = 0;
        m_RotateFinalAngle = 0;
        m_MoveBaseSpeed = new List<EntityMoveBaseSpeed>();
        m_Path = new List<Vector3>();
        m_ArriveDesCallback = null;
        m_LastSendTime = 0;   
        m_NeedUpdateShadow = false;
        m_ArrivedPlayStopAnim = false;
        m_LastCheckTransAnimationTime = 0f;

        RemoveShadow();        
    }
    private void OnModelNameChanged(string property, object oldValue, object newValue)
    {
        // Reads the current ModelName property rather than newValue. An empty name leaves the
        // previous speed list untouched.
        string model_name = GetValueT<string>("ModelName", "");
        if (string.IsNullOrEmpty(model_name)) return;
        m_MoveBaseSpeed.Clear();
        foreach (EntityMoveBaseSpeed pro in RCD.m_EntityMoveBaseSpeed)
        {
            if (model_name == pro.ModelName) m_MoveBaseSpeed.Add(pro);
        }
    }

    private void OnRolePosChanged(string propertyID, object oldValue, object newValue)
    {
		CheckClearPath();
        Vector3 new_pos = (Vector3)newValue;
        // Updates closer than 0.001 units skip the move and the shadow refresh, but the path has
        // already been cleared.
        if (Vector3.Distance(new_pos, cacheTransform.position) < 0.001f) return;
        cacheTransform.position = new_pos;
        m_NeedUpdateShadow = true;
    }

    private void OnDirectionChanged(string propertyID, object oldValue, object newValue)
    {
        m_RotateAngle = 0;
        // Snaps at once and cancels any gradual turn that ProcessRotate was still making.
        cacheTransform.rotation = Quaternion.Euler(0, (float)newValue, 0);
    }

    private void OnMoveSpeedChanged(string propertyID, object oldValue, object newValue)
    {
        m_EntitySpeed = (float)newValue;
        // Speeds under 0.01 fall back to 5, so the animation-scale divisor in
        // SpeedChangeFreshAnimSpeed never becomes zero. Clearing m_DeltaSpeed also ends any
        // knock-back deceleration.
        if (m_EntitySpeed < 0.01f) m_EntitySpeed = 5.0f;
        m_DeltaSpeed = 0f;
        SpeedChangeFreshAnimSpeed();
    }

    private void SpeedChangeFreshAnimSpeed()
    {
        if (m_MoveBaseSpeed.Count <= 0)
            return;
        AnimationEventTrigger pAni = GetComponent<AnimationEventTrigger>();
        if(null == pAni) return;
        foreach (EntityMoveBaseSpeed pSpeed in m_MoveBaseSpeed)
        {
            // Scale is the table base speed divided by the current speed; for example, base 5 at
            // speed 10 gives 0.5.
            pAni.SetAnimationSpeedBaseScale(pSpeed.AnimName, pSpeed.BaseSpeed / m_EntitySpeed);
        }
    }

    private void OnMovingInterrupt(object arg)
    {
        InterruptTrans();
    }

    /// <summary>
    /// 移动到一个目标点，会面向此点
    /// </summary>
    /// <param name="point">目标点</param>
    /// <param name="syncDir">是否面向点</param>
    public void FollowPoint(Vector3 point, bool syncDir)
    {
        FollowPoint(point, syncDir, null);
    }

    /// <summary>
    /// While frozen, the target is pushed out to three times its offset (2 units ahead becomes 6).
    /// A ray cast from one unit above the entity, against the Default and AirWall layers, then
    /// pulls the target back to 0.5 units short of any hit and down to ground height. The path
    /// becomes that single point. Speed doubling must come after set_follow_mode, because that call
    /// reloads the base speed. A repeat call while still decelerating keeps the base speed and does
    /// not double it again.
    /// </summary>
    public void BeatBack(Vector3 point)
    {
        if (HasEntityState(EntityStateIndex.ES_FROZEN))
        {
            Vector3 offset = point - transform.position;
            point += offset * 2;
            Ray ray = new Ray(transform.position + Vector3.up, offset.normalized);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, Vector3.Distance(point, transform.position), LayerDefine.MakeMask("Default", "AirWall")))
            {
                point = hit.point - ray.direction * 0.5f;
                point -= Vector3.up;
            }
        }
		CheckClearPath();
        set_follow_mode(EntityFollowMode.BaetBack);
        // Set after set_follow_mode, which clears it, so that arrival requests the idle clip.
        ArrivedPlayStopAnim = true;
        m_Path.Add(point);
        if (m_DeltaSpeed == 0)
        {
            m_DeltaSpeed = -m_EntitySpeed;
            m_EntitySpeed *= 2;
        }
    }

    /// <summary>
    /// Works the same way as BeatBack, except that ArrivedPlayStopAnim stays false, so arrival does
    /// not request the idle clip.
    /// </summary>
    public void SnapeBack(Vector3 point)
    {
        if (HasEntityState(EntityStateIndex.ES_FROZEN))
        {
            Vector3 offset = point - transform.position;
            point += offset * 2;
            Ray ray = new Ray(transform.position + Vector3.up, offset.normalized);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, Vector3.Distance(point, transform.position), LayerDefine.MakeMask("Default", "AirWall")))
            {
                point = hit.point - ray.direction * 0.5f;
                point -= Vector3.up;
            }
        }
		CheckClearPath();
        set_follow_mode(EntityFollowMode.SnapeBack);
        m_Path.Add(point);
        if (m_DeltaSpeed == 0)
        {
            m_DeltaSpeed = -m_EntitySpeed;
            m_EntitySpeed *= 2;
        }
    }

    /// <summary>
    /// Only the first point of the path is used. The rush command is sent once here, because
    /// SendEntityMoveToServer suppresses every message while in RushTo. ProcessCommonMove moves at
    /// 8 times speed in this mode.
    /// </summary>
    public void RushTo(List<Vector3> path)
    {
        if (path.Count < 1) return;
        CheckClearPath();
        set_follow_mode(EntityFollowMode.RushTo);
        m_Path = new List<Vector3>();
        m_Path.Add(path[0]);
        FaceToTarget(path[0]);
        SendRushCommondToServer(path[0]);
    }

    /// <summary>
    /// The callback is assigned after set_follow_mode because that call clears it. Resetting
    /// m_LastSendTime lets the first heartbeat go out immediately.
    /// </summary>
    public void FollowPoint(Vector3 point, bool syncDir, OnArrivedDestination mArriveDesCallback)
    {
		CheckClearPath();
        set_follow_mode(EntityFollowMode.FollowPath);
        m_Path.Add(point);
        if (syncDir) FaceToTarget(point);
        m_ArriveDesCallback = mArriveDesCallback;        
        m_LastSendTime = 0;
    }

    /// <summary>
    /// 沿路径移动
    /// </summary>
    /// <param name="path">路径</param>
    public void FollowPath(List<Vector3> path)
    {
        FollowPath(path, null);
    }

    /// <summary>
    /// 沿路径移动
    /// </summary>
    /// <param name="path">路径</param>
    public void FollowPath(List<Vector3> path, OnArrivedDestination mArriveDesCallback)
    {
        // An empty path is ignored without changing the mode. Otherwise the list is copied, so
        // later changes the caller makes to its list do not affect the walk.
        if (path.Count <= 0) return;
        set_follow_mode(EntityFollowMode.FollowPath);
        m_ArriveDesCallback = mArriveDesCallback;
        m_Path = new List<Vector3>(path);
        FaceToTarget(m_Path[0]);
        m_LastSendTime = 0;
    }

    /// <summary>
    /// Direct steering for the main player: the offset is applied at once instead of being queued,
    /// and the mode stays FollowDir until FollowDirStop. Other entities only lose their path.
    /// </summary>
    public void FollowOffset(Vector3 offset)
    {
        if (m_Path != null) m_Path.Clear();
        if (!IsMainPlayer) return;
        set_follow_mode(EntityFollowMode.FollowDir);
        Vector3 target = cacheTransform.position + offset;
        FaceToTarget(target);
        _Move(offset);
        SendEntityMoveToServer(EMoveOpCodes.MSG_MOVE_HEARTBEAT);
    }

    /// <summary>
    /// Clears the arrival callback, so callers must set theirs after this call. m_DeltaSpeed is
    /// reset only when the mode actually changes to a non-knock-back mode. Base speed is reloaded
    /// from MoveSpeed on every call. For the main player, flag 0x00000200 is added on FollowPath
    /// and removed for any other mode; flag 0x00080000 works the same way for RushTo.
    /// </summary>
    protected virtual void set_follow_mode(EntityFollowMode mode)
    {
        EntityFollowMode old_mode = m_followMode;
        m_ArriveDesCallback = null;
        m_followMode = mode;
        if (mode != EntityFollowMode.None) m_ArrivedPlayStopAnim = false;
        if (old_mode != m_followMode)
        {
            if (m_followMode != EntityFollowMode.BaetBack && m_followMode != EntityFollowMode.SnapeBack) m_DeltaSpeed = 0;
            CheckTransAnimation();
        }
        m_EntitySpeed = GetValueT<float>("MoveSpeed", 5f);
        if (IsMainPlayer)
        {
            if (EntityFollowMode.FollowPath == m_followMode) EntityUtil.AddMoveFlag(this, 0x00000200);
            else EntityUtil.SubMoveFlag(this, 0x00000200);
            if (EntityFollowMode.RushTo == m_followMode) EntityUtil.AddMoveFlag(this, 0x00080000);
            else EntityUtil.SubMoveFlag(this, 0x00080000);
        }
    }

    protected string getMovingModeAnimation()
    {
        // Returns no clip while the 0x00010000 shaking flag is set. Above 2 units/s the run clip
        // is preferred, otherwise the walk clip, and each falls back to the other when it is
        // missing.
        if (EntityUtil.HasMoveFlag(this, 0x00010000)) return "";
        string clip_name = "";
        if (m_EntitySpeed > 2f)
        {
            clip_name = EntityUtil.GetEntityRunClipName(this);
            if (string.IsNullOrEmpty(clip_name)) clip_name = EntityUtil.GetEntityWalkClipName(this);
        }
        else
        {
            clip_name = EntityUtil.GetEntityWalkClipName(this);
            if (string.IsNullOrEmpty(clip_name)) clip_name = EntityUtil.GetEntityRunClipName(this);
        }
        return clip_name;
    }

    /// <summary>
    /// Nothing is done while frozen. Idle is chosen only after a stop that requested it, and
    /// knock-back modes get no clip. A clip that is already enabled is not restarted, so the
    /// periodic call from LateUpdate does not reset it. Idle cross-fades within its own layer,
    /// while move clips stop all others.
    /// </summary>
    protected void CheckTransAnimation()
    {
        if (HasEntityState(EntityStateIndex.ES_FROZEN)) return;
        string clip_name = "";
        if (m_followMode == EntityFollowMode.None)
        {
            if (m_ArrivedPlayStopAnim) clip_name = EntityUtil.GetEntityIdleClipName(this);
        }
        else if (EntityFollowMode.RushTo == m_followMode)
        {
            AnimationState state = GetAnimationState("rush");
            if (null == state || state.enabled) return;
            CrossFadeAnimation("rush", 0.01f);
            return;
        }
        else if (EntityFollowMode.FollowPath == m_followMode || EntityFollowMode.FollowDir == m_followMode)
        {
            clip_name = getMovingModeAnimation();
        }
        else return;
        if (string.IsNullOrEmpty(clip_name)) return;
        AnimationState animState = GetAnimationState(clip_name);
        if (null == animState || animState.enabled) return;
        if (m_followMode == EntityFollowMode.None) CrossFadeAnimation(clip_name, 0.01f, PlayMode.StopSameLayer);
        else CrossFadeAnimation(clip_name, 0.01f, PlayMode.StopAll);
    }

    public void FollowDirStop()
    {
        // Set before the mode change; set_follow_mode resets it only for modes other than None, so
        // idle is requested. Unlike FollowPathStop, this leaves m_Path as it is.
        ArrivedPlayStopAnim = true;
        OnDestinationArrived_SetFollowModeToNone();
        if (IsMainPlayer)
        {
            m_LastSendTime = 0;
            SendEntityMoveToServer(EMoveOpCodes.MSG_MOVE_STOP);
        }
    }

    public void FollowPathStop()
    {
        ArrivedPlayStopAnim = true;
        OnDestinationArrived_SetFollowModeToNone();
        if (m_Path != null) m_Path.Clear();
        if (IsMainPlayer)
        {
            m_LastSendTime = 0;
            SendEntityMoveToServer(EMoveOpCodes.MSG_MOVE_STOP);
        }
    }

    /// <summary>
    /// Reached through the InterruptMoving event as well as by direct calls. It clears the path
    /// and, for the main player, sends a stop message.
    /// </summary>
    public void InterruptTrans()
    {
        ArrivedPlayStopAnim = true;
        OnDestinationArrived_SetFollowModeToNone();
        if (m_Path != null) m_Path.Clear();
        if (IsMainPlayer)
        {
            m_LastSendTime = 0;
            SendEntityMoveToServer(EMoveOpCodes.MSG_MOVE_STOP);
        }
    }

    /// <summary>
    /// 实体面向目标
    /// </summary>
    /// <param name="target">目标地点</param>
    /// <param name="immed">是否立即转向</param>
    public void FaceToTarget(Vector3 target, bool immed)
    {
        // Flattens the target to the entity's height so that only yaw is computed. Turns under 1
        // degree, or immed, snap with LookAt; otherwise the relative yaw, brought within 180 by
        // AngleIn180, becomes the pending turn.
        target.y = cacheTransform.position.y;
        Vector3 dir = target - cacheTransform.position;
        if (dir == Vector3.zero) return;
        float angle;
        Quaternion quat = Quaternion.FromToRotation(cacheTransform.forward, dir);
        angle = quat.eulerAngles.y; //获取方向
        angle = MathTools.AngleIn180(angle);//将方向处理到180以内
        m_RotateAngle = 0;
        m_RotateFinalAngle = Quaternion.LookRotation(dir).eulerAngles.y;
        if (immed || Mathf.Abs(angle) < 1) cacheTransform.LookAt(target);
        else m_RotateAngle = angle;
    }

    public void FaceToTarget(Vector3 target)
    {
        FaceToTarget(target, false);
    }

    protected virtual void _Move(Vector3 offset)
    {
        // Every path step goes through here, so overriding it lets a subclass intercept all
        // movement. It marks the shadow for update.
        cacheTransform.position += offset;
        m_NeedUpdateShadow = true;
    }

    private void OnDestinationArrived_SetFollowModeToNone()
    {
        // The callback and flags are read before set_follow_mode, because that call clears the
        // callback and, for the main player, changes move flags. The events fire after the
        // callback has run.
        OnArrivedDestination callback = m_ArriveDesCallback;
        bool pushMe = EntityUtil.HasMoveFlag(this, 0x00002000);
        bool serverCtrl = EntityUtil.HasMoveFlag(this, (uint)EMOVE_STATUS.EMS_SERVERCTRL);
        set_follow_mode(EntityFollowMode.None);
        if (callback != null) callback();
        if (pushMe) TriggerEvent((int)EntityEvent.InterruptMoving, null);
        if (serverCtrl) TriggerEvent((int)EntityEvent.ServerControlMoveFinished, null);
    }

    public virtual void UpdateMove()
    {
        // Rotation runs first, so a turn started by reaching a waypoint begins on the same frame's
        // rotate step only on the next frame.
        ProcessRotate();
        ProcessCommonMove();
    }

    public virtual void LateUpdate()
    {
        if (!IsMainPlayer)
        {
            // Only non-main-player entities are moved and snapped to the ground from here.
            UpdateMove();
            CheckEntityOnGround();
        }

        if (m_NeedUpdateShadow)
        {
            UpdateShadowPosition();
            m_NeedUpdateShadow = false;
        }

        //移动和站立动作切换
        float time = Time.realtimeSinceStartup;
        if (time - m_LastCheckTransAnimationTime > ENTITY_MOVE_SYNC_TIME)
        {
            CheckTransAnimation();
            m_LastCheckTransAnimationTime = time;
        }        
    }

    protected void CheckEntityOnGround()
    {
        if (m_followMode == EntityFollowMode.None) return;
        // While moving, casts down from 4 units above over up to 100 units on the Default layer,
        // and snaps the entity to the hit. With no hit, the height is kept.
        Ray ray = new Ray(transform.position + Vector3.up * 4f, Vector3.down);
        int mask = LayerDefine.MakeMask("Default");
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, 100f, mask))
        {
            transform.position = hit.point;
        }
    }

    private void ProcessCommonMove()
    {
        if (0 != m_DeltaSpeed)
        {
            // Deceleration example: speed 10 with delta -5 and dt 0.02 loses 0.001 per frame. Once
            // the speed drops below 0, both values stop at zero.
            m_EntitySpeed += movingDeltaTime * (m_DeltaSpeed / 100f);
            if (m_EntitySpeed < 0)
            {
                m_EntitySpeed = 0;
                m_DeltaSpeed = 0;
            }
        }

        //移动      
        if (m_Path != null && m_Path.Count > 0)
        {
            Vector3 dest = m_Path[0];
            Vector3 dir = dest - cacheTransform.position;
            Vector3 move_dir = dir.normalized;
            float move_dis = m_EntitySpeed * movingDeltaTime;
            if (EntityFollowMode.RushTo == m_followMode)
            {
                // For example, speed 5 at dt 0.02 covers 0.8 units per frame in a rush, against
                // 0.1 units normally.
                move_dis = m_EntitySpeed * 8 * movingDeltaTime;
            }

            Vector3 leave = dir;
            // The arrival test ignores height, so a waypoint counts as reached once its horizontal
            // distance fits within this frame's step. The final _Move also corrects height.
            leave.y = 0;
            if (leave.magnitude <= move_dis)
            {
                _Move(dest - cacheTransform.position); //确保到达终点
                m_Path.RemoveAt(0); //删除已经到达的路径点
                if (m_Path.Count == 0) //已命中当前目标点
                {
                    m_Path = null;
                    if (IsMainPlayer)
                    {
                        m_LastSendTime = 0;
                        // Sent while still in the old mode, so a finished rush sends no stop
                        // message.
                        SendEntityMoveToServer(EMoveOpCodes.MSG_MOVE_STOP);
                    }
                    OnDestinationArrived_SetFollowModeToNone();
                }
                else   //朝向下一个位置
                {
                    FaceToTarget(m_Path[0]);
                    if (IsMainPlayer)
                    {
                        m_LastSendTime = 0;
                        // m_LastSendTime is zeroed so this heartbeat bypasses the 0.2 s throttle
                        // at each turn.
                        SendEntityMoveToServer(EMoveOpCodes.MSG_MOVE_HEARTBEAT);
                    }
                }
            }
            else
            {
                _Move(move_dir * move_dis);
                if (IsMainPlayer)
                {                    
                    SendEntityMoveToServer(EMoveOpCodes.MSG_MOVE_HEARTBEAT);       
                }
            }
        }
    }

    private void ProcessRotate()
    {
        if (Mathf.Abs(m_RotateAngle) > 0.1f)
        {
            // Turns at most m_RotateSpeed * dt degrees per frame. For example, 90 degrees at 1440
            // degrees/s with dt 0.02 turns 28.8 per frame and ends on the fourth frame with the
            // remaining 3.6. Angles of 0.1 degrees or less are left pending.
            float delta_rotate = m_RotateSpeed * movingDeltaTime;
            if (Mathf.Abs(m_RotateAngle) > delta_rotate)
            {
                delta_rotate = m_RotateSpeed * movingDeltaTime;
                float rotate = m_RotateAngle > 0 ? delta_rotate : -delta_rotate;
                m_RotateAngle -= rotate;
                cacheTransform.Rotate(0, rotate, 0);
            }
            else
            {
                cacheTransform.Rotate(0, m_RotateAngle, 0);
                m_RotateAngle = 0;
                if (Mathf.Abs(cacheTransform.rotation.eulerAngles.y - m_RotateFinalAngle) > 2) //修正角度
                    cacheTransform.rotation = Quaternion.Euler(0, m_RotateFinalAngle, 0); //有的缓动取不到角度为0的情况
            }
        }
    }

    private void SendRushCommondToServer(Vector3 point)
    {
        // Gated like SendEntityMoveToServer but without the RushTo check, which would block it
        // because RushTo has already set the mode. Stamping m_LastSendTime makes the heartbeat
        // throttle count from the rush.
        if (!IsMainPlayer) return;
        if (MapFieldType.Rest == RunHandler.CurrentMapFieldType || MapFieldType.FirstBattle == RunHandler.CurrentMapFieldType) return; // 进行第一次战斗，就不发了
        if (ServerSingleInstance.GameInstance.Me != null) return; // 观察者不发送自己的移动信息
        m_LastSendTime = Time.realtimeSinceStartup;
        PlayerMoveMentClientCmd data = default(PlayerMoveMentClientCmd);
        data.pid = EntityUtil.GetEntityId(EntityID);
        data.pos.XYZ = cacheTransform.position;
        data.dir = (ushort)ConfigUtil.EulerAngleToConfig(m_RotateFinalAngle);
        data.opcode = (byte)EMoveOpCodes.MSG_MOVE_RUSH;
        data.flag = (EntityUtil.GetMoveFlag(this) & (~0x00002000u)); //不发送被击飞标志
        Network.Message.SendCommand(ClientCmdFirstNumber.MOVE_CLIENTCMD, move_command.PLAYER_MOVEMENT_CLIENTCMD_CS, data);
    }

    /// <summary>
    /// Heartbeats within 0.2 s of the last send are dropped; for example, sends at 1.00 and 1.21 go
    /// out while 1.15 is dropped. STOP and other codes always pass, and STOP zeroes the timer so
    /// the next heartbeat goes out at once. STOP carries flag 1 instead of the current move flags.
    /// </summary>
    private void SendEntityMoveToServer(EMoveOpCodes op_code)
    {
        if (!IsMainPlayer) return;
        if (MapFieldType.Rest == RunHandler.CurrentMapFieldType || MapFieldType.FirstBattle == RunHandler.CurrentMapFieldType) return; // 进行第一次战斗，就不发了
        if (ServerSingleInstance.GameInstance.Me != null) return; // 观察者不发送自己的移动信息
        if (m_followMode == EntityFollowMode.RushTo) return; //猛冲的指令已经发送过了
        if (op_code == EMoveOpCodes.MSG_MOVE_HEARTBEAT)
        {
            if (EntityUtil.HasMoveFlag(this, 0x00002000)) return; //如果玩家处于被击飞状态则不向外发送移动信息
            if (EntityUtil.HasMoveFlag(this, 0x00010000)) return; //摇晃的状态不发送
            float time = Time.realtimeSinceStartup;
            if (time < m_LastSendTime + ENTITY_MOVE_SYNC_TIME) return; //发送频率控制器
            m_LastSendTime = time;
        }
        else if (op_code == EMoveOpCodes.MSG_MOVE_STOP) m_LastSendTime = 0;

        PlayerMoveMentClientCmd data = default(PlayerMoveMentClientCmd);
        data.pid = EntityUtil.GetEntityId(EntityID);
        data.pos.XYZ = cacheTransform.position;
        data.dir = (ushort)ConfigUtil.EulerAngleToConfig(m_RotateFinalAngle);
        data.opcode = (byte)op_code;
        data.flag = (EntityUtil.GetMoveFlag(this) & (~0x00002000u)); //不发送被击飞标志
        if (op_code == EMoveOpCodes.MSG_MOVE_STOP) data.flag = 0x00000001;
        Network.Message.SendCommand(ClientCmdFirstNumber.MOVE_CLIENTCMD, move_command.PLAYER_MOVEMENT_CLIENTCMD_CS, data);
    }

    public virtual void UpdateShadowPosition()
    {
        // Nothing is done while frozen, hidden or without an avatar; otherwise the position is
        // pushed to each shadow manager that exists.
        if (HasEntityState(EntityStateIndex.ES_FROZEN)) return;
        if (HasEntityState(EntityStateIndex.ES_HIDE)) return;
        if (null == GetAvatar()) return;
        if(EntityShadowManager.Me)EntityShadowManager.Me.SetEntityShadow(EntityID, cacheTransform.position);
        if(SDOperaEntityShadowManager.Me1)SDOperaEntityShadowManager.Me1.SetEntityShadow(EntityID, cacheTransform.position);
    }

    private void OnEntityStateChanged(object arg)
    {
        // Paralysis or freezing stops path and direct movement, while knock-back and rush moves
        // continue. Hiding or freezing also removes the shadow.
        bool run_mode = HasEntityState(EntityStateIndex.ES_PARALYSIS);
        run_mode = run_mode || HasEntityState(EntityStateIndex.ES_FROZEN);
        if (HasEntityState(EntityStateIndex.ES_HIDE) || HasEntityState(EntityStateIndex.ES_FROZEN)) RemoveShadow();
        if (!run_mode) return;
        if (EntityFollowMode.FollowDir == FollowMode)
        {
            FollowDirStop();
            return;
        }
        else if (EntityFollowMode.FollowPath == FollowMode)
        {
            FollowPathStop();
            return;
        }
    }

    private void RemoveShadow()
    {
        if (EntityShadowManager.Me) EntityShadowManager.Me.RemoveEntityShadow(EntityID);
        if (SDOperaEntityShadowManager.Me1) SDOperaEntityShadowManager.Me1.RemoveEntityShadow(EntityID);
    }
}
