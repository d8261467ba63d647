using UnityEngine;

/// <summary>
/// What the editor transform controller drags: a world position and rotation.
/// </summary>
public interface IEditorTransformAgent
{
    Vector3 AgentPosition { get; set; }
    Quaternion AgentRotation { get; set; }
}
