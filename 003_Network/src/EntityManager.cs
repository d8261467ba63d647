/*
 * A lazily created singleton that maps 64-bit entity IDs to their GameObjects and tracks which ID
 * is the main player. Entities are added under the ID read from their EntityBaseComponent. Removal
 * can just drop the map entry, or shut the entity down and destroy it, or shut it down and pass it
 * to EntityComponentCache for reuse. In the caching paths the main player is destroyed instead of
 * cached, and its stored ID is reset to 0. The class also hands out robot player IDs from a
 * wrapping counter.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class EntityManager
{
    /// <summary>
    /// Created on first access and then shared through this static field.
    /// </summary>
    public static EntityManager Me
    {
        get
        {
            if (ms_instance == null) ms_instance = new EntityManager();
            return ms_instance;
        }
    }

    /// <summary>
    /// 0 means no main player; RemoveEntity and the main-player destroy paths reset it to 0.
    /// </summary>
    private ulong m_PlayerId;

    private static EntityManager ms_instance = null;
    /// <summary>
    /// The last robot ID handed out; it is static, so it is shared process-wide.
    /// </summary>
    static uint MinRobotPlayerID = 0x80000002;


    /// <summary>
    /// Pre-increments, so the first ID returned is 0x80000003. When the counter has reached
    /// 0xfffffc16, the next call resets it and returns 0x80000002 itself, so IDs repeat after the
    /// wrap.
    /// </summary>
    public uint AquireRobotId()
    {
        if (MinRobotPlayerID < 0xfffffc16)
        {
            MinRobotPlayerID++;
            return MinRobotPlayerID;
        }
        else
        {
            MinRobotPlayerID = 0x80000002;
            return MinRobotPlayerID;
        }
    }

    public void AddEntity(GameObject entity)
    {
        if (null == entity)
        {
            return;
        }
        GameObject obEntity = null;

        // The ID comes from the entity's EntityBaseComponent, which must be present.
        ulong entityId = entity.GetComponent<EntityBaseComponent>().get_entityid();

        m_Entities.TryGetValue(entityId, out obEntity);

        // A duplicate ID is logged and ignored, and the first GameObject stays registered.
        if (null != obEntity)
        {
            //why would this happen
            Debug.LogError("EntityManager.AddEntity( " + entityId.ToString() + " ) exists");
            return;
        }

        m_Entities.Add(entityId, entity);
    }

    /// <summary>
    /// Only stores the ID; it doesn't check that such an entity is registered.
    /// </summary>
    public void SetMainPlayer(ulong id)
    {
        m_PlayerId = id;
    }

    /// <summary>
    /// Drops only the map entry: the GameObject is neither shut down nor destroyed.
    /// </summary>
    public void RemoveEntity(ulong entityId)
    {
        m_Entities.Remove(entityId);
        if (entityId == m_PlayerId)
        {
            m_PlayerId = 0;
        }
    }

    /// <summary>
    /// Unknown IDs are ignored. Any entity, the main player included, is removed, shut down and
    /// destroyed, and m_PlayerId is left unchanged.
    /// </summary>
    public void DestroyEntityNoCache(ulong entityId)
    {
        GameObject obEntity = null;
        m_Entities.TryGetValue(entityId, out obEntity);

        if (null == obEntity)
        {
            return;
        }
        m_Entities.Remove(entityId);
        EntityUtil.ShutDownEntity(obEntity);
        GameObject.Destroy(obEntity);
    }

    public void DestroyEntityCache(ulong entityId)
    {
        GameObject obEntity = null;
        m_Entities.TryGetValue(entityId, out obEntity);

        if (null == obEntity)
        {
            return;
        }

        if (entityId == m_PlayerId)
        {
            // 如果destroy的是主玩家，真的直接销毁，断断不能缓存的，/(ㄒoㄒ)/~~
            m_PlayerId = 0;
            EntityUtil.ShutDownEntity(obEntity);
            // Deactivating hides the object at once, since GameObject.Destroy only takes effect at
            // the end of the frame.
            obEntity.SetActive(false);
            GameObject.Destroy(obEntity);
            m_Entities.Remove(entityId);
        }
        else
        {
            if (null == obEntity)
            {
                return;
            }
            // Non-player entities are shut down before EntityComponentCache takes them, so the
            // cache receives an already-stopped object.
            m_Entities.Remove(entityId);
            EntityUtil.ShutDownEntity(obEntity);
            EntityComponentCache.CacheEntity(obEntity);
        }
    }

    public GameObject GetEntity(ulong entityId)
    {
        GameObject obEntity = null;
        m_Entities.TryGetValue(entityId, out obEntity);
        return obEntity;
    }

    /// <summary>
    /// Returns null both for an unknown ID and for an entity without the component. The Unity bool
    /// check also treats a destroyed GameObject still in the map as missing.
    /// </summary>
    public TCOMP GetEntityComponent<TCOMP>(ulong entityId) where TCOMP : Component
    {
        GameObject obEntity = null;
        m_Entities.TryGetValue(entityId, out obEntity);

        if (obEntity)
        {
            return obEntity.GetComponent<TCOMP>();
        }
        return default(TCOMP);
    }

    /// <summary>
    /// With no main player set, this looks up ID 0, which finds nothing unless something is
    /// registered under 0.
    /// </summary>
    public GameObject GetPlayer()
    {
        return GetEntity(m_PlayerId);
    }

    public TCOMP GetPlayerComponent<TCOMP>() where TCOMP : Component
    {
        return GetEntityComponent<TCOMP>(m_PlayerId);
    }

    public ulong GetPlayerId()
    {
        return m_PlayerId;
    }

    /// <summary>
    /// Returns a live view of the dictionary's keys, so enumerating it while entities are added or
    /// removed throws.
    /// </summary>
    public System.Collections.Generic.ICollection<ulong> GetAllEntityIds()
    {
        return m_Entities.Keys;
    }

    public System.Collections.Generic.ICollection<GameObject> GetAllEntities()
    {
        return m_Entities.Values;
    }

    public void ForeachEntities(ForeachEntityExec exec)
    {
        // Iterates a snapshot of the IDs so the callback may add or remove entities. IDs removed
        // meanwhile, or whose GameObject was destroyed, are skipped, and a false return from exec
        // stops the loop.
        System.Collections.Generic.List<ulong> ids = new List<ulong>(m_Entities.Keys);

        foreach (ulong id in ids)
        {

            GameObject entity = null;

            m_Entities.TryGetValue(id, out entity);

            if (entity)
            {
                if (!exec.Invoke(entity.GetComponent<EntityBaseComponent>()))
                    break;
            }
        }
    }

    public void DestroyAllEntity(bool inc_main_player)
    {

        // Copies the values and clears the map first, so only a kept main player gets re-added.
        System.Collections.Generic.List<GameObject> objs = new System.Collections.Generic.List<GameObject>(m_Entities.Values);
        m_Entities.Clear();

        foreach (GameObject obj in objs)
        {
            EntityBaseComponent comp_base = obj.GetComponent<EntityBaseComponent>();

            // Objects without EntityBaseComponent leave the map but are neither shut down nor
            // destroyed.
            if (null == comp_base)
            {
                continue;
            }

            // Uses the component's IsMainPlayer flag, not m_PlayerId, to find the main player.
            if (comp_base.IsMainPlayer)
            {


                if (!inc_main_player)
                {
                    // When inc_main_player is false, the main player is re-registered and
                    // m_PlayerId is untouched.
                    m_Entities.Add(comp_base.get_entityid(), obj);
                }
                else
                {
                    // 如果destroy的是主玩家，真的直接销毁，断断不能缓存的，/(ㄒoㄒ)/~~
                    m_PlayerId = 0;
                    EntityUtil.ShutDownEntity(obj);
                    obj.SetActive(false);
                    GameObject.Destroy(obj);
                }

            }
            else
            {
                EntityUtil.ShutDownEntity(obj);
                EntityComponentCache.CacheEntity(obj);
            }
        }
    }

    /// <summary>
    /// A linear scan comparing each entity's EntityName property. It returns the first match's ID,
    /// or 0 for a null, empty or unmatched name; with duplicate names, which entity wins depends on
    /// dictionary order.
    /// </summary>
    public ulong GetEntityIdByName(string name)
    {
        ulong id = 0;
        if (string.IsNullOrEmpty(name))
            return 0;
        //遍历找出所有实体的名字比较
        foreach (var obj in m_Entities.Values)
        {
            if (obj)
            {
                var allcomp = obj.GetComponent<EntityBaseComponent>();
                if (allcomp && name.Equals(allcomp.GetValueT<String>("EntityName", "")))
                {
                    id = allcomp.EntityID;
                    break;
                }
            }

        }
        return id;
    }
    Dictionary<ulong, GameObject> m_Entities = new Dictionary<ulong, GameObject>();
}
