/*
 * Plays a named audio clip on this object's AudioSource once the clip is handed back by a static
 * request handler set from outside. Start calls Play, which passes the clip name and the
 * OnClipLoaded callback to CustomHandler. The callback assigns the clip and plays it, delayed when
 * DelayTime is positive.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class SDAudioClipLoader : MonoBehaviour
{
    public static NGUIX_AudioClipRequestHandler CustomHandler = null;
    public static float VolumeScale = 1.0f;

    public string AudioClipName = "";
    public float DelayTime = -1.0f;

	void Start () 
	{
        Play();
	}

	[ContextMenu ("Play Sound")]
	public void Play()
    {
		if(string.IsNullOrEmpty(AudioClipName))
        {
            GameObject.DestroyImmediate(this);
            return;
        }

        // A global VolumeScale below 0.01 counts as muted, so no clip is requested and the
        // component stays.
        if (VolumeScale < 0.01f)
        {
            return;
        }

		if(null != CustomHandler)
		{
            CustomHandler(AudioClipName, new NGUIX_AudioClipLoaded(OnClipLoaded));
        }
    }

    void OnClipLoaded(string clipName, AudioClip clip)
    {
        if (null == clip)
        {
            return;
        }

        AudioSource source = GetComponent<AudioSource>();
        if (source)
        {
            source.clip = clip;
            if (DelayTime > 0.0f)
            {
                source.PlayDelayed(DelayTime);
                return;
            }
            source.Play(); 
        }
    }
}
