// Stand-in for the Unity engine: Time, the clocks of the player loop (advanced by UnityPlayer.Step).
namespace UnityEngine
{
	public sealed class Time
	{
		static float s_Time, s_DeltaTime, s_UnscaledTime, s_UnscaledDeltaTime, s_FixedTime, s_LevelLoadTime;
		static float s_TimeScale = 1f;
		static int s_FrameCount;
		static bool s_InFixed;
		static double s_RealOffset, s_ClockStart;

		public static float time { get { return s_InFixed ? s_FixedTime : s_Time; } }

		public static float deltaTime { get { return s_InFixed ? fixedDeltaTime : s_DeltaTime; } }

		public static float unscaledTime { get { return s_UnscaledTime; } }

		public static float unscaledDeltaTime { get { return s_UnscaledDeltaTime; } }

		/// <summary>
		/// Gives the last frame's scaled delta unsmoothed, unlike Unity, which smooths it over
		/// recent frames.
		/// </summary>
		public static float smoothDeltaTime { get { return s_DeltaTime; } }

		public static float fixedTime { get { return s_FixedTime; } }

		public static float fixedDeltaTime { get; set; } = 0.02f;

		public static float maximumDeltaTime { get; set; } = 1f / 3f;

		public static float timeSinceLevelLoad { get { return s_Time - s_LevelLoadTime; } }

		public static int frameCount { get { return s_FrameCount; } }

		public static float timeScale
		{
			get { return s_TimeScale; }
			set { s_TimeScale = value < 0f ? 0f : value; }
		}

		// Real time since start, never behind the stepped (unscaled) time, so runs that step faster
		// than real time still see their timeouts pass.
		public static float realtimeSinceStartup
		{
			get
			{
				double real = UnityPlayerClock() - s_ClockStart + s_RealOffset;
				return (float)real;
			}
		}

		static readonly System.Diagnostics.Stopwatch s_Watch = System.Diagnostics.Stopwatch.StartNew();

		static double UnityPlayerClock() { return s_Watch.Elapsed.TotalSeconds; }

		internal static void Advance(float dt)
		{
			s_FrameCount++;
			s_UnscaledDeltaTime = dt;
			s_UnscaledTime += dt;
			s_DeltaTime = dt * s_TimeScale;
			s_Time += s_DeltaTime;
			double real = UnityPlayerClock() - s_ClockStart + s_RealOffset;
			if (real < s_UnscaledTime)
				s_RealOffset += s_UnscaledTime - real;
		}

		internal static void BeginFixed()
		{
			if (s_FixedTime + 10 * fixedDeltaTime < s_Time)
				s_FixedTime = s_Time - fixedDeltaTime;
			s_FixedTime += fixedDeltaTime;
			s_InFixed = true;
		}

		internal static void EndFixed() { s_InFixed = false; }

		internal static void LevelLoaded() { s_LevelLoadTime = s_Time; }

		internal static void Reset()
		{
			s_Time = s_DeltaTime = s_UnscaledTime = s_UnscaledDeltaTime = s_FixedTime = s_LevelLoadTime = 0f;
			s_TimeScale = 1f;
			s_FrameCount = 0;
			s_InFixed = false;
			fixedDeltaTime = 0.02f;
			s_ClockStart = UnityPlayerClock();
			s_RealOffset = 0;
		}
	}
}
