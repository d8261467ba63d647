/*
 * Provides two IEditorTransformAgent adapters and the holder of the current drag target. One
 * adapter only stores a position and rotation, and the other forwards both to a Transform. The
 * SDEditorTransformController singleton keeps one agent, which callers attach and detach. It
 * reports that agent's pose, or a zero position and identity rotation when no agent is attached.
 */
using UnityEngine;

public class EditorTransformAgent_Position : IEditorTransformAgent
{
    /// <summary>
    /// These values are plain storage; setting them moves no scene object.
    /// </summary>
    Vector3 m_Position;

    public Vector3 AgentPosition
    {
        get { return m_Position; }
        set { m_Position = value; }
    }

    Quaternion m_Rotation;
    public Quaternion AgentRotation
    {
        get { return m_Rotation; }
        set { m_Rotation = value; }
    }
}

public class EditorTransformAgent_Transform : IEditorTransformAgent
{
    /// <summary>
    /// Must be assigned before either property is read or written.
    /// </summary>
    public Transform m_Transform;
    public Vector3 AgentPosition
    {
        get { return m_Transform.position; }
        set { m_Transform.position = value; }
    }

    public Quaternion AgentRotation
    {
        get { return m_Transform.rotation; }
        set { m_Transform.rotation = value; }
    }
}

[AddComponentMenu("Editor Transform Controller")]
public class SDEditorTransformController : MonoBehaviour
{
    public static SDEditorTransformController Me;

    void Awake()
    {
        Me = this;
    }
    
    void OnDestroy()
    {
        Me = null;
    }

    Color m_Axis_X_color = Color.red;
    Color m_Axis_Y_color = Color.green;
    Color m_Axis_Z_color = Color.blue;

    Color m_Axis_RX_color = Color.red;
    Color m_Axis_RY_color = Color.green;
    Color m_Axis_RZ_color = Color.blue;

    bool m_Axis_X_locked = false;
    bool m_Axis_Y_locked = false;
    bool m_Axis_Z_locked = false;

    bool m_Axis_RX_locked = false;
    bool m_Axis_RY_locked = false;
    bool m_Axis_RZ_locked = false;

    //鼠标拖拽的目标；
    IEditorTransformAgent TargetAgent;

    /// <summary>
    /// Lets callers tell a real pose apart from the zero and identity defaults below.
    /// </summary>
    public bool HasTargetAgent
    {
        get { return null != TargetAgent; }
    }

    public Vector3 TargetAgentPosition    {        get        {            if (TargetAgent != null)            {                return TargetAgent.AgentPosition;            }            return Vector3.zero;        }    }
    public Quaternion TargetAgentRotation    {        get        {            if (TargetAgent != null)            {                return TargetAgent.AgentRotation;            }            return Quaternion.identity;        }    }


    /// <summary>
    /// Attaching replaces any current target. Detaching clears the target only when the given agent
    /// is the current one, so a stale agent cannot remove a newer target. ScreenToWorld uses the
    /// main camera at a fixed depth of 10.
    /// </summary>
    Vector3 ScreenToWorld(Vector2 screenPos)    {        return Camera.main.ScreenToWorldPoint(new Vector3(screenPos.x, screenPos.y, 10));    }    public void AttachTargetAgent(IEditorTransformAgent agent)    {        TargetAgent = agent;    }    public void CheckAndDetachTargetAgent(IEditorTransformAgent agent)    {        if (TargetAgent == agent)        {            TargetAgent = null;        }    }

    //距离上次鼠标的位置；
    Vector2 m_LastMousePos = new Vector2();

    bool m_Mouse0ButtonDowning = false; 
}
