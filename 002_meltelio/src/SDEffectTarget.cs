using UnityEngine;

/// <summary>
/// Something an effect can start from or fly to. By default the node is ignored and the target is
/// this object's own transform.
/// </summary>
public class SDEffectTarget : MonoBehaviour
{
    public virtual Transform TargetTransform(EntityTargetVirtualNodeEnum node)
    {
        return transform;
    }

    public virtual Vector3 TargetPosition(EntityTargetVirtualNodeEnum node)
    {
        return transform.position;
    }

    public virtual Quaternion TargetRotation(EntityTargetVirtualNodeEnum node)
    {
        return transform.rotation;
    }
}
