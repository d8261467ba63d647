using UnityEngine;

/// <summary>
/// The camera image effect that blurs what a camera draws while it is enabled (the snapshot
/// panel's background). Nothing is drawn here, so it only keeps its enabled state.
/// </summary>
public class BlurEffect : MonoBehaviour
{
}
