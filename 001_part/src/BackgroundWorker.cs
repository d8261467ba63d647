using UnityEngine;

/// <summary>
/// Runs coroutines for code that is not a MonoBehaviour or whose object may go away.
/// </summary>
public class BackgroundWorker : MonoBehaviour
{
	public static BackgroundWorker Me = null;

	void Awake()
	{
		Me = this;
	}

	void OnDestroy()
	{
		if (Me == this)
		{
			Me = null;
		}
	}
}
