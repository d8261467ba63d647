// Stand-in for the Unity engine: Input. Nothing reads a device; the host feeds keys, mouse buttons,
// the pointer, touches and axes through the setters below, between frames. A key or button set down
// counts as "Down" for the next frame, set up as "Up" for the next frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Input
	{
		static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> s_Up = new HashSet<KeyCode>();
		static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();
		static Touch[] s_Touches = new Touch[0];

		public static Vector3 mousePosition { get; set; }

		public static string inputString { get; set; } = "";

		public static bool multiTouchEnabled { get; set; } = true;

		public static bool simulateMouseWithTouches { get; set; } = true;

		public static bool mousePresent { get { return true; } }

		public static bool touchSupported { get { return true; } }

		public static Vector3 acceleration { get; set; }

		/// <summary>Host: presses (down = true) or releases a key.</summary>
		public static void SetKey(KeyCode key, bool down)
		{
			if (down && s_Held.Add(key))
				s_Down.Add(key);
			else if (!down && s_Held.Remove(key))
				s_Up.Add(key);
		}

		/// <summary>Host: presses or releases mouse button 0 (left), 1 (right) or 2 (middle).</summary>
		public static void SetMouseButton(int button, bool down) { SetKey(KeyCode.Mouse0 + button, down); }

		/// <summary>Host: the touches of the next frames (none clears them).</summary>
		public static void SetTouches(params Touch[] touches) { s_Touches = touches ?? new Touch[0]; }

		/// <summary>Host: the value GetAxis(name) answers.</summary>
		public static void SetAxis(string axisName, float value) { s_Axes[axisName] = value; }

		public static bool GetKey(KeyCode key) { return s_Held.Contains(key); }

		public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(key); }

		public static bool GetKeyUp(KeyCode key) { return s_Up.Contains(key); }

		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }

		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }

		public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }

		public static bool anyKey { get { return s_Held.Count > 0; } }

		public static bool anyKeyDown { get { return s_Down.Count > 0; } }

		public static float GetAxis(string axisName)
		{
			float v;
			return s_Axes.TryGetValue(axisName, out v) ? v : 0f;
		}

		public static float GetAxisRaw(string axisName) { return GetAxis(axisName); }

		public static int touchCount { get { return s_Touches.Length; } }

		public static Touch GetTouch(int index) { return s_Touches[index]; }

		public static Touch[] touches { get { return (Touch[])s_Touches.Clone(); } }

		internal static void EndFrame()
		{
			s_Down.Clear();
			s_Up.Clear();
			inputString = "";
		}

		internal static void Reset()
		{
			s_Held.Clear();
			EndFrame();
			s_Axes.Clear();
			s_Touches = new Touch[0];
			mousePosition = Vector3.zero;
		}
	}
}
