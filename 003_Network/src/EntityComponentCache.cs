/*
 * Pools inactive entity GameObjects so they can be reused instead of created again. CacheEntity
 * accepts only objects carrying an EntityBaseComponent and destroys any others. Accepted objects
 * are parked deactivated across scene loads with their entity id set to 0. FetchEntity hands back
 * the first pooled object whose entity type and component constraints match, removes it from the
 * pool and reactivates it. RemoveAll destroys everything pooled.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public static class EntityComponentCache
{
    static List<GameObject> m_EntityCache = new List<GameObject>();

    public static int Count
    {
        get { return m_EntityCache.Count; }
    }

    /// <summary>
    /// 对象销毁时缓存以备下次创建使用
    /// 慎用！使用后要确保对象的数据被销毁！
    /// </summary>
    /// <param name="entity"></param>
    public static void CacheEntity(GameObject entity)
    {
        if (null == entity)
            return;

        var comp = entity.GetComponent<EntityBaseComponent>();
        if (null == comp)
        {
            GameObject.Destroy(entity);
            return;
        }

        // DontDestroyOnLoad keeps the pooled object alive through scene changes, and
        // SetActive(false) hides it until it is fetched.
        GameObject.DontDestroyOnLoad(entity);
        entity.SetActive(false);

        comp.set_entityid(0);

        m_EntityCache.Add(entity);
    }

    /// <summary>
    /// 取出一个已缓存的对象
    /// </summary>
    public static GameObject FetchEntity(SceneEntryType entryType, Type incComp, Type excComp = null)
    {
        GameObject entity = null;

        // Drops entries Unity has already destroyed (they compare equal to null), so the search
        // and the later Remove see only live objects.
        m_EntityCache.RemoveAll(o => null == o);

        for (int i = 0, icnt = m_EntityCache.Count; i < icnt; ++i)
        {
            var testEntity = m_EntityCache[i];

            if (!testEntity)
                continue;

            var comp = testEntity.GetComponent<EntityBaseComponent>();
            if (null == comp)
                continue;

            // 类型不匹配
            if (EntityUtil.GetEntityType(comp.get_entityid()) != entryType)
                continue;

            // When given, incComp must be present and excComp must be absent; with both null, any
            // object of the right entity type matches.
            if (null != incComp && null == testEntity.GetComponent(incComp))
                continue;
            if (null != excComp && null != testEntity.GetComponent(excComp))
                continue;



            entity = testEntity;
            break;
        }

        // With no match, null is returned and the pool is unchanged apart from the dead entries
        // removed above.
        if (entity)
        {
            m_EntityCache.Remove(entity);
            entity.SetActive(true);
        }

        return entity;
    }

    /// <summary>
    /// 清除缓存
    /// </summary>
    public static void RemoveAll()
    {
        foreach (var entity in m_EntityCache)
        {
            GameObject.DestroyImmediate(entity);
        }
        m_EntityCache.Clear();
    }
}
