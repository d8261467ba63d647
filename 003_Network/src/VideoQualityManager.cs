using UnityEngine;

/// <summary>
/// Keeps the chosen video quality (saved in PlayerPrefs) for the settings screen.
/// </summary>
public class VideoQualityManager : MonoBehaviour
{
	public static VideoQualityManager Me = null;

	const string VideoQualityKey = "VideoQuality";

	public VideoQuality Quality = VideoQuality.Quality_SelfAdapt;

	void Awake()
	{
		Me = this;
		Quality = (VideoQuality)PlayerPrefs.GetInt(VideoQualityKey, (int)VideoQuality.Quality_SelfAdapt);
	}

	void OnDestroy()
	{
		if (Me == this)
		{
			Me = null;
		}
	}

	public void SetVideoQuality(VideoQuality quality)
	{
		Quality = quality;
		PlayerPrefs.SetInt(VideoQualityKey, (int)quality);
	}
}
