/*
 * Keeps a caller's active skill events and ticks them from a global timer at a fixed interval in
 * milliseconds. addEvent numbers each new event and starts the timer. Each update adds the
 * interval to every event, runs it, and drops events that return false or are aborted,
 * unregistering the timer once none remain.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class SkillEventController
{
    protected int m_interval = 200;
    protected List<SkillEventBase> m_EventList = new List<SkillEventBase>();
    protected int m_event_id_auto_inc = 1;
    private bool m_timering;

    /// <summary>
    /// An interval of 0 keeps the 200 ms default.
    /// </summary>
    public SkillEventController(int interval)
    {
        if(0 != interval)
        {
            m_interval = interval;
        }
    }

    public void registerTimer()
    {
        // m_timering stops update from being registered twice while events are already being
        // ticked.
        if(m_timering)
        {
            return;
        }
        // The timer takes seconds, so the interval is scaled from milliseconds: 200 becomes 0.2.
        UtilGlobalTimer._AddTimer(m_interval * 0.001f, update, false);
        m_timering = true;
    }

    public void unregisterTimer()
    {
        if (null != TSingletonX<UtilGlobalTimer>.Me)
        {
            TSingletonX<UtilGlobalTimer>.Me.RemoveTimer(update);
        }
        m_timering = false;
    }

    /* @brief call by timer  per 200ms */
    public virtual void update()
    {
        // Finished events are collected first and removed after the loop, because removing from
        // m_EventList while enumerating it would throw.
        List<SkillEventBase> eList = new List<SkillEventBase>();
        foreach (SkillEventBase evt in m_EventList)
        {
            evt.addInterval(m_interval);
            if (false == evt.execute(m_interval) || evt.isAbort)
            {
                eList.Add(evt);
            }
        }

        foreach (SkillEventBase skillEvent in eList)
        {
            m_EventList.Remove(skillEvent);
        }
        eList.Clear();

        if (0 >= m_EventList.Count)
        {
            unregisterTimer();
        }
    }

    /* @brive clear the events */
    public virtual void killAllEvents()
    {
        foreach (SkillEventBase skillEvent in m_EventList)
        {
            skillEvent.abort();
        }

        m_EventList.Clear();
        unregisterTimer();
    }

    /* @brief add event */
    public virtual int addEvent(SkillEventBase evt)
    {
        // Re-adding an event already held returns its existing id instead of renumbering it.
        if (m_EventList.Contains(evt))
        {
            return evt.event_id;
        }

        // Ids start at 1 and grow by one for each new event, so 0 never names a held event.
        evt.event_id = m_event_id_auto_inc;
        m_event_id_auto_inc++;
        m_EventList.Add(evt);

        registerTimer();
        return evt.event_id;
    }

    public virtual SkillEventBase getEventBySkillId(int skill_id)
    {
        // Skill id 0 is treated as none and matches nothing.
        if(0 == skill_id)
        {
            return null;
        }

        foreach(SkillEventBase skillEvent in m_EventList)
        {
            if(skill_id == skillEvent.skill_id)
            {
                return skillEvent;
            }
        }

        return null;
    }

    public virtual SkillEventBase getEventByEventId(int event_id)
    {
        foreach(SkillEventBase skillEvent in m_EventList)
        {
            if(skillEvent.event_id == event_id)
            {
                return skillEvent;
            }
        }
        return null;
    }
}
