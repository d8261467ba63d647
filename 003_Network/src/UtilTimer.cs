using UnityEngine;

/// <summary>
/// One timer of UtilGlobalTimer: calls its callback each time its interval has passed, once or
/// until removed. With ignoreTimeScale it counts real time, else game time.
/// </summary>
public class UtilTimer
{
	public delegate void OnTimerCallback();

	public OnTimerCallback m_Callback;
	public float m_Interval;
	public bool m_Once;
	public bool m_IgnoreTimeScale;
	float m_Next;

	public UtilTimer(float interval, OnTimerCallback callback, bool once, bool ignoreTimeScale)
	{
		m_Interval = interval;
		m_Callback = callback;
		m_Once = once;
		m_IgnoreTimeScale = ignoreTimeScale;
		m_Next = Now + interval;
	}

	float Now
	{
		get { return m_IgnoreTimeScale ? Time.realtimeSinceStartup : Time.time; }
	}

	/// <summary>
	/// True when the timer is due; a due timer is set for its next interval.
	/// </summary>
	public bool Due()
	{
		float now = Now;
		if (now < m_Next)
		{
			return false;
		}
		m_Next = now + m_Interval;
		return true;
	}
}
