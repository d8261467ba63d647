/*
 * Keeps one ResourceStore per ResType behind a lazily created singleton. It routes requests to the
 * ResourceLoader coroutines unless a resource is already loaded, in which case the callback runs
 * at once. It also hands out instances through ResourceState.acquire and fans release and recycle
 * calls out to every store. ResourceLoader must have run Awake before any load request, or the
 * request fails with a logged error.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ResourceDatabase
{
    public static string[] ResTypeDir = new string[]
        {
            "",
            "entity/",
            "effect/",
            "ui/"
        };

    /// <summary>
    /// Entity prefabs whose name matches a non-empty player skeleton name are kept forever. Other
    /// entity prefabs are held by time, and every other type is kept forever.
    /// </summary>
    public static ResHoldType check_hold_type(ResourceState resState)
    {
        switch (resState.resType)
        {
            case ResType.prefab_entity:
                {

                    foreach (var p in EntityUtil.PlayerSkeletonName)
                    {
                        if (string.IsNullOrEmpty(p))
                        {
                            continue;
                        }
                        if (resState.resName.Equals(p))
                        {
                            return ResHoldType.ForEver;
                        }
                    }
                    return ResHoldType.ByTime;
                }
            default:
                return ResHoldType.ForEver;
        }
    }

    private static ResourceDatabase ms_instance = null;
    public static ResourceDatabase Me
    {
        get
        {
            if (null == ms_instance)
            {
                ms_instance = new ResourceDatabase();
            }
            return ms_instance;
        }
    }

    private Dictionary<ResType, ResourceStore> m_AllResources = new Dictionary<ResType, ResourceStore>();

    public ResourceStore GetResourceStore(ResType resType)
    {
        return GetResourceStore(resType, false);
    }

    /// <summary>
    /// With create false, an unknown type yields null. With create true, a new store is registered
    /// under that type, so later lookups reuse it.
    /// </summary>
    public ResourceStore GetResourceStore(ResType resType, bool create)
    {
        ResourceStore store = null;
        m_AllResources.TryGetValue(resType, out store);
        if (null == store)
        {
            if (create)
            {
                store = new ResourceStore();
                store.resType = resType;
                m_AllResources.Add(store.resType, store);
            }
        }
        return store;
    }

    public ResourceState GetResourceState(ResType resType, string resName)
    {
        var store = GetResourceStore(resType);
        if (null != store)
        {
            return store.GetResource(resName);
        }
        return null;
    }

    public void ReleaseResource(ResType resType, string resName)
    {
        ResourceStore store = GetResourceStore(resType, false);
        if (null != store)
        {
            store.ReleaseResource(resName);
        }
    }

    /// <summary>
    /// A null or empty name fails at once. An already loaded state calls on_load synchronously
    /// before returning true. Otherwise the load is started as a coroutine, and true means only
    /// that it was queued.
    /// </summary>
    public bool RequestResource(ResType resType, string resName, OnResouceLoaded on_load = null, object userData = null)
    {
        if (null == resName || resName.Length == 0)
        {
            return false;
        }

        ResourceStore store = GetResourceStore(resType, true);
        
        if (null == store)
        {
            return false;
        }

        ResourceState state = store.GetResource(resName);
        if (null != state && state.loaded)
        {
            if (null != on_load)
            {
                on_load(state, userData);
            }
            return true;
        }

        if (null == ResourceLoader.Me)
        {
            Debug.LogError("ResourceDatabase.RequestResource failed , ResourceLoader is null");
            return false;
        }

        ResourceLoader.Me._RequestLoadResource(store, resName, on_load, userData);
        return true;
    }

    /// <summary>
    /// An empty collection returns false and never calls on_load. Otherwise the names load one
    /// after another in a coroutine.
    /// </summary>
    public bool RequestResourceList(ResType resType, ICollection<string> resNames, OnResouceLoaded on_load, object userData)
    {
        if (0 == resNames.Count)
        {
            return false;
        }
        ResourceStore store = GetResourceStore(resType, true);
        if (null == store)
        {
            return false;
        }
        if (null == ResourceLoader.Me)
        {
            Debug.LogError("ResourceDatabase.RequestResource failed , ResourceLoader is null");
            return false;
        }
        ResourceLoader.Me._RequestLoadResourceList(store, resNames, on_load, userData);
        return true;
    }

    /// <summary>
    /// The returned object is a fresh copy made by acquire. That copy raises the state's acquire
    /// count and releases it when destroyed.
    /// </summary>
    public GameObject InstantiatePrefab(ResType resType, string resName)
    {
        var store = GetResourceState(resType, resName);
        if (null == store || null == store.resObject)
        {
            return null;
        }
        return store.acquire<GameObject>();
    }

    /// <summary>
    /// Gives every store a recycle pass. The same goes for a scene change below.
    /// </summary>
    public void RecycleResource()
    {
        foreach (var store in m_AllResources.Values)
        {
            store.RecycleResources();
        }
    }

    public void RecycleResourceOnSceneChanged()
    {
        foreach (var store in m_AllResources.Values)
        {
            store.RecycleResourceOnSceneChanged();
        }
    }

}
