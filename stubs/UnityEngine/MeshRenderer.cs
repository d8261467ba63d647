// Stand-in for the Unity engine: MeshRenderer, draws the MeshFilter's mesh (here: keeps Renderer state).
namespace UnityEngine
{
	public class MeshRenderer : Renderer
	{
	}
}
