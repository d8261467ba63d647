// Stand-in for the Unity engine: NavMeshObstacleShape, kept by NavMeshObstacle.shape.
namespace UnityEngine
{
	public enum NavMeshObstacleShape
	{
		Capsule = 0,
		Box = 1
	}
}
