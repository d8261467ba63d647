/*
 * A singleton cache of textures keyed by name, filled either by AddTexture or by loading PNG or
 * JPG files through WWW in a coroutine run on BackgroundWorker. A placeholder entry is added
 * before the download, so later requests for the same name wait on its loaded flag instead of
 * downloading again. Textures are marked DontDestroyOnLoad, so they outlive scene changes until
 * this store frees them. Freeing goes by time: releaseTexture stamps a release time and may
 * lengthen the wait, and CheckAndRelease, called repeatedly, destroys and drops entries whose wait
 * has passed.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class SingleTextureStore : TSingleton<SingleTextureStore>
{
    public class TextureState
    {
        public UnityEngine.Texture Tex;
        public bool loaded = false;

        public UnityEngine.AssetBundle assetBundle = null;

        // 释放相关
        public float releaseWaitTime = 20;  // 负数为永不释放
        /// <summary>
        /// Until releaseTexture stamps a time this stays -1, so with the default 20 s wait
        /// CheckAndRelease treats a loaded entry as expired once 19 s have passed since startup.
        /// </summary>
        public float lastReleaseTime = -1;
    }

    private Dictionary<string, TextureState> m_LoadedTexture = new Dictionary<string, TextureState>();
    public SingleTextureStore()
    {
    }

    public TextureState GetTexture(string tex)
    {
        TextureState ret = null;
        m_LoadedTexture.TryGetValue(tex, out ret);
        return ret;
    }

    /// <summary>
    /// An existing entry is reused, so its release settings survive when its texture is replaced.
    /// </summary>
    public void AddTexture(string tex, UnityEngine.Texture texture)
    {
        if (string.IsNullOrEmpty(tex) || null == texture)
        {
            return;
        }

        TextureState state = null;
        m_LoadedTexture.TryGetValue(tex, out state);
        if (null == state)
        {
            state = new TextureState();
        }

        state.Tex = texture;
        state.loaded = true;

        m_LoadedTexture[tex] = state;
        UnityEngine.GameObject.DontDestroyOnLoad(texture);
    }

    public void RequestTexture(string name, SingleTextureLoaded on_load = null, object user_data = null)
    {
        BackgroundWorker.Me.StartCoroutine(_DoLoadTexture(name, on_load, user_data, 100));
    }



    /// <summary>
    /// name must not be null, because the dictionary lookup throws on a null key. An empty name
    /// ends without calling on_load.
    /// </summary>
    IEnumerator _DoLoadTexture(string name, SingleTextureLoaded on_load, object user_data, int wait_count_out)
    {
        if ("" == name)
        {
            yield break;
        }
        TextureState state = null;
        if (m_LoadedTexture.TryGetValue(name, out state))
        {
            // For an entry already in the cache, it waits up to wait_count_out + 1 frames (101 for
            // 100) for loaded, then calls back anyway, so Tex may still be null.
            for (int i = 0; i <= wait_count_out; ++i)
            {
                if (state.loaded)
                {
                    break;
                }
                else
                {
                    yield return new UnityEngine.WaitForEndOfFrame();
                }
            }
            if (null != on_load)
            {
                try { on_load(state.Tex, user_data); }
                catch (System.Exception ex) { UnityEngine.Debug.LogError(ex.Message + " ResName := " + name); }
            }
            yield break;
        }

        state = new TextureState();
        m_LoadedTexture.Add(name, state);

        string path = "";
        // A name containing .jpg or .png is used as it is, otherwise .png is added: "icon" becomes
        // "texture/icon.png".
        if (name.Contains(".jpg") || name.Contains(".png"))
        {
            path = ResManager.WWW_Path("texture/" + name);
        }
        else
        {
            path = ResManager.WWW_Path("texture/" + name + ".png");
        }
        UnityEngine.WWW www = new UnityEngine.WWW(path);
        ResManager.IncResourceLoadingCount();
        yield return www;
        ResManager.DecResourceLoadingCount();

        if (null != www.texture)
        {
            state.Tex = www.texture;

            // Every texture loaded here gets point filtering and clamp wrapping.
            state.Tex.filterMode = UnityEngine.FilterMode.Point;
            state.Tex.wrapMode = UnityEngine.TextureWrapMode.Clamp;

            state.assetBundle = www.assetBundle;

            UnityEngine.GameObject.DontDestroyOnLoad(state.Tex);
        }
        else
        {
            UnityEngine.Debug.LogError("Resource load error , path := " + path + " , error := " + (null == www.error ? "" : www.error));
        }
        // loaded is set even on failure, so waiting requests stop waiting and get a null Tex.
        state.loaded = true;
        www.Dispose();
        www = null;

        if (null != on_load)
        {
            try { on_load(state.Tex, user_data); }
            catch (Exception ex) { UnityEngine.Debug.LogException(ex); }
        }
    }

    //release texture after waitTime seconds
    public void releaseTexture(string texName, float releaseWaitTime = 20)
    {
        TextureState state = GetTexture(texName);
        if (null == state)
        {
            return;
        }

        // A negative wait sets -1, and CheckAndRelease then never frees the entry. Later positive
        // calls cannot undo this, because the next check needs a wait above 0.
        if (releaseWaitTime < 0)
        {
            state.releaseWaitTime = -1;//never release
        }

        // A positive wait can only grow: with a stored 20, a call with 30 sets 30 and a call with
        // 10 keeps 20. The release time is stamped in every case.
        if (state.releaseWaitTime > 0 && releaseWaitTime > state.releaseWaitTime)
        {
            state.releaseWaitTime = releaseWaitTime;
        }
        state.lastReleaseTime = UnityEngine.Time.realtimeSinceStartup;
    }

    //called frequently
    public void CheckAndRelease()
    {
        float curTime = UnityEngine.Time.realtimeSinceStartup;
        List<string> removedKeys = new List<string>();
        foreach (KeyValuePair<string, TextureState> it in m_LoadedTexture)
        {
            TextureState state = it.Value;
            if (state == null || !state.loaded)
            {
                if (state == null)
                {
                    removedKeys.Add(it.Key);
                }
                continue;
            }

            if (state.releaseWaitTime < 0)
            {
                continue;//will release when switch scene
            }

            if ((state.lastReleaseTime + state.releaseWaitTime) > curTime)
            {
                continue;
            }
            else
            {
                if (null != state.Tex)
                {
                    UnityEngine.GameObject.DestroyImmediate(state.Tex);
                }
                removedKeys.Add(it.Key);
            }
        }

        //remove
        foreach (string it in removedKeys)
        {
            m_LoadedTexture.Remove(it);
        }
    }
}
