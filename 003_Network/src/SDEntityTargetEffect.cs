/*
 * Adapts effect targeting to entities. A virtual-node enum value is mapped by name to a transform
 * on the entity's avatar, with fallbacks for two right-hand nodes and then the base class.
 * Position and rotation are read from that transform. Events and the main-player flag are passed
 * to the EntityBaseComponent on the same object.
 */
using UnityEngine;

public class SDEntityTargetEffect : SDEntityTargetEffect_
{
	/// <summary>
	/// Node enum values index this table directly, so its order must follow the enum.
	/// </summary>
	public static string[] EntityTargetVirtualNodeEnum_STRING = new string[]
	{
		"<null>",
		"root",
		"right_hand1",
		"left_hand1",
		"right_foot",
		"left_foot",
		"head",
		"effece",
		"right_hand1.weapon_effect",
		"right_hand1.weapon_trail",
		"left_hand1.weapon_effect",
		"left_hand1.weapon_trail",
		"sheath",
		"head2",
		"",
		""
	};
	public override ulong EntityId
	{
		get
		{
			return base.GetComponent<EntityBaseComponent>().get_entityid();
		}
	}
	public override Transform TargetTransform(EntityTargetVirtualNodeEnum node)
	{
		// The self node returns this object's transform without an avatar lookup.
		if (node == EntityTargetVirtualNodeEnum.EntityTargetVirtualNode_self)
		{
			return base.transform;
		}
		IAvatarComponent entityAvatarComponent = EntityUtil.GetEntityAvatarComponent(base.gameObject);
		if (entityAvatarComponent != null)
		{
			Transform transform = entityAvatarComponent._GetVirtualNode(EntityTargetVirtualNodeEnum_STRING[(int)node]);
			if (null != transform)
			{
				return transform;
			}
			// For the right-hand weapon effect and trail nodes, a missing node falls back to the
			// named left-hand node before the base lookup.
			if (EntityTargetVirtualNodeEnum.EntityTargetVirtualNode_right_hand_1_weapon_effect1 == node)
			{
				transform = entityAvatarComponent._GetVirtualNode("left_hand1.weapon_effect1");
				if (null != transform)
				{
					return transform;
				}
			}
			else if (EntityTargetVirtualNodeEnum.EntityTargetVirtualNode_right_hand_1_trail_effect1 == node)
			{
				transform = entityAvatarComponent._GetVirtualNode("left_hand1.weapon_trail1");
				if (null != transform)
				{
					return transform;
				}
			}
		}
		return base.TargetTransform(node);
	}
	public override Vector3 TargetPosition(EntityTargetVirtualNodeEnum node)
	{
		// Goes through this class's TargetTransform so its fallbacks apply. The base result is
		// used only when no transform is found.
		Transform transform = this.TargetTransform(node);
		if (null != transform)
		{
			return transform.position;
		}
		return base.TargetPosition(node);
	}
	public override Quaternion TargetRotation(EntityTargetVirtualNodeEnum node)
	{
		Transform transform = this.TargetTransform(node);
		if (null != transform)
		{
			return transform.rotation;
		}
		return base.TargetRotation(node);
	}
	public override void SendEventToEntity(int entity_event, object arg)
	{
		base.GetComponent<EntityBaseComponent>().TriggerEvent(entity_event, arg);
	}
	public override bool IsMainPlayer
	{
		get
		{
			EntityBaseComponent component = base.GetComponent<EntityBaseComponent>();
			if (component)
			{
				return component.IsMainPlayer;
			}
			// Without an EntityBaseComponent the base class decides.
			return base.IsMainPlayer;
		}
	}
}
