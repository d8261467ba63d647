using UnityEngine;

/// <summary>
/// Helpers shared by the SD effect trackers.
/// </summary>
public static class SDFXUtil
{
    public static NcAutoDestruct AttachNcAutoDestruct(GameObject go, float life_time, float smooth_destroy_time, bool smooth_hide, bool mesh_filter_only_smooth_hide)
    {
        return NcAutoDestruct.CreateAutoDestruct(go, life_time, smooth_destroy_time, smooth_hide, mesh_filter_only_smooth_hide);
    }

    /// <summary>
    /// Ends the effect now: an NcAutoDestruct already on it has its lifetime cut to zero, otherwise
    /// one with zero lifetime is attached.
    /// </summary>
    public static void StartNcAutoDestruct(GameObject go, float smooth_destroy_time, bool smooth_hide)
    {
        NcAutoDestruct destruct = go.GetComponent<NcAutoDestruct>();
        if (null != destruct)
        {
            destruct.m_fLifeTime = 0.0f;
            return;
        }
        AttachNcAutoDestruct(go, 0.0f, smooth_destroy_time, smooth_hide, false);
    }

    /// <summary>
    /// True when the effect belongs to the main player: the entity above it in the hierarchy, or
    /// else the entity its tracker names.
    /// </summary>
    public static bool CheckIsMainPlayerValid(Component com)
    {
        SDEntityTargetEffect_ entity = com.GetComponentInParent<SDEntityTargetEffect_>();
        if (null == entity)
        {
            SDEntityEffectTracker tracker = com.GetComponentInParent<SDEntityEffectTracker>();
            if (null != tracker)
            {
                entity = SDEntityTargetEffect_.Find(tracker.EntityID);
            }
        }
        return null != entity && entity.IsMainPlayer;
    }

    /// <summary>
    /// World position and rotation only; the scale is left as it is.
    /// </summary>
    public static void CopyTransform(Transform dst, Transform src)
    {
        dst.position = src.position;
        dst.rotation = src.rotation;
    }

    /// <summary>
    /// World position, rotation and scale, so the effect matches a scaled-up model.
    /// </summary>
    public static void CopyTransformWithWorldScale(Transform dst, Transform src)
    {
        CopyTransform(dst, src);
        Vector3 world = src.lossyScale;
        Vector3 parent = null != dst.parent ? dst.parent.lossyScale : Vector3.one;
        dst.localScale = new Vector3(world.x / parent.x, world.y / parent.y, world.z / parent.z);
    }

    /// <summary>
    /// Looks at the point; when the direction is along the up vector, the current up is kept
    /// instead, as LookAt has no answer for it.
    /// </summary>
    public static void LookAtAdjustUpVector(Transform trans, Vector3 target, Vector3 up)
    {
        Vector3 dir = target - trans.position;
        if (dir.sqrMagnitude < 0.000001f)
        {
            return;
        }
        if (Vector3.Cross(dir, up).sqrMagnitude < 0.000001f)
        {
            up = trans.up;
        }
        trans.LookAt(target, up);
    }
}
