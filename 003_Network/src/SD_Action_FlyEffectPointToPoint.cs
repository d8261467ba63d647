/*
 * Spawns flying effects between two fixed world points, StartPoint and EndPoint. start() requests
 * each prefab in EffectPrefabList with a shared holder of both points. The static callback
 * acquires an instance, registers it with the owning action, and wires its goal tracker or chain
 * segments between those points.
 */
using UnityEngine;

//点到点。不需要Input 的飞行特效。
public class SD_Action_FlyEffectPointToPoint : SD_Action_EffectBase
{
    public float FlySpeed = 10.0f;
    /// <summary>
    /// Hidden in the Inspector but still serialized as a public field, so its value must come from
    /// outside the Inspector.
    /// </summary>
    [HideInInspector]
    public Vector3 StartPoint;
    [HideInInspector]
    public Vector3 EndPoint;

    public override void start()
    {


        base.start();
        // Either point being exactly zero counts as unset and cancels the action.
        if (Vector3.zero == StartPoint || Vector3.zero == EndPoint)
        {
            return;
        }
        FlyEffectPointToPointDataHolder dataHolder = new FlyEffectPointToPointDataHolder();
        dataHolder.owner = this;
        dataHolder.StartPoint = StartPoint;
        dataHolder.EndPoint = EndPoint;

        // One load request per prefab name; each load calls the static callback.
        foreach (string effectPrefabName in EffectPrefabList)
        {
            EffectResourceDatabase.Me.RequestResource(effectPrefabName, SD_Action_FlyEffectPointToPoint.OnEffectPrefabListLoaded, dataHolder);
        }
    }

    /// <summary>
    /// Draws both endpoints and the line between them in magenta.
    /// </summary>
    public override void OnDrawGizmos()
    {
        base.OnDrawGizmos();

        Gizmos.color = Color.magenta;
        Gizmos.DrawWireSphere(StartPoint, 0.2f);
        Gizmos.DrawWireSphere(EndPoint, 0.2f);
        Gizmos.DrawLine(StartPoint, EndPoint);
    }

    /// <summary>
    /// Resource-load callback; it returns silently on a missing resource, a wrong holder type or a
    /// non-GameObject asset.
    /// </summary>
    public static void OnEffectPrefabListLoaded(ResourceState resState, object userData)
    {
        if (resState == null || null == resState.resObject)
        {
            return;
        }

        FlyEffectPointToPointDataHolder dataHolder = userData as FlyEffectPointToPointDataHolder ;
        if (dataHolder == null)
        {
            return;
        }

        GameObject prefab = (resState.resObject as GameObject);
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

        // With a goal tracker the effect starts at StartPoint and aims at a fixed-target component
        // added to the same object.
        SDEffectGoalOrientTracker goal_bind = effectInstance.GetComponent<SDEffectGoalOrientTracker>();
        if (null != goal_bind)
        {
            goal_bind.transform.position = dataHolder.StartPoint;
            SDEffectFixedTarget temp_att_target = goal_bind.gameObject.AddComponent<SDEffectFixedTarget>();
            temp_att_target.Position = dataHolder.EndPoint;
            goal_bind.Target = temp_att_target;
        }
        else
        {
            // Without a goal tracker the instance is only placed at StartPoint.
            effectInstance.transform.position = dataHolder.StartPoint;
        }

        //设置后面 ChainEffect
        SDChainEffect[] CEffects = effectInstance.GetComponentsInChildren<SDChainEffect>(true);
        // Includes inactive children; unset Origin uses StartPoint and unset Target uses EndPoint,
        // and prefab-assigned ends are kept.
        foreach (var chainEff__ent in CEffects)
        {
            if (null == chainEff__ent.Origin)
            {
                chainEff__ent.m_StartPoint = dataHolder.StartPoint;
            }
            if (null == chainEff__ent.Target)
            {
                chainEff__ent.m_EndPoint = dataHolder.EndPoint;
            }
        }
    }

    /// <summary>
    /// Passes both points from start() to the static callback through userData.
    /// </summary>
    class FlyEffectPointToPointDataHolder
    {
        public SD_Action_EffectBase owner;
        public Vector3 StartPoint;
        public Vector3 EndPoint;
    }
}
