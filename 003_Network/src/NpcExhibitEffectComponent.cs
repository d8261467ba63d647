/*
 * Manages an NPC's exhibit effects: the birth effect and animation when its avatar attaches, and
 * "organ" effect prefabs attached to the entity. OnInit looks up the exhibit row by LogicID and
 * loads its always-on effects. It then ties the OgranState property to switching between the
 * active and deactive effect sets. Effect prefabs load asynchronously, and each loaded instance is
 * appended to whichever of the three lists was passed as user data. Those lists are the only
 * record of what is alive, so trackers that get destroyed are removed from them. Shutdown, or
 * entering the scene-switch state, tears down every instance.
 */
using UnityEngine;
using System.Collections.Generic;

public class NpcExhibitEffectComponent : EntityComponent
{
	/// <summary>
	/// These three lists hold live effect instances, and only OnOrganEffectResourceLoaded adds to
	/// them; a list can grow after the request that filled it, because loading is asynchronous.
	/// </summary>
	public List<GameObject> m_OrganAlwaysEffect = new List<GameObject>();
	public List<GameObject> m_OrganActiveEffect = new List<GameObject>();
	public List<GameObject> m_OrganDeactiveEffect = new List<GameObject>();

	private uint m_LogicId;

	public override void OnPreInit()
	{
		this.m_LogicId = 0;
		this.RegisterEvent((int)EntityEvent.OnAvatarAttached, new UtilEventHandler(OnAvatarAttached));
	}

	public override void OnInit()
	{
		this.m_OrganActiveEffect.Clear();
		this.m_OrganAlwaysEffect.Clear();
		this.m_OrganDeactiveEffect.Clear();
		this.m_LogicId = GetValueT<uint>("LogicID", 0u);
		this.RegisterEvent((int)EntityEvent.EffectTrackerDestroy, new UtilEventHandler(OnEffectTrackerDestroy));
		this.RegisterEvent((int)EntityEvent.EntityStateChanged, new UtilEventHandler(OnEntityStateChanged));
		NpcExhibitEffect exhibit = RCD.NpcExhibitEffect(m_LogicId);
		if (exhibit != null)
		{
			PlayOrganEffectList(exhibit.OrganAlwaysEffectList, m_OrganAlwaysEffect);
		}

		// The property may be absent. When present, the handler is called at once with the current
		// value, so the matching active or deactive set starts without waiting for a change.
		if (null != GetProperty("OgranState"))
		{
			ConnectProperty("OgranState", new UtilPropertyOnValueChanged(OnOgranStateChanged));
			OnOgranStateChanged("OgranState", null, GetPropertyValue("OgranState"));
		}
	}

	public override void OnShutDown()
	{
		this.UnregisterEvent((int)EntityEvent.EffectTrackerDestroy, new UtilEventHandler(OnEffectTrackerDestroy));
		this.ClearAllNpcExhibitEffect();
	}

	void OnEntityStateChanged(object arg)
	{
		if (HasEntityState(EntityStateIndex.ES_SWITCH_SCENE_CANNOT_MOVE))
		{
			ClearAllNpcExhibitEffect();
		}
	}

	/// <summary>
	/// Null entries are skipped; in Unity this includes objects already destroyed. An instance with
	/// a tracker is destroyed through it, and any other instance is handed to
	/// SDFXUtil.AttachNcAutoDestruct.
	/// </summary>
	void DestroyEffectList(List<GameObject> temp)
	{
		foreach (GameObject each in temp)
		{
			if (null != each)
			{
				SDEntityEffectTracker tracker = each.GetComponent<SDEntityEffectTracker>();
				if (null != tracker)
				{
					tracker.ForceEffectDestroy();
				}
				else
				{
					SDFXUtil.AttachNcAutoDestruct(each, 0.0f, 0.2f, true, true);
				}
			}
		}
	}

	/// <summary>
	/// Each list is copied and cleared before its copy is destroyed. Any removal
	/// OnEffectTrackerDestroy makes during destruction therefore never touches a list being
	/// iterated.
	/// </summary>
	void ClearAllNpcExhibitEffect()
	{
		List<GameObject> temp = new List<GameObject>(m_OrganAlwaysEffect);
		m_OrganAlwaysEffect.Clear ();
		DestroyEffectList(temp);
		temp = new List<GameObject>(m_OrganActiveEffect);
		m_OrganActiveEffect.Clear();
		DestroyEffectList(temp);

		temp = new List<GameObject>(m_OrganDeactiveEffect);
		m_OrganDeactiveEffect.Clear();
		DestroyEffectList(temp);
	}

