using UnityEngine;

/// <summary>
/// UI click sound; VolumeScale is the sound-effect switch the settings turn to 0 or 1.
/// </summary>
public class NGUIX_UIPlaySound : MonoBehaviour
{
	public static float VolumeScale = 1.0f;
}
