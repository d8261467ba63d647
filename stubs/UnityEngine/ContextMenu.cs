// Stand-in for the Unity engine: the ContextMenu attribute, an inspector menu item that calls the method (no effect here).
namespace UnityEngine
{
	[System.AttributeUsage(System.AttributeTargets.Method, AllowMultiple = true)]
	public sealed class ContextMenu : System.Attribute
	{
		public ContextMenu(string itemName) { }
	}
}
