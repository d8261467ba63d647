/*
 * Acts as an opera actor that drives the game camera, forwarding property and transform calls to
 * the SDCameraSystem singleton or its m_RealCamera. Each call returns quietly, or returns a zero
 * value, when either of those is missing. Start hides UI panels, depending on the current map
 * field type, and OnDestroy shows them again and removes the SDOpera camera mode. Float properties
 * are matched by exact name against eight camera settings; integer and string properties have no
 * names to match.
 */
using System;

using UnityEngine;

public class SD_Actor_Camera : SD_Actor
{
    public override void Start()
    {
        base.Start();
        // Name and HP panels stay open only on FirstBattle maps, and NPC talk bubbles are hidden
        // only on Rest maps.
        if( MapFieldType.FirstBattle != RunHandler.CurrentMapFieldType)
        {
            if (NamePanel.Me != null)
            {
                NamePanel.Me.ClosePanel();
            }
            if (MainPlayerHpPanel.Me != null)
            {
                MainPlayerHpPanel.Me.ClosePanel();
            }
        }
        if (MapFieldType.Rest == RunHandler.CurrentMapFieldType)
        {
            if (NpcTalkBubblePanel.Me != null)
            {
                NpcTalkBubblePanel.Me.ClosePanel();
            }
        }
    }

    public override void OnDestroy()
    {
        // All three panels are shown again here, whatever Start closed, after the SDOpera mode is
        // removed from the camera system.
        base.OnDestroy();

        if (null != SDCameraSystem.Me)
            SDCameraSystem.Me.RemoveCameraMode(SDCameraMode.SDOpera);
        if (NamePanel.Me != null)
        {
            NamePanel.Me.ShowPanel();
        }
        if (MainPlayerHpPanel.Me != null)
        {
            MainPlayerHpPanel.Me.ShowPanel();
        }
        if (NpcTalkBubblePanel.Me != null)
        {
            NpcTalkBubblePanel.Me.ShowPanel();
        }
    }

    public override void setFloat(string property, float value)
    {
        if (null == SDCameraSystem.Me)
            return;

        // Names are compared case-sensitively and an unknown name changes nothing, so "poleLength"
        // is ignored.
        if ( "CameraPitchAngle".Equals(property) )
            SDCameraSystem.Me.CameraPitchAngle = value;

        else if ( "CameraRollAngle".Equals(property) )
            SDCameraSystem.Me.CameraRollAngle = value;

        else if ( "CameraYawAngle".Equals(property) )
            SDCameraSystem.Me.CameraYawAngle = value;

        else if ( "HangOffset".Equals(property) )
            SDCameraSystem.Me.HangOffset = value;

        else if ( "PillarHeight".Equals(property) )
            SDCameraSystem.Me.PillarHeight = value;

        else if ( "PoleLength".Equals(property) )
            SDCameraSystem.Me.PoleLength = value;

        else if ( "PolePitchAngle".Equals(property) )
            SDCameraSystem.Me.PolePitchAngle = value;

        else if ( "PoleYawAngle".Equals(property) )
            SDCameraSystem.Me.PoleYawAngle = value;
    }

    public override float getFloat(string property)
    {
        if (null == SDCameraSystem.Me)
            return 0.0f;

        // An unknown name returns 0, the same value as when no camera system exists, so the two
        // cases can't be told apart from the result.
        if ( "CameraPitchAngle".Equals(property) )
            return SDCameraSystem.Me.CameraPitchAngle;

        else if ( "CameraRollAngle".Equals(property) )
            return SDCameraSystem.Me.CameraRollAngle;

        else if ( "CameraYawAngle".Equals(property) )
            return SDCameraSystem.Me.CameraYawAngle;

        else if ( "HangOffset".Equals(property) )
            return SDCameraSystem.Me.HangOffset;

        else if ( "PillarHeight".Equals(property) )
            return SDCameraSystem.Me.PillarHeight;

        else if ( "PoleLength".Equals(property) )
            return SDCameraSystem.Me.PoleLength;

        else if ( "PolePitchAngle".Equals(property) )
            return SDCameraSystem.Me.PolePitchAngle;

        else if ( "PoleYawAngle".Equals(property) )
            return SDCameraSystem.Me.PoleYawAngle;

        else
            return 0.0f;
    }

    /// <summary>
    /// The camera has no integer properties, so the value is dropped even when the camera system
    /// exists.
    /// </summary>
    public override void setInteger(string property, int value)
    {
        if (null == SDCameraSystem.Me)
            return;
    }

    /// <summary>
    /// Returns 0 whether or not the camera system exists.
    /// </summary>
    public override int getInteger(string property)
    {
        if (null == SDCameraSystem.Me)
            return 0;

        return 0;
    }

    public override void setString(string property, string value)
    {
        if (null == SDCameraSystem.Me)
            return;
    }

    public override string getString(string property)
    {
        if (null == SDCameraSystem.Me)
            return string.Empty;

        return string.Empty;
    }
    
    public override void setWorldPosition(Vector3 worldPosition)
    {
        if (null == SDCameraSystem.Me || null == SDCameraSystem.Me.m_RealCamera)
            return;

        // Writes the real camera's transform directly instead of going through the pitch, yaw and
        // pole settings above.
        SDCameraSystem.Me.m_RealCamera.transform.position = worldPosition;
    }

    public override Vector3 getWorldPostion()
    {
        if (null == SDCameraSystem.Me || null == SDCameraSystem.Me.m_RealCamera)
            return Vector3.zero;

        return SDCameraSystem.Me.m_RealCamera.transform.position;
    }

    public override void setWorldRotationEuler(Vector3 eulerAngle)
    {
        if (null == SDCameraSystem.Me || null == SDCameraSystem.Me.m_RealCamera)
            return;

        // Angles are in degrees, as Quaternion.Euler expects.
        SDCameraSystem.Me.m_RealCamera.transform.rotation = Quaternion.Euler(eulerAngle);
    }

    public override Vector3 getWorldRotationEuler()
    {
        if (null == SDCameraSystem.Me || null == SDCameraSystem.Me.m_RealCamera)
            return Vector3.zero;

        // Unity reports Euler angles in the 0 to 360 range, so a rotation set as (-30, 0, 0) reads
        // back as (330, 0, 0).
        return SDCameraSystem.Me.m_RealCamera.transform.rotation.eulerAngles;
    }

    public override void lookAt(Vector3 worldPosition)
    {
        if (null == SDCameraSystem.Me || null == SDCameraSystem.Me.m_RealCamera)
            return;

        // Turns the camera so its forward axis points at the position, using world up as the up
        // direction.
        SDCameraSystem.Me.m_RealCamera.transform.LookAt(worldPosition);
    }

    public override void setLocalPosition(Vector3 localPosition)
    {
        if (null == SDCameraSystem.Me || null == SDCameraSystem.Me.m_RealCamera)
            return;

        SDCameraSystem.Me.m_RealCamera.transform.localPosition = localPosition;
    }

    public override void setLocalRotationEuler(Vector3 eulerAngle)
    {
        if (null == SDCameraSystem.Me || null == SDCameraSystem.Me.m_RealCamera)
            return;

        SDCameraSystem.Me.m_RealCamera.transform.localRotation = Quaternion.Euler(eulerAngle);
    }

    public override void setLocalScale(float scale)
    {
        if (null == SDCameraSystem.Me || null == SDCameraSystem.Me.m_RealCamera)
            return;

        // Scales all three axes by the same amount, so 2 gives (2, 2, 2).
        SDCameraSystem.Me.m_RealCamera.transform.localScale = Vector3.one * scale;
    }
}
