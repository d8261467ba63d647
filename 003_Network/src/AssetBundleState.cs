/*
 * Tracks one loaded asset bundle and its resource object with a reference count. acquire<T> hands
 * out the object cast to T and counts a holder, while release drops one holder and stamps the real
 * time when the count reaches zero. That stamp, together with releaseWaitTime, lets the time
 * checks decide when the object has gone unused long enough.
 */
using System;
using UnityEngine;

public class AssetBundleState
{
	public string url = "";
	public bool sceneRelease = false;
	public bool loaded = false;
	public AssetBundle assetBundle;
	public UnityEngine.Object resObject = null;
	public int acquireCount = 0;

	public float releaseWaitTime = 30.0f;
	public float lastReleaseTime = -1.0f;

	public void set_scene_release()
	{
		sceneRelease = true;
	}

	/// <summary>
	/// Returns null without counting when there is no object or it is not a T. On success it resets
	/// lastReleaseTime to -1 so the resource reads as in use again.
	/// </summary>
	public T acquire<T>() where T : UnityEngine.Object
	{
		if (null == resObject)
		{
			return null;
		}
		var obj = resObject as T;
		if (null == obj)
		{
			return null;
		}

		// 资源增加引用
		acquireCount += 1;
		lastReleaseTime = -1.0f;

		return obj;
	}
	
	public void release(float waitTime)
	{
		// 资源减少一个引用
		acquireCount -= 1;
        if (acquireCount == 0)
            lastReleaseTime = Time.realtimeSinceStartup;
		// A negative wait, or one longer than the current wait, replaces it. For example, with 30:
		// release(45) sets 45, release(10) keeps 30, and release(-1) sets -1.
		if (waitTime < 0.0f || waitTime > releaseWaitTime)
			releaseWaitTime = waitTime;
	}

	public bool scene_release()
	{
		if (!sceneRelease)
			return false;
		if (acquireCount > 0)
			return false;
		if (null == resObject)
			return false;
		return false;
	}

	public bool checkAndDelete(float now)
	{
		if (acquireCount > 0)
			return false;
		if (null == resObject)
			return false;
		if (lastReleaseTime < 0.0f)
			return false;
		if (now - lastReleaseTime < releaseWaitTime)
			return false;
		return false;
	}
}
