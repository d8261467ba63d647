using UnityEngine;

/// <summary>
/// Plays a one-shot UI sound by clip name or by SoundClipEntry id, when sound effects are on.
/// </summary>
public static class SoundUtil
{
	public static void PlaySound(string soundName)
	{
		if (string.IsNullOrEmpty(soundName) || (null != SoundSetManager.Me && !SoundSetManager.Me.IsSoundEffect))
		{
			return;
		}
		TSingleton<SoundClipStore>.Me.RequestClip(soundName, OnClipLoaded, null);
	}

	public static void PlaySound(int soundId)
	{
		SoundClipEntry entry = RCD.SoundClipEntry(soundId);
		if (null != entry)
		{
			PlaySound(entry.Name);
		}
	}

	static void OnClipLoaded(AudioClip clip, object userData)
	{
		if (null != clip)
		{
			NGUITools.PlaySound(clip, 1f, 1f);
		}
	}
}
