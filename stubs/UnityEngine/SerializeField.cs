// Stand-in for the Unity engine: the SerializeField attribute, a non-public field that is serialized (Instantiate and the prefab reader use it).
namespace UnityEngine
{
	[System.AttributeUsage(System.AttributeTargets.Field, AllowMultiple = false)]
	public sealed class SerializeField : System.Attribute
	{
	}
}
