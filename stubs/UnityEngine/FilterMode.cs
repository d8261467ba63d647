// Stand-in for the Unity engine: FilterMode, kept by Texture.filterMode.
namespace UnityEngine
{
	public enum FilterMode
	{
		Point = 0,
		Bilinear = 1,
		Trilinear = 2
	}
}
