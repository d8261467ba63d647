/*
 * Drives one entity's visual combat feedback: it turns events from the entity's event system into
 * spawned effect objects, hurt animations and material property changes. Animation-event handlers
 * build an EffectOptionParameter from the spell component's targets and skill state, then
 * TriggerEffect loads each prefab and _BindSDTrackerEffect places it on the caster, a target, a
 * bone, a node or a point, and records its tracker. A tracker stays in m_EffectTrackContainer
 * until its animation ends, its buff is removed, it reports destruction, its fly effect arrives or
 * is impeded, or the component shuts down. Fly effects map tracker to wrap in m_FlyEffectHitCache
 * so the arrival handler can apply hurt effects to the target. Each frame Update fires delayed
 * hits and timed effects and drives the hit flash and rim blink shader values.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

// 玩家、NPC统一管理的工具
public class EntityEffectComponent : EntityComponent
{
    // 实体被击闪烁时间
    public const float MaxHitSlashTime = 0.2f;

    // 实体被击闪烁强度
    public const float MaxHitSlashIntensity = 1.0f;

    // 实体被击闪烁颜色
    public static Color EntitySlashColor = Color.white;
    
    // 延迟播放特效缓存
    protected List<CacheHitEffect> m_CacheHitEffect = new List<CacheHitEffect>();
    
    // Effect缓存清理池
    protected List<SDEntityEffectTracker> m_EffectTrackContainer = new List<SDEntityEffectTracker>();
    /// <summary>
    /// Maps each spawned goal-oriented (flying) tracker to the wrap of the event that fired it. It
    /// is filled in Set_GoalOrientTracker and read in OnFlyEffectArrived_EndPoint, and an entry is
    /// dropped whenever its tracker leaves m_EffectTrackContainer.
    /// </summary>
    protected Dictionary<SDEntityEffectTracker, anim_event_wrap.FlyEffectHitTriggerWrap> m_FlyEffectHitCache 
        = new Dictionary<SDEntityEffectTracker, anim_event_wrap.FlyEffectHitTriggerWrap>();
    
    // 在播放的受击动画状态
    protected string m_PlayingHurtAnim = "";

    /// <summary>
    /// Time.time of the most recent hit, set by TriggerHitEffect. A negative value means no flash
    /// has begun. Once the window has passed, the value stays as it is and each frame writes black
    /// to the additive color.
    /// </summary>
    protected float m_BeginSlashTime = -1.0f;
    
    // 定点播放特效
    protected List<FixedTimeEntityEffect> m_FixedTimePlayEffectList 
        = new List<FixedTimeEntityEffect>();

    /// <summary>
    /// The same entity's spell component, looked up in OnInit. It supplies the targets, main
    /// target, skill id and current step animation. Handlers either return early or leave the skill
    /// fields unset when it is null.
    /// </summary>
    protected EntitySpellComponent m_compSpell = null;

    /// <summary>
    /// Resets per-entity state and subscribes the handlers. The rim blink values are zeroed here,
    /// so ProcessMaterialRimSlash stays idle until OnAvatarAttached reads the display config.
    /// </summary>
    public override void OnInit()
    {
        // init
        m_PlayingHurtAnim = "";
        m_CacheHitEffect.Clear();
        m_BeginSlashTime = -1.0f;
        m_FixedTimePlayEffectList.Clear();
        
        // effect state
        m_RimBlinkPeriod = 0.0f;
        // rim worker
        m_RimBlinkBegin = 0.0f;
        m_RimIntensityMin = 0.0f;
        m_RimIntensityMax = 0.0f;

        // register event
        m_compSpell = GetComponent<EntitySpellComponent>();

        // Each handler receives the event argument as object and casts it itself. For example,
        // animation deactivation passes the clip name as a string, and buff removal passes the key
        // as a uint.
        RegisterEvent((int)EntityEvent.SDChangeEntityMaterial, OnChangeEntityMaterialColor);

        RegisterEvent((int)EntityEvent.OnAnimEventTriggerHitEffect, OnAnimEventTriggerHitEffect);

        RegisterEvent((int)EntityEvent.OnAnimEventTriggerSelfEffect, OnAnimEventTriggerSelfEffect);

        RegisterEvent((int)EntityEvent.OnAnimEventTriggerTargetEffect, OnAnimEventTriggerTargetEffect);

        RegisterEvent((int)EntityEvent.OnAnimEventTriggerFlyEffectHit, OnAnimEventTriggerFlyEffectHit);

        RegisterEvent((int)EntityEvent.FlyEffectArrived_EndPoint, OnFlyEffectArrived_EndPoint);

        RegisterEvent((int)EntityEvent.FlyEffectArrived_Impede, OnFlyEffectArrived_Impede);

        RegisterEvent((int)EntityEvent.OnAnimationDeactive, OnAnimationDeactive);

        RegisterEvent((int)EntityEvent.EffectTrackerDestroy, OnEffectTrackerDestroy);

        RegisterEvent((int)EntityEvent.OnAnimEventBeatBack, OnAnimEventBeatBack);

        RegisterEvent((int)EntityEvent.OnEntityBuffRemoved, OnBufferRemoved);
        
        RegisterEvent((int)EntityEvent.OnAvatarAttached, OnAvatarAttached);
    }
    
    /// <summary>
    /// Drops pending delayed and timed effects so that they can no longer fire, then force-destroys
    /// every tracked effect.
    /// </summary>
    public override void OnShutDown()
    {
        m_FixedTimePlayEffectList.Clear();
        m_CacheHitEffect.Clear();
        ForceAllEffectDestory();
    }
    
    /// <summary>
    /// Called from _BindSDTrackerEffect for every spawned effect that has a tracker. Because this
    /// is a List, adding the same tracker twice keeps two entries, and Remove takes out only the
    /// first.
    /// </summary>
    public void AddEffectTrackController(SDEntityEffectTracker ctrl)
    {
        m_EffectTrackContainer.Add(ctrl);
    }
    
    /// <summary>
    /// Removing the tracker from both collections keeps the cache keys a subset of the tracked set.
    /// A fly effect removed here no longer applies its hit when it arrives.
    /// </summary>
    public void RemoveEffectTrackController(SDEntityEffectTracker ctrl)
    {
        m_FlyEffectHitCache.Remove(ctrl);
        m_EffectTrackContainer.Remove(ctrl);
    }
    
    /// <summary>
    /// Destroys every tracked effect whose ForceDestroyEvent equals Event and whose m_UserData
    /// equals Param. For example, OnAnimationDeactive with "attack01" destroys effects that were
    /// bound with opt.AnimName "attack01". Equals compares values, so a boxed key matches a
    /// separately boxed key only if it has the same type and value.
    /// </summary>
    public void ForceEffectDestory(int Event, object Param)
    {
        // Matches are collected first, because removing from m_EffectTrackContainer while
        // enumerating it would throw InvalidOperationException.
        List<SDEntityEffectTracker> pending = new List<SDEntityEffectTracker>();
        foreach(SDEntityEffectTracker ent in m_EffectTrackContainer)
        {
            // Param is dereferenced here, so callers must pass a non-null value.
            if (ent.ForceDestroyEvent == Event && Param.Equals(ent.m_UserData))
            {
                pending.Add(ent);
            }
        }
        
        foreach(SDEntityEffectTracker ent in pending)
        {
            m_FlyEffectHitCache.Remove(ent);
            m_EffectTrackContainer.Remove(ent);
            // The tracker is removed from both collections before it is told to destroy itself.
            ent.ForceEffectDestroy();
        }
    }
    
    /// <summary>
    /// Swaps in a fresh list before iterating, so trackers added or removed during destruction
    /// touch the new list and not the one being enumerated.
    /// </summary>
    public void ForceAllEffectDestory()
    {
        List<SDEntityEffectTracker> Container = m_EffectTrackContainer;
		
        m_EffectTrackContainer = new List<SDEntityEffectTracker>();
        
        foreach(SDEntityEffectTracker ent in Container)
        {
            // Unity's overloaded equality treats destroyed objects as null, so trackers that are
            // already destroyed are skipped and never told to destroy again.
            if(null == ent || null == ent.gameObject)
            {
                continue;
            }
            
            m_FlyEffectHitCache.Remove(ent);
            m_EffectTrackContainer.Remove(ent);
            ent.ForceEffectDestroy();
        }
        // Clearing afterwards also drops cache entries for skipped trackers and for any tracker
        // registered while the loop ran.
        m_FlyEffectHitCache.Clear();
        m_EffectTrackContainer.Clear();
    }
    
    /// <summary>
    /// The rim blink config depends on the avatar, so it is recomputed each time an avatar is
    /// attached.
    /// </summary>
    private void OnAvatarAttached(object arg)
    {
        OnInitRimBlink();
    }

    /// <summary>
    /// The argument is the name of the clip that stopped. Effects bound to that clip are destroyed.
    /// If the clip was the current hurt clip, the entity cross-fades back to its idle clip.
    /// </summary>
    private void OnAnimationDeactive(object arg)
    {
        string anim_name = (string)arg;
        ForceEffectDestory((int)EntityEvent.OnAnimationDeactive, anim_name);
        if (m_PlayingHurtAnim == anim_name)
        {
            m_PlayingHurtAnim = "";
            Animation anim = GetAnimation();
            anim.CrossFade(EntityUtil.GetEntityIdleClipName(this));
        }
    }

    /// <summary>
    /// The unboxing cast requires the argument to be a boxed uint. The key is then matched against
    /// the m_UserData that _BindSDTrackerEffect stored from opt.buff_key.
    /// </summary>
    private void OnBufferRemoved(object arg)
    {
        uint buffer_key = (uint)arg;
        ForceEffectDestory((int)EntityEvent.OnEntityBuffRemoved, buffer_key);
    }
    
    private void OnEffectTrackerDestroy(object tracker)
    {
        RemoveEffectTrackController((SDEntityEffectTracker)tracker);
    }

    /// <summary>
    /// Returns an instance of the named effect on the entity's layer, or null. When the database
    /// has no state for the name yet, it starts a request and returns null, so that call shows
    /// nothing. A later call may find the state, but acquire can still return null.
    /// </summary>
    virtual public GameObject LoadEffect(string resName)
    {
        ResourceState resState = EffectResourceDatabase.Me.GetResourceState(resName);
        if (null == resState)
        {
            EffectResourceDatabase.Me.RequestResource(resName);
            return null;
        }

        GameObject effectObject = resState.acquire<GameObject>();
        if (null != effectObject)
        {
            // The entity's layer is applied to the effect so it is rendered and culled like the
            // entity that owns it.
            CoreUtility.setGameObject_layer(effectObject.transform, gameObject.layer);
        }

        return effectObject;
    }

    // 更新 延迟播放的受击特效
    void TickCacheHitEffects()
    {
        // Fires cached hits whose TriggerTime has passed. For example, a DuraTime of 0.3 cached at
        // realtime 10.0 gives a TriggerTime of 10.3, and the hit fires on the first frame after
        // 10.3.
        if (m_CacheHitEffect.Count <= 0)
        {
            return;
        }
        // One option object is shared by every entry fired this frame, and it carries only
        // CasterId. The realtime clock ignores Time.timeScale, unlike the scaled Time.time used
        // for timed effects.
        EffectOptionParameter opt = new EffectOptionParameter();
        opt.CasterId = EntityID;
        float now = Time.realtimeSinceStartup;
        // The index advances only when nothing was removed, because RemoveAt shifts the later
        // entries down onto the current index.
        for (int i = 0; i < m_CacheHitEffect.Count; )
        {
            CacheHitEffect effect = m_CacheHitEffect[i];
            if (now > effect.TriggerTime)
            {
                // The targets were copied when the hit was cached, so the hit goes to the targets
                // of that moment and not to the spell's current ones.
                _TriggerTargetsHitEffect(effect.wrap, effect.Targets.ToArray(), opt);
                m_CacheHitEffect.RemoveAt(i);
            }
            else
            {
                ++i;
            }
        }
    }

    /// <summary>
    /// Entries with a null or empty effect name are ignored. Any other entry fires from
    /// ProcessFixedTimePlayEffect once Time.time reaches item.time.
    /// </summary>
    public void AddFixedTimePlayEffect(FixedTimeEntityEffect effect)
    {
        if (string.IsNullOrEmpty(effect.effect))
        {
            return;
        }
        m_FixedTimePlayEffectList.Add(effect);
    }

    /// <summary>
    /// Builds the hit wrap from the animation event. HitPauseAnim forces the delay to zero, so the
    /// hit plays in this frame and is not cached.
    /// </summary>
    private void OnAnimEventTriggerHitEffect(object arg)
    {
        anim_event_wrap.HitEffectTriggerWrap wrap = new anim_event_wrap.HitEffectTriggerWrap();
        wrap.m_EventStruct = arg as AnimationEventStruct;
        wrap.FromEventStructParameter();
        if (wrap.HitPauseAnim)
        {
            wrap.DuraTime = 0.0f;
        }
        _TriggerTargetHitEffect(wrap);
    }

    /// <summary>
    /// Needs at least one spell target. A delay above 0.01 s caches the hit with copied targets,
    /// and any shorter delay fires it now. The skill id is attached only when the event's clip is
    /// the spell's current step animation.
    /// </summary>
    void _TriggerTargetHitEffect(anim_event_wrap.HitEffectTriggerWrap wrap)
    {
        EffectOptionParameter opt = new EffectOptionParameter();
        opt.CasterId = EntityID;
        if (null == m_compSpell || null == m_compSpell.Targets || m_compSpell.Targets.Length == 0)
        {
            return;
        }
        if (wrap.m_EventStruct.anim_name == m_compSpell.m_SpellState.stepAnim)
        {
            opt.SkillId = m_compSpell.SkillId.hash_key;
        }
        opt.TargetPosition = m_compSpell.MainTargetPosition;
        if (wrap.DuraTime > 0.01f)
        {
            CacheHitEffect cache = new CacheHitEffect();
            cache.wrap = wrap;
            cache.Targets.AddRange(m_compSpell.Targets);
            cache.TriggerTime = Time.realtimeSinceStartup + wrap.DuraTime;
            m_CacheHitEffect.Add(cache);
        }
        else
        {
            _TriggerTargetsHitEffect(wrap, m_compSpell.Targets, opt);
        }
    }

    /// <summary>
    /// For each target other than this entity that has an effect component, sets TargetId on the
    /// shared opt and calls TriggerHitEffect on that target's component. The effects are therefore
    /// spawned and flashed by the target. After each hit, the cached hurt text for this clip and
    /// target is shown.
    /// </summary>
    void _TriggerTargetsHitEffect(anim_event_wrap.HitEffectTriggerWrap wrap, ulong[] targets, EffectOptionParameter opt)
    {
        EntityManager.Me.GetPlayerId();
        foreach (ulong target_id in targets)
        {
            if (target_id == EntityID)
            {
                continue;
            }
            EntityEffectComponent tcomp = EntityManager.Me.GetEntityComponent<EntityEffectComponent>(target_id);
            if (null == tcomp)
            {
                continue;
            }
            opt.TargetId = target_id;
            tcomp.TriggerHitEffect(wrap.EffectPrefabArray, wrap.HurtAnimArray, wrap.HitBack, opt);
            if (null != m_compSpell)
            {
                m_compSpell.ShowCachedHurtKeyText(wrap.m_EventStruct.anim_name, target_id);
            }
        }
    }

    #region hurt 动画

    /// <summary>
    /// Plays one hurt clip on a fresh layer-1 start. It returns early for the main player, an empty
    /// name or a dead entity.
    /// </summary>
    public void _PlayHurtAnimation(string hurt_anim)
    {
		if (IsMainPlayer) { return; }
        if (string.IsNullOrEmpty(hurt_anim)) { return; }
        if (HasEntityState(EntityStateIndex.ES_DEAD)) { return; }
        {
            // The NPC row is found through the entity's LogicID value, with 0 if the value is
            // absent. When there is no row, both checks are skipped and the clip may play.
            uint npc_id = this.GetValueT<uint>("LogicID", 0u);
            NpcProperty npcProp = RCD.NpcProperty((int)npc_id);
            if (null != npcProp)
            {
                if (!npcProp.CanBeDisplacement)
                {
                    return;
                }
                // Random.Range with ints returns 0 to 99, so values 31 to 99 skip the clip. A
                // heavy NPC (Weight above 50) therefore plays a clip other than hurt_back on about
                // 31 of 100 hits, and always plays hurt_back.
                if (hurt_anim != "hurt_back" && npcProp.Weight > 50 && UnityEngine.Random.Range(0, 100) > 30)
                {
                    return;
                }
            }
        }
        // OnAnimationDeactive compares the stopped clip against this name to decide whether to
        // return to idle.
        m_PlayingHurtAnim = hurt_anim;
        Animation anim = GetAnimation();
        if (anim)
        {
            // Player-type entities play a hurt clip only while the animation state named "atid" is
            // enabled.
            if (SceneEntryType.SceneEntry_Player == EntityUtil.GetEntityType(EntityID))
            {
                if (!anim["atid"].enabled)
                {
                    return;
                }
            }
            AnimationState state = anim[hurt_anim];
            if (state)
            {
                // Layer 1 with StopSameLayer plays over base-layer clips and stops other layer-1
                // clips. Resetting time restarts the clip even if it is already playing.
                state.layer = 1;
                state.time = 0f;
                PlayAnimation(hurt_anim, PlayMode.StopSameLayer);
            }
        }
    }

    /// <summary>
    /// Runs on the entity that was hit. It starts the flash window, spawns the hurt effects through
    /// this component, then picks a hurt animation.
    /// </summary>
    public void TriggerHitEffect(List<string> hurtEffectArray, List<string> hurtAnims, bool hitBack, EffectOptionParameter opt)
    {
        m_BeginSlashTime = Time.time;
        TriggerEffect(hurtEffectArray, opt);
        _PlayHurtAnimations(hurtAnims, hitBack);
    }

    public void _PlayHurtAnimations(List<string> hurt_anims, bool hitBack)
    {
        if (null == hurt_anims || hurt_anims.Count <= 0)
        {
            return;
        }

        // The int overload excludes the maximum, so with 3 clips the index is 0, 1 or 2, each
        // equally likely.
        int randomIndex = UnityEngine.Random.Range(0, hurt_anims.Count);
        if (randomIndex >= 0 && randomIndex < hurt_anims.Count)
        {
            if (hitBack)
            {
                _PlayHurtBackAnimation(hurt_anims[randomIndex]);
            }
            else
            {
                _PlayHurtAnimation(hurt_anims[randomIndex]);
            }
        }
    }

    #endregion

    /// <summary>
    /// Applies knockback handling to every spell target with an empty clip name, so each target
    /// falls back through hurt_back, hurt_float and hurt.
    /// </summary>
    private void OnAnimEventBeatBack(object arg)
    {
        if (null == m_compSpell) { return; }
        foreach (ulong target_id in m_compSpell.Targets)
        {
            EntityEffectComponent eec = EntityManager.Me.GetEntityComponent<EntityEffectComponent>(target_id);
            // Unity's bool conversion is false for both a null component and a destroyed one.
            if (!eec)
                continue;

            eec._PlayHurtBackAnimation("");
        }
    }

    /// <summary>
    /// A dead entity raises the death-animation event and plays no hurt clip. In both the dead and
    /// the living case, the BeatBack move flag raises a delayed BeatBack move sync. A living entity
    /// plays the named clip, or else the first of hurt_back and hurt_float that exists, or else
    /// "hurt" without checking, which _PlayHurtAnimation skips if no state exists.
    /// </summary>
    public void _PlayHurtBackAnimation(string anim)
    {        
        if (HasEntityState(EntityStateIndex.ES_DEAD))
        {
            TriggerEvent((int)EntityEvent.OnPlayDeathAnimation, null);
            if (EntityUtil.HasMoveFlag(this, (uint)MoveFlag.MF_BeatBack))
            {
                TriggerEvent((int)EntityEvent.DelayActiveMoveSync, MoveNetType.MoveNetType_BeatBack);
            }
        }
        else
        {
            if (EntityUtil.HasMoveFlag(this, (uint)MoveFlag.MF_BeatBack))
            {
                TriggerEvent((int)EntityEvent.DelayActiveMoveSync, MoveNetType.MoveNetType_BeatBack);
            }
            if (!string.IsNullOrEmpty(anim))
            {
                _PlayHurtAnimation(anim);
            }
            else if (HasAnimation("hurt_back"))
            {
                _PlayHurtAnimation("hurt_back");
            }
            else if (HasAnimation("hurt_float"))
            {
                _PlayHurtAnimation("hurt_float");
            }
            else
            {
                _PlayHurtAnimation("hurt");
            }
        }
    }

    /// <summary>
    /// Only trackers registered in m_FlyEffectHitCache produce a hit. The tracker is unregistered
    /// before the hit is applied, so a second arrival finds no wrap. If the target entity is gone,
    /// TargetHitNullEffectList plays at the arrival point. Otherwise the target plays its hurt
    /// effects, animation and hit-back.
    /// </summary>
    public void OnFlyEffectArrived_EndPoint(object _tracker)
    {
        SDEntityEffectTracker traker = (_tracker as SDEntityEffectTracker);

        anim_event_wrap.FlyEffectHitTriggerWrap wrap = null;
        m_FlyEffectHitCache.TryGetValue(traker, out wrap);
        if(null == wrap)
        {
            return;
        }
        // The arrival position is read from the tracker's transform and used as the target
        // position for whichever effects follow.
        Vector3 end_pos = traker.transform.position;
        RemoveEffectTrackController(_tracker as SDEntityEffectTracker);

        EntityEffectComponent targetEntity = EntityManager.Me.GetEntityComponent<EntityEffectComponent>(traker.TargetId);

        // Only the target position is set on this option. CasterId and TargetId keep the values a
        // new EffectOptionParameter starts with.
        EffectOptionParameter opt = new EffectOptionParameter();
        opt.TargetPosition = end_pos;
        if (null == targetEntity)
        {
            opt.ForceTargetAsPosition = true;
            TriggerEffect(wrap.TargetHitNullEffectList, opt);
        }
        else
        {
            targetEntity.TriggerHitEffect(wrap.TargetHurtEffectList, wrap.HurtAnimArray, wrap.HitBack, opt);
            if (null != m_compSpell)
            {
                m_compSpell.ShowCachedHurtKeyText(wrap.m_EventStruct.anim_name, targetEntity.EntityID);
            }
        }
    }

    /// <summary>
    /// An impeded fly effect is unregistered and its cached wrap is dropped, so it applies no hit.
    /// </summary>
    public void OnFlyEffectArrived_Impede(object _tracker)
    {
        RemoveEffectTrackController(_tracker as SDEntityEffectTracker);
    }

    /// <summary>
    /// Spawns effects on the caster itself. AnimEndNotify puts the clip name in opt.AnimName, which
    /// ties the tracker to OnAnimationDeactive for that clip. Skill and target data are filled in
    /// only when the clip is the spell's current step animation.
    /// </summary>
    private void OnAnimEventTriggerSelfEffect(object arg)
    {
        anim_event_wrap.SelfEffectTriggerWrap wrap = new anim_event_wrap.SelfEffectTriggerWrap();
        wrap.m_EventStruct = arg as AnimationEventStruct;
        wrap.FromEventStructParameter();
        
        //该anim关联的特效为空的时候不触发特效
        if(wrap.EffectPrefabArray.Count <= 0)
            return;

        EffectOptionParameter opt = new EffectOptionParameter();
        if (wrap.AnimEndNotify)
        {
            opt.AnimName = wrap.m_EventStruct.anim_name;
        }
        if (m_compSpell && wrap.m_EventStruct.anim_name == m_compSpell.m_SpellState.stepAnim)
        {
            opt.SkillId = m_compSpell.SkillId.hash_key;
            opt.SubSkillStampId = m_compSpell.SubSkillStampId;
            opt.TargetId = m_compSpell.MainTarget;
            opt.TargetPosition = m_compSpell.MainTargetPosition;
        }
        // A HoldTime above 0.01 s becomes the effect's auto-destruct lifetime in
        // _BindSDTrackerEffect.
        opt.HoldTime = wrap.HoldTime;
        opt.CasterId = EntityID;
        // The wrap travels with the option so that TriggerEffect can recognise a layer-0 self
        // effect whose prefab has not loaded yet.
        opt.anim_event_wrap = wrap;
        TriggerEffect(wrap.EffectPrefabArray, opt);
    }

    /// <summary>
    /// With a main target, the effect is spawned through that target's component, so it is placed
    /// relative to the target. With no main target but a non-zero target position, the caster
    /// spawns it at that point. With neither, nothing is spawned. Vector3's != uses Unity's
    /// approximate equality.
    /// </summary>
    public void OnAnimEventTriggerTargetEffect(object arg)
    {
        anim_event_wrap.TargetEffectTriggerWrap wrap = new anim_event_wrap.TargetEffectTriggerWrap();
        wrap.m_EventStruct = arg as AnimationEventStruct;
        wrap.FromEventStructParameter();
        //该anim关联的特效为空的时候不触发特效
        if(wrap.EffectPrefabArray.Count <= 0)
            return;

        EffectOptionParameter opt = new EffectOptionParameter();
        if (null == m_compSpell)
        {
            return;
        }
        if (wrap.m_EventStruct.anim_name == m_compSpell.m_SpellState.stepAnim)
        {
            opt.SkillId = m_compSpell.SkillId.hash_key;
        }
        opt.CasterId = EntityID;
        opt.TargetId = m_compSpell.MainTarget;
        opt.TargetPosition = m_compSpell.MainTargetPosition;
        opt.anim_event_wrap = wrap;

        EntityEffectComponent eec = null;
        if (0ul != m_compSpell.MainTarget)
        {
            eec = EntityManager.Me.GetEntityComponent<EntityEffectComponent>(m_compSpell.MainTarget);
            if (null != eec)
            {
                opt.TargetId = m_compSpell.MainTarget;
                // CasterId is still this entity while the spawn runs through the target's
                // component. That keeps TriggerEffect's layer-0 reload path from applying there.
                eec.TriggerEffect(wrap.EffectPrefabArray, opt);
            }
        }
        else if (Vector3.zero != m_compSpell.MainTargetPosition)
        {
            opt.TargetPosition = m_compSpell.MainTargetPosition;
            opt.ForceTargetAsPosition = true;
            TriggerEffect(wrap.EffectPrefabArray, opt);
        }
    }

    /// <summary>
    /// Spawns the projectile toward the main target. The wrap in opt lets Set_GoalOrientTracker
    /// record it, so a hit is applied on arrival. For skills whose TargetMaxNum is not 1, each
    /// other target gets its own copy. With Targets [A, B, C] and main target A, B and C each get
    /// one more.
    /// </summary>
    private void OnAnimEventTriggerFlyEffectHit(object arg)
    {
        anim_event_wrap.FlyEffectHitTriggerWrap wrap = new anim_event_wrap.FlyEffectHitTriggerWrap();
        wrap.m_EventStruct = arg as AnimationEventStruct;
        wrap.FromEventStructParameter();
        if (wrap.EffectPrefabArray.Count <= 0)
        {
            return;
        }
        if (null == m_compSpell)
        {
            return;
        }
        EffectOptionParameter opt = new EffectOptionParameter();
        opt.SubSkillStampId = m_compSpell.SubSkillStampId;
        opt.CasterId = EntityID;
        opt.TargetId = m_compSpell.MainTarget;
        opt.TargetPosition = m_compSpell.MainTargetPosition;
        opt.anim_event_wrap = wrap;
        if (wrap.m_EventStruct.anim_name == m_compSpell.m_SpellState.stepAnim)
        {
            opt.SkillId = m_compSpell.SkillId.hash_key;
        }

        EntityManager.Me.GetPlayerId();

        TriggerEffect(wrap.EffectPrefabArray, opt);
        //以下为优化特效的额外处理，将多个分离的命中放到一起处理
        SkillKey skillKey = m_compSpell.SkillId;
        // When no skill entry exists, no extra copies are spawned.
        SkillEntry entry = RCD.SkillEntry(skillKey.id, skillKey.level);
        //如果命中现实的目标个数>1时，需要额外处理
        if (null == entry || 1 == entry.TargetMaxNum) return;
        List<ulong> targetList = new List<ulong>(m_compSpell.Targets);
        targetList.Remove(m_compSpell.MainTarget);
        foreach (var target in targetList)
        {
            // The shared opt is changed between calls. Each spawned tracker reads TargetId during
            // binding, so each copy keeps its own target.
            opt.TargetId = target;
            TriggerEffect(wrap.EffectPrefabArray, opt);
        }
    }

    /// <summary>
    /// The callback for a delayed layer-0 self effect. It is static because the caster is found
    /// again by the id stored in userData. It spawns the effect only if the caster still exists and
    /// the event's animation state is still enabled, so a load that finishes after the clip stopped
    /// shows nothing.
    /// </summary>
    private static void OnCommonLayerEffectLoaded(ResourceState resState, object userData)
    {
        if (null == resState || string.IsNullOrEmpty(resState.resName) || null == resState.resObject)
        {
            return;
        }
        EffectOptionParameter opt = userData as EffectOptionParameter;
        if (null == opt)
        {
            return;
        }
        EntityEffectComponent eec = EntityManager.Me.GetEntityComponent<EntityEffectComponent>(opt.CasterId);
        if (null == eec)
        {
            return;
        }
        anim_event_wrap.SelfEffectTriggerWrap wrap = opt.anim_event_wrap as anim_event_wrap.SelfEffectTriggerWrap;
        if (null == wrap || wrap.m_EventStruct.event_layer != 0)
        {
            return;
        }
        AnimationState state = eec.GetAnimationState(wrap.m_EventStruct.anim_name);
        if (null == state || !state.enabled)
        {
            return;
        }
        UnityEngine.GameObject effect = eec.LoadEffect(resState.resName);
        if (null == effect)
        {
            return;
        }
        eec._PlayEffect(effect, opt);
    }

    /// <summary>
    /// Loads each prefab in turn. When loading returns null for this caster's own layer-0 self
    /// effect, the resource is requested again with OnCommonLayerEffectLoaded as the callback, so
    /// it plays once loaded. In every other case the result goes to _PlayEffect, which ignores
    /// null.
    /// </summary>
    public void TriggerEffect(List<string> EffectPrefabArray, EffectOptionParameter opt)
    {
        foreach (string resName in EffectPrefabArray)
        {
            GameObject effect = LoadEffect(resName);
            if (null == effect && EntityID == opt.CasterId)
            {
                // 对胸口的光球特效特殊处理：对Trigger设置为0层，irc设置为6层，原有代码判定为第6层，无法受胸骨动画关联的特效
                // 注意：这个是临时代码，对于胸口光球特效特异化处理
                anim_event_wrap.SelfEffectTriggerWrap wrap = opt.anim_event_wrap as anim_event_wrap.SelfEffectTriggerWrap;
                if (null != wrap && wrap.m_EventStruct.event_layer == 0)
                {
                    opt.CasterId = EntityID;
                    EffectResourceDatabase.Me.RequestResource(resName, OnCommonLayerEffectLoaded, opt);
                }
            }
            else
            {
                _PlayEffect(effect, opt);
            }
        }
    }

    /// <summary>
    /// Binds placement and tracking first. Sub-skill agents are bound only when both
    /// SubSkillStampId and SkillId are non-zero.
    /// </summary>
    private void _PlayEffect(GameObject effect, EffectOptionParameter opt)
    {
        if (null == effect)
        {
            return;
        }
        _BindSDTrackerEffect(effect, opt);
        if (opt.SubSkillStampId != 0 && opt.SkillId != 0)
        {
            _BindSDSubSkillAgent(effect, opt);
        }
    }

    /// <summary>
    /// Passing true includes inactive children, so agents on disabled parts of the effect still
    /// receive the caster and skill ids.
    /// </summary>
    public void _BindSDSubSkillAgent(GameObject effect, EffectOptionParameter opt)
    {
        SDSubSkillAgent[] agent_array = effect.GetComponentsInChildren<SDSubSkillAgent>(true);
        foreach (SDSubSkillAgent agent in agent_array)
        {
            agent.m_CasterId = opt.CasterId;
            agent.SubSkillStampId = opt.SubSkillStampId;
            agent.m_SkillId = opt.SkillId;
        }
    }

    /// <summary>
    /// In order, this sets the lifetime, wires chain effects, places the effect according to the
    /// type of its root tracker, and then registers the tracker with its force-destroy key.
    /// </summary>
    public void _BindSDTrackerEffect(GameObject effect, EffectOptionParameter opt)
    {
        // An existing NcAutoDestruct only has its lifetime replaced. Otherwise one is created with
        // HoldTime as its lifetime.
        if (opt.HoldTime > 0.01f)
        {
            NcAutoDestruct destruct_effect = effect.GetComponent<NcAutoDestruct>();
            if (null == destruct_effect)
            {
                destruct_effect = NcAutoDestruct.CreateAutoDestruct(effect,
                                                                      opt.HoldTime, 0.15f,
                                                                      true, false);
            }
            else
            {
                destruct_effect.m_fLifeTime = opt.HoldTime;
            }
        }
        // Every chain effect in the hierarchy, including inactive ones, gets an origin and a
        // target.
        foreach (var xffect in effect.GetComponentsInChildren<SDChainEffect>(true))
        {
            Set_SDChianTracker(xffect, opt);
        }

        {
            // Only a tracker on the effect's root object is used here.
            SDEntityEffectTracker traker = effect.GetComponent<SDEntityEffectTracker>();
            {
                if (null != traker)
                {
                    traker.CasterId = opt.CasterId;
                    traker.TargetId = opt.TargetId;
                }
                // The `as` tests check the tracker's subtype in turn: goal-oriented, virtual node,
                // then bone. Any other type, or no tracker, falls to world placement.
                if (null != traker as SDEffectGoalOrientTracker)
                {
                    Set_GoalOrientTracker(traker as SDEffectGoalOrientTracker, opt);
                }
                else if (null != traker as SDEffectBindToVirtualNode)
                {
                    traker.EntityID = EntityID;
                    // 如果绑定到施法者身上，则特效尺寸随着模型放大
                    if ((traker as SDEffectBindToVirtualNode).m_AttachVirtualNode == EntityTargetVirtualNodeEnum.Invalid)
                    {
                        // For example, a ModelScale of 1.5 gives a local scale of (1.5, 1.5, 1.5).
                        // This scaling applies only when no virtual node is set.
                        effect.transform.localScale = Vector3.one * this.GetValueT<float>("ModelScale", 1.0f);
                    }
                }
                else if (null != traker as SDEffectBindToBone)
                {
                    traker.EntityID = EntityID;
                }
                else
                {
                    // The effect is placed at the target point when that is forced. Otherwise it
                    // copies the caster's position and rotation.
                    if (opt.ForceTargetAsPosition)
                    {
                        effect.transform.position = opt.TargetPosition;
                    }
                    else
                    {
                        effect.transform.position = this.transform.position;
                        effect.transform.rotation = this.transform.rotation;
                    }
                    effect.transform.localScale = Vector3.one * this.GetValueT<float>("ModelScale", 1.0f);
                }
                // AnimName takes priority over buff_key as the force-destroy key. With neither
                // set, the tracker leaves the container only through its destroy or arrival
                // events, or through a full destroy.
                if (null != traker)
                {
                    AddEffectTrackController(traker);
                    if (!string.IsNullOrEmpty(opt.AnimName))
                    {
                        traker.ForceDestroyEvent = (int)EntityEvent.OnAnimationDeactive;
                        traker.m_UserData = opt.AnimName;
                    }
                    else if (opt.buff_key != 0)
                    {
                        traker.ForceDestroyEvent = (int)EntityEvent.OnEntityBuffRemoved;
                        traker.m_UserData = opt.buff_key;
                    }
                }
            }
        }
    }

    /// <summary>
    /// 将特效的某些对象绑定到目标实体上，无目标时绑定到临时目标点
    /// </summary>
    public void _BindXffectTargetEffect(GameObject effect, EffectOptionParameter opt)
    {
        // For each bind component, a missing target or a forced position creates a new GameObject
        // at TargetPosition. The tick count makes the name distinct. Otherwise the component gets
        // the target entity id.
        SDEntityTargetXffectBind[] xffect_array = effect.GetComponentsInChildren<SDEntityTargetXffectBind>(true);
        foreach (SDEntityTargetXffectBind xffect in xffect_array)
        {
            if (0ul == opt.TargetId || opt.ForceTargetAsPosition)
            {
                xffect.m_TempTarget = new GameObject("TempTarget " + System.DateTime.Now.Ticks.ToString());
                xffect.m_TempTarget.transform.position = opt.TargetPosition;
            }
            else
            {
                xffect.m_EntityId = opt.TargetId;     // 只可能绑定到目标实体上
            }
        }
    }

    /// <summary>
    /// Records the fly wrap so that arrival can apply the hit. It then sets the tracker's origin,
    /// scale and, when needed, its target.
    /// </summary>
    private void Set_GoalOrientTracker(SDEffectGoalOrientTracker tracker, EffectOptionParameter opt)
    {
        anim_event_wrap.FlyEffectHitTriggerWrap wrap = opt.anim_event_wrap as anim_event_wrap.FlyEffectHitTriggerWrap;
        if (null != wrap)
        {
            m_FlyEffectHitCache[tracker] = wrap;
        }

        // A tracker without an origin takes the caster's SDEntityTargetEffect as its origin. A
        // tracker that already has one is moved to the caster's position and rotation.
        if (null == tracker.Origin)
        {
            tracker.Origin = this.GetComponent<SDEntityTargetEffect>();
            tracker.transform.localScale = this.transform.localScale;
        }
        else
        {
            tracker.transform.position = this.transform.position;
            tracker.transform.rotation = this.transform.rotation;
        }
        tracker.transform.localScale = Vector3.one * this.GetValueT<float>("ModelScale",1.0f);
        // The target is replaced only when it is missing or is the debug placeholder.
        if (null == tracker.Target 
            || SDEffectDebugTarget.Me == tracker.Target)
        {
            // The fixed point is raised by one unit. For example, a TargetPosition of (3, 0, 5)
            // becomes (3, 1, 5).
            if (opt.ForceTargetAsPosition || 0ul == opt.TargetId)
            {
                SDEffectFixedTarget fixedTarget = tracker.gameObject.AddComponent<SDEffectFixedTarget>();
                fixedTarget.Position = opt.TargetPosition + Vector3.up;     //尽量朝上飞，而不是直的朝人飞
                tracker.Target = fixedTarget;
            }
            else
            {
                // If the target entity has no SDEntityTargetEffect, the same raised fixed point is
                // used instead.
                tracker.Target = EntityManager.Me.GetEntityComponent<SDEntityTargetEffect>(opt.TargetId);
                if (null == tracker.Target)
                {
                    SDEffectFixedTarget fixedTarget = tracker.gameObject.AddComponent<SDEffectFixedTarget>();
                    fixedTarget.Position = opt.TargetPosition + Vector3.up;     //尽量朝上飞，而不是直的朝人飞
                    tracker.Target = fixedTarget;
                }
            }
        }
    }

    /// <summary>
    /// Follows the same origin and target rules as Set_GoalOrientTracker. The differences are that
    /// the fixed point is not raised and nothing is cached or moved.
    /// </summary>
    private void Set_SDChianTracker(SDChainEffect tracker, EffectOptionParameter opt)
    {
        if (null == tracker.Origin)
        {
            tracker.Origin = this.GetComponent<SDEntityTargetEffect>();
        }
        if (null == tracker.Target 
            || SDEffectDebugTarget.Me == tracker.Target)
        {
            if (opt.ForceTargetAsPosition || 0ul == opt.TargetId)
            {
                SDEffectFixedTarget fixedTarget = tracker.gameObject.AddComponent<SDEffectFixedTarget>();
                fixedTarget.Position = opt.TargetPosition;
                tracker.Target = fixedTarget;
            }
            else
            {
                tracker.Target = EntityManager.Me.GetEntityComponent<SDEntityTargetEffect>(opt.TargetId);
                if (null == tracker.Target)
                {
                    SDEffectFixedTarget fixedTarget = tracker.gameObject.AddComponent<SDEffectFixedTarget>();
                    fixedTarget.Position = opt.TargetPosition;
                    tracker.Target = fixedTarget;
                }
            }
        }
    }

    /// <summary>
    /// Each frame: delayed hits fire first, then the hit flash, then timed effects, then the rim
    /// blink.
    /// </summary>
    private void Update()
    {
        TickCacheHitEffects();
        // effect
        ProcessHitSlashExhibit();
        ProcessFixedTimePlayEffect();
        // 材质的处理
        ProcessMaterialRimSlash();
    }

    /// <summary>
    /// Uses scaled Time.time. A due entry with several targets whose loaded prefab has a
    /// goal-oriented tracker on its root fires once per target. Any other due entry fires once, at
    /// its first target if it has one. Entries with now greater than their time are then removed.
    /// </summary>
    private void ProcessFixedTimePlayEffect()
    {
        if (m_FixedTimePlayEffectList.Count <= 0)
        {
            return;
        }

        float now = Time.time;
        foreach (FixedTimeEntityEffect item in m_FixedTimePlayEffectList)
        {
            if (now >= item.time)
            {
                List<string> EffectPrefabArray = new List<string>();
                EffectPrefabArray.Add(item.effect);
                // The clone keeps per-target changes to TargetId out of the stored option.
                EffectOptionParameter tmp = item.opt.Clone();

                // 如果是导弹，则对每个目标都发动一把攻击，而不是只对主目标发动
                if (item.Targets.Count > 1)
                {
                    // If the prefab has no resource state yet, this test fails and the entry takes
                    // the single-target path.
                    ResourceState resState = EffectResourceDatabase.Me.GetResourceState(item.effect);
                    if (null != resState && null != resState.resObject as GameObject 
                        && null != (resState.resObject as GameObject).GetComponent<SDEffectGoalOrientTracker>())
                    {
                        foreach (ulong TargetId in item.Targets)
                        {
                            tmp.TargetId = TargetId;
                            TriggerEffect(EffectPrefabArray, tmp);
                        }
                        continue;   // 处理完了
                    }
                }
                
                // 不是导弹的话，只对主目标做处理即可
                if (item.Targets.Count > 0)
                {
                    tmp.TargetId = item.Targets[0];
                }
                TriggerEffect(EffectPrefabArray, tmp);
            }
        }

        // The removal test uses the same `now` as the firing loop.
        m_FixedTimePlayEffectList.RemoveAll((eff) =>
        {
            return now > eff.time;
        });
    }

    /// <summary>
    /// The flash is a triangle over 0.2 s: offset = elapsed / 0.2 and intensity = 1 - 2|0.5 -
    /// offset|. At 0.05 s this gives 0.5, at 0.1 s it gives 1.0, and at 0.15 s it gives 0.5.
    /// </summary>
    private void ProcessHitSlashExhibit()
    {
        if (m_BeginSlashTime < 0f)
        {
            return;
        }
        float now = Time.time;
        if (now > m_BeginSlashTime + MaxHitSlashTime)
        {
            _set_skin_mesh_renderer_additive_color(Color.black);
            return;
        }

        float offset = (now - m_BeginSlashTime) / MaxHitSlashTime;
        float intensity = (1f - 2f * Mathf.Abs(0.5f - offset)) * MaxHitSlashIntensity;

        _set_skin_mesh_renderer_additive_color(EntitySlashColor * intensity);
    }

    /// <summary>
    /// Renderer.material returns a per-renderer material instance, so the color changes only this
    /// entity's meshes.
    /// </summary>
    void _set_skin_mesh_renderer_additive_color(Color col)
    {
        SkinnedMeshRenderer[] renderes = GetComponentsInChildren<SkinnedMeshRenderer>();
        foreach (SkinnedMeshRenderer renderer in renderes)
        {
            Material material = renderer.material;
            if (null == material)
            {
                continue;
            }
            material.SetColor("_AdditiveColor", col);
        }
    }

    /// <summary>
    /// Collects skinned renderers, plus mesh renderers that are not under an NcAutoDestruct or a
    /// tracker, so effect objects keep their own materials. A ChangeOption of 0 means restore: all
    /// option bits are set, alpha becomes 1, the additive color becomes black, and the rim values
    /// come from the display info (black and 0 when it is missing).
    /// </summary>
    private void OnChangeEntityMaterialColor(object arg)
    {
        SDEntityMaterialChangeInfo mci = arg as SDEntityMaterialChangeInfo;
        if (mci == null)
        {
            return;
        }
        List<Renderer> rendererList = new List<Renderer>();
        SkinnedMeshRenderer[] renderes = GetComponentsInChildren<SkinnedMeshRenderer>();
        if (renderes != null && renderes.Length > 0)
        {
            rendererList.AddRange(renderes);
        }
        MeshRenderer[] meshrendereres = GetComponentsInChildren<MeshRenderer>();
        foreach (MeshRenderer renderer in meshrendereres)
        {
            if (null == renderer)
            {
                continue;
            }

            if (null != renderer.GetComponentInParent<NcAutoDestruct>())
            {
                continue;
            }

            if (null != renderer.GetComponentInParent<SDEntityEffectTracker>())
            {
                continue;
            }
            rendererList.Add(renderer);
        }

        if (mci.ChangeOption == 0)
        {
            mci = new SDEntityMaterialChangeInfo();
            mci.ChangeOption = 65535u;
            EntityDisplayInfo displayInfo = RCD.EntityDisplayInfo((int)this.GetValueT<uint>("LogicID", 0u));
            {
                mci.Alpha = 1.0f;
                mci.AdditiveColor = Color.black;
                if (null != displayInfo)
                {
                    mci.RimColor = displayInfo.RimColorColor;
                    mci.RimWidth = displayInfo.RimWidth;
                }
                else
                {
                    mci.RimColor = Color.black;
                    mci.RimWidth = 0.0f;
                }
            }
        }

        foreach (Renderer renderer in rendererList)
        {
            if (null == renderer)
            {
                continue;
            }
            Material material = renderer.material;
            if (null == material)
            {
                continue;
            }
            // The index passed to MaskTst selects the property to write: 0 for rim color, 1 for
            // rim width, 2 for additive color, 3 for alpha.
            if (CoreUtility.MaskTst(mci.ChangeOption, 0))
            {
                material.SetColor("_RimColor", mci.RimColor);
            }
            if (CoreUtility.MaskTst(mci.ChangeOption, 1))
            {
                material.SetFloat("_RimWidth", mci.RimWidth);
            }
            if (CoreUtility.MaskTst(mci.ChangeOption, 2))
            {
                material.SetColor("_AdditiveColor", mci.AdditiveColor);
            }
            if (CoreUtility.MaskTst(mci.ChangeOption, 3))
            {
                material.SetFloat("_Alpha", mci.Alpha);
            }
        }
    }



    /// <summary>
    /// A period under 0.001 disables the blink. The phase is the time since the start, modulo the
    /// period. Intensity is Lerp(min, max, 2|offset - 0.5|), so it is highest at the period's edges
    /// and lowest at its middle. With a 2 s period, a min of 0.2 and a max of 0.8, it is 0.5 at 0.5
    /// s and 0.2 at 1 s.
    /// </summary>
    private void ProcessMaterialRimSlash()
    {
        if (m_RimBlinkPeriod < 0.001f)
        {
            return;
        }
        float time = (Time.time - m_RimBlinkBegin) % m_RimBlinkPeriod;
        float offset = time / m_RimBlinkPeriod;
        offset = Mathf.Clamp01(offset);
        float intensity = Mathf.Lerp(m_RimIntensityMin, m_RimIntensityMax
                                        , 2f * Mathf.Abs(offset - 0.5f));

        SkinnedMeshRenderer[] renderes = GetComponentsInChildren<SkinnedMeshRenderer>();
        foreach (SkinnedMeshRenderer renderer in renderes)
        {
            Material material = renderer.material;
            if (null == material)
            {
                continue;
            }
            material.SetFloat("_RimIntensity", intensity);
        }
    }
    // Rim闪光
    protected float m_RimBlinkPeriod;
    /// <summary>
    /// The Time.time at which the blink started. The phase in ProcessMaterialRimSlash is measured
    /// from this value.
    /// </summary>
    protected float m_RimBlinkBegin;
    /// <summary>
    /// The minimum and maximum are config values scaled by 0.01.
    /// </summary>
    protected float m_RimIntensityMin;
    protected float m_RimIntensityMax;
    /// <summary>
    /// The period is zeroed first, so any early return leaves the blink off. The blink requires an
    /// avatar, a non-zero LogicID, a rim width and a period of at least 0.001, and a non-empty
    /// intensity string.
    /// </summary>
    private void OnInitRimBlink()
    {
        m_RimBlinkPeriod = 0.0f;

        GameObject avatar = GetAvatar();
        if (null == avatar)
        {
            return;
        }
        // get info
        int assetID = (int)this.GetValueT<uint>("LogicID", 0u);
        if (0 == assetID)
        {
            return;
        }

        EntityDisplayInfo displayInfo = RCD.EntityDisplayInfo(assetID);
        if (null == displayInfo || displayInfo.RimWidth < 0.001f)
        {
            return;
        }

        // validate configue
        if (displayInfo.RimBlinkPeriod < 0.001f || string.IsNullOrEmpty(displayInfo.RimIntensity))
        {
            return;
        }

        // RimIntensity holds '='-separated numbers. For example, "20=80" gives a minimum of 0.2
        // and a maximum of 0.8. With a single number, the maximum keeps its earlier value, which
        // is 0 after OnInit.
        uint[] intensities = CoreStringTools.StringToUInts(displayInfo.RimIntensity, '=');
        if (intensities.Length <= 0)
        {
            return;
        }

        // init
        m_RimIntensityMin = intensities[0] * 0.01f;
        if (intensities.Length > 1)
        {
            m_RimIntensityMax = intensities[1] * 0.01f;
        }

        m_RimBlinkBegin = Time.time;
        // The period is set last because its non-zero value is what turns the blink on each frame.
        m_RimBlinkPeriod = displayInfo.RimBlinkPeriod;
    }
}
