using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game-wide event channel, keyed by GlobalEvent ids. It lives in TSingletonX, so it is null
/// until TSingletonX&lt;UtilGlobalEvent&gt;.CreateSingleton() is called at start; the static
/// helpers do nothing while it is null.
/// </summary>
public class UtilGlobalEvent : UtilEventChannel
{
    public static UtilGlobalEvent Me { get { return TSingletonX<UtilGlobalEvent>.Me; } }

    public void RegisterEvent(int eventID, UtilEventHandler handler)
    {
        UtilEventHandler eventhandler = null;
        m_Events.TryGetValue(eventID, out eventhandler);
        // As in EntityEventComponent, a handler registered twice still runs once per trigger.
        eventhandler -= handler;
        eventhandler += handler;
        m_Events[eventID] = eventhandler;
    }

    public void RegisterEvent(GlobalEvent eventID, UtilEventHandler handler)
    {
        RegisterEvent((int)eventID, handler);
    }

    public void UnregisterEvent(int eventID, UtilEventHandler handler)
    {
        UtilEventHandler eventhandler = null;
        if (m_Events.TryGetValue(eventID, out eventhandler))
        {
            m_Events[eventID] = eventhandler - handler;
        }
    }

    public void UnregisterEvent(GlobalEvent eventID, UtilEventHandler handler)
    {
        UnregisterEvent((int)eventID, handler);
    }

    public void TriggerEvent(int eventID, object arg = null)
    {
        UtilEventHandler eventhandler = null;
        m_Events.TryGetValue(eventID, out eventhandler);
        if (eventhandler is null)
        {
            return;
        }
        // A handler that throws is logged and the rest still run.
        foreach (Delegate d in eventhandler.GetInvocationList())
        {
            try
            {
                ((UtilEventHandler)d)(arg);
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message + "\n" + e.StackTrace);
            }
        }
    }

    public void TriggerEvent(GlobalEvent eventID, object arg = null)
    {
        TriggerEvent((int)eventID, arg);
    }

    public static void _RegisterEvent(int eventID, UtilEventHandler handler)
    {
        if (null != Me) Me.RegisterEvent(eventID, handler);
    }

    public static void _RegisterEvent(GlobalEvent eventID, UtilEventHandler handler)
    {
        _RegisterEvent((int)eventID, handler);
    }

    public static void _UnregisterEvent(int eventID, UtilEventHandler handler)
    {
        if (null != Me) Me.UnregisterEvent(eventID, handler);
    }

    public static void _UnregisterEvent(GlobalEvent eventID, UtilEventHandler handler)
    {
        _UnregisterEvent((int)eventID, handler);
    }

    public static void _TriggerEvent(int eventID, object arg = null)
    {
        if (null != Me) Me.TriggerEvent(eventID, arg);
    }

    public static void _TriggerEvent(GlobalEvent eventID, object arg = null)
    {
        _TriggerEvent((int)eventID, arg);
    }

    // The argument list form (MagicDragonTowerPanel): a single argument reaches the handlers as itself.
    public static void _TriggerEvent(int eventID, object[] args)
    {
        _TriggerEvent(eventID, null != args && args.Length == 1 ? args[0] : args);
    }

    Dictionary<int, UtilEventHandler> m_Events = new Dictionary<int, UtilEventHandler>();
}
