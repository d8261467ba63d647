/*
 * Caches asset bundles by URL and hands their main asset to callbacks, loading each URL at most
 * once. RequestAsset runs _DoLoadAsset on ResourceLoader's coroutine host. The first request for a
 * URL registers an AssetBundleState before downloading, so later requests for that URL wait on the
 * same state instead of downloading again. ReleaseAsset forwards to the state's release, and
 * RecycleAssets drops entries whose checkAndDelete reports them as expired at the current time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Text;
#region AssetBundleStore
public class AssetBundleStore : TSingleton<AssetBundleStore>
{
    /// <summary>
    /// Holds one state per URL; an entry is added before its download starts and is removed only by
    /// RecycleAssets.
    /// </summary>
    private Dictionary<string, AssetBundleState> m_AssetBundleStates = new Dictionary<string, AssetBundleState>();

    /// <summary>
    /// A reused scratch list: keys are gathered first because removing from m_AssetBundleStates
    /// while enumerating it would throw.
    /// </summary>
    private List<string> m_RecycleList = new List<string>();

    private AssetBundleState GetAssetState(string url)
    {
        AssetBundleState resState = null;
        m_AssetBundleStates.TryGetValue(url, out resState);
        return resState;
    }

    /// <summary>
    /// 申请一段时间没有使用的资源，并删除掉
    /// </summary>
    public void RecycleAssets()
    {
        m_RecycleList.Clear();
        // Real time since startup is used, so the expiry check is not affected by timeScale.
        float curTime = Time.realtimeSinceStartup;
        foreach (var iter in m_AssetBundleStates)
        {
            if (iter.Value.checkAndDelete(curTime))
            {
                m_RecycleList.Add(iter.Key);
            }
        }
        foreach (var key in m_RecycleList)
        {
            m_AssetBundleStates.Remove(key);
        }
    }

    public void RequestAsset(string short_url, AssetBundleStateLoaded on_load, object user_data)
    {
        ResourceLoader.Me.StartCoroutine(_DoLoadAsset(short_url, on_load, user_data));
    }

    public void ReleaseAsset(string short_url)
    {
        // Releases with no wait time; a URL that was never requested is ignored by the overload
        // below.
        ReleaseAsset(short_url, 0.0f);
    }

    public void ReleaseAsset(string short_url, float releaseWaitTime)
    {
        AssetBundleState abState = GetAssetState(short_url);
        if (abState != null)
            abState.release(releaseWaitTime);
    }

    /// <summary>
    /// 加载资源
    /// </summary>
    public IEnumerator _DoLoadAsset(string url, AssetBundleStateLoaded on_load, object user_data)
    {
        // An empty URL does nothing, and the callback is never called.
        if (url != "")
        {
            AssetBundleState ab = null;
            if (m_AssetBundleStates.TryGetValue(url, out ab))
            {
                // Waits up to about 100 frames for another coroutine's download, then calls back
                // anyway, with loaded possibly still false and resObject possibly null.
                int i = 0;
                while (!ab.loaded)
                {
                    ++i;
                    yield return new WaitForEndOfFrame();
                    if (i > 100)
                        break;
                }

                if (on_load != null)
                {
                    try
                    {
                        on_load(ab, user_data);
                    }
                    catch (System.Exception ex)
                    {
                        Debug.LogError(ex.Message + " ResName := " + url);
                    }
                }
            }
            else
            {
                ab = new AssetBundleState();
                ab.url = url;
                // Registered before the first yield so that requests arriving during the download
                // take the waiting branch above.
                m_AssetBundleStates.Add(url, ab);

                string path = ResManager.WWW_Path(url);

                WWW abLoader = new WWW(path);
                yield return abLoader;

                if (null != abLoader.assetBundle)
                {
                    try
                    {
                        ab.assetBundle = abLoader.assetBundle;
                        abLoader.assetBundle.LoadAllAssets();
                        ab.resObject = abLoader.assetBundle.mainAsset;
                    }
                    catch (Exception ex)
                    {
                        Debug.LogError("get main Asset error , path := " + path + " , error is := " + ex.Message);
                    }

                    // Without a main asset, the bundle and all its objects are unloaded. With one,
                    // Unload(false) frees the bundle data but keeps the loaded objects, and
                    // DontDestroyOnLoad keeps the main asset across scene loads.
                    if (null == ab.resObject)
                    {
                        ab.assetBundle.Unload(true);
                        ab.assetBundle = null;
                    }
                    else
                    {
                        ab.assetBundle.Unload(false);
                        // 不让主asset被卸载
                        GameObject.DontDestroyOnLoad(ab.resObject);
                    }
                }
                else
                {
                    Debug.LogError("Resource load error , path := " + path + " , error := " + ((abLoader.error == null) ? "" : abLoader.error));
                }

                // Set even when the download failed, so waiters stop waiting and receive a state
                // whose resObject is null.
                ab.loaded = true;

                if (on_load != null)
                {
                    try
                    {
                        on_load(ab, user_data);
                    }
                    catch (System.Exception ex)
                    {
                        Debug.LogException(ex);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 输出调试信息
    /// </summary>
    public void show_debug_info()
    {
        // Collects one line per state, with its URL, load flag, acquire count and a note when
        // resObject is null, and logs them all as a single warning.
        StringBuilder sb = new StringBuilder();
        sb.AppendLine("AssetBundle Store Info : ");

        foreach (AssetBundleState state in m_AssetBundleStates.Values)
        {
            if (state == null)
            {
                continue;
            }
            sb.AppendLine(state.url + " | loaded := " + state.loaded.ToString() + " | acquireCount := " + state.acquireCount.ToString() + ((null == state.resObject) ? " | resObject is null" : ""));
        }

        sb.AppendLine();
        Debug.LogWarning(sb.ToString());

    }
}
#endregion