	/// <summary>
	/// Plays only for monster NPCs with an avatar, in Fight or FirstBattle maps; any failed check
	/// returns quietly.
	/// </summary>
	void PlayNpcBirthEffect()
	{
		MapFieldType t = RunHandler.CurrentMapFieldType;
		if (t != MapFieldType.Fight && t != MapFieldType.FirstBattle)
		{
			return;
		}
		if (null == GetAvatar())
		{
			return;
		}
		if (EntityUtil.GetEntityType(EntityID) != SceneEntryType.SceneEntry_NPC)
		{
			return;
		}
		NpcType npctype = GetValueT<NpcType>("NpcType", NpcType.NpcType_MAX);
		if (npctype != NpcType.NpcType_Monster)
		{
			return;
		}
		NpcBirthExhibit exhibit = GetValueT<NpcBirthExhibit>("NpcBirthExhibit", NpcBirthExhibit.None);
		if (NpcBirthExhibit.None == exhibit || NpcBirthExhibit.NoEffectNoAnim == exhibit)
		{
			return;
		}
		// A value of zero or EffectNoAnim triggers the spawn effect, with this entity as caster.
		if (0 == exhibit || NpcBirthExhibit.EffectNoAnim == exhibit)
		{
			EntityEffectComponent com = base.GetComponent<EntityEffectComponent>();
			EffectOptionParameter opt = new EffectOptionParameter();
			opt.CasterId = EntityID;
			var all = new List<string>();
			all.Add("xiaoguai_chuchang");
			com.TriggerEffect(all, opt);
		}
		
		// AnimNoEffect or zero plays the birth animation, so zero gets both effect and animation.
		if (NpcBirthExhibit.AnimNoEffect == exhibit || 0 == exhibit)
		{
			AnimationState ani = GetAnimationState(EntityAnimationName.birth);
			if (ani)
			{
				// Full weight on layer 1 with time reset makes the birth clip start from its first
				// frame over other animation.
				ani.weight = 1.0f;
				ani.layer = 1;
				ani.time = 0.0f;
				this.PlayAnimation(EntityAnimationName.birth, PlayMode.StopAll);
			}
		}
	}

	void OnAvatarAttached(object arg)
	{
		PlayNpcBirthEffect();
	}

	void OnEffectTrackerDestroy(object arg)
	{
		SDEntityEffectTracker tracker = arg as SDEntityEffectTracker;
		if (null == tracker)
		{
			return;
		}
		// Remove on an object that is absent from a list does nothing, so trying all three is
		// harmless and drops the stale reference wherever it was.
		this.m_OrganActiveEffect.Remove(tracker.gameObject);
		this.m_OrganDeactiveEffect.Remove(tracker.gameObject);
		this.m_OrganAlwaysEffect.Remove(tracker.gameObject);
	}

	public void OnOgranStateChanged(string property, object oldValue, object newValue)
	{
		// The unbox requires the boxed value to be a uint; another type throws here.
		uint curState = (uint)newValue;
		var exhibit = RCD.NpcExhibitEffect(m_LogicId);
		if (exhibit == null)
		{
			return;
		}
		List<GameObject> temp = null;
		// Example: a state of 2 loads the active set and destroys the current deactive instances,
		// and a state of 0 does the reverse. Effects still loading for the old set are not in the
		// snapshot and survive the switch.
		if (curState != 0)
		{
			PlayOrganEffectList(exhibit.OrganActiveEffectList, m_OrganActiveEffect);
			temp = new List<GameObject>(m_OrganDeactiveEffect);
			m_OrganDeactiveEffect.Clear();
		}
		else
		{
			PlayOrganEffectList(exhibit.OrganDeactiveEffectList, m_OrganDeactiveEffect);
			temp = new List<GameObject>(m_OrganActiveEffect);
			m_OrganActiveEffect.Clear();
		}

		DestroyEffectList(temp);
	}

	/// <summary>
	/// Null or empty arrays request nothing. Each name is requested separately, and user_data is
	/// passed through so the loaded instance lands in this list.
	/// </summary>
	void PlayOrganEffectList(string[] effects, List<GameObject> user_data)
	{
		if (effects == null || effects.Length == 0)
		{
			return;
		}
		foreach (string each in effects)
		{
			EffectResourceDatabase.Me.RequestResource(each, new OnResouceLoaded(OnOrganEffectResourceLoaded), 500.0f, user_data, false);
        }
	}

	/// <summary>
	/// Returns early on a null state or a failed acquire. Otherwise it parents the instance to this
	/// entity, resets position and rotation, copies the layer and scales it by ModelScale (default
	/// 1).
	/// </summary>
	void OnOrganEffectResourceLoaded(ResourceState resState, object userData)
	{
		if (resState == null)
		{
			return;
		}
		List<GameObject> temp = userData as List<GameObject>;
		GameObject go_inst = resState.acquire<GameObject>();
		if (null == go_inst)
		{
			return;
		}
		go_inst.transform.parent = this.transform;
		CoreUtility.clearLocalTransform_noscale(go_inst.transform);
		CoreUtility.setGameObject_layer(go_inst.transform, this.gameObject.layer);
		go_inst.transform.localScale = Vector3.one * GetValueT<float>("ModelScale", 1.0f);
		SDEntityEffectTracker comEffectTracker = go_inst.GetComponent<SDEntityEffectTracker>();
		// Instances without a tracker get a virtual-node binder, which the assignment shows is
		// usable as the tracker. It follows the base point, so every instance ends up with a
		// tracker carrying this EntityID.
		if (null == comEffectTracker)
		{
			SDEffectBindToVirtualNode bindOp = go_inst.AddComponent<SDEffectBindToVirtualNode>();
			bindOp.IsClampEffect = false;
			bindOp.JustFollowAttachNode = true;
			bindOp.m_AttachVirtualNode = EntityTargetVirtualNodeEnum.VIRTUAL_NODE_BASEPOINT;
			comEffectTracker = bindOp;
		}
		comEffectTracker.EntityID = EntityID;
		temp.Add(comEffectTracker.gameObject);
	}
}
