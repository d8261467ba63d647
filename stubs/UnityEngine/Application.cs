// Stand-in for the Unity engine: Application (folders, platform, quit, scene loading). Folders:
// dataPath is the Assets folder (UNITY_ASSETS, else the nearest folder above the program holding
// Assets/, else ./Assets); persistentDataPath and temporaryCachePath lie under UNITY_DATA, else the
// system temp folder. Scenes are not written: loading one ends the old scene (everything not kept by
// DontDestroyOnLoad is destroyed) and completes; the objects of a loaded asset bundle of the same
// name, if any, are put in the new scene.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public sealed class Application
	{
		static string s_DataPath, s_WorkPath;
		static readonly List<string> s_Levels = new List<string>();
		static string s_LoadedLevelName = "";

		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		/// <summary>Every Debug line, as Unity reports it.</summary>
		public static event LogCallback logMessageReceived;

		internal static void Logged(string text, int level)
		{
			LogCallback cb = logMessageReceived;
			if (cb != null)
				cb(text, "", level == 0 ? LogType.Log : level == 1 ? LogType.Warning : LogType.Error);
		}

		public static string dataPath
		{
			get
			{
				if (s_DataPath == null)
					s_DataPath = FindAssets().Replace('\\', '/');
				return s_DataPath;
			}
		}

		static string FindAssets()
		{
			string env = Environment.GetEnvironmentVariable("UNITY_ASSETS");
			if (!string.IsNullOrEmpty(env))
				return Path.GetFullPath(env);
			for (DirectoryInfo d = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); d != null; d = d.Parent)
			{
				if (Directory.Exists(Path.Combine(d.FullName, "Assets")))
					return Path.Combine(d.FullName, "Assets");
			}
			return Path.Combine(Directory.GetCurrentDirectory(), "Assets");
		}

		public static string streamingAssetsPath { get { return dataPath + "/StreamingAssets"; } }

		static string WorkPath(string sub)
		{
			if (s_WorkPath == null)
			{
				string env = Environment.GetEnvironmentVariable("UNITY_DATA");
				s_WorkPath = (string.IsNullOrEmpty(env) ? Path.Combine(Path.GetTempPath(), "unity-standin") : Path.GetFullPath(env)).Replace('\\', '/');
			}
			string path = s_WorkPath + "/" + sub;
			Directory.CreateDirectory(path);
			return path;
		}

		public static string persistentDataPath { get { return WorkPath("persistent"); } }

		public static string temporaryCachePath { get { return WorkPath("cache"); } }

		/// <summary>The platform reported to the code (settable by the host; Linux by default).</summary>
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;

		public static bool isEditor { get { return false; } }

		public static bool isPlaying { get { return true; } }

		public static bool isMobilePlatform { get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; } }

		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

		public static int targetFrameRate { get; set; } = -1;

		public static bool runInBackground { get; set; }

		public static string version { get; set; } = "1.0";

		public static string bundleIdentifier { get; set; } = "";

		public static string unityVersion { get { return "5.0.0"; } }

		public static void Quit() { UnityPlayer.Quit(); }

		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }

		// ---- scenes ----

		public static string loadedLevelName { get { return s_LoadedLevelName; } }

		public static int loadedLevel { get { return s_Levels.IndexOf(s_LoadedLevelName); } }

		public static bool isLoadingLevel { get; private set; }

		public static bool CanStreamedLevelBeLoaded(string levelName) { return !string.IsNullOrEmpty(levelName); }

		public static bool CanStreamedLevelBeLoaded(int levelIndex) { return levelIndex >= 0; }

		public static void LoadLevel(string name) { LoadLevelAsync(name); }

		public static void LoadLevel(int index) { LoadLevelAsync(index); }

		public static AsyncOperation LoadLevelAsync(string levelName)
		{
			AsyncOperation op = new AsyncOperation();
			isLoadingLevel = true;
			UnityPlayer.LoadLevel(levelName, op, false);
			return op;
		}

		public static AsyncOperation LoadLevelAsync(int index)
		{
			return LoadLevelAsync(index >= 0 && index < s_Levels.Count ? s_Levels[index] : "Level" + index);
		}

		public static void LoadLevelAdditive(string name) { LoadLevelAdditiveAsync(name); }

		public static AsyncOperation LoadLevelAdditiveAsync(string levelName)
		{
			AsyncOperation op = new AsyncOperation();
			UnityPlayer.LoadLevel(levelName, op, true);
			return op;
		}

		internal static void LevelLoaded(string name, bool additive)
		{
			if (!s_Levels.Contains(name))
				s_Levels.Add(name);
			if (!additive)
			{
				s_LoadedLevelName = name;
				Time.LevelLoaded();
			}
			isLoadingLevel = false;
			AssetBundle.PlaceScene(name);
		}

		internal static void ResetLevel()
		{
			s_LoadedLevelName = "";
			isLoadingLevel = false;
		}
	}

	public enum LogType
	{
		Error = 0,
		Assert = 1,
		Warning = 2,
		Log = 3,
		Exception = 4
	}
}
