// Stand-in for the Unity engine: the TextAreaAttribute attribute, a multi-line text box for a string field in the inspector (no effect here).
namespace UnityEngine
{
	[System.AttributeUsage(System.AttributeTargets.Field, AllowMultiple = false)]
	public sealed class TextAreaAttribute : System.Attribute
	{
		public TextAreaAttribute() { }

		public TextAreaAttribute(int minLines, int maxLines) { }
	}
}
