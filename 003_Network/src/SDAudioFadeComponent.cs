using UnityEngine;

/// <summary>
/// Fades the AudioSource on its object in to a volume, and out to silence on FadeOut. Real time is
/// used, so a slowed or paused game still fades.
/// </summary>
public class SDAudioFadeComponent : MonoBehaviour
{
    float m_FadeInTime;
    float m_FadeOutTime;
    float m_Volume;

    float m_StartTime;
    float m_StartVolume;
    bool m_FadingOut = false;
    AudioSource m_Source;

    /// <summary>
    /// The holder must already carry the AudioSource; it starts silent and reaches volume after
    /// fade_in_time seconds.
    /// </summary>
    public static SDAudioFadeComponent Create(GameObject holder, float fade_in_time, float fade_out_time, float volume)
    {
        SDAudioFadeComponent fade = holder.AddComponent<SDAudioFadeComponent>();
        fade.m_FadeInTime = fade_in_time;
        fade.m_FadeOutTime = fade_out_time;
        fade.m_Volume = volume;
        fade.m_Source = holder.GetComponent<AudioSource>();
        fade.m_StartTime = Time.realtimeSinceStartup;
        fade.m_StartVolume = 0.0f;
        fade.m_Source.volume = 0.0f;
        return fade;
    }

    /// <summary>
    /// Fades from the current volume to silence over the fade-out time.
    /// </summary>
    public void FadeOut()
    {
        m_FadingOut = true;
        m_StartTime = Time.realtimeSinceStartup;
        m_StartVolume = m_Source.volume;
        enabled = true;
    }

    void Update()
    {
        float duration = m_FadingOut ? m_FadeOutTime : m_FadeInTime;
        float p = duration > 0.0f ? Mathf.Clamp01((Time.realtimeSinceStartup - m_StartTime) / duration) : 1.0f;
        m_Source.volume = Mathf.Lerp(m_StartVolume, m_FadingOut ? 0.0f : m_Volume, p);
        if (p >= 1.0f)
        {
            enabled = false;
        }
    }
}
