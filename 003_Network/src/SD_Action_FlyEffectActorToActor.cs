/*
 * Spawns flying effects from one timeline actor to another. start() resolves both actors, records
 * their world positions and, for entity actors, their entity ids and attach nodes in a shared data
 * holder, then requests each prefab in EffectPrefabList. The static callback runs once per loaded
 * prefab and instantiates it. It wires any goal tracker and chain segments either to live entity
 * trackers, which follow the entities, or to the recorded points as fixed positions. A zero
 * position or missing actor on either side aborts before any request is made.
 */
using System;
using UnityEngine;

//从一个Actor身上的到另一个指定位置的飞行特效的行为。 不需要输入
public class SD_Action_FlyEffectActorToActor : SD_Action_EffectBase
{
    /// <summary>
    /// Looked up through Timeline.getActorById; the dummy field selects the attach node on that
    /// actor's entity.
    /// </summary>
    public int          StartActorId;
    public EntityTargetVirtualNodeEnum StartActorDummy;

    public int          EndActorId;
    public EntityTargetVirtualNodeEnum EndActorDummy;

    public override void start()
    {
        base.start();

        // Each early return below happens before any resource request, so a failed lookup spawns
        // nothing.
        SD_Actor toStartActor = Timeline.getActorById(StartActorId);
        if (toStartActor == null)
        {
            return;
        }

        FlyEffectActorToActorDataHolder dataHolder = new FlyEffectActorToActorDataHolder();
        dataHolder.owner = this;

        // Vector3.zero is treated as an invalid position, so an actor placed at the exact world
        // origin also aborts the action.
        dataHolder.StartActorPoint = toStartActor.getWorldPostion();
        if (Vector3.zero == dataHolder.StartActorPoint)
        {
            return;
        }
        // For non-entity actors the entity id stays 0 and the dummy stays at its default; the
        // callback then falls back to the recorded point.
        SD_Actor_Entity aEntityActor = toStartActor as SD_Actor_Entity;
        if (aEntityActor != null)
        {
            dataHolder.StartActorEntityId = aEntityActor.getEntityId();
            dataHolder.StartActorDummy = this.StartActorDummy;
        }

        SD_Actor toEndActor = Timeline.getActorById(EndActorId);
        if (toEndActor == null)
        {
            return;
        }

        dataHolder.EndActorPoint = toEndActor.getWorldPostion();
        if (Vector3.zero == dataHolder.EndActorPoint)
        {
            return;
        }
        SD_Actor_Entity bEntityActor = toEndActor as SD_Actor_Entity;
        if (bEntityActor != null)
        {
            dataHolder.EndActorEntityId = bEntityActor.getEntityId();
            dataHolder.EndActorDummy = this.EndActorDummy;
        }
       

        // Every prefab shares the same holder, so all instances get identical endpoints.
        foreach (string effectPrefabName in EffectPrefabList)
        {
            EffectResourceDatabase.Me.RequestResource(effectPrefabName, SD_Action_FlyEffectActorToActor.OnEffectPrefabListLoaded, dataHolder);
        }
    }

