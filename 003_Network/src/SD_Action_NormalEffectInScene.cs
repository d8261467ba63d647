/*
 * Spawns every listed effect prefab at a fixed world point with a set rotation and a uniform
 * scale. start copies the placement into a holder and makes one resource request per prefab path.
 * The static load callback places each loaded object and registers it with the owning action, so
 * the base class destroys it at shutdown.
 */
using UnityEngine;

public class SD_Action_NormalEffectInScene : SD_Action_EffectBase
{
    /// <summary>
    /// Carries the placement and the owner through the resource request as user data, so the static
    /// callback can use them.
    /// </summary>
    private class NormalEffectInSceneDataHolder
    {
        public SD_Action_EffectBase owner = null;
        public Vector3 AttachPoint = Vector3.zero;
        public Vector3 EulerAngle = Vector3.zero;
        public float Scale;
    };

    public Vector3 AttachPoint = Vector3.zero;
    public Vector3 EulerAngle = Vector3.zero;
    public float Scale = 1f;

    public override void start()
    {
        base.start();
        // A zero AttachPoint counts as unset, and nothing is loaded.
        if (Vector3.zero == AttachPoint)
        {
            return;
        }

        NormalEffectInSceneDataHolder user = new NormalEffectInSceneDataHolder();
        user.owner = this;
        user.AttachPoint = AttachPoint;
        user.EulerAngle = EulerAngle;
        user.Scale = Scale;
        foreach (string path in EffectPrefabList)
        {
            EffectResourceDatabase.Me.RequestResource(path, OnEffectPrefabListLoaded, user);
        }
    }

    public override void OnDrawGizmos()
    {
        base.OnDrawGizmos();
        Gizmos.color = Color.magenta;
        Gizmos.DrawWireSphere(AttachPoint, 0.2f);
    }

    public static void OnEffectPrefabListLoaded(ResourceState resState, object userData)
    {
        NormalEffectInSceneDataHolder holder = userData as NormalEffectInSceneDataHolder;
        if (null == holder)
        {
            return;
        }

        // Failed loads are ignored without notice; exceptions during placement are swallowed as
        // well.
        if (null == resState || null == resState.resObject)
        {
            return;
        }

        try
        {
            GameObject obj = resState.acquire<GameObject>();
            if (null == obj)
            {
                return;
            }

            if (null != holder.owner)
            {
                // The object is registered before it is placed. If the owner has already shut
                // down, AddEffect ignores it, and the object is still placed but not tracked.
                holder.owner.AddEffect(obj);
            }

            obj.transform.position = holder.AttachPoint;
            obj.transform.rotation = Quaternion.Euler(holder.EulerAngle);
            obj.transform.localScale = Vector3.one * holder.Scale;
        }
        catch (System.Exception)
        {

        }
    }
}
