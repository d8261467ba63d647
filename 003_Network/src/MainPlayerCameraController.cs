/*
 * Third-person camera for the main player. Touch gestures change the distance and angles held in
 * fields, map config supplies pitch and yaw, and each UpdateCamera call writes these into
 * SDCameraSystem. OnInit subscribes to gestures and the RunHandler_Enter global event, and
 * OnShutDown unsubscribes both and removes the ThirdPerson mode. UpdateCamera writes nothing
 * outside the run handler or when ThirdPerson is not the top mode.
 */
using System.Collections.Generic;
using UnityEngine;

public class MainPlayerCameraController : EntityComponent
{
    /// <summary>
    /// OnInit resets every one of these except m_height, so inspector edits to them do not survive
    /// init.
    /// </summary>
    public float m_yawAngle = 0f;
    public float m_dist = 8.0f;
    public float m_pitchAngle = 45.0f;
    public float m_height = 1.3f;
    public float m_pinchSpeed = 0.03f;
    public float m_angleSpeed = 0.2f;

    /// <summary>
    /// Moves closer by deltaPinch times m_pinchSpeed, never below 0.1; for example, a deltaPinch of
    /// 100 at 0.03 moves 3 units closer.
    /// </summary>
    private void OnPinchIn(Gesture gesture)
    {
        m_dist -= gesture.deltaPinch * m_pinchSpeed;
        if (m_dist < 0.1f)
        {
            m_dist = 0.1f;
        }
    }

    /// <summary>
    /// Moves out by the same amount, capped at 50.
    /// </summary>
    private void OnPinchOut(Gesture gesture)
    {
        m_dist += gesture.deltaPinch * m_pinchSpeed;
        if (m_dist > 50.0f)
        {
            m_dist = 50.0f;
        }
    }

    /// <summary>
    /// Angles are not clamped here; a delta of (10, 20) at speed 0.2 adds 2 to yaw and 4 to pitch.
    /// </summary>
    private void OnTwoFiguresSwipe(Gesture gesture)
    {
        Vector2 v = gesture.deltaPosition;
        m_pitchAngle += v.y * m_angleSpeed;

        m_yawAngle += v.x * m_angleSpeed;
    }
    private void OnTwoFinguresDoubleTap(Gesture gesture)
    {
        // The height resets to 1.0, not the 1.3 field default, and the map's pitch and yaw are
        // restored afterward.
        m_height = 1.0f;
        m_dist = 8.0f;
        SetYawPitchAngle();
    }
    public override void OnInit()
    {
        m_dist = 8.0f;
        m_pitchAngle = 45.0f;
        m_yawAngle = 0.0f;

        m_pinchSpeed = 0.03f;
        m_angleSpeed = 0.2f;

        TSingletonX<UtilGlobalEvent>.Me.RegisterEvent(GlobalEvent.RunHandler_Enter, OnRunHandler_Enter);
        if (null != EasyTouchEventListener.Me)
        {
            EasyTouchEventListener.Me.onPinchIn.Add(new EasyTouch.PinchInHandler(OnPinchIn));
            EasyTouchEventListener.Me.onPinchOut.Add(new EasyTouch.PinchOutHandler(OnPinchOut));
            EasyTouchEventListener.Me.onSwipe2Fingers.Add(new EasyTouch.Swipe2FingersHandler(OnTwoFiguresSwipe));
            EasyTouchEventListener.Me.onDoubleTap2Fingers.Add(new EasyTouch.DoubleTap2FingersHandler(OnTwoFinguresDoubleTap));
        }

        // A nonzero MapID means a map is already set, so its angles are applied now instead of on
        // the next enter event.
        if (0 != GetValueT<uint>("MapID"))
        {
            OnRunHandler_Enter(null);
        }

        // rotate_x of the CAMERA entry becomes the default distance, whereas per-map entries use
        // rotate_x as pitch.
        SceneEnvConfig config = RCD.SelectDic<string, SceneEnvConfig>("CAMERA"); 
        if (null != config)
        {
            m_dist = config.rotate_x;
        }
    }

    public override void OnShutDown()
    {
        UtilGlobalEvent._UnregisterEvent(GlobalEvent.RunHandler_Enter, OnRunHandler_Enter);

        if (null != EasyTouchEventListener.Me)
        {
            // Removing a newly made delegate works because delegates for the same method and
            // target compare equal.
            EasyTouchEventListener.Me.onPinchIn.Remove(new EasyTouch.PinchInHandler(OnPinchIn));
            EasyTouchEventListener.Me.onPinchOut.Remove(new EasyTouch.PinchOutHandler(OnPinchOut));
            EasyTouchEventListener.Me.onSwipe2Fingers.Remove(new EasyTouch.Swipe2FingersHandler(OnTwoFiguresSwipe));
            EasyTouchEventListener.Me.onDoubleTap2Fingers.Remove(new EasyTouch.DoubleTap2FingersHandler(OnTwoFinguresDoubleTap));
        }

        if (null != SDCameraSystem.Me)
        {
            SDCameraSystem.Me.RemoveCameraMode(SDCameraMode.ThirdPerson);
        }
    }

    void OnRunHandler_Enter(object arg)
    {
        SetYawPitchAngle();
    }

    void SetYawPitchAngle()
    {
        MapData map = RCD.MapData(GetValueT<uint>("MapID"));
        if (null == map)
        {
            return;
        }

        SceneEnvConfig config = RCD.SelectDic<string, SceneEnvConfig>(map.ResourceName);
        if (null == config)
        {
            return;
        }

        m_pitchAngle = config.rotate_x;
        m_yawAngle = config.rotate_y;
    }

    public void UpdateCamera()
    {
        if (HandlerType.RUNHANDLER != HandlerManager.CurrentHandlerType)
        {
            return;
        }

        if (null == SDCameraSystem.Me)
        {
            return;
        }

        SDCameraSystem.Me.PushCameraMode(SDCameraMode.ThirdPerson);
        // If a different mode is on top after the push, no camera values are written this call.
        if (SDCameraMode.ThirdPerson != SDCameraSystem.Me.TopCameraMode)
        {
            return;
        }

        SDCameraSystem.Me.CameraVehiclePosition = this.transform.position;

        SDCameraSystem.Me.PillarHeight = m_height;
        // The stretch distance is added on top of the gesture-controlled distance.
        SDCameraSystem.Me.PoleLength = (m_dist + SDCameraStretch.StretchDistance);

        SDCameraSystem.Me.PoleYawAngle = m_yawAngle;
        SDCameraSystem.Me.PolePitchAngle = m_pitchAngle;

        SDCameraSystem.Me.HangOffset = 0f;

        SDCameraSystem.Me.CameraYawAngle = 0f;
        SDCameraSystem.Me.CameraPitchAngle = 0f;
        SDCameraSystem.Me.CameraRollAngle = 0f;
        SDCameraSystem.Me.UpdateCamera(true);
    }
}
