/*
 * An entity component that moves the player's main weapon between the "sheath" and "right_hand1"
 * nodes according to the WeaponState property. It also attaches effect objects to a weapon when
 * MainWeaponQualityLevel reaches a configured minimum. OnPreInit reads that minimum, sets
 * WeaponState to RestState, registers events and property handlers, and applies the state once.
 * Effects load asynchronously: requests carry the entity id, and the static callback finds the
 * component again and calls ChangeWeaponBindEffect, which parents the effect and records it.
 * ClearWeaponBindEffect destroys the recorded effects on reattach, on quality change and at
 * shutdown. WeaponHandOver and WeaponHandBack move a weapon to the "external" node and back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


// 玩家武器组件
public class PlayerWeaponComponent : EntityComponent
{
    public override void OnPreInit()
    {
        // If RCD.Some() returns null, m_MinQualityLevel stays 0, so every quality level passes the
        // check.
        Some _Some = RCD.Some();
        if (_Some != null)
        {
            m_MinQualityLevel = _Some.MinQualityLevel;
        }

        // 对象属性初始化
        SetAddProperty("WeaponState", PlayerWeaponState.RestState);

		#region 事件处理
        this.RegisterEvent((int)EntityEvent.OnWeaponAttached, OnWeaponAttached);
		// OnShutDown unregisters this global handler, so it stops calling into the component once
		// the component has shut down.
		UtilGlobalEvent._RegisterEvent(GlobalEvent.RunHandler_Enter, OnRunHandleEnter);
		#endregion
		#region 属性变化处理 ConnectProperty
		ConnectProperty("WeaponState", OnWeaponStateChanged);
        ConnectProperty("MainWeaponQualityLevel", OnMainWeaponQualityLevelChanged);
		#endregion
		#region 实例化方法 OnWeaponStateChanged调用
        // Calls the handler once by hand so the weapon's node matches the initial RestState right
        // away, without waiting for a change.
        OnWeaponStateChanged("WeaponState", null, GetPropertyValue("WeaponState"));
		#endregion
	}

    public override void OnInit()
    {

    }

    public override void OnShutDown()
    {
		UtilGlobalEvent._UnregisterEvent(GlobalEvent.RunHandler_Enter, OnRunHandleEnter);
		ClearWeaponBindEffect();
    }

    /// <summary>
    /// Unity's bool check skips effects already destroyed elsewhere. Emptying the list afterwards
    /// stops old effects from being destroyed twice.
    /// </summary>
    private void ClearWeaponBindEffect()
    {
        foreach (var e in m_WeaponBindEffect)
        {
            if (e)
                GameObject.Destroy(e);
        }
        m_WeaponBindEffect.Clear();
    }

    /// <summary>
    /// arg is cast straight to AvatarBodyPart, so the event must pass the attached part.
    /// </summary>
    private void OnWeaponAttached(object arg)
    {
        ClearWeaponBindEffect();

        uint var = GetValueT("MainWeaponQualityLevel", (uint)0);

        // For example, with a minimum of 3 and a quality of 2, the method returns after clearing,
        // so a weapon below the minimum keeps no effects.
        if (var < m_MinQualityLevel)
            return;

        var body_part_arg = (AvatarBodyPart)arg;

        var avatar_comp = GetComponent<EntityAvatarComponent>();
        var part = avatar_comp.get_part(body_part_arg);

        if (part == null || null == part.obj)
            return;

        // Effects are looked up by the part's resource name. If there is no entry, this weapon has
        // no bound effects.
        var _WeaponShineEffect = RCD.SelectDic<string, WeaponBindEffect>(part.resName);

        if (null == _WeaponShineEffect)
            return;

        // ChangeWeaponBindEffect later compares arg3 with the part's current resName, so an effect
        // that arrives after the weapon has changed is dropped.
        var _event_arg = new EventArgument<AvatarBodyPart, ulong, string>((AvatarBodyPart)arg, EntityID, _WeaponShineEffect.id);
		foreach (var _EffectName in _WeaponShineEffect.EffectList)
        {
            // Each effect name is requested on its own, and each loaded effect arrives through
            // OnWeaponBindEffectLoaded.
            EffectResourceDatabase.Me.RequestResource(_EffectName, OnWeaponBindEffectLoaded, 400.0f, _event_arg);
        }
    }

    /// <summary>
    /// Parents a loaded effect under the weapon object, resets its local transform and copies the
    /// weapon's layer onto it.
    /// </summary>
    private void ChangeWeaponBindEffect(ResourceState resState, AvatarBodyPart part, string weapon_name)
    {
        EntityAvatarComponent avatar_comp = GetComponent<EntityAvatarComponent>();
        if (null == avatar_comp)
            return;

        EntityAvatarComponent.BodyPartObject part_info = avatar_comp.get_part(part);
        // Drops the effect if the part is gone or now shows a different resource than the one
        // requested.
        if (part_info == null || null == part_info.obj || !weapon_name.Equals(part_info.resName))
            return;

        GameObject _res = resState.acquire<GameObject>();
        if (null == _res)
            return;

        _res.transform.SetParent(part_info.obj.transform);
        CoreUtility.clearLocalTransform(_res.transform);
        CoreUtility.setGameObject_layer(_res.transform, part_info.obj.layer);

        NcAutoDestruct _destruct = _res.GetComponent<NcAutoDestruct>();
        if (_destruct)
            _destruct.enabled = false;

        m_WeaponBindEffect.Add(_res);
    }

    /// <summary>
    /// Being static, the callback holds no component reference. It looks the component up again by
    /// entity id and stops if none is found.
    /// </summary>
    static private void OnWeaponBindEffectLoaded(ResourceState resState, object obj)
    {
        if (resState == null || null == resState.resObject)
            return;

        EventArgument<AvatarBodyPart, ulong, string> _EventArg = obj as EventArgument<AvatarBodyPart, ulong, string>;
        if (_EventArg == null)
            return;

        PlayerWeaponComponent comp = EntityManager.Me.GetEntityComponent<PlayerWeaponComponent>(_EventArg.arg2);
        if (null == comp)
            return;

        comp.ChangeWeaponBindEffect(resState, _EventArg.arg1, _EventArg.arg3);
    }

    /// <summary>
    /// Uses the main weapon, or the vice weapon if the main one lacks an object or node. After the
    /// move it subscribes WeaponHandBack to the hand-back animation event.
    /// </summary>
    private void WeaponHandOver(object arg)
    {
        EntityAvatarComponent avatar_comp = GetComponent<EntityAvatarComponent>();
        if (null == avatar_comp)
            return;

        Transform value_node = avatar_comp.GetVirtualNode("external");
        if (null == value_node)
            return;

        EntityAvatarComponent.BodyPartObject part_comp = avatar_comp.get_part(AvatarBodyPart.MainWeapon);
        if (part_comp != null && null != part_comp.obj && null != part_comp.virtual_node)
        {
            part_comp.obj.transform.parent = value_node;
            CoreUtility.clearLocalTransform_noscale(part_comp.obj.transform);
        }
        else
        {
            part_comp = avatar_comp.get_part(AvatarBodyPart.ViceWeapon);
            if (part_comp != null && null != part_comp.obj && null != part_comp.virtual_node)
            {
                part_comp.obj.transform.parent = value_node;
                CoreUtility.clearLocalTransform_noscale(part_comp.obj.transform);
            }
        }

		// Each hand-over registers the hand-back handler, which unregisters itself as soon as it
		// fires.
		RegisterEvent((int)EntityEvent.OnAnimEventWeaponHandBack, WeaponHandBack);
    }

    private void WeaponHandBack(object arg)
    {
		UnregisterEvent((int)EntityEvent.OnAnimEventWeaponHandBack, WeaponHandBack);

        EntityAvatarComponent avatar_comp = GetComponent<EntityAvatarComponent>();
        if (null == avatar_comp)
            return;

        Transform value_node = avatar_comp.GetVirtualNode("external");
        if (null == value_node)
            return;

        EntityAvatarComponent.BodyPartObject part_comp = avatar_comp.get_part(AvatarBodyPart.MainWeapon);
        if (part_comp != null && null != part_comp.obj && null != part_comp.virtual_node)
        {
            // Puts the weapon back under its recorded virtual_node, which OnWeaponStateChanged
            // keeps set to the sheath or right-hand node.
            part_comp.obj.transform.parent = part_comp.virtual_node;
            CoreUtility.clearLocalTransform_noscale(part_comp.obj.transform);
            return;
        }

        part_comp = avatar_comp.get_part(AvatarBodyPart.ViceWeapon);
        if (part_comp != null && null != part_comp.obj && null != part_comp.virtual_node)
        {
            part_comp.obj.transform.parent = part_comp.virtual_node;
            CoreUtility.clearLocalTransform_noscale(part_comp.obj.transform);
        }
    }

	/// <summary>
	/// Recomputes the weapon state on entry. Only the main player also cross-fades to the matching
	/// idle clip.
	/// </summary>
	private void OnRunHandleEnter(object arg)
	{
        EntityUtil.SetEntityWeaponState(this);

		if (IsMainPlayer)
		{
			CrossFadeAnimation(EntityUtil.GetEntityIdleClipName(this));
		}
    }

	private void OnWeaponStateChanged(string property, object oldValue, object newValue)
	{
        // newValue is cast directly to PlayerWeaponState, so any other type throws.
        PlayerWeaponState _weaponState = (PlayerWeaponState)newValue;

        EntityAvatarComponent avatar_comp = GetComponent<EntityAvatarComponent>(); 
        if (null == avatar_comp)
            return;

        EntityAvatarComponent.BodyPartObject part_comp = avatar_comp.get_part(AvatarBodyPart.MainWeapon);
        if (part_comp == null || null == part_comp.virtual_node || null == part_comp.obj)
            return;

        var _mapFieldType = RunHandler.CurrentMapFieldType;
        // RestState puts the weapon on "sheath" and every other state puts it on "right_hand1".
        // The name check skips reparenting when the weapon is already there.
        if (_weaponState == PlayerWeaponState.RestState)
        {
            if (part_comp.virtual_node.name != "sheath")
            {
                Transform t = avatar_comp._GetVirtualNode("sheath");
                if (null == t)
                    return;

                part_comp.virtual_node = t;
                part_comp.obj.transform.parent = t;
                // Resets local position and rotation but leaves scale as it is.
                part_comp.obj.transform.localPosition = Vector3.zero;
                part_comp.obj.transform.localRotation = Quaternion.identity;
            }
        }
        else
        {
            if (part_comp.virtual_node.name != "right_hand1")
            {
                Transform t = avatar_comp._GetVirtualNode("right_hand1");
                if (null == t)
                    return;

                part_comp.virtual_node = t;
                part_comp.obj.transform.parent = t;
                part_comp.obj.transform.localPosition = Vector3.zero;
                part_comp.obj.transform.localRotation = Quaternion.identity;
            }
        }
	}

    /// <summary>
    /// Follows the same flow as OnWeaponAttached but always for the main weapon, so a quality
    /// change rebuilds or removes its effects.
    /// </summary>
    private void OnMainWeaponQualityLevelChanged(string property, object oldValue, object newValue)
    {
        ClearWeaponBindEffect();

        uint var = GetValueT("MainWeaponQualityLevel", (uint)0);

        if (var < m_MinQualityLevel)
            return;

        var body_part_arg = AvatarBodyPart.MainWeapon;

        var avatar_comp = GetComponent<EntityAvatarComponent>();
        var part = avatar_comp.get_part(AvatarBodyPart.MainWeapon);

        if (part == null || null == part.obj)
            return;

        var _WeaponShineEffect = RCD.SelectDic<string, WeaponBindEffect>(part.resName);

        if (null == _WeaponShineEffect)
            return;

        var _event_arg = new EventArgument<AvatarBodyPart, ulong, string>((AvatarBodyPart)body_part_arg, EntityID, _WeaponShineEffect.id);
        foreach (var _EffectName in _WeaponShineEffect.EffectList)
        {
            EffectResourceDatabase.Me.RequestResource(_EffectName, OnWeaponBindEffectLoaded, 400.0f, _event_arg);
        }
    }


    /// <summary>
    /// Stays 0 when no Some record exists.
    /// </summary>
    private uint m_MinQualityLevel = 0;
    /// <summary>
    /// Effect objects attached to weapons. This list owns them, and ClearWeaponBindEffect destroys
    /// them.
    /// </summary>
    private List<GameObject> m_WeaponBindEffect = new List<GameObject>();
}
