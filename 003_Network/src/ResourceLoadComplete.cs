/*
 * Post-processes freshly loaded resources before they are handed out. OnResourceLoaded pins the
 * object across scene loads and routes it by type. Effects then get shader rebinding, their
 * duplicators paused, and their attached or on-arrival prefabs requested ahead of time. Most
 * entities only get shader rebinding, while two named skeleton prefabs get a single root
 * SkinnedMeshRenderer instead. IsLoadOutTime gives each type a frame budget for a load.
 */
using System;
using UnityEngine;

public static class ResourceLoadComplete
{
    /// <summary>
    /// Entity prefabs time out after more than 2000 frames. Every other type times out after more
    /// than 10, so at 11 frames an effect counts as late.
    /// </summary>
    public static bool IsLoadOutTime(ResType resType, int frameCount)
    {
        switch (resType)
        {
            case ResType.prefab_entity:
                return frameCount > 2000;
            case ResType.prefab_effect:
            case ResType.ui_Web_image:
            default:
                return frameCount > 10;
        }
    }

    public static void OnResourceLoaded(ResourceState resState)
    {
        if (null == resState.resObject)
        {
            return;
        }
        // Keeps the loaded asset alive across scene loads, so only explicit deletion frees it.
        UnityEngine.Object.DontDestroyOnLoad(resState.resObject);
        switch (resState.resType)
        {
            case ResType.prefab_effect:
                OnCompleteEffect(resState);
                break;
            case ResType.prefab_entity:
                // These two names are routed to skeleton handling. Every other entity only has its
                // shaders rebound.
                if (resState.resName.Equals("jianshinan")
                    || resState.resName.Equals("fashinv")
                    )
                    OnCompleteCharSkt(resState);
                else
                    CompleteRenderMaterialShader(resState.resObject as GameObject, resState.resName, false, false);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Disables every SkinnedMeshRenderer and deactivates each child object that carries one. It
    /// then makes sure the root has an enabled renderer with shadows off. The root must carry an
    /// Animation component, or the last line throws.
    /// </summary>
    public static void OnCompleteCharSkt(ResourceState resState)
    {
        var go = resState.resObject as GameObject;
        if (null == go)
            return;
        var oldSkt = go.GetComponentsInChildren<SkinnedMeshRenderer>(true);
        for (int i = 0; i < oldSkt.Length; ++i)
        {
            oldSkt[i].enabled = false;
            if (oldSkt[i].gameObject != go)
                oldSkt[i].gameObject.SetActive(false);
        }

        if (null == go.GetComponent<SkinnedMeshRenderer>())
            go.AddComponent<SkinnedMeshRenderer>();
        var skt = go.GetComponent<SkinnedMeshRenderer>();
        skt.enabled = true;
        skt.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        skt.receiveShadows = false;
        go.GetComponent<Animation>().clip = null;
    }

    public static void OnCompleteNpc(ResourceState resState)
    {
        var go = resState.resObject as GameObject;
        if (null == go)
        {
            return;
        }
        CompleteRenderMaterialShader(go, resState.resName, false, false);
    }

    public static void OnCompleteEffect(ResourceState resState)
    {
        var go = resState.resObject as GameObject;
        if (null == go)
        {
            return;
        }
        CompleteRenderMaterialShader(go, resState.resName, false, false);

        // Duplicators stay disabled in the stored prefab and are re-enabled per instance in
        // ResourceInstanceComplete.
        var dup = go.GetComponentsInChildren<NcDuplicator>(true);
        foreach (var d in dup)
        {
            if (d)
                d.enabled = false;
        }

        // Requests each attached prefab by name with no callback, so it is likely to be loaded
        // before the effect spawns it.
        var ap = go.GetComponentsInChildren<NcAttachPrefab>(true);
        foreach (var p in ap)
        {
            if (null == p || null == p.m_AttachPrefab)
            {
                continue;
            }
            EffectResourceDatabase.Me.RequestResource(p.m_AttachPrefab.name, null, null, false);
        }
        var gut = go.GetComponentsInChildren<SDEffectGoalOrientTracker>(true);
        foreach (var g in gut)
        {
            if (null == g || null == g.OnArrivedPrefabs || g.OnArrivedPrefabs.Length <= 0)
            {
                continue;
            }
            foreach (var p in g.OnArrivedPrefabs)
            {
                EffectResourceDatabase.Me.RequestResource(p.name, null, null, false);
            }
        }
    }

    public static void OnCompelteWeapon(ResourceState resState)
    {
        var go = resState.resObject as GameObject;
        if (null == go)
        {
            return;
        }
        CompleteRenderMaterialShader(go, resState.resName, false, false);
    }

    public static void OnCompelteCharMesh(ResourceState resState)
    {
        var go = resState.resObject as GameObject;
        if (null == go)
        {
            return;
        }
        CompleteRenderMaterialShader(go, resState.resName, false, false);
    }

    /// <summary>
    /// Rebinds each material to the shader found under the same name in the running build, and
    /// leaves it as is when none is found. Shadow casting is turned off for every renderer. Because
    /// sharedMaterial is changed, every object sharing that material is affected.
    /// </summary>
    public static void CompleteRenderMaterialShader(GameObject go, string resName, bool castShadow, bool receiveShadow)
    {
        var rds = go.GetComponentsInChildren<Renderer>(true);
        foreach (var r in rds)
        {
            r.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
            r.receiveShadows = receiveShadow;
            if (null != r.sharedMaterial && null != r.sharedMaterial.shader)
            {
                var newShader = Shader.Find(r.sharedMaterial.shader.name);
                if (null != newShader)
                {
                    r.sharedMaterial.shader = newShader;
                }
            }
            if (null == r.sharedMaterials || r.sharedMaterials.Length <= 0)
            {
                continue;
            }
            // The first shared material is the same one as sharedMaterial, so it is looked up
            // twice. The second pass finds the same shader.
            foreach (var m in r.sharedMaterials)
            {
                if (null == m || null == m.shader)
                {
                    continue;
                }
                var newShader = Shader.Find(m.shader.name);
                if (null != newShader)
                {
                    m.shader = newShader;
                }
            }
        }
    }
}
