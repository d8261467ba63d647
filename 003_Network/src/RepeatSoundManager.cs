/*
 * Plays looping audio clips and keeps each playing one paired with its sound type, so it can later
 * be stopped or muted. PlaySound asks the clip store for a clip by name and passes the request
 * along as user data. When the clip arrives, _playSoundImpl builds a new GameObject with a looping
 * AudioSource, placed at the requested point or parented to the real camera, and appends the
 * type/source pair to the shared list. The StopSound overloads destroy matching sources, after a
 * fade-out when a fade component exists, and then drop them from the list. EnableSound only
 * toggles matching sources.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RepeatSoundManager : TSingleton<RepeatSoundManager>
{
    public const float LoopSoundFadeInTime = 0.8f;
    public const float LoopSoundFadeOutTime = 0.8f;

    public struct LoopSoundRequestInfo
    {
        public string clipName;
        public LoopSoundType soundType;
		public Vector3 sourcePoint;
		public float volume;
        public bool FadeIn;
    }

    /// <summary>
    /// Each source made by _playSoundImpl is appended here and stays until a StopSound overload
    /// that matches it removes it; EnableSound never removes entries.
    /// </summary>
    private List<std_pair<LoopSoundType, AudioSource>> m_LoopSoundList = new List<std_pair<LoopSoundType, AudioSource>>();

    private void _OnAudioResourceLoaded(AudioClip clip, object userData)
    {
        // A null clip, such as from a failed load, plays nothing and adds no entry to the list.
        if (null != clip)
        {
            _playSoundImpl((LoopSoundRequestInfo)userData, clip);
        }
    }

    private void _playSoundImpl(LoopSoundRequestInfo info, AudioClip clip)
    {
        GameObject sourceComponentHolder = new GameObject();

        // A zero sourcePoint counts as "no point". The holder is then attached under the real
        // camera with its local transform cleared, so it moves with the camera. If there is no
        // camera either, it stays at the world origin.
        if (info.sourcePoint != Vector3.zero)
        {
            sourceComponentHolder.transform.position = info.sourcePoint;
        }
        else if(null != SDCameraSystem.Me && null != SDCameraSystem.Me.m_RealCamera)
        {
            sourceComponentHolder.transform.parent = SDCameraSystem.Me.m_RealCamera.transform;
            sourceComponentHolder.transform.clearLocalTransform();
        }

        AudioSource source = sourceComponentHolder.AddComponent<AudioSource>();
        m_LoopSoundList.Add(new std_pair<LoopSoundType, AudioSource>(info.soundType, source));
        source.clip = clip;
        source.loop = true;
        // 255 is the lowest AudioSource priority. The switch below raises it for scene background
        // music (0, the highest) and boss music (1).
        source.priority = 255;
        source.minDistance = 10f;
        source.rolloffMode = AudioRolloffMode.Linear;

        float targetvolume = Mathf.Clamp01(info.volume);

        // With FadeIn the clamped target goes to the fade component instead of being set directly.
        // Both paths use the 0..1 clamp, so a requested volume of 1.5 ends at 1.
        if (info.FadeIn)
            SDAudioFadeComponent.Create(sourceComponentHolder, RepeatSoundManager.LoopSoundFadeInTime,
                RepeatSoundManager.LoopSoundFadeOutTime, targetvolume);
        else
            source.volume = targetvolume;

        switch (info.soundType)
        {
            case LoopSoundType.SceneBackgrounMusic:
                source.priority = 0;
                break;

            case LoopSoundType.BossBattleMusic:
                source.priority = 1;
                break;
        }

        source.Play();
    }

    public void PlaySound(LoopSoundRequestInfo info)
    {
        // When background music is off in the sound settings, the request is dropped: no clip is
        // loaded and nothing is tracked.
        if (!SoundSetManager.Me.IsBackMusic)
        {
            return;
        }

        // The request struct travels as boxed user data and is cast back in
        // _OnAudioResourceLoaded.
        TSingleton<SoundClipStore>.Me.RequestClip(info.clipName, _OnAudioResourceLoaded, info, true);
    }

    public void StopSound(LoopSoundType type, string soundName, bool FadeOut)
    {
        // An entry must match both type and clip name. The loop only destroys objects; entries
        // leave the list afterwards by the same test, because removing during the foreach would
        // break the enumeration.
        if (m_LoopSoundList.Count <= 0)
            return;

        foreach (std_pair<LoopSoundType, AudioSource> item in m_LoopSoundList)
        {
            if (item.first == type && item.second.clip.name == soundName)
            {
                SDAudioFadeComponent fade = item.second.GetComponent<SDAudioFadeComponent>();
                if (FadeOut && null != fade)
                {
                    fade.FadeOut();
                    // The fade component was created with the 0.8 s fade-out time, so destroying
                    // the object after one second lets the fade finish first. The coroutine runs
                    // on BackgroundWorker.
                    BackgroundWorker.Me.StartCoroutine(DestroySoundAfterOneSec(item.second.gameObject));
                }
                else
                {
                    GameObject.Destroy(item.second.gameObject);
                }
            }
        }

        m_LoopSoundList.RemoveAll(item => (item.first == type && item.second.clip.name == soundName));
    }

    public void StopSound(LoopSoundType type, bool FadeOut)
    {
        if (m_LoopSoundList.Count <= 0)
            return;

        foreach (std_pair<LoopSoundType, AudioSource> item in m_LoopSoundList)
        {
            if (item.first == type)
            {
                SDAudioFadeComponent fade = item.second.GetComponent<SDAudioFadeComponent>();
                if (FadeOut && null != fade)
                {
                    fade.FadeOut();
                    BackgroundWorker.Me.StartCoroutine(DestroySoundAfterOneSec(item.second.gameObject));
                }
                else
                {
                    GameObject.Destroy(item.second.gameObject);
                }
            }
        }

        // Removes every entry of this type, whatever its clip name.
        m_LoopSoundList.RemoveAll((std_pair<LoopSoundType, AudioSource> item) => { return item.first == type; });
    }

    public void StopSound(string soundName, bool FadeOut)
    {
        if (m_LoopSoundList.Count <= 0)
            return;

        foreach (std_pair<LoopSoundType, AudioSource> item in m_LoopSoundList)
        {
            if (item.second.clip.name == soundName)
            {
                SDAudioFadeComponent fade = item.second.GetComponent<SDAudioFadeComponent>();
                if (FadeOut && null != fade)
                {
                    fade.FadeOut();
                    BackgroundWorker.Me.StartCoroutine(DestroySoundAfterOneSec(item.second.gameObject));
                }
                else
                {
                    GameObject.Destroy(item.second.gameObject);
                }
            }
        }

        // Removes every entry whose clip has this name, whatever its type.
        m_LoopSoundList.RemoveAll(item => { return item.second.clip.name == soundName; });
    }

    public void EnableSound(LoopSoundType soundType, bool enable)
    {
        foreach (std_pair<LoopSoundType, AudioSource> pair in m_LoopSoundList)
        {
            // The bool cast is Unity's existence check, so sources whose objects were already
            // destroyed are skipped.
            if (pair.first == soundType && (bool)pair.second)
            {
                pair.second.enabled = enable;
            }
        }
    }

    /// <summary>
    /// Waits one second, then destroys the object; a null argument ends the coroutine at once.
    /// </summary>
    static IEnumerator DestroySoundAfterOneSec(GameObject source)
    {
        if (null == source)
            yield break;

        yield return new WaitForSeconds(1f);

        GameObject.Destroy(source);
    }
}
