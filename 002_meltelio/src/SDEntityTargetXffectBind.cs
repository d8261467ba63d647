/*
 * Points chosen attractor fields of an Xft.EffectLayer on this object at an entity's transform,
 * and points them back at the effect itself when that entity is removed. Start looks up the target
 * first by m_EntityId, then by m_TempTarget, then by the debug target. It removes this component
 * when there is no layer or no target. It then subscribes to the static removal event, which
 * OnDestroy unsubscribes from; OnDestroy also destroys m_TempTarget.
 */
using UnityEngine;

public class SDEntityTargetXffectBind : MonoBehaviour
{
    public bool BindGravityObject = false;
    public bool BindLineEndObject = false;
    public bool BindFaceObject = false;
    public bool BindVortexObject = false;
    public bool BindAirObject = false;

    [HideInInspector]
    public ulong m_EntityId = 0;
    [HideInInspector]
    public GameObject m_TempTarget = null;


    // Use this for initialization
    public void Start()
    {
        Xft.EffectLayer layer = GetComponent<Xft.EffectLayer>();
        if (null == layer)
        {
            GameObject.DestroyImmediate(this);
            return;
        }

        Transform target_transform = null;

        SDEntityTargetEffect_ entity = SDEntityTargetEffect_.Find(m_EntityId);
        if (null != entity)
        {
            target_transform = entity.transform;
        }
        else if (null != m_TempTarget)
        {
            target_transform = m_TempTarget.transform;
        }
		else if (null != SDEffectDebugTarget.Me)
		{
			target_transform = SDEffectDebugTarget.Me.transform;
		}

        if (null == target_transform)
        {
            GameObject.DestroyImmediate(this);
            return;
        }

        if (BindGravityObject)
        {
            layer.GravityObject = target_transform;
        }
        else
        {
            // The flags are kept after binding, and OnEntityRemoved reads them to know which
            // fields to repoint.
            BindGravityObject = false;
        }

        if (BindLineEndObject)
        {
            layer.LineEndObj = target_transform;
        }
        else
        {
            BindLineEndObject = false;
        }

        if (BindFaceObject)
        {
            layer.FaceObject = target_transform;
        }
        else
        {
            BindFaceObject = false;
        }

        if (BindVortexObject)
        {
            layer.VortexObj = target_transform;
        }
        else
        {
            BindVortexObject = false;
        }

        if (BindAirObject)
        {
            layer.AirObject = target_transform;
        }
        else
        {
            BindAirObject = false;
        }

        // The subscription happens only after a successful bind, so only components that bound
        // something react to removals.
        SDEntityTargetEffect_.OnEntityRemoved += OnEntityRemoved;
    }

    void OnEntityRemoved(ulong entity_id)
    {
        if (entity_id != m_EntityId)
        {
            return;
        }

        Xft.EffectLayer layer = GetComponent<Xft.EffectLayer>();
        if (null == layer)
        {
            return;
        }

        // Each bound field is redirected to the effect's own transform, so it stops referring to
        // the removed entity.
        if (BindGravityObject)
        {
            layer.GravityObject = transform;
        }

        if (BindLineEndObject)
        {
            layer.LineEndObj = transform;
        }

        if (BindFaceObject)
        {
            layer.FaceObject = transform;
        }

        if (BindVortexObject)
        {
            layer.VortexObj = transform;
        }

        if (BindAirObject)
        {
            layer.AirObject = transform;
        }
    }

	public void OnDestroy()
	{
		SDEntityTargetEffect_.OnEntityRemoved -= OnEntityRemoved;

        // m_TempTarget is destroyed together with this component, so whoever sets it hands over
        // its lifetime.
        if (null != m_TempTarget)
        {
            GameObject.DestroyImmediate(m_TempTarget);
        }
	}
}
