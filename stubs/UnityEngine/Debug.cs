// Stand-in for the Unity engine: Debug, writes log lines to the console (drawing calls do nothing).
using System;

namespace UnityEngine
{
	public sealed class Debug
	{
		static readonly object s_Lock = new object();

		/// <summary>
		/// Fixed at true in this stub; Unity gives true only in the Editor and in development
		/// builds.
		/// </summary>
		public static bool isDebugBuild { get { return true; } }

		static void Write(int level, string text)
		{
			lock (s_Lock)
			{
				if (level == 0)
					Console.Out.WriteLine(text);
				else
					Console.Error.WriteLine((level == 1 ? "Warning: " : "Error: ") + text);
			}
			Application.Logged(text, level);
		}

		static string Text(object message) { return message == null ? "Null" : message.ToString(); }

		public static void Log(object message) { Write(0, Text(message)); }

		/// <summary>
		/// The context argument is ignored in this stub; Unity uses it to highlight that object
		/// when the message is selected in the Editor console.
		/// </summary>
		public static void Log(object message, Object context) { Write(0, Text(message)); }

		public static void LogWarning(object message) { Write(1, Text(message)); }

		public static void LogWarning(object message, Object context) { Write(1, Text(message)); }

		public static void LogError(object message) { Write(2, Text(message)); }

		public static void LogError(object message, Object context) { Write(2, Text(message)); }

		public static void LogException(Exception exception) { Write(2, exception == null ? "Null" : exception.ToString()); }

		public static void LogException(Exception exception, Object context) { LogException(exception); }

		public static void LogFormat(string format, params object[] args) { Write(0, string.Format(format, args)); }

		public static void LogWarningFormat(string format, params object[] args) { Write(1, string.Format(format, args)); }

		public static void LogErrorFormat(string format, params object[] args) { Write(2, string.Format(format, args)); }

		public static void Assert(bool condition)
		{
			if (!condition)
				Write(2, "Assertion failed");
		}

		public static void Assert(bool condition, object message)
		{
			if (!condition)
				Write(2, "Assertion failed: " + Text(message));
		}

		public static void DrawLine(Vector3 start, Vector3 end) { }

		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }

		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }

		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest) { }

		public static void DrawRay(Vector3 start, Vector3 dir) { }

		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }

		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }

		/// <summary>
		/// Empty in this stub; Unity pauses the Editor here.
		/// </summary>
		public static void Break() { }
	}
}
