/*
 * Spawns flying effects from the fixed point StartPoint to a timeline actor. For an entity actor
 * start() records its entity id and attach node, and for any other actor its world position. The
 * static callback starts each goal tracker and chain segment at StartPoint. It aims them at the
 * entity's target tracker when one is found, and otherwise at the recorded position through a
 * fixed target or m_EndPoint.
 */
using System;
using UnityEngine;

//从指定的位置到一个Actor身上的特效的行为。 不需要输入
public class SD_Action_FlyEffectPointToActor : SD_Action_EffectBase
{
    public Vector3 StartPoint;
    public int EndActorId;
    public EntityTargetVirtualNodeEnum EndActorDummy;

    public override void start()
    {
        base.start();

        // A zero StartPoint or zero actor id counts as unset, and nothing is requested.
        if (Vector3.zero == StartPoint || 0 == EndActorId)
        {
            return;
        }
        // Stays zero for entity actors, because only the non-entity branch fills it.
        Vector3 worldPos = Vector3.zero;
        SD_Actor toFlyActor = Timeline.getActorById(EndActorId);
        if (toFlyActor == null)
        {
            return;
        }

        FlyEffectPointToActorDataHolder dataHolder = new FlyEffectPointToActorDataHolder();
        dataHolder.owner = this;

        // Entity actors are targeted by id and node; other actors only by their current world
        // position, which must not be zero.
        SD_Actor_Entity aEntityActor = toFlyActor as SD_Actor_Entity;
        if (aEntityActor == null)
        {
            worldPos = toFlyActor.getWorldPostion();
            if (Vector3.zero == worldPos)
            {
                return;
            } 
        }
        else
        {
            dataHolder.EndActorEntityId = aEntityActor.getEntityId();
            dataHolder.EndActorDummy = this.EndActorDummy;
        }

        // Both values are copied into the holder regardless of branch; for entity actors
        // EndActorPoint is therefore zero.
        dataHolder.StartPoint = StartPoint;
        dataHolder.EndActorPoint = worldPos;

        foreach (string effectPrefabName in EffectPrefabList)
        {
            EffectResourceDatabase.Me.RequestResource(effectPrefabName, SD_Action_FlyEffectPointToActor.OnEffectPrefabListLoaded, dataHolder);
        }
    }

    /// <summary>
    /// Marks the fixed start point in magenta.
    /// </summary>
    public override void OnDrawGizmos()
    {
        base.OnDrawGizmos();

        Gizmos.color = Color.magenta;
        Gizmos.DrawWireSphere(StartPoint, 0.2f);
    }

    /// <summary>
    /// Resource-load callback. Once the instance is acquired and registered, it positions the start
    /// at StartPoint and points the end at the target actor.
    /// </summary>
    public static void OnEffectPrefabListLoaded(ResourceState resState, object userData)
    {
        if (resState == null || null == resState.resObject)
        {
            return;
        }

        FlyEffectPointToActorDataHolder dataHolder = userData as FlyEffectPointToActorDataHolder;
        if (dataHolder == null)
        {
            return;
        }

        GameObject prefab = (resState.resObject as GameObject);
        if (null == prefab)
        {
            return;
        }

        GameObject effectInstance = resState.acquire<GameObject> ();
        if (null == effectInstance)
        {
            return;
        }

        if (dataHolder.owner != null)
        {
            dataHolder.owner.AddEffect(effectInstance);
        }
        SDEntityTargetEffect targetEffect = null;
        // The lookup is skipped for id 0, leaving targetEffect null for non-entity actors.
        if (0 != dataHolder.EndActorEntityId)
        {
            targetEffect = EntityManager.Me.GetEntityComponent<SDEntityTargetEffect>(dataHolder.EndActorEntityId);
        }

        SDEffectGoalOrientTracker goal_bind = effectInstance.GetComponent<SDEffectGoalOrientTracker>();
        if (null != goal_bind)
        {
            goal_bind.transform.position = dataHolder.StartPoint;
            goal_bind.TargetId = dataHolder.EndActorEntityId;
            goal_bind.TargetNode = dataHolder.EndActorDummy;
            goal_bind.Target = targetEffect;
            // If no entity tracker was found, a fixed target is attached on the effect holding
            // EndActorPoint.
            if (null == goal_bind.Target)
            {
                SDEffectFixedTarget temp_att_target = goal_bind.gameObject.AddComponent<SDEffectFixedTarget>();
                temp_att_target.Position = dataHolder.EndActorPoint;
                goal_bind.Target = temp_att_target;
            }
        }
        else
        {
            effectInstance.transform.position = dataHolder.StartPoint;
        }
        

        //设置后面 ChainEffect
        SDChainEffect[] CEffects = effectInstance.GetComponentsInChildren<SDChainEffect>(true);
        // Includes inactive children; only unset Origin and Target slots are filled, so
        // prefab-assigned ends are kept.
        foreach (var chainEff__ent in CEffects)
        {
            if (null == chainEff__ent.Origin)
            {
                chainEff__ent.m_StartPoint = dataHolder.StartPoint;
            }
            if (null == chainEff__ent.Target)
            {
                // targetEffect may be null here, in which case m_EndPoint set below is the
                // destination.
                chainEff__ent.Target = targetEffect;
                chainEff__ent.TargetId = dataHolder.EndActorEntityId;
                chainEff__ent.TargetNode = dataHolder.EndActorDummy;
                chainEff__ent.m_EndPoint = dataHolder.EndActorPoint;
            }
        }
    }
    /// <summary>
    /// Carries the resolved endpoints into the static callback via userData.
    /// </summary>
    class FlyEffectPointToActorDataHolder
    {
        public SD_Action_EffectBase owner;
        public Vector3 StartPoint;
        public UInt64 EndActorEntityId;
        public EntityTargetVirtualNodeEnum EndActorDummy;
        public Vector3 EndActorPoint;
    }
}
