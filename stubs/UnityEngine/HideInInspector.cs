// Stand-in for the Unity engine: the HideInInspector attribute, a serialized field the inspector does not show (no effect here).
namespace UnityEngine
{
	[System.AttributeUsage(System.AttributeTargets.Field, AllowMultiple = false)]
	public sealed class HideInInspector : System.Attribute
	{
	}
}
