/*
 * Acts as a facade on an entity GameObject, sending property, event, avatar, animation and state
 * requests on to sibling components. Awake caches EntityPropertyContainer and
 * EntityEventComponent, and the property and event methods use those cached references. EntityID,
 * the entity-state methods and the animation methods instead call GetComponent on every call.
 * Animation methods do nothing when the name is null or empty or when no AnimationEventTrigger is
 * attached. OnPreInit, OnInit and OnShutDown are empty virtual hooks for subclasses to override.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class EntityComponent : MonoBehaviour
{
	/// <summary>
	/// Three-state cache: -1 means not yet checked, 0 means no MainPlayerBaseComponent, 1 means one
	/// exists. It is resolved once, so adding or removing that component afterwards is not seen.
	/// </summary>
	private int m_IsMainPlayer = -1;
	/// <summary>
	/// If Awake finds no container it only logs an error. Any later property call then dereferences
	/// null and throws.
	/// </summary>
	private EntityPropertyContainer m_EntityPropertyContainer;
	/// <summary>
	/// If Awake finds no event component it only logs an error. RegisterEvent, UnregisterEvent and
	/// TriggerEvent then throw on null.
	/// </summary>
	private EntityEventComponent m_EntityEventComponent;
	public ulong EntityID
	{
		get
		{
			// Looked up on every read. With no EntityBaseComponent attached, component is null and
			// the next line throws.
			EntityBaseComponent component = base.GetComponent<EntityBaseComponent>();
			return component.get_entityid();
		}
	}
	public bool IsMainPlayer
	{
		get
		{
			if (-1 == this.m_IsMainPlayer)
			{
				// Unity's overloaded != treats a destroyed component as null, so a destroyed
				// MainPlayerBaseComponent caches 0.
				this.m_IsMainPlayer = ((!(base.GetComponent<MainPlayerBaseComponent>() != null)) ? 0 : 1);
			}
			return 1 == this.m_IsMainPlayer;
		}
	}
	public void RegisterEvent(int eventID, UtilEventHandler handler)
	{
		this.m_EntityEventComponent.RegisterEvent(eventID, handler);
	}
	public void UnregisterEvent(int eventID, UtilEventHandler handler)
	{
		this.m_EntityEventComponent.UnregisterEvent(eventID, handler);
	}
	public void TriggerEvent(int eventID, object arg = null)
	{
		this.m_EntityEventComponent.TriggerEvent(eventID, arg);
	}
	public void SetProperty(string PropertyID, object value)
	{
		this.m_EntityPropertyContainer.SetProperty(PropertyID, value);
	}
	public void SetAddProperty(string PropertyID, object value)
	{
		this.m_EntityPropertyContainer.SetAddProperty(PropertyID, value);
	}
	/// <summary>
	/// T only decides how the value is boxed to object before it is passed to SetAddProperty.
	/// </summary>
	public void SetAddPropertyT<T>(string PropertyID, T value)
	{
		this.SetAddProperty(PropertyID, value);
	}
	public UtilProperty GetProperty(string PropertyID)
	{
		return this.m_EntityPropertyContainer.GetProperty(PropertyID);
	}
	public object GetPropertyValue(string PropertyID)
	{
		return this.m_EntityPropertyContainer.GetPropertyValue(PropertyID);
	}
	/// <summary>
	/// An unknown PropertyID gets a null property and is ignored without error, as in
	/// ForceEmitPropertyValueChanged.
	/// </summary>
	public void ForceSetPropertyDirty(string PropertyID)
	{
		UtilProperty property = this.GetProperty(PropertyID);
		if (property != null)
		{
			property.ForceSetDirty();
		}
	}
	public void ForceEmitPropertyValueChanged(string PropertyID)
	{
		UtilProperty property = this.GetProperty(PropertyID);
		if (property != null)
		{
			property.ForceEmitValueChanged();
		}
	}
	public T GetValueT<T>(string PropertyID, T defaultValue = default(T))
	{
		return this.m_EntityPropertyContainer.GetValueT<T>(PropertyID, defaultValue);
	}
	public void SetValueT<T>(string PropertyID, T value)
	{
		this.m_EntityPropertyContainer.SetValueT<T>(PropertyID, value);
	}
	public bool ConnectProperty(string PropertyID, UtilPropertyOnValueChanged conn)
	{
		return this.m_EntityPropertyContainer.Connect(PropertyID, conn);
	}
	public void DisconnectProperty(string PropertyID, UtilPropertyOnValueChanged conn)
	{
		this.m_EntityPropertyContainer.Disconnect(PropertyID, conn);
	}
	public UtilObserveGroup CreateObserveGroup(ICollection<string> properties, UtilObserveGroup.GroupChanged observor)
	{
		return this.m_EntityPropertyContainer.CreateObserveGroup(properties, observor);
	}
	public void RemoveObserveGroup(UtilObserveGroup group)
	{
		this.m_EntityPropertyContainer.RemoveObserveGroup(group);
	}
	public void RemoveObserveGroup(UtilObserveGroup.GroupChanged observor)
	{
		this.m_EntityPropertyContainer.RemoveObserveGroup(observor);
	}
	public Transform GetVirtualNode(string node_name)
	{
		// When EntityUtil finds no avatar component, the result is null, and GetAvatar behaves the
		// same way.
		IAvatarComponent entityAvatarComponent = EntityUtil.GetEntityAvatarComponent(base.gameObject);
		if (entityAvatarComponent != null)
		{
			return entityAvatarComponent._GetVirtualNode(node_name);
		}
		return null;
	}
	public GameObject GetAvatar()
	{
		IAvatarComponent entityAvatarComponent = EntityUtil.GetEntityAvatarComponent(base.gameObject);
		if (entityAvatarComponent != null)
		{
			return entityAvatarComponent._GetAvatar();
		}
		return null;
	}
	public Animation GetAnimation()
	{
		// The avatar is preferred even if it has no Animation. In that case the result is null,
		// and the entity's own Animation is used only when there is no avatar at all.
		GameObject avatar = this.GetAvatar();
		if (null != avatar)
		{
			return avatar.GetComponent<Animation>();
		}
		return base.GetComponent<Animation>();
	}
	public bool HasAnimation(string anim_name)
	{
		if (string.IsNullOrEmpty(anim_name))
		{
			return false;
		}
		Animation animation = this.GetAnimation();
		// Both operands use Unity's implicit bool conversion. The result is true only when the
		// Animation exists and it holds a state named anim_name.
		return animation && animation[anim_name];
	}
	public AnimationClip GetAnimationClip(string anim_name)
	{
		if (string.IsNullOrEmpty(anim_name))
		{
			return null;
		}
		Animation animation = this.GetAnimation();
		if (null == animation)
		{
			return null;
		}
		return animation.GetClip(anim_name);
	}
	public AnimationState GetAnimationState(string anim_name)
	{
		if (string.IsNullOrEmpty(anim_name))
		{
			return null;
		}
		Animation animation = this.GetAnimation();
		if (null == animation)
		{
			return null;
		}
		return animation[anim_name];
	}
	public void ActiveAnimEventLayer(AnimationEventLayer event_layer)
	{
		// The enum is passed as its int value. If no trigger is attached, the call does nothing,
		// as in DeactiveAnimEventLayer.
		AnimationEventTrigger component = base.GetComponent<AnimationEventTrigger>();
		if (component)
		{
			component._ActiveEventLayer((int)event_layer);
		}
	}
	public void DeactiveAnimEventLayer(AnimationEventLayer event_layer)
	{
		AnimationEventTrigger component = base.GetComponent<AnimationEventTrigger>();
		if (component)
		{
			component._DeactiveEventLayer((int)event_layer);
		}
	}
	public void ClearAnimationEventPassThrough(string anim_name, bool only_event)
	{
		// This guard and the trigger check below follow the same no-op pattern as every following
		// animation method up to StopAnimation.
		if (string.IsNullOrEmpty(anim_name))
		{
			return;
		}
		AnimationEventTrigger component = base.GetComponent<AnimationEventTrigger>();
		if (component)
		{
			component._ClearAnimationEventPassThrough(anim_name, only_event);
		}
	}
	public void ClearAnimationEventAll(string anim_name)
	{
		if (string.IsNullOrEmpty(anim_name))
		{
			return;
		}
		AnimationEventTrigger component = base.GetComponent<AnimationEventTrigger>();
		if (component)
		{
			component._ClearAnimationEventAll(anim_name);
		}
	}
	public void AdditiveAnimation(string anim_name, float weight)
	{
		if (string.IsNullOrEmpty(anim_name))
		{
			return;
		}
		AnimationEventTrigger component = base.GetComponent<AnimationEventTrigger>();
		if (component)
		{
			component._AdditiveAnimation(anim_name, weight);
		}
	}
	public void BlendAnimation(string anim_name, float targetWeight)
	{
		if (string.IsNullOrEmpty(anim_name))
		{
			return;
		}
		AnimationEventTrigger component = base.GetComponent<AnimationEventTrigger>();
		if (component)
		{
			component._BlendAnimation(anim_name, targetWeight);
		}
	}
	public void CrossFadeAnimation(string anim_name)
	{
		if (string.IsNullOrEmpty(anim_name))
		{
			return;
		}
		AnimationEventTrigger component = base.GetComponent<AnimationEventTrigger>();
		if (component)
		{
			component._CrossFadeAnimation(anim_name);
		}
	}
	public void CrossFadeAnimation(string anim_name, float fade_time)
	{
		if (string.IsNullOrEmpty(anim_name))
		{
			return;
		}
		AnimationEventTrigger component = base.GetComponent<AnimationEventTrigger>();
		if (component)
		{
			component._CrossFadeAnimation(anim_name, fade_time);
		}
	}
	public void CrossFadeAnimation(string anim_name, float fade_time, PlayMode playMode)
	{
		if (string.IsNullOrEmpty(anim_name))
		{
			return;
		}
		AnimationEventTrigger component = base.GetComponent<AnimationEventTrigger>();
		if (component)
		{
			component._CrossFadeAnimation(anim_name, fade_time, playMode);
		}
	}
	public void PlayAnimation(string anim_name, PlayMode playMode = PlayMode.StopSameLayer)
	{
		if (string.IsNullOrEmpty(anim_name))
		{
			return;
		}
		AnimationEventTrigger component = base.GetComponent<AnimationEventTrigger>();
		if (component)
		{
			component._PlayAnimation(anim_name, playMode);
		}
	}
	public void StopAnimation(string anim_name)
	{
		if (string.IsNullOrEmpty(anim_name))
		{
			return;
		}
		AnimationEventTrigger component = base.GetComponent<AnimationEventTrigger>();
		if (component)
		{
			component._StopAnimation(anim_name);
		}
	}
	public bool HasEntityState(int entityStateIndex)
	{
		// Indexing a BitArray outside its length throws ArgumentOutOfRangeException, and a missing
		// EntityBaseComponent throws on null.
		return base.GetComponent<EntityBaseComponent>().m_EntityState[entityStateIndex];
	}
	public BitArray GetEntityState()
	{
		return base.GetComponent<EntityBaseComponent>().m_EntityState;
	}
	public void SetEntityState(int entityStateIndex, bool bState)
	{
		// Writes go through set_entity_state, while reads index m_EntityState directly.
		base.GetComponent<EntityBaseComponent>().set_entity_state(entityStateIndex, bState);
	}
	public bool HasBoolState(StateBoolType type)
	{
		// BoolState is a bitmask, and a missing value reads as 0, so the result is false. Example:
		// BoolState 6 (0b110) with type 4 gives AND 4, so true; with type 1 the AND is 0, so
		// false. A multi-bit type is true if any one of its bits is set.
		uint valueT = this.GetValueT<uint>("BoolState", 0u);
		return 0u != (valueT & (uint)type);
	}
	/// <summary>
	/// Must run before any property or event method, since those use the references cached here.
	/// </summary>
	public void Awake()
	{
		this.m_EntityPropertyContainer = base.GetComponent<EntityPropertyContainer>();
		if (null == this.m_EntityPropertyContainer)
		{
			Debug.LogError(" not found [ EntityPropertyContainer ] ");
		}
		this.m_EntityEventComponent = base.GetComponent<EntityEventComponent>();
		if (null == this.m_EntityEventComponent)
		{
			Debug.LogError(" not found [ EntityEventComponent ] ");
		}
	}
	public virtual void OnPreInit()
	{
	}
	public virtual void OnInit()
	{
	}
	public virtual void OnShutDown()
	{
	}
}
