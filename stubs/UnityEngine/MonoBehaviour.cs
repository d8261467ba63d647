// Stand-in for the Unity engine (placeholder until the stand-in is written).
namespace UnityEngine
{
	public class Object { }
	public class Component : Object { }
	public class Behaviour : Component { }
	public class MonoBehaviour : Behaviour { }
}
