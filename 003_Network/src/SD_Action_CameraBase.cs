/*
 * Timeline actions that drive the shared camera system. Most of them act only while the
 * resource-preloader mode is on top of the camera mode stack. They write camera-rig values
 * (vehicle position, pillar, pole, hang offset, camera angles) into SDCameraSystem.Me and call
 * UpdateCamera at once, so the new view shows in the same frame. Others add layers to the real
 * camera's culling mask, follow an actor on every tick, or move the vehicle toward a point at a
 * fixed speed and derive their own Duration. Editor gizmos draw the configured rig.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Shared base that gives every camera action the same cyan editor icon color.
/// </summary>
public class SD_Action_CameraBase : SD_Action
{
    public override Color _editor_icon_color
    {
        get { return Color.cyan; }
    }
}

public class SD_Action_SetupSDCameraSystem : SD_Action_CameraBase
{
    public Vector3 CameraVehiclePosition = Vector3.zero;
    public float PillarHeight;
    public float PoleLength = 10f;
    public float PoleYawAngle = 225f;
    public float PolePitchAngle = 45f;
    public bool LookAtPoleRoot = true;
    public float HangOffset = 0f;
    public float CameraYawAngle;
    public float CameraPitchAngle;
    public float CameraRollAngle;

    /// <summary>
    /// Layer names are OR'ed into the existing culling mask, so layers are only ever added, never
    /// removed.
    /// </summary>
    public List<string> m_AdditiveLayerMask = new List<string>();

    public override void start()
    {
        base.start();

        if (null == SDCameraSystem.Me)
            return;

        // The preloader mode is pushed only when it is not already on top, so repeated setups
        // don't stack it twice.
        if (SDCameraMode.CM_ResPreloader != SDCameraSystem.Me.TopCameraMode)
        {
            SDCameraSystem.Me.PushCameraMode(SDCameraMode.CM_ResPreloader);
        }

        if (SDCameraMode.CM_ResPreloader == SDCameraSystem.Me.TopCameraMode && SDCameraSystem.Me.m_RealCamera)
        {
            int mask = SDCameraSystem.Me.m_RealCamera.cullingMask;
            foreach (string layer in m_AdditiveLayerMask)
            {
                mask |= LayerDefine.MakeMask(layer);
            }

            SDCameraSystem.Me.m_RealCamera.cullingMask = mask;
        }

        // 马上更新一次相机，不然等到当前帧结束，所有逻辑更新完毕以后才会更新，会看到一个场景里的不和谐画面
        if (SDCameraMode.CM_ResPreloader == SDCameraSystem.Me.TopCameraMode)
        {
            // A zero position leaves the current vehicle position as it is, so the origin itself
            // can't be set as a target here.
            if (Vector3.zero != CameraVehiclePosition)
            {
                SDCameraSystem.Me.CameraVehiclePosition = CameraVehiclePosition;
            }

            SDCameraSystem.Me.PillarHeight = PillarHeight;
            SDCameraSystem.Me.PoleLength = PoleLength;
            SDCameraSystem.Me.PoleYawAngle = PoleYawAngle;
            SDCameraSystem.Me.PolePitchAngle = PolePitchAngle;
            SDCameraSystem.Me.HangOffset = HangOffset;
            SDCameraSystem.Me.CameraYawAngle = CameraYawAngle;
            SDCameraSystem.Me.CameraPitchAngle = CameraPitchAngle;
            SDCameraSystem.Me.CameraRollAngle = CameraRollAngle;

            SDCameraSystem.Me.UpdateCamera(LookAtPoleRoot);
            // 因为这个Action需要保持为默认的“每帧更新相机”，所以持续时间设为0
            Duration = 0;
        }
    }

    public override void OnGUI() { }

    public override void OnDrawGizmos()
    {
        base.OnDrawGizmos();

        Gizmos.color = Color.cyan;
        Gizmos.DrawWireSphere(CameraVehiclePosition, 0.3f);
        // The cube is centred half-way up, so it spans exactly from the vehicle position to the
        // pillar top.
        Gizmos.DrawWireCube(CameraVehiclePosition + Vector3.up * PillarHeight * 0.5f, new Vector3(0.2f, PillarHeight, 0.2f));
        Vector3 poleTop = CameraVehiclePosition;
        poleTop.y += PillarHeight;
        Vector3 pivot = poleTop;
        // The pole end comes from spherical angles: the horizontal length PoleLength·cos(pitch) is
        // split into x by cos(yaw) and z by sin(yaw), and the height is PoleLength·sin(pitch).
        // With the defaults 10, 225° and 45°, xzlen ≈ 7.07, so x ≈ -5, z ≈ -5 and y ≈ +7.07.
        float xzlen = PoleLength * Mathf.Cos(PolePitchAngle * Mathf.Deg2Rad);
        pivot.z += Mathf.Sin(PoleYawAngle * Mathf.Deg2Rad) * xzlen;
        pivot.x += Mathf.Cos(PoleYawAngle * Mathf.Deg2Rad) * xzlen;
        pivot.y += PoleLength * Mathf.Sin(PolePitchAngle * Mathf.Deg2Rad);
        Gizmos.DrawLine(poleTop, pivot);
        Vector3 oldpivot = pivot;
        // HangOffset moves the camera point up or down from the pole end; the second line draws
        // that hang.
        pivot.y += HangOffset;
        Gizmos.DrawLine(pivot, oldpivot);

        // Matches the two orientations that UpdateCamera is given through LookAtPoleRoot: facing
        // back toward the pillar top, or fixed Euler angles.
        if (LookAtPoleRoot)
            Gizmos.matrix = Matrix4x4.TRS(pivot, Quaternion.LookRotation((poleTop - pivot).normalized, Vector3.up), Vector3.one);
        else
            Gizmos.matrix = Matrix4x4.TRS(pivot, Quaternion.Euler(CameraPitchAngle, CameraYawAngle, CameraRollAngle), Vector3.one);
        Gizmos.DrawFrustum(pivot, 45f, 5f, 0.1f, 1f);
    }

    public override string GetToolTips()
    {
        return base.GetToolTips() + "\n 设置相机系统基本参数";
    }
}

public class SD_Action_CameraCullMask : SD_Action_CameraBase
{
    /// <summary>
    /// Layer names added to the real camera's culling mask. Unlike the setup action, this applies
    /// in any camera mode.
    /// </summary>
    public List<string> m_LayerMask = new List<string>();

    public override void start()
    {
        base.start();

        if(null != SDCameraSystem.Me && SDCameraSystem.Me.m_RealCamera)
        {
            int mask = SDCameraSystem.Me.m_RealCamera.cullingMask;
            foreach (string layer in m_LayerMask)
            {
                mask |= LayerDefine.MakeMask(layer);
            }

            SDCameraSystem.Me.m_RealCamera.cullingMask = mask;
        }
    }

    public override string GetToolTips()
    {
        return base.GetToolTips() + "\n 附加相机裁剪";
    }
}

public class SD_Action_SetCameraVehiclePosition : SD_Action_CameraBase
{
    public Vector3 VehiclePosition = Vector3.zero;

    public override void start()
    {
        base.start();

        // A zero position counts as unset, and the action does nothing.
        if (Vector3.zero == VehiclePosition)
            return;

        if(null == SDCameraSystem.Me || SDCameraMode.CM_ResPreloader != SDCameraSystem.Me.TopCameraMode)
        {
            return;
        }

        SDCameraSystem.Me.CameraVehiclePosition = VehiclePosition;

        // 马上更新一次相机，不然等到当前帧结束，所有逻辑更新完毕以后才会更新，会看到一个场景里的不和谐画面
        SDCameraSystem.Me.UpdateCamera(true);
    }

    public override string GetToolTips()
    {
        return base.GetToolTips() + "\n 设置摄像车位置到：" + VehiclePosition.ToString();
    }

    public override void OnDrawGizmos()
    {
        base.OnDrawGizmos();
        Gizmos.color = Color.cyan;
        Gizmos.DrawWireCube(VehiclePosition, Vector3.one * 0.3f);
    }
}

public class SD_Action_SetCameraVehiclePositionByActor : SD_Action_CameraBase
{
    public int FollowActorId = 0;

    public override void start()
    {
        base.start();

        SD_Actor followActor = Timeline.getActorById(FollowActorId);
        // A missing actor sets Duration to 0 so the action ends. A wrong camera mode only returns
        // and leaves Duration unchanged.
        if (null == followActor)
        {
            Duration = 0;
            return;
        }

        if (null == SDCameraSystem.Me || SDCameraMode.CM_ResPreloader != SDCameraSystem.Me.TopCameraMode)
        {
            return;
        }

        SDCameraSystem.Me.CameraVehiclePosition = followActor.getWorldPostion();

        // 马上更新一次相机，不然等到当前帧结束，所有逻辑更新完毕以后才会更新，会看到一个场景里的不和谐画面
        SDCameraSystem.Me.UpdateCamera(true);
    }


    public override string GetToolTips()
    {
        return base.GetToolTips() + "\n 设置摄像车位置到：Actor " + FollowActorId.ToString();
    }
}

public class SD_Action_CameraVehiclePositionFollowActor : SD_Action_CameraBase
{
    public int FollowActorId = 0;

    public override void start()
    {
        base.start();

        SD_Actor followActor = Timeline.getActorById(FollowActorId);
        if (null == followActor)
        {
            Duration = 0;
            return;
        }

        if (null == SDCameraSystem.Me || SDCameraMode.CM_ResPreloader != SDCameraSystem.Me.TopCameraMode)
        {
            return;
        }

        SDCameraSystem.Me.CameraVehiclePosition = followActor.getWorldPostion();

        // 马上更新一次相机，不然等到当前帧结束，所有逻辑更新完毕以后才会更新，会看到一个场景里的不和谐画面
        SDCameraSystem.Me.UpdateCamera(true);
    }

    /// <summary>
    /// Each tick reads the actor's position again. A wrong camera mode returns true, which keeps
    /// the action alive without moving the camera; a missing actor ends the action.
    /// </summary>
    public override bool tick()
    {
        if (null == SDCameraSystem.Me || SDCameraMode.CM_ResPreloader != SDCameraSystem.Me.TopCameraMode)
        {
            return true;
        }

        SD_Actor followActor = Timeline.getActorById(FollowActorId);
        if (null == followActor)
        {
            Duration = 0;
            return false;
        }

        SDCameraSystem.Me.CameraVehiclePosition = followActor.getWorldPostion();
        // 马上更新一次相机，不然等到当前帧结束，所有逻辑更新完毕以后才会更新，会看到一个场景里的不和谐画面
        SDCameraSystem.Me.UpdateCamera(true);
        return true;
    }

    public override string GetToolTips()
    {
        return base.GetToolTips() + "\n 设置摄像车跟随: Actor " + FollowActorId.ToString();
    }
}

public class SD_Action_CameraVehicleMoveToPoint : SD_Action_CameraBase
{
    public Vector3 VehiclePosition = Vector3.zero;

    public float m_MoveSpeed = 3f;

    public override void start()
    {
        base.start();

        // A zero target or a speed below 0.01 ends the action at once, which also keeps the
        // division below away from near-zero speeds.
        if (Vector3.zero == VehiclePosition || m_MoveSpeed < 0.01f)
        {
            Duration = 0f;
            return;
        }

        if (null == SDCameraSystem.Me)
            return;

        // Travel time plus one second of slack, measured from the vehicle position at start; for
        // example 12 units at speed 3 gives 4 + 1 = 5 seconds.
        Duration = Vector3.Distance(VehiclePosition, SDCameraSystem.Me.CameraVehiclePosition) / m_MoveSpeed + 1f;
    }

    public override bool tick()
    {
        if (null == SDCameraSystem.Me || SDCameraMode.CM_ResPreloader != SDCameraSystem.Me.TopCameraMode)
        {
            return true;
        }

        Vector3 delta = VehiclePosition - SDCameraSystem.Me.CameraVehiclePosition;
        float olddis = delta.magnitude;
        delta.Normalize();
        // One step is speed times the timeline's delta time, along the direction to the target.
        delta *= Timeline.deltaTime * m_MoveSpeed;
        // When the remaining distance is shorter than one step, the vehicle snaps onto the target
        // and returns false so it never overshoots. For example, 0.05 left with a step of 0.1
        // lands exactly on VehiclePosition.
        if (olddis < delta.magnitude)
        {
            SDCameraSystem.Me.UpdateCamera(VehiclePosition, true);
            return false;
        }

        SDCameraSystem.Me.UpdateCamera(SDCameraSystem.Me.CameraVehiclePosition + delta, true);
        return true;
    }

    public override void OnDrawGizmos()
    {
        base.OnDrawGizmos();

        Gizmos.color = Color.cyan;
        Gizmos.DrawWireCube(VehiclePosition, Vector3.one * 0.3f);
    }
}
