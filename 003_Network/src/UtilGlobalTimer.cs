using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game-wide timers. It lives in TSingletonX, so the static helpers do nothing until
/// TSingletonX&lt;UtilGlobalTimer&gt;.CreateSingleton() is called at start; Update runs the due
/// timers once a frame. RemoveTimer removes every timer of the callback.
/// </summary>
public class UtilGlobalTimer
{
	List<UtilTimer> m_Timers = new List<UtilTimer>();

	public void AddTimer(float interval, UtilTimer.OnTimerCallback callback, bool ignoreTimeScale = false)
	{
		Add(new UtilTimer(interval, callback, false, ignoreTimeScale));
	}

	public void AddOnceTimer(float delay, UtilTimer.OnTimerCallback callback, bool ignoreTimeScale = false)
	{
		Add(new UtilTimer(delay, callback, true, ignoreTimeScale));
	}

	void Add(UtilTimer timer)
	{
		if (null == timer.m_Callback)
		{
			return;
		}
		m_Timers.Add(timer);
	}

	public void RemoveTimer(UtilTimer.OnTimerCallback callback)
	{
		m_Timers.RemoveAll(t => t.m_Callback == callback);
	}

	/// <summary>
	/// Runs the due timers; a callback that throws is logged and the others still run.
	/// </summary>
	public void Update()
	{
		foreach (UtilTimer timer in m_Timers.ToArray())
		{
			if (!m_Timers.Contains(timer) || !timer.Due())
			{
				continue;
			}
			if (timer.m_Once)
			{
				m_Timers.Remove(timer);
			}
			try
			{
				timer.m_Callback();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}
	}

	public static void _AddTimer(float interval, UtilTimer.OnTimerCallback callback, bool ignoreTimeScale = false)
	{
		if (null != TSingletonX<UtilGlobalTimer>.Me) TSingletonX<UtilGlobalTimer>.Me.AddTimer(interval, callback, ignoreTimeScale);
	}

	public static void _AddOnceTimer(float delay, UtilTimer.OnTimerCallback callback, bool ignoreTimeScale = false)
	{
		if (null != TSingletonX<UtilGlobalTimer>.Me) TSingletonX<UtilGlobalTimer>.Me.AddOnceTimer(delay, callback, ignoreTimeScale);
	}

	public static void _RemoveTimer(UtilTimer.OnTimerCallback callback)
	{
		if (null != TSingletonX<UtilGlobalTimer>.Me) TSingletonX<UtilGlobalTimer>.Me.RemoveTimer(callback);
	}
}
