// Stand-in for the Unity engine: Screen, the size of a screen nothing is drawn on (settable by the host).
namespace UnityEngine
{
	public sealed class Screen
	{
		public static int width { get; set; } = 1280;

		public static int height { get; set; } = 720;

		public static float dpi { get; set; } = 160f;

		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

		public static bool fullScreen { get; set; }

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
			fullScreen = fullscreen;
		}
	}

	public sealed class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}
}
