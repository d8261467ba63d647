/*
 * A MonoBehaviour that owns a list of actors, advances its own clock each frame and calls
 * UpdateActions on every executing actor. Start registers the timeline with SDOperaSystem and
 * starts the actors. Update pauses the clock while freeze requests are held, applies removals
 * queued by RemoveActor, and destroys its own GameObject once no actors remain or DestroyTimeline
 * was called. OnDestroy shuts down the executing actors, unregisters the timeline and raises
 * OnOperaTimelineDestroy with the opera id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SD_Timeline : MonoBehaviour
{
    [NonSerialized]
    public List<SD_Actor> ActorList = new List<SD_Actor>();

    protected List<SD_Actor> m_Executing = new List<SD_Actor>();
    // executing went over the end time.  
    protected List<SD_Actor> m_Removing = new List<SD_Actor>();

    protected int m_OperaId = 0;

    // calculate
    protected float m_AccumTime = 0.0f;

    // sample every frame.
    protected float m_deltaTime = 0.0f;
    // freezing
    protected int m_FreezingCount = 0;

    protected bool m_NeedDestroySelf = false;

    public virtual void Awake()
    {
    }

    public void AssignTimelineToActor()
    {
        ActorList.ForEach((actor) => actor.Timeline = this);
    }

    public virtual void Start()
    {
        if (null != TSingleton<SDOperaSystem>.Me)
            TSingleton<SDOperaSystem>.Me.addTimeline(this);

        ActorList.ForEach(delegate(SD_Actor actor)
        {
            actor.Timeline = this;
            actor.Start();
        }
        );
        
        // Copies the actors present at Start into the executing list that Update iterates.
        m_Executing.AddRange(ActorList);
    }

    public virtual void OnDestroy()
    {
        // invoke OnDestroy
        foreach (SD_Actor actor in m_Executing)
        {
            // An exception from one actor is swallowed so the remaining actors still get OnDestroy
            // and the timeline still unregisters.
            try { actor.OnDestroy(); }
            catch (Exception){ }
        }

        if (null != TSingleton<SDOperaSystem>.Me)
            TSingleton<SDOperaSystem>.Me.removeTimeline(this);

        if (null != TSingletonX<UtilGlobalEvent>.Me)
            TSingletonX<UtilGlobalEvent>.Me.TriggerEvent(GlobalEvent.OnOperaTimelineDestroy, m_OperaId);
    }

    public virtual SD_Actor getActorById(int id)
    {
        return ActorList.Find((actor) => actor.ActorId == id);
    }
    public virtual float time { get { return m_AccumTime; } }
    public virtual float deltaTime { get { return m_deltaTime; } }

    public int OperaId { get { return m_OperaId; } set { m_OperaId = value; } }

    public virtual bool IsTimelineEnd { get { return ActorList.Count <= 0; } }

    #region freezing
    public virtual int FreezeCount { get { return m_FreezingCount; } }
    public virtual bool IsFreezing { get { return m_FreezingCount > 0; } }

    /// <summary>
    /// Freeze requests nest: two Freeze calls need two UnFreeze calls before time runs again, and
    /// UnFreeze at 0 leaves the count at 0.
    /// </summary>
    public virtual void Freeze() { m_FreezingCount++; }
    public virtual void UnFreeze() { if (m_FreezingCount <= 0) return; m_FreezingCount--; }

    #endregion

    /// <summary>
    /// While the timeline is frozen deltaTime is 0, so time stops advancing, but the actors are
    /// still updated every frame.
    /// </summary>
    public virtual void Update()
    {
        // sample deltaTime per frame
        if (false == IsFreezing)
            m_deltaTime = Time.deltaTime;
        else
            m_deltaTime = 0.0f;

        // accumlate time.
        m_AccumTime += m_deltaTime;

        // update opera
        foreach (SD_Actor actor in m_Executing)
            actor.UpdateActions();

        // destroy
        m_Removing.ForEach(delegate(SD_Actor actor)
        {
            // Removals run after the update loop because changing m_Executing inside its foreach
            // would throw; removing the last actor ends the timeline in the same frame.
            actor.OnDestroy();
            m_Executing.Remove(actor);
            ActorList.Remove(actor);
        }
        );
        m_Removing.Clear();
        if (IsTimelineEnd || m_NeedDestroySelf)
            GameObject.DestroyImmediate(gameObject);
    }
    
    public virtual void RemoveActor(SD_Actor actor)
    {
        if (false == ActorList.Contains(actor))
            return;

        // The actor is only queued here and keeps running until the end of the current Update.
        m_Removing.Add(actor);
    }

    public virtual void DestroyTimeline()
    {
        m_NeedDestroySelf = true;
    }

    public virtual void CloneFrom(SD_Timeline source)
    {
        ActorList.Clear();

        foreach (SD_Actor actor in source.ActorList)
        {
            SD_Actor new_actor = actor.Clone() as SD_Actor;
            ActorList.Add(new_actor);
            new_actor.Timeline = this;
        }
    }

    /// <summary>
    /// Each actor is cloned, so a running timeline never changes the cached prototype's actors.
    /// </summary>
    public virtual void CloneFrom(SDTimelineProto source)
    {
        ActorList.Clear();

        foreach (SD_Actor actor in source.ActorList)
        {
            SD_Actor new_actor = actor.Clone() as SD_Actor;
            ActorList.Add(new_actor);
            new_actor.Timeline = this;
        }
    }

    public SDTimelineProto SplitAfterTime(float split_time)
    {
        SDTimelineProto split_timeline = new SDTimelineProto();
        foreach (SD_Actor actor in ActorList)
        {
            // Actions are split by StartTime: the original actor keeps those before split_time,
            // and the clone keeps the rest, shifted so split_time becomes 0. Actors left with no
            // actions after split_time are not added to the new prototype.
            SD_Actor new_actor = actor.Clone() as SD_Actor;

            // erase previous action
            actor.ActionList.RemoveAll((act)=> act.StartTime >= split_time); 
            new_actor.ActionList.RemoveAll((act)=> act.StartTime < split_time);

            if (new_actor.ActionList.Count > 0)
            {
                new_actor.Timeline = null;
                split_timeline.ActorList.Add(new_actor);

                new_actor.ActionList.ForEach((act) => act.StartTime -= split_time);
            }
        }

        // Appends the split time in whole milliseconds, so a timeline named intro split at 2.5
        // seconds gives intro2500.
        split_timeline.Name = this.name + ((uint)(split_time * 1000.0f));
        return split_timeline;
    }
}
