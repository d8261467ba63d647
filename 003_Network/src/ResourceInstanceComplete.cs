/*
 * Runs after ResourceState.acquire activates a new copy. For effect prefabs it turns back on the
 * NcDuplicator components that OnCompleteEffect switched off at load time, but only on objects
 * that are active themselves.
 */
using UnityEngine;

public static class ResourceInstanceComplete
{
    public static void OnResourceInstanced(GameObject go, ResourceState resState)
    {
        if (null == go || null == resState)
        {
            return;
        }
        switch (resState.resType)
        {
            case ResType.prefab_effect:
                OnResourceEffectInstanced(go);
                break;
            default:
                break;
        }
    }

    public static void OnResourceEffectInstanced(GameObject go)
    {
        var duplicators = go.GetComponentsInChildren<NcDuplicator>(true);
        foreach (var d in duplicators)
        {
            if (!d.enabled && d.gameObject.activeSelf)
            {
                d.enabled = true;
            }
        }
    }
    
}
