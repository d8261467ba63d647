using UnityEngine;

/// <summary>
/// Called by SoundClipStore.RequestClip once a clip has loaded (null when it could not be loaded).
/// </summary>
public delegate void AudioClipeLoaded(AudioClip clip, object user_data);
