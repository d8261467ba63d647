/*
 * Attaches an effect to a transform found by path under an entity, either once or continuously.
 * Start resolves the node. Clamp mode copies the node's transform, or only its position, once and
 * then removes this component. Otherwise the effect is parented to the node with its local
 * transform reset, or, with JustFollowAttachNode, left unparented and moved to the node's position
 * each LateUpdate. Removal of the tracked entity destroys the effect smoothly or at once, as the
 * two Destroy flags choose.
 */
using UnityEngine;

public class SDEffectBindToBone : SDEntityEffectTracker
{
	public bool DestroyEffectWhenEntityDestroyed = true;
	public bool NcAutoDestructWhenEntityDestroyed = true;
	public float DestroySmoothTime = 0.2f;
    public string BonePath;
    public bool IsClampEffect;
    public bool JustFollowAttachNode;
    public float BreakTime = -1.0f;

    protected float StartTime;

    protected Transform virtual_node = null;

    void SetVirtualNode()
    {
        SDEntityTargetEffect_ entity = SDEntityTargetEffect_.Find(EntityID);
        if (entity)
        {
            virtual_node = CoreUtility.findTransformX(entity.transform, BonePath);
        }
    }

	// Use this for initialization
	public virtual void Start () 
	{
        StartTime = Time.time;

        SetVirtualNode();
        if (IsClampEffect)
        {
            if (null != virtual_node)
            {
                if (!JustFollowAttachNode)
                {
					SDFXUtil.CopyTransformWithWorldScale(transform, virtual_node);
                }
                else
                {
                    transform.position = virtual_node.position;
                }
            }

			GameObject.DestroyImmediate(this);
			
			return;
		}
        else
        {
            if (JustFollowAttachNode)
            {
                return;
            }

            // If no node is found the effect keeps its current parent, but its local transform is
            // still reset below.
            if (null != virtual_node)
            {
                transform.parent = virtual_node;
            }

            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;
            transform.localScale = Vector3.one;
        }
	}

    public virtual void LateUpdate()
    {
        // A BreakTime at or below zero disables detaching. Once it is exceeded, the effect is
        // unparented every frame and no longer follows the node.
        if (BreakTime > 0.0f)
        {
            if (Time.time - StartTime > BreakTime)
            {
                transform.parent = null;
                return;
            }
        }

        if (!JustFollowAttachNode)
        {
            return;
        }

        if (null != virtual_node)
        {
            transform.position = virtual_node.position;
        }
    }

	//<summary>
	//自动销毁
	//<summary>
    protected override void OnEntityRemoved(ulong entity_id)
	{
        if (EntityID != entity_id)
        {
            return;
        }
		
		if (DestroyEffectWhenEntityDestroyed)
		{
			if (NcAutoDestructWhenEntityDestroyed)
			{
				SDFXUtil.AttachNcAutoDestruct(gameObject, 0.0f, DestroySmoothTime, true, false);
			}
			else
			{
				Destroy(gameObject);
			}
		}
	}
}
