// Stand-in for the Unity engine: Caching, the download cache of asset bundles (nothing is cached).
namespace UnityEngine
{
	public sealed class Caching
	{
		public static bool ready { get { return true; } }

		public static bool CleanCache() { return true; }

		public static bool IsVersionCached(string url, int version) { return false; }
	}
}
