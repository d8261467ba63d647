// Stand-in for the Unity engine: the HeaderAttribute attribute, a heading shown above a field in the inspector (no effect here).
namespace UnityEngine
{
	[System.AttributeUsage(System.AttributeTargets.Field, AllowMultiple = false)]
	public sealed class HeaderAttribute : System.Attribute
	{
		public HeaderAttribute(string header) { }
	}
}
