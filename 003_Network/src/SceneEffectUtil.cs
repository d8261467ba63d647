/*
 * Builds and clears the ambient sounds and effects of a scene under Util.SceneEffectRoot, and does
 * nothing when that root is missing.
 */
using UnityEngine;
using System;

public static class SceneEffectUtil
{
    public static void LoadSceneEffect(string scene_name, uint map_id)
    {
        if (null == Util.SceneEffectRoot) return;

        Transform parentTransform = Util.SceneEffectRoot.transform;

        // 先新增
        foreach (SceneSoundConfig config in RCD.m_SceneSoundConfig)
        {
            // A config is used only when it has entries, names exactly this scene and passes
            // CanPlayInMap for map_id; each one gets its own GameObject named after its id.
            if (string.IsNullOrEmpty(config.SoundList))
                continue;

            if (!config.SceneName.Equals(scene_name))
                continue;

            if (!config.CanPlayInMap(map_id))
                continue;

            GameObject go = new GameObject("SceneSound_" + config.Id.ToString());
            go.transform.parent = parentTransform;
            CoreUtility.clearLocalTransform(go.transform);

            SceneSoundComponent ssc = go.AddComponent<SceneSoundComponent>();
            ssc.FromConfig(config);
        }

        // Effects are created the same way, after the sounds.
        foreach (SceneEffectConfig config in RCD.m_SceneEffectConfig)
        {
            if (string.IsNullOrEmpty(config.EffectList))
                continue;

            if (!config.SceneName.Equals(scene_name))
                continue;

            if (!config.CanPlayInMap(map_id))
                continue;

            GameObject go = new GameObject("SceneEffect_" + config.Id.ToString());
            go.transform.parent = parentTransform;
            CoreUtility.clearLocalTransform(go.transform);

            SceneEffectComponent sec = go.AddComponent<SceneEffectComponent>();
            sec.FromConfig(config);
        }
    }

    public static void UnloadSceneEffect()
    {
        if (null == Util.SceneEffectRoot) return;

        // Removes everything created above, sounds and effects alike, at once.
        CoreUtility.DestroyAllChildrenImmediate(Util.SceneEffectRoot);
    }
}
