/*
 * Turns local input into the main player's facing and movement, and applies server movement
 * messages. CanMove combines two cached gates with four global checks, and every input path checks
 * it first. The MoveFlag property handler and the entity-state event handler keep those two gates
 * current. FixedUpdate drives joystick movement each physics step: the stick angle becomes a world
 * direction through the camera yaw, and the player moves along a nav-mesh path. A server knockback
 * is stored as a single pending entry, and a one-shot timer applies it after a random delay of 0.5
 * to 0.8 seconds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MainPlayerMoveComponent : EntityComponent
{
    private MainPlayerCameraController m_cameraCtrl;
    private EntityTransComponent m_transComp;
    private MainPlayerSkillComponent m_mainSkillComp;
    private bool isAutoAddressing;

    public bool IsAutoAddressing
    {
        get
        {
            return isAutoAddressing;
        }
        set
        {
            isAutoAddressing = value;
        }
    }

    /// <summary>
    /// Resets both gates and the pending queue before caching sibling components, so a reused
    /// component starts clean. The handlers registered below read these cached components, and
    /// ConvertToFaceAngle needs the camera controller to be present.
    /// </summary>
    public override void OnInit()
    {
        isAutoAddressing = false;
        this.m_MoveFlagCanMove = true;
        this.m_EntityStateCanMove = true;
        this.m_DelayMovingList.Clear();
        this.m_transComp = this.GetComponent<EntityTransComponent>();
        this.m_cameraCtrl = this.GetComponent<MainPlayerCameraController>();
        this.m_mainSkillComp = this.GetComponent<MainPlayerSkillComponent>();
        this.RegisterEvent((int)EntityEvent.OnTouchClickScene, new UtilEventHandler(this.OnTouchClickScene));
        this.RegisterEvent((int)EntityEvent.DelayActiveMoveSync, new UtilEventHandler(this.OnDelayActiveMoveSync));
        this.ConnectProperty("MoveFlag", new UtilPropertyOnValueChanged(this.OnEntityMoveFlagChange));
        this.RegisterEvent((int)EntityEvent.EntityStateChanged, new UtilEventHandler(this.OnEntityStateChanged));
        this.RegisterEvent((int)EntityEvent.PlayerMoveSyncMsg, new UtilEventHandler(this.OnPlayerMoveSyncMsg));
        UtilGlobalEvent._RegisterEvent(GlobalEvent.JoyStickArrowClick, new UtilEventHandler(this.OnJoyStickArrowClick));
    }
    
    public override void OnShutDown()
    {
        UtilGlobalEvent._UnregisterEvent(GlobalEvent.JoyStickArrowClick, new UtilEventHandler(this.OnJoyStickArrowClick));
        this.m_cameraCtrl = null;
        this.m_transComp = null;
        this.m_mainSkillComp = null;
        isAutoAddressing = false;
        this.m_MoveFlagCanMove = true;
        this.m_EntityStateCanMove = true;
        this.m_DelayMovingList.Clear();
    }

    /// <summary>
    /// True only when every gate passes: the MoveFlag gate, the entity-state gate, the CannotMove
    /// bool state, operational input, the first-battle system, and the new-player guide when one
    /// exists. A missing guide panel imposes no restriction.
    /// </summary>
    public bool CanMove
    {
        get
        {
            if (!this.m_MoveFlagCanMove)
            {
                return false;
            }
            if (!this.m_EntityStateCanMove)
            {
                return false;
            }
            if (base.HasBoolState(StateBoolType.StateBoolType_CannotMove))
            {
                return false;
            }
            if (!TSingleton<SDOperaSystem>.Me.CanInput)
            {
                return false;
            }
            if (!TSingleton<FirstBattleSystem>.Me.CanMove)
            {
                return false;
            }
            if (NewPlayerGuidePanel.Me != null && !NewPlayerGuidePanel.Me.CanMove)
            {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Turns an arrow tap into a facing change without moving. The arrow's unit vector becomes a
    /// joystick angle, then a camera-relative yaw, and the player faces a point one unit ahead. arg
    /// must be a boxed int, and an unknown arrow value returns without turning.
    /// </summary>
    private void OnJoyStickArrowClick(object arg)
    {
        if (null == this.m_transComp)
        {
            return;
        }
        if (!this.CanMove)
        {
            return;
        }
        JoyStick.JoyStickArrowIndex joyStickArrowIndex = (JoyStick.JoyStickArrowIndex)((int)arg);
        Vector2 zero = Vector2.zero;
        switch (joyStickArrowIndex)
        {
            case JoyStick.JoyStickArrowIndex.ArrowUp:
                zero = Vector2.up;
                break;
            case JoyStick.JoyStickArrowIndex.ArrowDown:
                zero = -Vector2.up;
                break;
            case JoyStick.JoyStickArrowIndex.ArrowLeft:
                zero = -Vector2.right;
                break;
            case JoyStick.JoyStickArrowIndex.ArrowRight:
                zero = Vector2.right;
                break;
            default:
                return;
        }
        float angle = this.ConvertToFaceAngle(JoyStick.DirToJoyStickAngle(zero));
        Matrix4x4 identity = default(Matrix4x4);
        // This is a pure Y rotation with unit scale, so MultiplyVector(Vector3.forward) gives a
        // horizontal unit direction for the yaw.
        identity.SetTRS(Vector3.zero, Quaternion.Euler(0f, angle, 0f), new Vector3(1f, 1f, 1f));
        Vector3 dir = identity.MultiplyVector(Vector3.forward);
        this.m_transComp.FaceToTarget(base.transform.position + dir);
    }

    public void DirectionSyncJoyStick()
    {
        if (!JoyStick.IsDraging)
        {
            return;
        }
        if (null != this.m_transComp)
        {
            float angle = this.ConvertToFaceAngle(JoyStick.ForwardAngle);
            Matrix4x4 identity = default(Matrix4x4);
            identity.SetTRS(Vector3.zero, Quaternion.Euler(0f, angle, 0f), new Vector3(1f, 1f, 1f));
            Vector3 dir = identity.MultiplyVector(Vector3.forward);
            this.m_transComp.FaceToTarget(base.transform.position + dir, true);
        }
    }

    /// <summary>
    /// Maps a joystick angle to a world yaw by negating it and subtracting the camera yaw, then
    /// folds the result into [0, 360). Example: angle 90 with camera yaw 30 gives -120. C# % keeps
    /// the sign, so it stays -120, and adding 360 makes it 240.
    /// </summary>
    private float ConvertToFaceAngle(float angle)
    {
        float num = -angle - this.m_cameraCtrl.m_yawAngle;
        num %= 360f;
        if (num < 0f)
        {
            num += 360f;
        }
        return num;
    }

    /// <summary>
    /// Moves one physics step in the given direction. The step length is MoveSpeed times
    /// movingDeltaTime, so speed 6 at 0.02 s gives 0.12 units. The target goes through the nav-mesh
    /// path finder, and the offset is taken to the path's last point. An empty path means no
    /// movement this step.
    /// </summary>
    private void MoveFollowAngle(float angle)
    {
        float angle2 = this.ConvertToFaceAngle(angle);
        Matrix4x4 identity = default(Matrix4x4);
        identity.SetTRS(Vector3.zero, Quaternion.Euler(0f, angle2, 0f), new Vector3(1f, 1f, 1f));
        Vector3 b = identity.MultiplyVector(Vector3.forward);
        Vector3 a = this.m_transComp.MoveSpeed * b.normalized * this.m_transComp.movingDeltaTime;
        Vector3 position = base.transform.position;
        List<Vector3> path = new List<Vector3>();
        EntityUtil.NavMeshFindPath1(position, position + a, path);
        if (path.Count > 0)
        {
            this.m_transComp.FollowOffset(path[path.Count - 1] - position);
        }
    }

    private void MoveFollowJoyStick()
    {
        if (!this.CanMove)
        {
            return;
        }
        this.MoveFollowAngle(JoyStick.ForwardAngle);
    }

    /// <summary>
    /// Converts integer axis input into an angle measured from +X. acos of the dot product gives 0
    /// to 180 degrees, 57.29578 converts radians to degrees, and a negative y mirrors the result.
    /// Example: x=1, y=-1 normalizes to (0.707, -0.707), acos gives 45, and y&lt;0 turns it into
    /// 315.
    /// </summary>
    private void MoveFollow_WASD(int x, int y)
    {
        if (!this.CanMove)
        {
            return;
        }
        Vector2 vector = new Vector2((float)x, (float)y);
        vector.Normalize();
        float num = Mathf.Acos(Vector2.Dot(Vector2.right, vector)) * 57.29578f;
        if (y < 0)
        {
            num = 360f - num;
        }
        this.MoveFollowAngle(num);
    }

    private void OnTouchClickScene(object arg)
    {
        bool canMove = this.CanMove;
    }

    /// <summary>
    /// UI focus blocks movement only while the stick is not being dragged. Nothing moves outside
    /// the run handler.
    /// </summary>
    private void FixedUpdate()
    {
        if ((InputUtil.IsUIFocus && !JoyStick.IsDraging) || !this.CanMove)
        {
            return;
        }
        if (HandlerManager.CurrentHandlerType != HandlerType.RUNHANDLER)
        {
            return;
        }
        // A press with no push (Intensity 0) has no direction and does not walk.
        if (JoyStick.IsDraging && JoyStick.Intensity > 0f)
        {
            if (this.m_mainSkillComp)
            {
                this.m_mainSkillComp.ClearStoreSkill();
            }
            this.MoveFollowJoyStick();
            return;
        }
        // With the stick released, a direction-follow move is stopped so the player does not keep
        // walking. Other follow modes are left running.
        if (EntityFollowMode.FollowDir == this.m_transComp.FollowMode)
        {
            this.m_transComp.FollowDirStop();
        }
    }

    /// <summary>
    /// Any one of entity states 7, 1, 10 or 11 closes the entity-state gate, and only when none is
    /// set is it reopened. Every branch sets the same value, so the order of the checks does not
    /// change the result.
    /// </summary>
    private void OnEntityStateChanged(object arg)
    {
        if (base.HasEntityState(7))
        {
            this.m_EntityStateCanMove = false;
            return;
        }
        if (base.HasEntityState(1))
        {
            this.m_EntityStateCanMove = false;
            return;
        }
        if (base.HasEntityState(10))
        {
            this.m_EntityStateCanMove = false;
            return;
        }
        if (base.HasEntityState(11))
        {
            this.m_EntityStateCanMove = false;
            return;
        }
        this.m_EntityStateCanMove = true;
    }

    /// <summary>
    /// Called by the timer with the MoveNetType it was scheduled for. The pending entry is consumed
    /// before the type check, so a call whose type differs from the entry discards it without
    /// moving.
    /// </summary>
    private void OnDelayActiveMoveSync(object arg)
    {
        if (arg == null)
        {
            return;
        }
        if (this.m_DelayMovingList.Count <= 0)
        {
            return;
        }
        MoveNetType moveNetType = (MoveNetType)arg;
        DelayMovingInfo delayMovingInfo = this.m_DelayMovingList[0];
        this.m_DelayMovingList.Clear();
        if (delayMovingInfo.type != moveNetType)
        {
            return;
        }
        if (MoveNetType.MoveNetType_BeatBack == delayMovingInfo.type)
        {
            this.m_transComp.BeatBack(delayMovingInfo.pos);
            return;
        }
        if (MoveNetType.MoveNetType_SnapeBack == delayMovingInfo.type)
        {
            this.m_transComp.SnapeBack(delayMovingInfo.pos);
        }
    }

    /// <summary>
    /// arg must be a PlayerMoveMentClientCmd. With bit 8192 the player follows the sent position.
    /// Otherwise bit 131072 or 262144 schedules a delayed BeatBack or SnapeBack, and 131072 wins
    /// when both are set.
    /// </summary>
    private void OnPlayerMoveSyncMsg(object arg)
    {
        if (arg == null)
        {
            return;
        }
        var cmd = (PlayerMoveMentClientCmd)arg;

        // 设置移动态
        EntityUtil.SetMoveFlag(this, cmd.flag);
        if (EntityUtil.HasMoveFlag(this, 8192u))
        {
            // 主角进行移动
            bool need_sync_dir = PlayerMoveComponent.IsNeedSyncPlayerMoveDir(GetComponent<EntityBaseComponent>());
            this.m_transComp.FollowPoint(cmd.pos.XYZ, need_sync_dir);
        }
        else
        {
            if (0u != (cmd.flag & 131072u)) // 击退受击
            {
                var delayMovingInfo = new DelayMovingInfo();
                delayMovingInfo.type = MoveNetType.MoveNetType_BeatBack;
                // outTime uses realtimeSinceStartup, so it ignores the time scale.
                var delayTime = UnityEngine.Random.Range(0.5f, 0.8f);
                delayMovingInfo.outTime = Time.realtimeSinceStartup + delayTime;
                delayMovingInfo.pos = cmd.pos.XYZ;
                // Clearing before adding keeps at most one pending entry, so a newer knockback
                // replaces one that has not fired yet.
                this.m_DelayMovingList.Clear();
                this.m_DelayMovingList.Add(delayMovingInfo);
                TSingletonX<UtilGlobalTimer>.Me.AddOnceTimer(delayTime, () =>
                {
                    OnDelayActiveMoveSync(MoveNetType.MoveNetType_BeatBack);
                }, false);
            }
            else if (0u != (cmd.flag & 262144u)) // 弹飞击飞
            {
                var delayMovingInfo = new DelayMovingInfo();
                delayMovingInfo.type = MoveNetType.MoveNetType_SnapeBack;
                var delayTime = UnityEngine.Random.Range(0.5f, 0.8f);
                delayMovingInfo.outTime = Time.realtimeSinceStartup + delayTime;
                delayMovingInfo.pos = cmd.pos.XYZ;
                this.m_DelayMovingList.Clear();
                this.m_DelayMovingList.Add(delayMovingInfo);
                TSingletonX<UtilGlobalTimer>.Me.AddOnceTimer(delayTime, () =>
                {
                    OnDelayActiveMoveSync(MoveNetType.MoveNetType_SnapeBack);
                }, false);
            }
        }
    }

    /// <summary>
    /// The first gate follows the MoveFlag property and the second follows entity states. Both feed
    /// CanMove.
    /// </summary>
    private bool m_MoveFlagCanMove = true;
    private bool m_EntityStateCanMove = true;
    private List<DelayMovingInfo> m_DelayMovingList = new List<DelayMovingInfo>();

    /// <summary>
    /// newValue must be a boxed uint. Example: a value with 8192 set blocks input movement, while
    /// 131072 alone does not.
    /// </summary>
    public void OnEntityMoveFlagChange(string PropertyID, object oldValue, object newValue)
    {
        uint MoveFlag_Value = (uint)newValue;
        if ((MoveFlag_Value & 8192) != 0 || (MoveFlag_Value & 65536) != 0)
        {
            m_MoveFlagCanMove = false;
        }
        else
        {
            m_MoveFlagCanMove = true;
        }
    }
}
