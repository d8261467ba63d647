// Stand-in for the Unity engine: the MultilineAttribute attribute, a multi-line text box for a string field in the inspector (no effect here).
namespace UnityEngine
{
	[System.AttributeUsage(System.AttributeTargets.Field, AllowMultiple = false)]
	public sealed class MultilineAttribute : System.Attribute
	{
		public MultilineAttribute() { }

		public MultilineAttribute(int lines) { }
	}
}
