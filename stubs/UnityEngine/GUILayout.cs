// Stand-in for the Unity engine: GUILayout, the immediate-mode GUI. Nothing is drawn and no button
// is ever pressed.
namespace UnityEngine
{
	public class GUILayout
	{
		public static void BeginArea(Rect screenRect) { }
		public static void EndArea() { }
		public static bool Button(string text, params GUILayoutOption[] options) { return false; }
		public static GUILayoutOption Width(float width) { return new GUILayoutOption("Width", width); }
	}
}
