/*
 * Keeps event handlers keyed by integer event ID, each stored as one multicast delegate.
 * RegisterEvent removes a handler before adding it, so repeat registrations don't stack.
 * TriggerEvent calls each handler on its own, logging and swallowing exceptions so one failing
 * handler doesn't stop the rest.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class EntityEventComponent : MonoBehaviour, UtilEventChannel
{
    public void RegisterEvent(int eventID, UtilEventHandler handler)
    {
        UtilEventHandler eventhandler = null;
        m_Events.TryGetValue(eventID, out eventhandler);
        if (eventhandler is null)
        {
            eventhandler = handler;
            m_Events[eventID] = eventhandler;
        }
        else
        {
            // Removing first keeps the handler in the list once and moves it to the end of the
            // call order.
            eventhandler -= handler;
            eventhandler += handler;
            m_Events[eventID] = eventhandler;
        }
    }

    public void UnregisterEvent(int eventID, UtilEventHandler handler)
    {
        UtilEventHandler eventhandler = null;
        m_Events.TryGetValue(eventID, out eventhandler);
        if (!(eventhandler is null))
        {
            // Removing the last handler leaves a null delegate stored under the key, and
            // TriggerEvent's null check then skips it.
            eventhandler -= handler;
            m_Events[eventID] = eventhandler;
        }
    }

    public void ClearAllEvent()
    {
        m_Events.Clear();
    }

    public void TriggerEvent(int eventID, object arg)
    {
        UtilEventHandler eventhandler = null;
        m_Events.TryGetValue(eventID, out eventhandler);
        if (!(eventhandler is null))
        {
            // Walking the invocation list lets each call be caught separately.
            foreach (Delegate d in eventhandler.GetInvocationList())
            {
                UtilEventHandler handle = (UtilEventHandler)d;
                try
                {
                    handle(arg);
                }
                catch (System.Exception e)
                {
                    Debug.LogError(e.Message + "\n" + e.StackTrace);
                }
            }
        }
    }

    public void OnShutDown()
    {
        ClearAllEvent();
    }

    Dictionary<int, UtilEventHandler> m_Events = new Dictionary<int, UtilEventHandler>();
}
