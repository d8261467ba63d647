/*
 * Holds one loaded resource and its lifetime rules. The first acquire clones resObject into a
 * hidden cached template, and each later acquire clones that template, counts a holder and
 * attaches a component that releases the count when the copy is destroyed. Once the count is back
 * to zero, time_out and scene_release decide, according to holdType, when delete destroys the
 * template and unloads the bundle.
 */
using System;
using UnityEngine;

public class ResourceState
{
	public ResType resType = ResType.invalid;
	public string resName = "";
	public UnityEngine.Object resObject;
	public AssetBundle cacheAssetBundle;
	public bool loaded;

	public ResHoldType holdType;
	public int acquireCount;
	public float lastReleaseTime = -1.0f;
	public UnityEngine.Object cacheObject;

	/// <summary>
	/// Discard always times out, and ByTime times out 30 seconds after the count hit zero. For
	/// example, a release at 100 makes 130 stay and 130.5 time out. Every other hold type never
	/// times out here.
	/// </summary>
	public bool time_out(float tm)
	{
		if (holdType == ResHoldType.Discard)
		{
			return true;
		}
		if (ResHoldType.ByTime == holdType)
		{
			// 资源没有被引用,不到30秒钟,那么stay along
			if (acquireCount > 0)
			{
				return false;
			}
			if (lastReleaseTime < 0.0f)
			{
				return false;
			}
			return tm > lastReleaseTime + 30.0f;
		}
		return false;
	}

	public bool scene_release()
	{
		if (holdType != ResHoldType.Scene)
			return false;
		if (acquireCount > 0)
			return false;
		delete();
		return true;
	}

	/// <summary>
	/// The template is made only while nothing is acquired. It is kept inactive and survives scene
	/// loads, and any exception while making it leaves cacheObject null.
	/// </summary>
	public void preload_cache()
	{
		if (acquireCount == 0
			&& null == cacheObject
			&& null != resObject)
		{
			try
			{
				cacheObject = UnityEngine.Object.Instantiate(resObject);
				if (cacheObject as GameObject)
				{
					(cacheObject as GameObject).SetActive(false);
				}
				GameObject.DontDestroyOnLoad(cacheObject);
			}
			catch (Exception)
			{
			}
		}
	}

	/// <summary>
	/// A missing template, or one that is not a T, returns null without counting. Each success
	/// returns a separate active copy rather than the template.
	/// </summary>
	public T acquire<T>() where T : UnityEngine.Object
	{
		preload_cache();
		if (null == cacheObject)
		{
			return null;
		}
		var obj = cacheObject as T;
		if (null == obj)
		{
			return null;
		}
        var retObj = UnityEngine.Object.Instantiate(cacheObject);
		if (null == retObj)
        {
			return null;
		}

		acquireCount += 1;
		lastReleaseTime = -1.0f;

		var goRetObj = retObj as GameObject;
		// 设置自动释放标志
		if (goRetObj)
		{
            // Ties the copy's destruction to ReleaseResource for this type and name, so destroying
            // the copy is the usual way to give back the count.
            ResStateAutoReleaseComponent.Create(goRetObj, this);

			goRetObj.SetActive(true);
			ResourceInstanceComplete.OnResourceInstanced(goRetObj, this);
		}
		return retObj as T;
	}

	public void release()
	{
		if (null == cacheObject)
		{
			return;
		}
		// Does nothing when no template exists. This keeps release from counting down a resource
		// that was never handed out.
		acquireCount -= 1;
        if (acquireCount == 0)
            lastReleaseTime = Time.realtimeSinceStartup;
    }

	/// <summary>
	/// Unload(true) also destroys objects loaded from the bundle. resObject is cleared only when a
	/// bundle was present.
	/// </summary>
	public void delete()
	{
		if (null != cacheObject)
		{
			try
			{
				GameObject.DestroyImmediate(cacheObject);
			}
			catch (Exception)
			{
			}
			cacheObject = null;
		}
		if (null != cacheAssetBundle)
		{
			try
			{
				cacheAssetBundle.Unload(true);
			}
			catch (Exception)
			{
			}
			cacheAssetBundle = null;
			resObject = null;
		}
	}
}

internal class ResStateAutoReleaseComponent : MonoBehaviour
{
    public ResType resType = ResType.invalid;
    public string resName = "";
    
    public static void Create(GameObject obj, ResourceState resState)
    {
        ResStateAutoReleaseComponent component = obj.AddComponent<ResStateAutoReleaseComponent>();
        component.resType = resState.resType;
        component.resName = resState.resName;
    }

    public virtual void OnDestroy()
    {
        if (ResType.invalid == resType || string.IsNullOrEmpty(resName))
        {
            return;
        }
		// Asks the database to release this type and name when the copy is destroyed. The guard
		// skips components whose fields were never set.
		ResourceDatabase.Me.ReleaseResource(resType, resName);
	}

}
