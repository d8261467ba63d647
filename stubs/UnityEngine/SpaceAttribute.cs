// Stand-in for the Unity engine: the SpaceAttribute attribute, space above a field in the inspector (no effect here).
namespace UnityEngine
{
	[System.AttributeUsage(System.AttributeTargets.Field, AllowMultiple = false)]
	public sealed class SpaceAttribute : System.Attribute
	{
		public SpaceAttribute() { }

		public SpaceAttribute(float height) { }
	}
}
