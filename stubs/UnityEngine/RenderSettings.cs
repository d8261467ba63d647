// Stand-in for the Unity engine: RenderSettings, the scene's render settings, kept and read back.
namespace UnityEngine
{
	public sealed class RenderSettings : Object
	{
		public static bool fog { get; set; }
		public static Color fogColor { get; set; }
		public static Color ambientLight { get; set; }
	}
}
