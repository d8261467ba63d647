// Stand-in for the Unity engine: the ExecuteInEditMode attribute, a script that also runs in the editor (no effect here).
namespace UnityEngine
{
	[System.AttributeUsage(System.AttributeTargets.Class, AllowMultiple = false)]
	public sealed class ExecuteInEditMode : System.Attribute
	{
	}
}