    /// <summary>
    /// Resource-load callback. It bails on a missing resource, a wrong userData type or a
    /// non-GameObject asset. The entity-tracker lookups use whatever ids were recorded, so a zero
    /// id is expected to yield no tracker and trigger the fixed-point fallbacks.
    /// </summary>
    public static void OnEffectPrefabListLoaded(ResourceState resState, object userData)
    {
        if (resState == null || null == resState.resObject)
        {
            return;
        }

        FlyEffectActorToActorDataHolder dataHolder = userData as FlyEffectActorToActorDataHolder ;
        if (dataHolder == null)
        {
            return;
        }

        SDEntityTargetEffect origin_EntityEffectTracker = EntityManager.Me.GetEntityComponent<SDEntityTargetEffect>(dataHolder.StartActorEntityId);
        SDEntityTargetEffect End__EntityEffectTracker = EntityManager.Me.GetEntityComponent<SDEntityTargetEffect>(dataHolder.EndActorEntityId);

        GameObject prefab = (resState.resObject as GameObject);
        if (null == prefab)
        {
            return;
        }

        // The instance comes from resState.acquire rather than from instantiating the prefab here.
        GameObject effectInstance = resState.acquire<GameObject>();
        if (null == effectInstance)
        {
            return;
        }

        // Registering the instance with the owning action ties it to that action.
        if (dataHolder.owner != null)
        {
            dataHolder.owner.AddEffect(effectInstance);
        }

        

        // With a goal tracker, the start side follows the origin entity or sits at the recorded
        // point, and the end side gets a live target or a fixed one.
        SDEffectGoalOrientTracker goal_bind = effectInstance.GetComponent<SDEffectGoalOrientTracker>();
        if (null != goal_bind)
        {
            if (null != origin_EntityEffectTracker)
            {
                goal_bind.Origin = origin_EntityEffectTracker;
            }
            else
            {
                goal_bind.transform.position = dataHolder.StartActorPoint;
            }
            goal_bind.OrginNode = dataHolder.StartActorDummy;

            goal_bind.TargetId = dataHolder.EndActorEntityId;
            goal_bind.TargetNode = dataHolder.EndActorDummy;

            // With no end tracker, a fixed-target component is added on the effect itself and
            // holds EndActorPoint.
            if (null == End__EntityEffectTracker)
            {
                SDEffectFixedTarget temp_att_target = goal_bind.gameObject.AddComponent<SDEffectFixedTarget>();
                temp_att_target.Position = dataHolder.EndActorPoint;
                goal_bind.Target = temp_att_target;
            }
            else
            {
                goal_bind.Target = End__EntityEffectTracker;
            }
        }
        else if (null != origin_EntityEffectTracker)
        {
            // Without a goal tracker, the instance is placed once at the origin tracker's current
            // position and does not follow it.
            effectInstance.transform.position = origin_EntityEffectTracker.transform.position;
        }
        else
        {
            effectInstance.transform.position = dataHolder.StartActorPoint;
        }

        //设置后面 ChainEffect
        SDChainEffect[] CEffects = effectInstance.GetComponentsInChildren<SDChainEffect>(true);
        // The search includes inactive children, so disabled chain segments are configured as
        // well.
        foreach (var chainEff__ent in CEffects)
        {
            // Segments without an Origin get the start side. Segments that already have one, or that
            // have no Target, get the end side, which overwrites any Target the prefab set.
            bool noOrigin = null == chainEff__ent.Origin;
            if (noOrigin)
            {
                //1..设置飞行开始位置的Entity 以及挂接位置
                if (null != origin_EntityEffectTracker)
                {
                    chainEff__ent.Origin = origin_EntityEffectTracker;
                }
                else
                {
                    chainEff__ent.m_StartPoint = dataHolder.StartActorPoint;
                }
                chainEff__ent.OrginNode = dataHolder.StartActorDummy;
            }
            if (!noOrigin || null == chainEff__ent.Target)
            {
               // 2...设置飞行目标的Entity 以及挂接位置
                chainEff__ent.TargetId = dataHolder.EndActorEntityId;
                chainEff__ent.TargetNode = dataHolder.EndActorDummy;
                // Nulling Target makes the segment fly to the fixed m_EndPoint instead of a
                // tracker the prefab may have set.
                if (null == End__EntityEffectTracker)
                {//不是进行跟踪类的Action效果，需要一次性的设置 目标的位置
                    chainEff__ent.Target = null;
                    chainEff__ent.m_EndPoint = dataHolder.EndActorPoint;
                }
                else
                {
                    chainEff__ent.Target = End__EntityEffectTracker;
                }
            }
        }
    }

    /// <summary>
    /// Carries the endpoints from start() to the static callback through userData, because the
    /// callback has no instance of its own.
    /// </summary>
    class FlyEffectActorToActorDataHolder
    {
        public SD_Action_EffectBase owner;
        public UInt64  StartActorEntityId;
        public EntityTargetVirtualNodeEnum StartActorDummy;
        public UInt64 EndActorEntityId;
        public EntityTargetVirtualNodeEnum EndActorDummy;

        public Vector3 StartActorPoint = Vector3.zero;
        public Vector3 EndActorPoint = Vector3.zero;
    }
}
