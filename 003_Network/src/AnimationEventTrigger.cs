/*
 * Runs per-clip animation events for an entity. When an avatar is attached, it builds one
 * AnimationEventParent per clip: clips with entries in AnimationEventGlobal's table for the model
 * get those events, and every other clip on the Animation gets an empty entry. Each Update then
 * samples every clip's AnimationState, fires events whose time has been reached, and handles
 * pauses, speed scaling, frame rewinds and the tail fade. Events reach other components through
 * TriggerEvent, and an event with a nonzero event_layer fires only while that layer is in the
 * active list. The _Play/_Blend/_CrossFade wrappers first cancel pauses on the same or higher
 * layers, because a paused clip is held disabled until _ProcPause re-enables it. Detaching or
 * shutting down drops the Animation and all event state.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GameLogic;

public class AnimationEventTrigger : EntityComponent
{
    /// <summary>
    /// Animation that every clip state is read from. It is null until OnInit or AttachEvents finds
    /// one, and Update does nothing while it is null.
    /// </summary>
    Animation m_Animation;
    
    /// <summary>
    /// Event layers that are currently enabled. Add does not check for duplicates and Remove drops
    /// one occurrence, so a layer activated twice needs two deactivations.
    /// </summary>
    List<int> m_AvtiveEventLayer = new List<int>();

	/// <summary>
	/// Sets the Animation that _editor_ReloadEvents reads clip states from.
	/// </summary>
	public void _editor_setAnimation(Animation anim)
	{
		this.m_Animation = anim;
	}
	
    /// <summary>
    /// Runtime event state keyed by clip name. Update walks every value each frame, and
    /// dropPauseState assumes every key is also a state name on m_Animation.
    /// </summary>
    Dictionary<string, AnimationEventParent> m_events = new Dictionary<string, AnimationEventParent>();
	/// <summary>
	/// Because the dictionary is cleared first, only this clip has an entry afterwards, built from
	/// the given events. m_Animation must already be set, since the clip's state is fetched from it
	/// by name.
	/// </summary>
	public void _editor_ReloadEvents(AnimationClip clip,List<AnimationEventStruct> events)
	{
		string anim_name = clip.name;
		
		this.m_events.Clear();
		
		AnimationEventParent aep = null;
		if(false == this.m_events.TryGetValue(anim_name,out aep))
		{
			aep = new AnimationEventParent();
			this.m_events.Add(anim_name, aep);
		}
		
		aep.reset(true);
		aep.clip_length = clip.length;
		aep.anim_name = clip.name;
		aep.anim_state = this.m_Animation[clip.name];
		foreach(AnimationEventStruct var in events)
		{
			AnimationEventInstance aei = new AnimationEventInstance();
			aei._event = var;
			aei.passed = false;
			
			aep.events.Add(aei);
		}
	}
	
	public void _editor_ClearEventLayer()
	{
		this.m_AvtiveEventLayer.Clear();
	}
	
	
	/// <summary>
	/// Lets events whose event_layer equals layer pass the layer check in OnAnimationEvent and
	/// GetActivedEventByFuncType.
	/// </summary>
	public void _ActiveEventLayer(int layer)
	{
		this.m_AvtiveEventLayer.Add(layer);
	}
	
	public void _DeactiveEventLayer(int layer)
	{
		this.m_AvtiveEventLayer.Remove(layer);
	}
	
	/// <summary>
	/// Stores a base speed factor for one clip and applies it at once. State speed is the
	/// reciprocal of SpeedScale, so for positive values a larger scale plays slower. Unknown clip
	/// names are ignored, and ProcAnimationEvent reapplies the speed every frame while the clip is
	/// active.
	/// </summary>
	public void SetAnimationSpeedBaseScale(string anim_name,float baseScale)
	{
		AnimationEventParent aep = null;
		this.m_events.TryGetValue(anim_name,out aep);
		if(null == aep)
		{
			return;
		}
		
		aep.baseScale = baseScale;
		if(aep.anim_state)
		{
			aep.anim_state.speed = 1.0f/aep.SpeedScale;
		}
	}
	
	
	/// <summary>
	/// Lists the events of funcType on anim_name whose layer is in the active list. Events that
	/// already fired (passed) are included only when contains_passed is true. Layer 0 gets no
	/// special case here and must be in the list to match. An unknown clip yields an empty list.
	/// </summary>
	public List<AnimationEventStruct> GetActivedEventByFuncType(string anim_name, AnimationEventGlobal.EventFuncType funcType, bool contains_passed)
	{
		List<AnimationEventStruct> list = new List<AnimationEventStruct>();
		
		AnimationEventParent aep = null;
		this.m_events.TryGetValue(anim_name, out aep);
		if(null == aep)
		{
			return list;
		}
		
		foreach(AnimationEventInstance var in aep.events)
		{
			if(!this.m_AvtiveEventLayer.Contains(var._event.event_layer))
			{
				continue;
			}
			
			// func_type is stored as a number, so the enum is cast to ushort for the comparison.
			if((ushort)funcType == var._event.func_type)
			{
				if(var.passed)
				{
					if(contains_passed)
					{
						list.Add(var._event);
					}
				}
				else
				{
					list.Add(var._event);
				}
			}	
		}
		
		return list;
	}

	/// <summary>
	/// Rebuilds the event tables whenever the avatar model is attached or detached.
	/// </summary>
	public override void OnPreInit()
	{
		base.OnPreInit ();
		this.RegisterEvent((int)EntityEvent.OnAvatarAttached, this.AttachEvents);
		this.RegisterEvent((int)EntityEvent.OnAvatarDetached, this.DetachEvents);
	}
	
	/// <summary>
	/// Takes the Animation on this object and, if an avatar already exists, rebuilds from it.
	/// AttachEvents then replaces m_Animation with whatever GetAnimation returns.
	/// </summary>
	public override void OnInit()
	{
		this.m_Animation = this.GetComponent<Animation>();
		this.m_events.Clear();
		GameObject avatar = this.GetAvatar();
		if(avatar)
		{
			this.AttachEvents(avatar.name);
		}
	}
	
	public override void OnShutDown()
	{
		this.m_Animation = null;
		this.m_AvtiveEventLayer.Clear();
		this.m_events.Clear();
	}
	
	/// <summary>
	/// Handler for OnAvatarDetached. With m_Animation cleared, Update returns early until the next
	/// attach.
	/// </summary>
	void DetachEvents(System.Object arg)
	{
		this.m_Animation = null;
		this.m_events.Clear();
		this.m_AvtiveEventLayer.Clear();
	}

	/// <summary>
	/// First pass: for each clip name in the model's event table that exists on the Animation and
	/// has a nonempty list, adds a parent with one instance per event. Second pass: adds an
	/// event-less parent for every remaining state, so pause, speed and fade handling still apply
	/// to it. m_Animation must be non-null, and Add throws on a name that is already present.
	/// </summary>
	void AddEvents(string model_name)
	{
		EntityUtil.GetEntityType(this.EntityID);
	
		// An empty model name skips the event table, but the loop below still registers every
		// clip.
		if ("" != model_name)
        {
		    ModelAnimationEvnets events = AnimationEventGlobal.GetEvents(model_name, false);
            if (events != null)
            {
                foreach (string anim_name in events.events.Keys)
                {
                    AnimationClip clip = this.m_Animation.GetClip(anim_name);
                    if (null == clip)
                    {
                        continue;
                    }
                    List<AnimationEventStruct> list = events.events[anim_name];
                    if (null == list || list.Count == 0)
                    {
                        continue;
                    }

                    AnimationEventParent parent = new AnimationEventParent();
                    parent.anim_name = anim_name;
                    parent.clip_length = clip.length;
                    parent.anim_state = this.m_Animation[anim_name];

                    foreach (AnimationEventStruct var in list)
                    {
                        AnimationEventInstance instance = new AnimationEventInstance();
                        instance._event = var;
                        parent.events.Add(instance);
                    }

                    this.m_events.Add(anim_name, parent);
                }
            }
        }

		foreach(AnimationState var in this.m_Animation)
		{
            if (var.clip.name != string.Empty && (false == this.m_events.ContainsKey(var.clip.name)))
            {
                AnimationEventParent parent = new AnimationEventParent();
                parent.anim_name = var.clip.name;
                parent.clip_length = var.clip.length;
                parent.anim_state = var;
                this.m_events.Add(parent.anim_name, parent);
            }
		}
	}
	
	void _AdjustAnimationLayerAndWeight()
	{
		AnimationState anim_state = this.m_Animation["hurt_up"];
		if(anim_state)
		{
			anim_state.layer = 1;
			anim_state.weight = 1;
		}
	}
	
	/// <summary>
	/// Handler for OnAvatarAttached, also called from OnInit with the avatar's name; the argument
	/// is cast to string. Sets AlwaysAnimate so states keep advancing while culled, because event
	/// timing reads AnimationState.time. Then rebuilds the events and starts the default clip.
	/// </summary>
	void AttachEvents(System.Object model_name)
	{
		this.m_Animation = null;
        this.m_events.Clear();

        this.m_Animation = GetAnimation();
        if (null == this.m_Animation)
        {
            Debug.LogError("not found Animation Component in model := " + (string)model_name);
            return;
        }

        this.m_Animation.cullingType = AnimationCullingType.AlwaysAnimate;

        this.AddEvents((string)model_name);
		
		this.PlayDefaultAnimation();
	}
	
	/// <summary>
	/// If the scene entry state is death or the entity has OS_ENTRY, raises OnPlayDeathAnimation,
	/// except for UI entities. Otherwise it stops both death clips and zeroes their weight and time
	/// so no leftover death pose blends in, then plays the idle clip, or nothing if EntityUtil
	/// returns no name.
	/// </summary>
	void PlayDefaultAnimation()
	{
		if(null == this.m_Animation)
		{
			return;
		}

        // SceneEntryState_Normal is passed as the fallback value.
        SceneEntryState state = this.GetValueT<SceneEntryState>("SceneEntryState", SceneEntryState.SceneEntryState_Normal);

        bool play_death = SceneEntryState.SceneEntryState_Death == state || this.HasEntityState((int)OPERATOR_STATE.OS_ENTRY);
        if (SceneEntryType.SceneEntry_UI == EntityUtil.GetEntityType(this.EntityID))
        {
            play_death = false;
        }
        if (play_death)
        {
            this.TriggerEvent((int)EntityEvent.OnPlayDeathAnimation, null);
        }
        else
        {
            AnimationState animState = this.m_Animation["death"];
            if (animState)
            {
                this.m_Animation.Stop("death");
                animState.weight = 0.0f;
                animState.time = 0.0f;
                animState.enabled = false;
            }
            animState = this.m_Animation["death_back"];
            if (animState)
            {
                this.m_Animation.Stop("death_back");
                animState.weight = 0.0f;
                animState.time = 0.0f;
                animState.enabled = false;
            }
            string idle = EntityUtil.GetEntityIdleClipName(this);
            if (string.IsNullOrEmpty(idle))
            {
                return;
            }
            this.PlayAnimation(idle, PlayMode.StopSameLayer);
        }
	}
	
	/// <summary>
	/// Replays the default animation each time the component is re-enabled. It returns early if no
	/// Animation is attached yet.
	/// </summary>
	void OnEnable()
	{
		this.PlayDefaultAnimation();
	}
	
	////////////////////////////////////////////////////////// anim api
	
	public void _ClearAnimationEventPassThrough(string anim_name,bool only_event)
	{
		AnimationEventParent aep = null;
		this.m_events.TryGetValue(anim_name, out aep);
		if(null != aep)
		{
			aep.clearAllPassThrough(only_event);
		}
	}
	
	/// <summary>
	/// Resets passed flags, actions, sampled state and triggered flags for one clip. Unknown names
	/// are ignored.
	/// </summary>
	public void _ClearAnimationEventAll(string anim_name)
	{
		AnimationEventParent aep = null;
		this.m_events.TryGetValue(anim_name, out aep);
		if(null != aep)
		{
			aep.clearAllPassThrough();
			aep.clearActions();
			aep.clearState();
            aep.clearTriggered();
		}
	}
	
	/// <summary>
	/// Each play, blend and crossfade wrapper ignores a missing Animation or clip. Each first calls
	/// dropPauseState for the clip's layer, so a pause left on that layer or above cannot later
	/// re-enable its clip over the new one.
	/// </summary>
	public void _BlendAnimation(string anim_name,float targetWeight)
	{
		if(this.m_Animation && this.m_Animation[anim_name])
		{
			this.dropPauseState(this.m_Animation[anim_name].layer);
			this.m_Animation.Blend(anim_name,targetWeight);
		}
	}
	
	public void _AdditiveAnimation(string anim_name, float weight)
	{
		if(this.m_Animation && this.m_Animation[anim_name])
		{
			this.dropPauseState(this.m_Animation[anim_name].layer);
			this.m_Animation[anim_name].weight = weight;
			this.m_Animation[anim_name].enabled = true;
		}
	}
	
	/// <summary>
	/// Crossfades only when the clip is not already enabled, so a clip that is already playing is
	/// left untouched.
	/// </summary>
	public void _CrossFadeAnimation(string anim_name)
	{
		if(this.m_Animation && this.m_Animation[anim_name])
		{
			this.dropPauseState(this.m_Animation[anim_name].layer);
			if(false == this.m_Animation[anim_name].enabled )
			{
				this.m_Animation.CrossFade(anim_name);
			}
		}
	}
	
	public void _CrossFadeAnimation(string anim_name,float fade_time)
	{
		if(this.m_Animation && this.m_Animation[anim_name] )
		{
			this.dropPauseState(this.m_Animation[anim_name].layer);
			if(false == this.m_Animation[anim_name].enabled)
			{
				this.m_Animation.CrossFade(anim_name, fade_time);
			}
		}
	}
	
	public void _CrossFadeAnimation(string anim_name, float fade_time, PlayMode playMode)
	{
		if(this.m_Animation && this.m_Animation[anim_name])
		{
			this.dropPauseState(this.m_Animation[anim_name].layer);
			if(false == this.m_Animation[anim_name].enabled)
			{
				this.m_Animation.CrossFade(anim_name, fade_time, playMode);
			}
		}
	}
	
	public void _PlayAnimation(string anim_name,PlayMode playMode)
	{
		if(this.m_Animation && this.m_Animation[anim_name])
		{
			this.dropPauseState(this.m_Animation[anim_name].layer);
			this.m_Animation.Play(anim_name,playMode);
		}
	}
	
	/// <summary>
	/// Cancels the pause on every clip whose layer is at least anim_layer, that has pause_time
	/// above zero and whose state is disabled. Setting pause_time to -1 means _ProcPause never
	/// re-enables it.
	/// </summary>
	void dropPauseState(int anim_layer)
	{
		foreach(AnimationEventParent aep in this.m_events.Values)
		{
			if(this.m_Animation[aep.anim_name].layer >= anim_layer
				&& aep.pause_time > 0.0f 
				&& false == this.m_Animation[aep.anim_name].enabled)
			{
				aep.pause_time = -1.0f;
				aep.pause_end = 0.0f;
			}
		}
	}	
	
	public void _StopAnimation(string anim_name)
	{
		if(this.m_Animation && this.m_Animation[anim_name])
		{
			this.m_Animation.Stop(anim_name);
		}
	}
    
	/// <summary>
	/// Engine time in seconds. It is the clock that pause_end and the scale end_time values are
	/// measured against.
	/// </summary>
	public static float get_engine_time()
	{
		return Time.time;
	}
	
	/// <summary>
	/// For each clip, events and pauses are processed before the tail fade.
	/// </summary>
	void Update () 
	{
        if (null == this.m_Animation || null == this.m_events || this.m_events.Count == 0)
        {
            return;
        }
        
		UnityEngine.Profiler.BeginSample("AnimationEventTrigger_Update_2");
	    foreach (AnimationEventParent aep in this.m_events.Values)
	    {
            this.ProcAnimationEvent(aep);
            this.ProcAnimationCrossFade(aep);
	    }
		UnityEngine.Profiler.EndSample();
	}
	
	void AddNewEventParent(AnimationState animState)
	{
		AnimationEventParent aep = new AnimationEventParent();
        aep.anim_name = animState.clip.name;
        aep.clip_length = animState.clip.length;
        aep.clearAllPassThrough();
		
		this.m_events.Add((animState.clip.name), aep);
	}

    /// <summary>
    /// Fires each event whose time is at or before time, the position within the current loop, and
    /// that has not passed yet. Triggered events are skipped unless flagged Repeat. Example: with
    /// events at 0.2 and 0.5, time 0.3 fires the first and a later 0.6 fires the second. A fired
    /// rewind hands rewind_time to clearRewindPassthrough only after every event for this frame is
    /// handled.
    /// </summary>
    void _ProcEvent(AnimationEventParent aep, float time)
    {
        if (null == aep.events)
        {
            return;
        }

        bool drop_rewind = false;
        for (int i = 0; i < aep.events.Count; i++)
        {
            AnimationEventInstance var = aep.events[i];
            if (var.triggered && (var._event.flag & AnimEventFlag.Repeat) == 0)
            {
                continue;
            }

            if (var.passed)
            {
                continue;
            }

            if (time < var._event.time)
            {
                continue;
            }

            this.OnAnimationEvent(var, aep);
            // passed stops a refire at the same position, and triggered is what the Repeat check
            // above tests.
            var.triggered = true;
            var.passed = true;

            if ((int)AnimationEventGlobal.EventFuncType.AnimFrameRewind == var._event.func_type)
            {
                drop_rewind = true;
            }
        }

        if (drop_rewind && aep.rewind_time >= 0.0f)
        {
            aep.clearRewindPassthrough(aep.rewind_time);
        }
    }

    /// <summary>
    /// Ends a pause once engine time passes pause_end and re-enables the clip's state, letting
    /// ProcAnimationEvent sample it again.
    /// </summary>
    void _ProcPause(AnimationEventParent aep)
    {
        if (aep.pause_time > 0.0f)
        {
            if (AnimationEventTrigger.get_engine_time() > aep.pause_end)
            {
                aep.pause_time = -1.0f;
                aep.pause_end = 0.0f;

                m_Animation[aep.anim_name].enabled = true;
            }
        }
    }

	/// <summary>
	/// clearState runs first, and state_enabled and state_time are set again only while the state
	/// is enabled. A pending rewind_time above zero moves the clip there before sampling, and it is
	/// consumed by resetting it to -1.
	/// </summary>
	void ProcAnimationEvent(AnimationEventParent aep)
	{
		AnimationState animState = aep.anim_state;
        if (null == animState)
        {
            return;
        }

        aep.clearState();

        if (animState.enabled)
		{
			aep.state_enabled = true;
			if(aep.rewind_time > 0.0f)
			{
				animState.time = aep.rewind_time;
				
				aep.rewind_time = -1.0f;
			}
			aep.state_time = animState.time;
		}

        if (aep.state_enabled)
        {
            if (aep.pause_time > 0.0f)
            {
                return;
            }

            float delta = aep.state_time;
            // Raises OnAnimationActive on the first enabled frame of a play.
            if (false == aep.actived)
            {
                aep.actived = true;
                this.TriggerEvent((int)EntityEvent.OnAnimationActive, aep.anim_name);
            }

            // Example: clip_length 1.0, state time 2.3 and loop_count 2 give 2.3 >= 2.0, so
            // loop_count becomes 3 and passed flags clear, then events up to 0.3 fire after the
            // modulo.
            if (delta >= aep.clip_length * aep.loop_count)
            {
                aep.loop_count += 1;
                aep.clearAllPassThrough(true);
            }

            delta %= aep.clip_length;
            this._ProcEvent(aep, delta);
        }
        else
        {
            // A disabled clip with a pause is waiting out that pause, not finished, so it must not
            // be deactivated.
            if (aep.pause_time > 0.0f)
            {
                this._ProcPause(aep);
                return;
            }

            // A disabled clip that was active has ended. Its actions, passed and triggered flags
            // are reset so the next play starts fresh.
            if (aep.actived)
            {
                aep.deactived = true;
                this.TriggerEvent((int)EntityEvent.OnAnimationDeactive, aep.anim_name);
                aep.clearActions();
                aep.clearAllPassThrough();
                aep.clearTriggered();
            }
        }

        if (aep.actived)
        {
            animState.speed = 1.0f / aep.SpeedScale;
        }
	}
	
	/// <summary>
	/// Dispatches one fired event. Nothing fires while the entity has OS_EVENT_TRIGGER, or when a
	/// nonzero event layer is not active; layer 0 always passes. Most types are forwarded as entity
	/// events carrying the event struct, while pause, speed-scale and rewind types change the
	/// clip's own state.
	/// </summary>
	void OnAnimationEvent(AnimationEventInstance aeis, AnimationEventParent aep)
	{
        bool in_entrystate_forbit = this.HasEntityState((int)OPERATOR_STATE.OS_EVENT_TRIGGER);

        if (in_entrystate_forbit)
        {
            return;
        }

        AnimationEventStruct ES = aeis._event;
		if(0 != ES.event_layer)
		{
			if(false == this.m_AvtiveEventLayer.Contains(ES.event_layer))
			{
				return;
			}
		}
		
		switch((AnimationEventGlobal.EventFuncType)ES.func_type)
		{
            case AnimationEventGlobal.EventFuncType.SelfEffectTrigger:
                {
                    this.TriggerEvent((int)EntityEvent.OnAnimEventTriggerSelfEffect, ES);
                }
				break;

			case AnimationEventGlobal.EventFuncType.TargetEffectTrigger:
                {
                    this.TriggerEvent((int)EntityEvent.OnAnimEventTriggerTargetEffect, ES);
                }
				break;
				
			case AnimationEventGlobal.EventFuncType.HitEffectTrigger:
                {
                    this.TriggerEvent((int)EntityEvent.OnAnimEventTriggerHitEffect, ES);

                    anim_event_wrap.HitEffectTriggerWrap _HitEffectTriggerWrap = new anim_event_wrap.HitEffectTriggerWrap()
                    {
                        m_EventStruct = ES
                    };
                    _HitEffectTriggerWrap.FromEventStructParameter();
                    // Hit slow-motion and hit pause apply only when the EntitySpellComponent,
                    // which must exist, has a main target.
                    if (_HitEffectTriggerWrap.HitScaleFrame)
                    {
                        EntitySpellComponent spell = this.GetComponent<EntitySpellComponent>();
                        if (0 != spell.MainTarget)
                        {
                            AnimScaleInfo asi = new AnimScaleInfo()
                            {
                                scale = _HitEffectTriggerWrap.ScaleValue,
                                end_time = AnimationEventTrigger.get_engine_time() + _HitEffectTriggerWrap.DuraTime,
                            };
                            aep.scaleInfos.Add(asi);
                        }
                    }
                    else if (_HitEffectTriggerWrap.HitPauseAnim)
                    {
                        EntitySpellComponent spell = this.GetComponent<EntitySpellComponent>();
                        if (0 != spell.MainTarget)
                        {
                            // Records the paused position and disables the clip. Example: at
                            // engine time 10.0 with DuraTime 0.15, pause_end is 10.15, after which
                            // _ProcPause re-enables the clip.
                            aep.pause_time = aep.state_time;
                            aep.pause_end = AnimationEventTrigger.get_engine_time() + _HitEffectTriggerWrap.DuraTime;

                            m_Animation[aep.anim_name].enabled = false;
                        }
                    }
                    
                    break;
                }

            case AnimationEventGlobal.EventFuncType.FlyEffectHitTrigger:
                this.TriggerEvent((int)EntityEvent.OnAnimEventTriggerFlyEffectHit, ES);
                break;

            // Unlike the hit pause, this pause needs no target.
            case AnimationEventGlobal.EventFuncType.PauseSeconds:
                {
                    anim_event_wrap.PauseSecondsWrap pauseWrap = new anim_event_wrap.PauseSecondsWrap()
                    {
                        m_EventStruct = ES
                    };

                    pauseWrap.FromEventStructParameter();

                    aep.pause_time = aep.state_time;
                    aep.pause_end = AnimationEventTrigger.get_engine_time() + pauseWrap.DuraTime;

                    m_Animation[aep.anim_name].enabled = false;
                }
                break;

            case AnimationEventGlobal.EventFuncType.AnimSpeedScale:
                {
                    anim_event_wrap.AnimationSpeedScaleWrap speedScaleWrap = new anim_event_wrap.AnimationSpeedScaleWrap()
                    {
                        m_EventStruct = ES
                    };
                    speedScaleWrap.FromEventStructParameter();


                    // Queued with an expiry of now plus DuraTime; the scale entries feed
                    // SpeedScale, which sets the speed at the end of ProcAnimationEvent.
                    AnimScaleInfo asi = new AnimScaleInfo()
                    {
                        scale = speedScaleWrap.ScaleValue,
                        end_time = AnimationEventTrigger.get_engine_time() + speedScaleWrap.DuraTime,
                    };

                    aep.scaleInfos.Add(asi);
                }
                break;
                
            // On the first hit, repeat_count is loaded from the event's Count. Each hit with a
            // count left sets rewind_time to RewindFrame, which ProcAnimationEvent applies next
            // frame. Example: Count 2 gives at most two rewinds, and the event reaches this case
            // again only if the Repeat check in _ProcEvent lets a triggered event through.
            case AnimationEventGlobal.EventFuncType.AnimFrameRewind:
                {
                    if (0 == aeis.repeat_count && false == aeis.triggered)
                    {
                        anim_event_wrap.AnimFrameRewindWrap rewind = new anim_event_wrap.AnimFrameRewindWrap()
                        {
                            m_EventStruct = ES
                        };
                        
                        rewind.FromEventStructParameter();
                        aeis.repeat_count = rewind.Count;
                    }

                    if (aeis.repeat_count > 0)
                    {
                        anim_event_wrap.AnimFrameRewindWrap rewind = new anim_event_wrap.AnimFrameRewindWrap()
                        {
                            m_EventStruct = ES
                        };

                        rewind.FromEventStructParameter();
                        aep.rewind_time = rewind.RewindFrame;

                        aeis.repeat_count--;
                    }
                }
                break;

            case AnimationEventGlobal.EventFuncType.WeaponHandOver:
                this.TriggerEvent((int)EntityEvent.OnAnimEventWeaponHandOver, ES);
                break;
				
			case AnimationEventGlobal.EventFuncType.WeaponHandBack:
                this.TriggerEvent((int)EntityEvent.OnAnimEventWeaponHandBack, ES);
                break;
				
			case AnimationEventGlobal.EventFuncType.HeatBackTrigger:
                {
                    this.TriggerEvent((int)EntityEvent.OnAnimEventBeatBack, ES);
                }
				break;

			default:
				break;
		}
	}
	
	/// <summary>
	/// Fades out the end of a one-shot clip on layer 1 or higher. Looping, ping-pong and
	/// ClampForever clips, base-layer clips and birth are skipped.
	/// </summary>
	void ProcAnimationCrossFade(AnimationEventParent aep)
	{
		AnimationState animState = aep.anim_state;
        if (null == animState)
        {
            return;
        }
        
        if(false == animState.enabled )
		{
			return;
		}
		
		WrapMode wm = animState.wrapMode;
		if(WrapMode.Loop == wm || WrapMode.PingPong == wm || WrapMode.ClampForever == wm)
		{
			return;
		}
		
		if(animState.layer <= 0)
		{
			return;
		}
		
		if(aep.anim_name.Equals("birth"))
		{
			return;
		}

		// head_fade is the fraction of the clip left and tail_fade the seconds left. Example:
		// length 2.0 and time 1.95 give 0.025 and 0.05, both under 0.1, so weight is min(0.25,
		// 0.5) = 0.25.
		float head_fade = 1.0f - animState.time / animState.length;
		float tail_fade = animState.length - animState.time;
		
		if(head_fade < 0.1f &&  tail_fade < 0.1f )
		{
			animState.weight = Mathf.Min(head_fade / 0.1f, tail_fade / 0.1f);
		}
	}
}
