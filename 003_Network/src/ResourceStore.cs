using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class ResourceStore
{
    /// <summary>
    /// Chooses the ResTypeDir entry used by build_url and the timeout rule applied while waiting in
    /// _DoLoadResource.
    /// </summary>
    public ResType resType = ResType.invalid;
    public Dictionary<string, ResourceState> m_Resources = new Dictionary<string, ResourceState>();

    public ResourceState GetResource(string resName)
    {
        ResourceState resState = null;
        m_Resources.TryGetValue(resName, out resState);
        return resState;
    }

    public void ReleaseResource(string resName)
    {
        //如果Resource存在，且计数大于等于0，release
        ResourceState resState = GetResource(resName);
        if (resState != null)
            resState.release();
    }

    /// <summary>
    /// 申请一段时间没有使用的资源，并删除掉
    /// </summary>
    public void RecycleResources()
    {
        float curTime = Time.realtimeSinceStartup;

        //copy list
        List<string> keys = new List<string>();
        // The keys are copied because entries are removed inside the loop, which would break
        // enumeration of the live key collection.
        keys.AddRange(m_Resources.Keys);
        //real recycle
        foreach (string key in keys)
        {
            ResourceState resState = GetResource(key);
            // Timed-out states are deleted before removal; the scene-change pass below does not
            // call delete itself.
            if (resState.time_out(curTime))//超时
            {
                resState.delete();
                m_Resources.Remove(key);
            }
        }
    }
    /// <summary>
    /// if scene changed must release all refrences
    /// </summary>
    public void RecycleResourceOnSceneChanged()
    {
        //copy list
        List<string> keys = new List<string>();
        keys.AddRange(m_Resources.Keys);
        //real recycle
        foreach (string key in keys)
        {
            ResourceState resState = GetResource(key);
            // Only states whose scene_release returns true are dropped; the others stay cached
            // across the scene change.
            if (resState.scene_release())
            {
                m_Resources.Remove(key);
            }
        }
    }

    //return true, if add successfull, else return false
    protected bool AddResource(string resName, ResourceState resState)
    {
        // A duplicate name is logged and rejected with false, and the existing state is left in
        // place.
        if (m_Resources.ContainsKey(resName))
        {
            Debug.Log("ResourceStore.AddResource( ' " + resName + " ' ) , already exists ");
            return(false);
        }

        try
        {
            m_Resources.Add(resName, resState);
        }
        catch (Exception ex)
        {
            Debug.Log("ResourceStore.AddResource( ' " + resName + " ' ) , raise an exception , ex := " + ex.Message);
        }
        return(true);
    }

    protected string build_url(string resName)
    {
        // Example: for resName "tree" the path is the ResTypeDir entry for resType followed by
        // "tree.unity3d", passed through ResManager.WWW_Path.
        return ResManager.WWW_Path(ResourceDatabase.ResTypeDir[(int)resType] + resName + ".unity3d");
    }
    protected static string _build_url(string resName, ResType _resType)
    {
        return ResManager.WWW_Path(ResourceDatabase.ResTypeDir[(int)_resType] + resName + ".unity3d");
    }

    public bool _AddResource_dependent(ResourceState resState)
    {
        return AddResource(resState.resName, resState);
    }


    void invoke_callback(OnResouceLoaded on_load, object userData, ResourceState resState, string asset)
    {
        if (on_load != null)
        {
            // Reset to -1 before each delivery, but only when a callback is given.
            resState.lastReleaseTime = -1f;
            try
            {
                on_load(resState, userData);
            }
            catch (Exception ex)
            {
                Debug.LogError(ex.Message + " ResName := " + asset);
            }
        }
    }

   

    /// <summary>
    /// 加载资源
    /// </summary>
    public virtual IEnumerator _DoLoadResource(string resName, OnResouceLoaded on_load, object userData)
    {
        if (resName != "")
        {
            ResourceState resState = null;

            if (m_Resources.TryGetValue(resName, out resState))
            {
                // Another coroutine is already loading this name. Wait one frame at a time until
                // it is loaded, or until ResourceLoadComplete.IsLoadOutTime reports that the frame
                // count is too high for this resType, then deliver the state either way.
                int _i = 0;
                while (!resState.loaded)
                {
                    _i++;
                    yield return new WaitForEndOfFrame();
                    if (ResourceLoadComplete.IsLoadOutTime(resType, _i))
                    {
                        break;
                    }
                }

                invoke_callback(on_load, userData, resState, resName);
            }
            else
            {
                resState = new ResourceState();
                resState.resType = resType;
                resState.resName = resName;

                resState.holdType = ResourceDatabase.check_hold_type(resState);

                // Added before the download yields, so concurrent requests for the same name wait
                // instead of downloading twice.
                m_Resources.Add(resName, resState);
                string url = build_url(resName);
                Debug.Log(url);

                var www = WWW.LoadFromCacheOrDownload(url, 0);
                // The loading counter stays raised until the matching DecResourceLoadingCount
                // below, which runs on both success and failure.
                ResManager.IncResourceLoadingCount();

                yield return www;

                if (string.IsNullOrEmpty(www.error))
                {
                    if (null != www.assetBundle)
                    {
                       
                        // Every asset in the bundle is loaded asynchronously, one after another,
                        // before mainAsset is read.
                        string[] res_assets = www.assetBundle.GetAllAssetNames();
                        for (int _i = 0; _i < res_assets.Length; _i++)
                        {
                            string asset = res_assets[_i];

                            AssetBundleRequest bundleRequest = www.assetBundle.LoadAssetAsync(asset);
                            if (null != bundleRequest)
                            {
                                yield return bundleRequest;
                            }
                        }

                        resState.resObject = www.assetBundle.mainAsset;

                        if (null != resState.resObject)
                        {
                            resState.cacheAssetBundle = www.assetBundle;
                        }
                        else
                        {
                            Debug.Log("Resource load error , path := " + url + " , error := " + ((www.error == null) ? "" : www.error));
                        }

                    }

                    // loaded is set only on success. On failure the entry is removed instead, so a
                    // coroutine already waiting on this state waits until its IsLoadOutTime limit.
                    resState.loaded = true;
                    ResourceLoadComplete.OnResourceLoaded(resState);
                    resState.preload_cache();
                }
                else
                {
                    Debug.Log("Resource load error , path := " + url + " , error := " + www.error);
                    m_Resources.Remove(resName);
                }

                ResManager.DecResourceLoadingCount();

                // The callback also runs after a failure, receiving a state whose resObject is
                // null.
                invoke_callback(on_load, userData, resState, resName);

                // A state without a main asset keeps no bundle: the bundle is unloaded together
                // with its objects and the cached reference is cleared.
                if (null == resState.resObject)
                {
                    if (null != www.assetBundle)
                    {
                        www.assetBundle.Unload(true);
                    }
                    resState.cacheAssetBundle = null;
                }
                www = null;
            }
        }
    }

    /// <summary>
    /// 输出调试信息
    /// </summary>
    public void show_debug_info()
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        sb.AppendLine("Resource Store Info : " + System.Enum.GetName(typeof(ResType), resType));

        foreach (ResourceState state in m_Resources.Values)
        {
            if (state == null)
            {
                continue;
            }

            sb.AppendLine(state.resName + " | loaded := " + state.loaded.ToString() + " | acquireCount := " + state.acquireCount.ToString() + ((null == state.resObject) ? " | resObject is null" : ""));
        }

        sb.AppendLine();
        Debug.LogWarning(sb.ToString());

    }
}
