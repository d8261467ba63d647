/*
 * Places and shakes the main camera rig and keeps a stack of camera modes. UpdateCamera moves the
 * root transform to the end of a virtual pole: it rises from the vehicle position by PillarHeight,
 * then runs out by PoleLength at a yaw and pitch, then drops or lifts by HangOffset. Each
 * LateUpdate writes the summed SDCameraShake result into the real camera's local position and
 * rotation under that root. A pushed mode must rank above the top mode, and None always sits at
 * the bottom. Entering or leaving OperaCamera swaps the Entity and SDOpera layers in the culling
 * mask.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SDCameraSystem : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it is null whenever no instance is alive;
    /// SDCameraShake checks for that.
    /// </summary>
    public static SDCameraSystem Me;

    public Transform m_CameraRoot;
    public Camera m_RealCamera;

    //计算偏移向量需要
    public Vector3 CameraVehiclePosition;
    public float PillarHeight;  //环心高度；
    public float PoleLength;    //环心长度；
    public float PoleYawAngle;
    public float PolePitchAngle;
    public float HangOffset;

    public float CameraYawAngle;
    public float CameraPitchAngle;
    public float CameraRollAngle;

    /// <summary>
    /// Seeding None here and in Clear gives TopCameraMode an element for Peek to return.
    /// </summary>
    void Awake()
    {
        Me = this;

        //必须固定添加一个模式，
        m_CameraModeStack.Push(SDCameraMode.None);
    }

    void OnDestroy()
    {
        Me = null;
    }

    void LateUpdate()
    {
        //默认模式不产生任何运小型为，只作为占位符使用；
        if (TopCameraMode == SDCameraMode.None)
            return;

        // The shared array is read here, before anything else can ask for it again.
        float[] all_result = SDCameraShake.GetAllShakeResult();

        //震动当前相机；
        m_RealCamera.transform.localPosition = new Vector3(all_result[0], all_result[1], all_result[2]);
        m_RealCamera.transform.localRotation = Quaternion.Euler(all_result[3], all_result[4], all_result[5]);
    }

    public SDCameraMode TopCameraMode
    {
        get
        {
            return m_CameraModeStack.Peek();
        }
    }
    public bool PushCameraMode(SDCameraMode mode)
    {
        // The modes are compared by enum value, so a mode goes on the stack only if it ranks
        // strictly above the current top. Pushing the same mode twice returns false the second
        // time and leaves the stack as it was.
        if (TopCameraMode < mode)
        {
            m_CameraModeStack.Push(mode);

            if (SDCameraMode.OperaCamera == mode)
            {
                m_RealCamera.cullingMask &= ~LayerDefine.MakeMask("Entity");
                m_RealCamera.cullingMask |= LayerDefine.MakeMask("SDOpera");
            }
            return true;
        }
        return false;
    }
    public void PopCameraMode(SDCameraMode mode)
    {
        // Pops only when the given mode is on top. Otherwise the call does nothing, and the
        // culling mask is not touched.
        if (TopCameraMode == mode)
        {
            m_CameraModeStack.Pop();

            if (SDCameraMode.OperaCamera == mode)
            {
                m_RealCamera.cullingMask &= ~LayerDefine.MakeMask("SDOpera");
                m_RealCamera.cullingMask |= LayerDefine.MakeMask("Entity");
            }
        }
    }
    public void RemoveCameraMode(SDCameraMode mode)
    {
        // Unlike PopCameraMode, this removes the mode wherever it sits in the stack. The opera
        // layers are swapped back without checking whether the mode was present.
        CollectionTools.RemoveStackElement(m_CameraModeStack, mode);

        if (SDCameraMode.OperaCamera == mode)
        {
            m_RealCamera.cullingMask &= ~LayerDefine.MakeMask("SDOpera");
            m_RealCamera.cullingMask |= LayerDefine.MakeMask("Entity");
        }
    }

    public void Clear()
    {
        CameraVehiclePosition = Vector3.zero;
        PillarHeight = 0;
        PoleLength = 0;
        PoleYawAngle = 0;
        PolePitchAngle = 0;
        HangOffset = 0;
        CameraYawAngle = 0;
        CameraPitchAngle = 0;
        CameraRollAngle = 0;
        m_CameraModeStack.Clear();
        //必须固定添加一个模式，
        m_CameraModeStack.Push(SDCameraMode.None);
    }

    //待扩展的只是YawAngle系数；
    public void UpdateCamera(bool look_at_pole_root)
    {
        Vector3 pole_root = CameraVehiclePosition;
        pole_root.y += PillarHeight;

        Vector3 camera_pos = pole_root;
        // Yaw 0 points along +x and 90 points along +z. Example: PoleLength 10, pitch 30 and yaw 0
        // give a horizontal reach of 8.66, so x gets 8.66, z gets 0 and y gets 5.
        float base_on_pitch_size = PoleLength * Mathf.Cos(PolePitchAngle * Mathf.Deg2Rad);

        camera_pos.z += Mathf.Sin(PoleYawAngle * Mathf.Deg2Rad) * base_on_pitch_size;
        camera_pos.x += Mathf.Cos(PoleYawAngle * Mathf.Deg2Rad) * base_on_pitch_size;
        camera_pos.y += PoleLength * Mathf.Sin(PolePitchAngle * Mathf.Deg2Rad);

        camera_pos.y += HangOffset;

        //更新相机挂件位置;
        m_CameraRoot.position = camera_pos;

        //更新相机挂件方向;
        if (look_at_pole_root)
        {
            // In this branch the Camera*Angle fields are ignored and the root faces the pole root.
            m_CameraRoot.LookAt(pole_root);
        }
        else
        {
            m_CameraRoot.localRotation = Quaternion.Euler(CameraPitchAngle, CameraYawAngle, CameraRollAngle);
        }
    }
    /// <summary>
    /// Stores the vehicle position first, so later shake distance checks use it too.
    /// </summary>
    public void UpdateCamera(Vector3 vehicle_pos, bool look_at_pole_root)
    {
        CameraVehiclePosition = vehicle_pos;
        UpdateCamera(look_at_pole_root);
    }

    //绘制计算偏移点的效果；
    void OnDrawGimzos()
    {
        //vehicle pos;
        Gizmos.color = Color.cyan;
        Gizmos.DrawWireSphere(CameraVehiclePosition, 0.3f);
        // The cube is centred at half the pillar height, so it spans from the vehicle position up
        // to the pole root.
        Gizmos.DrawWireCube(CameraVehiclePosition + Vector3.up * (PillarHeight / 2), new Vector3(0.2f, PillarHeight, 0.2f));

        Vector3 pole_root = CameraVehiclePosition;
        pole_root.y += PillarHeight;

        Vector3 camera_pos = pole_root;
        float base_on_pitch_size = PoleLength * Mathf.Cos(PolePitchAngle * Mathf.Deg2Rad);

        camera_pos.z += Mathf.Sin(PoleYawAngle * Mathf.Deg2Rad) * base_on_pitch_size;
        camera_pos.x += Mathf.Cos(PoleYawAngle * Mathf.Deg2Rad) * base_on_pitch_size;
        camera_pos.y += PoleLength * Mathf.Sin(PolePitchAngle * Mathf.Deg2Rad);

        Gizmos.DrawLine(pole_root, camera_pos);

        // mid keeps the pole end before HangOffset is applied, so the second line draws only the
        // hang segment.
        Vector3 mid = camera_pos;
        camera_pos.y += HangOffset;
        Gizmos.DrawLine(camera_pos, mid);

        //绘制相机
        if (m_RealCamera)
        {
            Gizmos.matrix = m_RealCamera.transform.localToWorldMatrix;
            Gizmos.DrawFrustum(m_RealCamera.transform.position, 45, 5, 0.1f, 1);
        }
    }

    /// <summary>
    /// These two entries run UpdateCamera from the inspector context menu, one for each orientation
    /// branch.
    /// </summary>
    [ContextMenu("Execute_UpdateCamera")]
    void UpdateCameraExec()
    {
        UpdateCamera(true);
    }

    [ContextMenu("Execute_UpdateCamera1")]
    void UpdateCameraExec1()
    {
        UpdateCamera(false);
    }

    /// <summary>
    /// This is the mode stack. Awake and Clear both push None onto it.
    /// </summary>
    Stack<SDCameraMode> m_CameraModeStack = new Stack<SDCameraMode>();
}
