using UnityEngine;

/// <summary>
/// A chain (beam) effect stretched from Origin to Target; without a target end it uses the fixed
/// points m_StartPoint and m_EndPoint.
/// </summary>
public class SDChainEffect : SDEntityEffectTracker
{
    public SDEffectTarget Origin;
    public EntityTargetVirtualNodeEnum OrginNode;
    public SDEffectTarget Target;
    public EntityTargetVirtualNodeEnum TargetNode;

    [HideInInspector]
    public Vector3 m_StartPoint;
    [HideInInspector]
    public Vector3 m_EndPoint;

    /// <summary>
    /// Follows both ends every frame: the effect sits at the start and faces the end.
    /// </summary>
    public virtual void LateUpdate()
    {
        if (Origin)
        {
            m_StartPoint = Origin.TargetPosition(OrginNode);
        }
        if (Target)
        {
            m_EndPoint = Target.TargetPosition(TargetNode);
        }

        transform.position = m_StartPoint;
        if (m_EndPoint != m_StartPoint)
        {
            transform.LookAt(m_EndPoint);
        }
    }
}
