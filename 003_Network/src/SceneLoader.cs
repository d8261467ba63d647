/*
 * A MonoBehaviour singleton that loads a scene from a downloaded asset bundle and then loads the
 * level asynchronously. Load starts DoLoadData. If the same scene's bundle is still held, it skips
 * the download and only calls back. Otherwise it downloads the new bundle, waits until the level
 * can be streamed, loads it, unloads the previous bundle and keeps its loaded objects, waits 0.3
 * s, calls the caller, then runs CompleteScene. CompleteScene re-resolves shaders under SceneRoot,
 * turns off the static camera and light, and blanks the terrain's metallic and specular.
 * DoLoadDataInApp follows the same steps for a scene built into the app, with no bundle.
 */
using System;
using System.Collections;
using UnityEngine;

public class SceneLoader : MonoBehaviour
{
    AssetBundle     m_sceneAsset = null;
    private string  m_scene = "";
    public static SceneLoader Me;

    public string SceneName { get { return m_scene; } }
    void Awake() { Me = this; }
    /// <summary>
    /// Unload(true) also destroys every object loaded from the bundle, and Me is cleared so nothing
    /// reaches this destroyed loader.
    /// </summary>
    void OnDestroy()
    {
        m_scene = "";
        if (null != m_sceneAsset)
        {
            m_sceneAsset.Unload(true);
            m_sceneAsset = null;
        }
        Me = null;
    }

    // --------------------------------------
    WWW currLoadingWWW = null;
    AsyncOperation currLevelAsync = null;

    /// <summary>
    /// The download fills the first half and the level load the second: a download at 0.6 gives
    /// 0.3, and a level load at 0.4 gives 0.7. DoLoadData clears the WWW before it starts the level
    /// load, so the two branches never overlap.
    /// </summary>
    public float progress
    {
        get
        {
            if (null != currLoadingWWW)
            {
                return currLoadingWWW.progress * 0.5f;
            }
            else if (null != currLevelAsync)
            {
                return 0.5f + currLevelAsync.progress * 0.5f;
            }
            else if (null != m_sceneAsset && m_Loaded)
            {
                return 1f;
            }
            return 0f;
        }
    }
    bool m_Loaded = false;

    /// <summary>
    /// DoLoadDataInApp sets m_Loaded but no bundle, so after it this is true only if a bundle from
    /// an earlier load is still held.
    /// </summary>
    public bool isDone
    {
        get
        {
            return null != m_sceneAsset && m_Loaded;
        }
    }

    /// <summary>
    /// True means only that the coroutine started. A failed download or bundle logs an error,
    /// leaves m_Loaded false and never calls on_load.
    /// </summary>
    public bool Load(string scene, SceneLoaderOnSceneAessetLoaded on_load)
    {
        if (string.IsNullOrEmpty(scene))
        {
            return false;
        }        
        StartCoroutine(DoLoadData(scene, on_load));
        return true;
    }
    IEnumerator DoLoadDataInApp(string scene, SceneLoaderOnSceneAessetLoaded on_load)
    {
        m_scene = scene;
        currLoadingWWW = null;
        currLevelAsync = Application.LoadLevelAsync(scene);
        yield return currLevelAsync;
        currLevelAsync = null;
        m_Loaded = true;
        yield return new WaitForSeconds(0.3f);
        if (null != on_load)
        {
            try { on_load(m_scene); }
            catch (Exception ex) { Debug.LogException(ex); }
        }
        //屏蔽掉无用对象， 提高效率
        CompleteScene();
        yield break;
    }

