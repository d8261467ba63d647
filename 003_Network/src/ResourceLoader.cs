/*
 * A scene MonoBehaviour that runs resource loads as coroutines for ResourceDatabase. It registers
 * itself as the static instance in Awake, cleans Unity's download cache in Start and sets up a
 * timed garbage collection. List loads run one name at a time, each waiting for the previous
 * coroutine, then call the callback once with a null state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ResourceLoader : MonoBehaviour
{
    public float TimeGCInterval = TIME_GC_INTERVAL;

    void Awake()
    {
        // A second instance logs an error but still replaces the first as Me.
        if (null != ms_me)
        {
            Debug.LogError("ResourceLoader.Awake existed ms_me");
        }
        ms_me = this;
    }

    private float m_lastGCTime = 0f;
    public const float TIME_GC_INTERVAL = 5 * 60f;//回收垃圾的周期，暂时改为5分钟

    // Use this for initialization
    void Start()
    {
        Caching.CleanCache();
        UtilGlobalTimer._AddTimer(10f, Timer_GC, true);
    }

    private static void RecycleResources()
    {
        try
        {
            //调用回收底层接口
            ResourceDatabase.Me.RecycleResource();
        }
        catch (Exception)
        {
        }
    }

    //回收垃圾控制器
    private static void Timer_GC()
    {
        GC.Collect();
    }

    static ResourceLoader ms_me = null;

    public static ResourceLoader Me
    {
        get { return ms_me; }
    }
    
    public Coroutine _RequestLoadResource(ResourceStore store, string resName, OnResouceLoaded on_load, object userData)
    {
        return StartCoroutine(store._DoLoadResource(resName, on_load, userData));
    }

    /// <summary>
    /// Yielding the Coroutine waits for each load to finish before the next one starts. Per-item
    /// callbacks are null, so only the final call with a null state reports completion.
    /// </summary>
    IEnumerator DoLoadResourceList(ResourceStore store, ICollection<string> resNames, OnResouceLoaded on_load, object userData)
    {
        foreach (var resName in resNames)
        {
            yield return _RequestLoadResource(store, resName, null, null);
        }
        if (null != on_load)
        {
            on_load(null, userData);
        }
    }

    public void _RequestLoadResourceList(ResourceStore store, ICollection<string> resNames, OnResouceLoaded on_load, object userData)
    {
        StartCoroutine(DoLoadResourceList(store, resNames, on_load, userData));
    }

}
