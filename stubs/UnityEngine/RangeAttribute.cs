// Stand-in for the Unity engine: the RangeAttribute attribute, the slider range of a field in the inspector (no effect here).
namespace UnityEngine
{
	[System.AttributeUsage(System.AttributeTargets.Field, AllowMultiple = false)]
	public sealed class RangeAttribute : System.Attribute
	{
		public RangeAttribute(float min, float max) { }
	}
}