    IEnumerator DoLoadData(string scene, SceneLoaderOnSceneAessetLoaded on_load)
    {
        currLevelAsync = null;
        currLoadingWWW = null;
        m_Loaded = false;
        float start = Time.realtimeSinceStartup;
        // A reload is skipped only when the name matches and the bundle is still held. After a
        // failed load the bundle is null, so asking for the same scene again downloads it anew.
        if (!m_scene.Equals(scene) ||  null == m_sceneAsset)
        {
            m_scene = scene;
            // The old bundle is kept until the new level has loaded, and only then unloaded with
            // false, so objects already created from it stay alive.
            AssetBundle last_scene = m_sceneAsset;
            yield return new WaitForSeconds(0.2f);
            m_sceneAsset = null;
            string path = ResManager.WWW_Path("scene/" + scene + ".unity3d");
            currLoadingWWW = new WWW(path);
            yield return currLoadingWWW;
            if (!string.IsNullOrEmpty(currLoadingWWW.error))
            {
                Debug.LogError(currLoadingWWW.error);
            }
            else
            {
                m_sceneAsset = currLoadingWWW.assetBundle;
                m_scene = scene;
                if (null == m_sceneAsset)
                {
                    Debug.LogError("Load Scene Asset Failed := " + scene);
                }
                else
                {
                    currLoadingWWW = null;// 这行代码相当重要， 不lis null 则WWW 一直 挂在  Asset 上，导致切换场景时 KO
                    // Polls every 0.1 s until Unity reports that the level in the new bundle can
                    // be loaded.
                    while (!Application.CanStreamedLevelBeLoaded(m_scene))
                    {
                        yield return new WaitForSeconds(0.1f);
                    }
                    currLevelAsync = Application.LoadLevelAsync(m_scene);
                    yield return currLevelAsync;
                    currLevelAsync = null;
                    m_Loaded = true;
                    if (null != last_scene)
                    {
                        try { last_scene.Unload(false); }
                        catch (Exception) { }
                    }
                    yield return new WaitForSeconds(0.3f);
                    if (null != on_load)
                    {
                        try { on_load(m_scene); }
                        catch (Exception ex) { Debug.LogException(ex); }
                    }
                    CompleteScene();
                }
            }
        }
        else
        {
            // On the reuse path the callback runs at once, without the 0.3 s wait, without the
            // try/catch and without CompleteScene.
            m_Loaded = true;
            if (null != on_load) { on_load(m_scene); }
        }
        yield break;
        
    }

    /// <summary>
    /// Applies to every renderer under go, inactive ones included. Shadow casting is turned off
    /// whatever castShadow says. Each shared material gets the shader with the same name back from
    /// Shader.Find. Because the materials are shared, this changes them for every user.
    /// </summary>
    public static void CompleteRenderMaterialShader(GameObject go, string resName, bool castShadow, bool receiveShadow)
    {
        Renderer[] renders = go.GetComponentsInChildren<Renderer>(true);
        for (int n = 0; n < renders.Length; ++n)
        {
            Renderer renderer = renders[n];

            renderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
            renderer.receiveShadows = receiveShadow;

            // 修改shader
            if (null != renderer.sharedMaterial && null != renderer.sharedMaterial.shader)
            {
                Shader s = Shader.Find(renderer.sharedMaterial.shader.name);
                if (null != s)
                {
                    renderer.sharedMaterial.shader = s;
                }
            }

            if (null != renderer.sharedMaterials && renderer.sharedMaterials.Length > 0)
            {
                foreach (Material m in renderer.sharedMaterials)
                {
                    if (null != m && null != m.shader)
                    {
                        Shader s = Shader.Find(m.shader.name);
                        if (null != s)
                        {
                            m.shader = s;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Looks up objects by fixed names, so a scene that lacks one of them just skips that step.
    /// </summary>
    void CompleteScene()
    {
        #region baked
        GameObject root = GameObject.Find("SceneRoot");
        if (root)
        {
            float start = Time.realtimeSinceStartup;
            CompleteRenderMaterialShader(root, "SceneRoot -- " + m_scene, false, false);
            float cost = (Time.realtimeSinceStartup - start);
            Debug.Log("Load Scene " + m_scene + " Complete Scene Material cost " + cost.ToString("F5"));
        }
        #endregion

        GameObject camera = GameObject.Find("Static-Camera");
        if (null != camera)
        {
            camera.SetActive(false);
        }

        GameObject light = GameObject.Find("Static-LightSource");
        if (null != light)
        {
            light.SetActive(false);
        }

        if (Terrain.activeTerrain)
        {
            Renderer ren = Terrain.activeTerrain.GetComponent<Renderer>();
            if (ren)
            {
                // Renderer.material makes a per-renderer copy of the material before the texture
                // is set.
                ren.material.SetTexture("_MetallicTex", Texture2D.blackTexture);
            }

            Terrain.activeTerrain.legacyShininess = 0.0f;
            Terrain.activeTerrain.legacySpecular = Color.black;
        }
    }
}
