/*
 * Hides an entity's avatar and shadow while it carries the dead state, and restores them when that
 * state clears. OnInit registers two handlers. One checks the dead state when an avatar is
 * attached, so an entity that is already dead starts hidden. The other reacts to changes of the
 * dead state. On revival the entity plays a default animation: it raises a death-animation event
 * if the stored scene-entry state says Death, and otherwise plays the idle clip.
 */
using System;
using UnityEngine;

public class EntityHudModelComponent : EntityComponent
{
	public override void OnInit()
	{
		RegisterEvent((int)EntityEvent.OnAvatarAttached, OnAvatarAttached);
		RegisterEvent((int)EntityEvent.EntityStateChanged, OnEntityStateChanged);
	}

    /// <summary>
    /// Covers an entity that is already dead when its avatar arrives: the avatar is deactivated and
    /// its shadow removed straight away.
    /// </summary>
    public void OnAvatarAttached(System.Object arg)
    {
        bool isDeath = HasEntityState(EntityStateIndex.ES_DEAD);
        if (isDeath)
        {
            EntityAvatarComponent avatar_component = GetComponent<EntityAvatarComponent>();
            if (null != avatar_component)
            {
                GameObject avatar = avatar_component._GetAvatar();
                if (null != avatar)
                {
                    avatar.SetActive(false);
                }
            }
            EntityShadowManager.Me.RemoveEntityShadow(EntityID);
        }
    }

    public void OnEntityStateChanged(System.Object arg)
    {
        // The cast assumes every EntityStateChanged payload is an EntityStateChangedInfo. Changes
        // to any state index other than ES_DEAD are ignored.
        EntityStateChangedInfo info = (EntityStateChangedInfo)arg;
        if (EntityStateIndex.ES_DEAD == info.entityStateIndex)
        {
            EntityAvatarComponent avatar_component = GetComponent<EntityAvatarComponent>();
            if (null != avatar_component)
            {
                GameObject avatar = avatar_component._GetAvatar();
                if (null != avatar)
                {
                    // Visibility is the inverse of the new dead flag: dying (true) hides the
                    // avatar, reviving (false) shows it again.
                    avatar.SetActive(!info.newState);
                }
            }

            if (!info.newState)
            {
                PlayDefaultAnimation();
            }

            if (info.newState)
            {
                EntityShadowManager.Me.RemoveEntityShadow(EntityID);
            }
            else
            {
                EntityShadowManager.Me.AddEntityShadow(EntityID);
            }
        }
    }


    void PlayDefaultAnimation()
    {
        GameObject avatar = GetAvatar();
        Animation avatar_anim = null;
        if (null != avatar)
        {
            avatar_anim = avatar.GetComponent<Animation>();
        }

        if (null == avatar_anim)
        {
            return;
        }

        // When no "SceneEntryState" value is stored, Normal is used, so the idle clip path is
        // taken.
        SceneEntryState state = GetValueT<SceneEntryState>("SceneEntryState", SceneEntryState.SceneEntryState_Normal);
        if (SceneEntryState.SceneEntryState_Death == state)
        {
            TriggerEvent((int)EntityEvent.OnPlayDeathAnimation, null);
            return;
        }

        string idle_clp_name = EntityUtil.GetEntityIdleClipName(this);
        // If no idle clip name is found, no animation is played at all.
        if (string.IsNullOrEmpty(idle_clp_name))
        {
            return;
        }
        PlayAnimation(idle_clp_name, PlayMode.StopSameLayer);
    }
}
