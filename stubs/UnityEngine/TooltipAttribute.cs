// Stand-in for the Unity engine: the TooltipAttribute attribute, a field's tooltip in the inspector (no effect here).
namespace UnityEngine
{
	[System.AttributeUsage(System.AttributeTargets.Field, AllowMultiple = false)]
	public sealed class TooltipAttribute : System.Attribute
	{
		public TooltipAttribute(string tooltip) { }
	}
}
