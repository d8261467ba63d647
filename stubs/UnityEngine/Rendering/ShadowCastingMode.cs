// Stand-in for the Unity engine: UnityEngine.Rendering.ShadowCastingMode, kept by Renderer.shadowCastingMode.
namespace UnityEngine.Rendering
{
	public enum ShadowCastingMode
	{
		Off = 0,
		On = 1,
		TwoSided = 2,
		ShadowsOnly = 3
	}
}
