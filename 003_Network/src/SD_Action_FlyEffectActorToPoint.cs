/*
 * Spawns flying effects from a timeline actor to the fixed world point EndPoint. For an entity
 * actor start() records its entity id, and for any other actor its world position. The static
 * callback then anchors the start side of the goal tracker and chain segments either to the
 * entity's tracker or to that position. The end is always fixed: a fixed-target component for the
 * goal tracker, m_EndPoint for chain segments.
 */
using System;
using UnityEngine;

//从一个Actor身上的到指定位置的要的飞行特效的行为。 不需要输入
public class SD_Action_FlyEffectActorToPoint : SD_Action_EffectBase
{
    public int          StartActorId;
    public EntityTargetVirtualNodeEnum StartActorDummy;
    public Vector3 EndPoint;

    public override void start()
    {
        base.start();

        // Both a zero EndPoint and a zero actor id count as unset, and the action does nothing.
        if (Vector3.zero == EndPoint || 0 == StartActorId)
        {
            return;
        }
        SD_Actor toFlyActor = Timeline.getActorById(StartActorId);
        if (toFlyActor == null)
        {
            return;
        }
        FlyEffectActorToPointDataHolder dataHolder = new FlyEffectActorToPointDataHolder();
        dataHolder.owner = this;
        dataHolder.EndPoint = EndPoint;
        dataHolder.StartActorDummy = StartActorDummy;

        // Only non-entity actors get a world position check; for entity actors StartActorPoint
        // stays zero and the callback relies on the entity tracker.
        SD_Actor_Entity aEntityActor = toFlyActor as SD_Actor_Entity;
        if (aEntityActor == null)
        {
            dataHolder.StartActorPoint = toFlyActor.getWorldPostion();
            if (Vector3.zero == dataHolder.StartActorPoint)
            {
                return;
            }
        }
        else
        {
            dataHolder.StartActorEntityId = aEntityActor.getEntityId();
        }
        // One request per prefab name, all sharing the holder.
        foreach (string effectPrefabName in EffectPrefabList)
        {
            EffectResourceDatabase.Me.RequestResource(effectPrefabName, SD_Action_FlyEffectActorToPoint.OnEffectPrefabListLoaded, dataHolder);
        }
    }

    /// <summary>
    /// Draws the fixed destination in magenta, in addition to the base gizmos.
    /// </summary>
    public override void OnDrawGizmos()
    {
        base.OnDrawGizmos();

        Gizmos.color = Color.magenta;
        Gizmos.DrawWireSphere(EndPoint, 0.2f);
    }

    /// <summary>
    /// Resource-load callback. It validates the resource, holder and asset type, acquires an
    /// instance, registers it with the owner and binds its endpoints.
    /// </summary>
    public static void OnEffectPrefabListLoaded(ResourceState resState, object userData)
    {
        if (resState == null || null == resState.resObject)
        {
            return;
        }

        FlyEffectActorToPointDataHolder dataHolder = userData as FlyEffectActorToPointDataHolder;
        if (dataHolder == null)
        {
            return;
        }


        GameObject prefab = resState.resObject as GameObject;
        if (null == prefab)
        {
            return;
        }

        GameObject effectInstance = resState.acquire<GameObject>();
        if (null == effectInstance)
        {
            return;
        }

        if (dataHolder.owner != null)
        {
            dataHolder.owner.AddEffect(effectInstance);
        }

        SDEffectGoalOrientTracker goal_bind = effectInstance.GetComponent<SDEffectGoalOrientTracker>();
        // For non-entity actors the id is 0, which is expected to find no tracker, so the recorded
        // point is used.
        SDEntityTargetEffect origin_targEffect = EntityManager.Me.GetEntityComponent<SDEntityTargetEffect>(dataHolder.StartActorEntityId);
        if (null != goal_bind)
        {
            if (null != origin_targEffect)
            {
                goal_bind.Origin = origin_targEffect;
            }
            else
            {
                goal_bind.transform.position = dataHolder.StartActorPoint;
            }
            goal_bind.OrginNode = dataHolder.StartActorDummy;


            // A fixed-target component is attached to the effect itself to hold EndPoint as the
            // goal.
            SDEffectFixedTarget temp_att_target = goal_bind.gameObject.AddComponent<SDEffectFixedTarget>();
            temp_att_target.Position = dataHolder.EndPoint;
            goal_bind.Target = temp_att_target;
        }
        else if(null != origin_targEffect)
        {
            effectInstance.transform.position = origin_targEffect.transform.position;
        }
        else
        {
            effectInstance.transform.position = dataHolder.StartActorPoint;
        }

        //设置后面 ChainEffect
        SDChainEffect[] CEffects = effectInstance.GetComponentsInChildren<SDChainEffect>(true);
        foreach (var chainEff__ent in CEffects)
        {
            if (null == chainEff__ent.Origin)
            {
                if (null != origin_targEffect)
                {
                    chainEff__ent.Origin = origin_targEffect;
                }
                else
                {
                    chainEff__ent.m_StartPoint = dataHolder.StartActorPoint;
                }
            }
            // The start node and fixed end point are applied only to segments with no
            // prefab-assigned Target; segments that already have a Target keep their own node and
            // end.
            if (null == chainEff__ent.Target)
            {//第二节
                chainEff__ent.OrginNode = dataHolder.StartActorDummy;
                chainEff__ent.m_EndPoint = dataHolder.EndPoint;
            }
        }
    }
    /// <summary>
    /// Passes the endpoints from start() to the static callback through userData.
    /// </summary>
    class FlyEffectActorToPointDataHolder
    {
        public SD_Action_EffectBase owner;
        public UInt64 StartActorEntityId;
        public EntityTargetVirtualNodeEnum StartActorDummy;
        public Vector3 StartActorPoint;
        public Vector3 EndPoint;
    }
}
