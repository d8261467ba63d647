/*
 * Plays effects attached to a timeline entity actor. start() accepts only SD_Actor_Entity actors
 * and records their entity id and attach node. It records a world position only when the actor has
 * no entity component, then requests each prefab. The static callback places each instance by
 * priority: a virtual-node binder, then a bone binder, then the entity's target tracker. The
 * recorded position is the fallback at every level. Exceptions during placement are caught and
 * discarded.
 */
using System;
using UnityEngine;

//显示一个Effect。 source 其他ResourceTypeEffect.
public class SD_Action_NormalEffectOnActor : SD_Action_EffectBase
{
    public int ActorId;
    public EntityTargetVirtualNodeEnum ActorDummy;

    public override void start()
    {
        base.start();

        // 0 means no actor is configured.
        if (ActorId == 0)
        {
            return;
        }

        SD_Actor toPlayActor = Timeline.getActorById(ActorId);
        // The cast also absorbs a failed lookup, since a null actor fails it too.
        SD_Actor_Entity aEntityActor = toPlayActor as SD_Actor_Entity;
        if (aEntityActor == null)
        {
            return;
        }

        Vector3 worldPos = Vector3.zero;
        // The world position is needed only when there is no entity to bind to, and a zero
        // position aborts.
        if (null == aEntityActor.getEntity())
        {
            worldPos = aEntityActor.getWorldPostion();
            if (Vector3.zero == worldPos)
            {
                return;
            }
        }

        NormalEffectOnActorDataHolder dataHolder = new NormalEffectOnActorDataHolder();
        dataHolder.owner = this;
        // Recorded even when the entity component is missing, so binders may get an id that the
        // checks below treat as nonzero.
        dataHolder.ActorEntityId = aEntityActor.getEntityId();
        dataHolder.ActorDummy = ActorDummy;
        dataHolder.ActorPoint = worldPos;

        foreach (string effectPrefabName in EffectPrefabList)
        {
            EffectResourceDatabase.Me.RequestResource(effectPrefabName, SD_Action_NormalEffectOnActor.OnEffectPrefabListLoaded, dataHolder);
        }
    }

    public static void OnEffectPrefabListLoaded(ResourceState resState, object userData)
    {
        // Here the holder is checked before the resource, unlike in the fly-effect callbacks.
        NormalEffectOnActorDataHolder dataHolder = userData as NormalEffectOnActorDataHolder;
        if (dataHolder == null)
        {
            return;
        }

        if (resState == null || null == resState.resObject)
        {
            return;
        }

        // An exception anywhere in acquiring or placing the instance is caught and ignored, so the
        // callback just ends.
        try
        {
            GameObject effectInstance = resState.acquire<GameObject>();
            
            if (null == effectInstance)
            {
                return;
            }

            if (dataHolder.owner != null)
            {
                dataHolder.owner.AddEffect(effectInstance);
            }
            
            //////////. 如果有挂接则使用挂接位置.
            SDEffectBindToVirtualNode nodeBinder = effectInstance.GetComponent<SDEffectBindToVirtualNode>();
            SDEffectBindToBone boneBinder = effectInstance.GetComponent<SDEffectBindToBone>();

            //////////.如果Prefab 上已经定义了 挂接，那么就把 Hang 标签和对象赋值。
            if (nodeBinder)
            {
                nodeBinder.EntityID = dataHolder.ActorEntityId;
                nodeBinder.m_AttachVirtualNode = dataHolder.ActorDummy;
                if (0 == nodeBinder.EntityID)
                {
                    nodeBinder.transform.position = dataHolder.ActorPoint;
                }
            }
            else if (boneBinder)
            {
                boneBinder.EntityID = dataHolder.ActorEntityId;
                if (0 == boneBinder.EntityID)
                {
                    boneBinder.transform.position = dataHolder.ActorPoint;
                }
            }
            else
            {
                // Without binders the instance copies position at the chosen node, plus the
                // tracker's rotation and scale, once, and does not follow afterwards.
                SDEntityTargetEffect aTargetEffect = EntityManager.Me.GetEntityComponent<SDEntityTargetEffect>(dataHolder.ActorEntityId);
                if (null != aTargetEffect)
                {
                    effectInstance.transform.position = aTargetEffect.TargetPosition(dataHolder.ActorDummy);
                    effectInstance.transform.rotation = aTargetEffect.transform.rotation;
                    effectInstance.transform.localScale = aTargetEffect.transform.localScale;
                }
                else
                {
                    effectInstance.transform.position = dataHolder.ActorPoint;
                }
            }
        }
        catch (Exception)
        {

        }
    }

    /// <summary>
    /// Carries the target data from start() to the static callback through userData.
    /// </summary>
    class NormalEffectOnActorDataHolder
    {
        public SD_Action_EffectBase owner;
        public UInt64 ActorEntityId;
        public EntityTargetVirtualNodeEnum ActorDummy;
        public Vector3 ActorPoint;
    }
}
