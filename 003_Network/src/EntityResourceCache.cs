/*
 * Pools deactivated clones per resource key so a loaded resource can be reused. CacheEntity
 * appends an object to the list for its key, ignores one already listed, and keeps it alive across
 * scene loads. FetchEntity takes the oldest object for a key, resets each renderer's _Alpha to 1
 * and its render queue to 2450, and reactivates it. Count is the number of keys, not the number of
 * pooled objects.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// 实体资源缓冲池，用于加载完成后的缓存，供下次直接使用
/// </summary>
public static class EntityResourceCache
{
    //实体对应的克隆列表
    static Dictionary<string, List<GameObject>> m_EntityCache = new Dictionary<string, List<GameObject>>();

    public static int Count
    {
        get { return m_EntityCache.Count; }
    }

    /// <summary>
    /// 对象销毁时缓存以备下次创建使用
    /// 慎用！使用后要确保对象的数据被销毁！
    /// </summary>
    public static void CacheEntity(string res, GameObject obj)
    {
        List<GameObject> clist = null;
        // For a new key, TryGetValue leaves clist null, so a fresh list is made; it is stored only
        // after the duplicate check passes.
        m_EntityCache.TryGetValue(res, out clist);
        if (null == clist)
        {
            clist = new List<GameObject>();
        }
        if (clist.Contains(obj))
        {
            return;
        }

        GameObject.DontDestroyOnLoad(obj);
        obj.SetActive(false);
        clist.Add(obj);
        m_EntityCache[res] = clist;
    }

    /// <summary>
    /// 取出一个已缓存的资源
    /// </summary>
    public static GameObject FetchEntity(string res)
    {
        List<GameObject> clist = null;
        m_EntityCache.TryGetValue(res, out clist);
        // An unknown key or an emptied list returns null; emptied lists stay in the dictionary.
        if (null == clist || clist.Count <= 0)
        {
            return null;
        }

        GameObject entity = clist[0];

        Renderer[] render = entity.GetComponentsInChildren<Renderer>(true);
        foreach (var r in render)
        {
            if (null == r) continue;
            // Reading Renderer.material gives each renderer its own material instance, so these
            // resets leave the shared material untouched.
            r.material.SetFloat("_Alpha", 1);
            r.material.renderQueue = 2450;
        }

        // Index 0 is taken, so objects come back in the order they were cached.
        clist.RemoveAt(0);
        entity.SetActive(true);

        return entity;
    }

    /// <summary>
    /// 清除缓存
    /// </summary>
    public static void RemoveAll()
    {
        foreach (var clist in m_EntityCache.Values)
        {
            foreach (var entity in clist)
            {
                GameObject.DestroyImmediate(entity);
            }
        }
        m_EntityCache.Clear();
    }
}
