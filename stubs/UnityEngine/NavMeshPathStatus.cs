// Stand-in for the Unity engine: NavMeshPathStatus, how far a NavMeshPath reaches.
namespace UnityEngine
{
	public enum NavMeshPathStatus
	{
		PathComplete = 0,
		PathPartial = 1,
		PathInvalid = 2
	}
}
