// Stand-in for the Unity engine: Profiler, whose samples are not measured.
namespace UnityEngine
{
	public sealed class Profiler
	{
		public static void BeginSample(string name) { }

		public static void BeginSample(string name, Object targetObject) { }

		public static void EndSample() { }
	}
}
