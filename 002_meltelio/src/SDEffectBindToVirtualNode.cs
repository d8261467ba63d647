/*
 * Attaches an effect to one of an entity's named virtual nodes, with scale handled according to
 * the node chosen. Start resolves the node from EntityID and m_AttachVirtualNode. Clamp mode
 * copies the node once and removes this component, and normal mode parents the effect to the node.
 * JustFollowAttachNode mode leaves the effect unparented and copies the node position in
 * LateUpdate. Removal of the tracked entity destroys the effect according to the two Destroy
 * flags.
 */
using UnityEngine;

public class SDEffectBindToVirtualNode : SDEntityEffectTracker
{
	public bool DestroyEffectWhenEntityDestroyed = true;
	public bool NcAutoDestructWhenEntityDestroyed = true;
	public float DestroySmoothTime = 0.2f; 
	public EntityTargetVirtualNodeEnum m_AttachVirtualNode;
    public bool IsClampEffect;
    public bool JustFollowAttachNode;
    //when break time > 0, effect.transform.parent = null when time is out
    public float BreakTime = -1.0f;

    protected float StartTime;

    protected Transform virtual_node = null;

    void SetVirtualNode()
    {
        SDEntityTargetEffect_ entity = SDEntityTargetEffect_.Find(EntityID);
        if (entity)
        {
            virtual_node = entity.TargetTransform(m_AttachVirtualNode);
        }
    }

	// Use this for initialization
	public virtual void Start()
	{
        StartTime = Time.time;

		SetVirtualNode();
        if (IsClampEffect)
        {
            if (null != virtual_node)
            {
                if (!JustFollowAttachNode)
                {
                    // With en_Virtual_None the plain CopyTransform is used instead of the
                    // world-scale variant.
                    if (EntityTargetVirtualNodeEnum.en_Virtual_None != m_AttachVirtualNode)
                    {
                        SDFXUtil.CopyTransformWithWorldScale(transform, virtual_node);
                    }
                    else
                    {
                        SDFXUtil.CopyTransform(transform, virtual_node);
                    }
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

            // When no node is found the effect is left untouched. With en_Virtual_None its local
            // scale is kept after parenting, while for any other node it is reset to one.
            if (null != virtual_node)
            {
                transform.parent = virtual_node;

                transform.localPosition = Vector3.zero;
                transform.localRotation = Quaternion.identity;
                if (EntityTargetVirtualNodeEnum.en_Virtual_None != m_AttachVirtualNode)
                {
                    transform.localScale = Vector3.one;
                }
            }		   
        }
	}

    public virtual void LateUpdate()
    {
        // A BreakTime at or below zero disables detaching. Once it is exceeded, the effect is
        // unparented every frame and stops following.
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
        // Only the removal of the entity this effect tracks leads to destruction.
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
