using System;
using System.Collections;
using System.Collections.Generic;

public class SoundClipStore : TSingleton<SoundClipStore>
{
    public class SoundClipState
    {
        public UnityEngine.AudioClip Clip;
        public bool loaded = false;
    }

    private Dictionary<string, SoundClipState> m_LoadedSoundClip = new Dictionary<string, SoundClipState>();
    public SoundClipStore()
    {
    }

    public SoundClipState GetAudioClip(string sound_name)
    {
        SoundClipState ret = null;
        m_LoadedSoundClip.TryGetValue(sound_name, out ret);
        return ret;
    }

    /// <summary>
    /// An existing entry is reused and only its clip and loaded flag change.
    /// </summary>
    public void AddClip(string sound_name, UnityEngine.AudioClip clip)
    {
        if (string.IsNullOrEmpty(sound_name) || null == clip)
        {
            return;
        }

        SoundClipState state = null;
        m_LoadedSoundClip.TryGetValue(sound_name, out state);
        if (null == state)
        {
            state = new SoundClipState();
        }

        state.Clip = clip;
        state.loaded = true;

        m_LoadedSoundClip[sound_name] = state;
    }

    public void RequestClip(string name, AudioClipeLoaded on_load = null, object user_data = null, bool isStream = false)
    {

        BackgroundWorker.Me.StartCoroutine(_DoLoadClip(name, on_load, user_data, 100, isStream));
    }

    IEnumerator _DoLoadClip(string name, AudioClipeLoaded on_load, object user_data, int wait_count_out, bool isStream)
    {
        // An empty name ends without a callback. A null name makes the dictionary lookup throw.
        if ("" == name)
        {
            yield break;
        }
        SoundClipState state = null;
        if (m_LoadedSoundClip.TryGetValue(name, out state))
        {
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
                try { on_load(state.Clip, user_data); }
                catch (Exception ex) { UnityEngine.Debug.LogError(ex.Message + " ResName := " + name); }
            }
            yield break;
        }

        state = new SoundClipState();
        m_LoadedSoundClip.Add(name, state);

        // The name always gets .mp3 added: "hit" loads "sound/hit.mp3".
        string path = ResManager.WWW_Path("sound/" + name + ".mp3");
        UnityEngine.WWW www = new UnityEngine.WWW(path);
        ResManager.IncResourceLoadingCount();
        yield return www;
        ResManager.DecResourceLoadingCount();
        // The clip is null when the load fails. loaded is still set below, so waiting requests
        // stop waiting and get null.
        state.Clip = www.audioClip;
        if (null == state.Clip)
        {
            UnityEngine.Debug.LogError("Resource load error , path := " + path + " , error := " + (null == www.error ? "" : www.error));
        }
        state.loaded = true;

        if (null != on_load)
        {
            try { on_load(state.Clip, user_data); }
            catch (Exception ex) { UnityEngine.Debug.LogException(ex); }
        }
        www = null;
    }
}
