/*
 * Exposes this GameObject's transform as an editor transform agent. It adds context menu items
 * that focus the editor camera on it or attach it to and detach it from the transform controller.
 */
using UnityEngine;

public class SDEditorTransformTargetAgent : MonoBehaviour, IEditorTransformAgent
{
    public Vector3 AgentPosition
    {
        get
        {
            return transform.position;
        }
        set
        {
            transform.position = value;
        }
    }

    public Quaternion AgentRotation
    {
        get
        {
            return transform.rotation;
        }
        set
        {
            transform.rotation = value;
        }
    }

    [ContextMenu("CameraFocusOnMe")]
    void CameraFocusOnMe()
    {
        // This needs SDEditorCameraController.Me, so an editor camera controller must have run
        // Awake and not been destroyed.
        SDEditorCameraController.Me.FocusTo(transform.position);
    }

    [ContextMenu("Attach To Editor Transform Controller")]
    void AttachToEditorTransformController()
    {
        SDEditorTransformController.Me.AttachTargetAgent(this);
    }

    [ContextMenu("Detach From Editor Transform Controller")]
    void DetachEditorTransformController()
    {
        // This has no effect unless this agent is the current target.
        SDEditorTransformController.Me.CheckAndDetachTargetAgent(this);
    }
}
