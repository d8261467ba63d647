// Stand-in for the Unity engine: TextureWrapMode, kept by Texture.wrapMode.
namespace UnityEngine
{
	public enum TextureWrapMode
	{
		Repeat = 0,
		Clamp = 1
	}
}
