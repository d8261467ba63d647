/*
 * Tracks a dart-like entity's appearance id and lifetime from synced properties, walks it along
 * the path it receives, and removes it when that path ends or its remaining time runs out. OnInit
 * connects each property and then replays its current value at once, so the state is correct even
 * when the value was set before the component started. Every way out leads to OnDartLikeRemoved:
 * the path-finished callback, the timer check and the OnDartLikeRemoved entity event. That method
 * first freezes the entity and then asks EntityManager to remove it by id.
 */
using System.Collections.Generic;
using UnityEngine;

public class DartLikeBaseComponent : EntityComponent
{
    public int DartLikeId = 0; //镖车外观
    /// <summary>
    /// Absolute deadline in Time.realtimeSinceStartup seconds, with -1 meaning no deadline. For
    /// example, a DartLeftTime of 30000 ms received at time 100 gives 130.
    /// </summary>
    float LeftEndTime = -1f;
    private EntityEffectComponent m_CompEffect;

    public override void OnPreInit()
    {
        MapScreenPlayerData_Util._FillMapDartLike(this, new MapDart());
    }

    public override void OnInit()
    {
        DartLikeId = 0;
        LeftEndTime = -1f;
        m_CompEffect = GetComponent<EntityEffectComponent>();
        RegisterEvent((int)EntityEvent.OnDartLikeRemoved, OnDartLikeRemoved);
        ConnectProperty("DartType", OnDartTypeChanged);
        OnDartTypeChanged("DartType", null, GetPropertyValue("DartType"));
        ConnectProperty("DartPath", OnDartPathChanged);
        OnDartPathChanged("DartPath", null, GetPropertyValue("DartPath"));
        ConnectProperty("DartLeftTime", OnDartLeftTimeChanged);
        OnDartLeftTimeChanged("DartLeftTime", null, GetPropertyValue("DartLeftTime"));
    }

    public override void OnShutDown()
    {
        DartLikeId = 0;
        LeftEndTime = -1f;
        m_CompEffect = null;
    }

    private void OnEntityTimer_100ms(object arg)
    {
        // The > 0 test keeps a disarmed deadline (-1) from firing. The deadline is cleared before
        // removal, so the removal runs only once.
        if (LeftEndTime > 0 && Time.realtimeSinceStartup > LeftEndTime)
        {
            LeftEndTime = -1f;
            OnDartLikeRemoved(null);
        }
    }

    private void OnDartTypeChanged(string PropertyID, object oldValue, object newValue)
    {
        // This is a direct unbox, so the property must hold a ushort. An id with no table row
        // leaves the previous DartLikeId unchanged.
        ushort loginId = (ushort)newValue;
        DartLike dartInfo = RCD.DartLike(loginId);
        if (dartInfo == null)
            return;
        DartLikeId = dartInfo.id;
    }

    private void OnDartLeftTimeChanged(string PropertyID, object oldValue, object newValue)
    {
        uint value = (uint)newValue;
        if(0 == value)
        {
            LeftEndTime = -1f;
            return;
        }
        LeftEndTime = Time.realtimeSinceStartup + value / 1000.0f;
    }

    private void OnDartPathChanged(string PropertyID, object oldValue, object newValue)
    {
        Vector3[] path = newValue as Vector3[];
        if (path == null || path.Length == 0) return;

        EntityTransComponent trans_comp = GetComponent<EntityTransComponent>();
        if (trans_comp)
        {
            trans_comp.FollowPath(new List<Vector3>(path), () =>
            {
                OnDartLikeRemoved(null);
            });
        }
    }

    private void OnDartLikeRemoved(object arg)
    {
        SetEntityState(EntityStateIndex.ES_FROZEN, true);
        EntityManager.Me.RemoveEntity(EntityID);
    }
}
