using System.Collections.Generic;

/// <summary>
/// The effect prefabs, kept in ResourceDatabase's store of ResType.prefab_effect. The release time
/// and the loading-count flag of a request are the callers' hints; the store holds effects for good.
/// </summary>
public class EffectResourceDatabase
{
	private static EffectResourceDatabase ms_instance = null;
	public static EffectResourceDatabase Me
	{
		get
		{
			if (null == ms_instance)
			{
				ms_instance = new EffectResourceDatabase();
			}
			return ms_instance;
		}
	}

	/// <summary>
	/// Loads an effect bundle (e.g. "Common_0", the effects every scene uses).
	/// </summary>
	public bool RequestAssetBundle(string bundleName, bool bSceneObject = false)
	{
		return ResourceDatabase.Me.RequestResource(ResType.prefab_effect, bundleName, null, null);
	}

	public ResourceState GetResourceState(string resName)
	{
		return ResourceDatabase.Me.GetResourceState(ResType.prefab_effect, resName);
	}

	public bool RequestResource(string resName, OnResouceLoaded on_load = null, object userData = null, bool loading_count = false)
	{
		return ResourceDatabase.Me.RequestResource(ResType.prefab_effect, resName, on_load, userData);
	}

	public bool RequestResource(string resName, OnResouceLoaded on_load, float releaseTime, object userData = null, bool loading_count = false)
	{
		return ResourceDatabase.Me.RequestResource(ResType.prefab_effect, resName, on_load, userData);
	}

	public bool RequestResourceList(ICollection<string> resNames, float releaseTime = 1.0f, bool loading_count = false)
	{
		return ResourceDatabase.Me.RequestResourceList(ResType.prefab_effect, resNames, null, null);
	}
}
