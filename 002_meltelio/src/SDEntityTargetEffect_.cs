using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Effect target that stands for an entity. Live instances can be found by entity id; when one is
/// destroyed, OnEntityRemoved is raised with its id so effects on it can end.
/// </summary>
public class SDEntityTargetEffect_ : SDEffectTarget
{
    public delegate void EntityRemoved(ulong entity_id);
    public static event EntityRemoved OnEntityRemoved;

    static List<SDEntityTargetEffect_> _list = new List<SDEntityTargetEffect_>();

    public virtual ulong EntityId
    {
        get { return 0; }
    }

    public virtual bool IsMainPlayer
    {
        get { return false; }
    }

    public virtual void SendEventToEntity(int entity_event, object arg)
    {
    }

    /// <summary>
    /// The id is read at lookup time, as an entity gets its id after its components are added.
    /// Returns null for id 0 or when no live entity has the id.
    /// </summary>
    public static SDEntityTargetEffect_ Find(ulong entity_id)
    {
        if (0 == entity_id)
        {
            return null;
        }

        foreach (SDEntityTargetEffect_ item in _list)
        {
            if (item && item.EntityId == entity_id)
            {
                return item;
            }
        }
        return null;
    }

    protected virtual void Awake()
    {
        _list.Add(this);
    }

    protected virtual void OnDestroy()
    {
        _list.Remove(this);

        if (null != OnEntityRemoved)
        {
            OnEntityRemoved(EntityId);
        }
    }
}
