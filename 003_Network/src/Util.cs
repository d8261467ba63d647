using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The roots BuildMainObject.BuildEntity makes for entities and scene effects, and time helpers.
/// </summary>
public static class Util
{
	static GameObject ms_PlayerRoot;
	static GameObject ms_NpcRoot;
	static GameObject ms_UIEntityRoot;
	static GameObject ms_DragonBabyRoot;
	static GameObject ms_SceneEffectRoot;

	static GameObject FindRoot(ref GameObject root, string path)
	{
		if (!root)
		{
			root = GameObject.Find(path);
		}
		return root;
	}

	public static GameObject PlayerRoot { get { return FindRoot(ref ms_PlayerRoot, "Entity/Player"); } }
	public static GameObject NpcRoot { get { return FindRoot(ref ms_NpcRoot, "Entity/Npc"); } }
	public static GameObject UIEntityRoot { get { return FindRoot(ref ms_UIEntityRoot, "Entity/UIEntity"); } }
	public static GameObject DragonBabyRoot { get { return FindRoot(ref ms_DragonBabyRoot, "Entity/DragonBaby"); } }
	public static GameObject SceneEffectRoot { get { return FindRoot(ref ms_SceneEffectRoot, "SceneEffectRoot"); } }

	/// <summary>
	/// Seconds of the local clock, with fractions.
	/// </summary>
	public static double systemTime
	{
		get { return DateTime.UtcNow.Ticks / (double)TimeSpan.TicksPerSecond; }
	}

	static readonly DateTime Greenwich = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	/// <summary>
	/// Whole seconds since 1970-01-01 00:00 UTC, the way the server counts time.
	/// </summary>
	public static long SecondFromGreenwichTime
	{
		get { return (long)(DateTime.UtcNow - Greenwich).TotalSeconds; }
	}

	/// <summary>
	/// The local date and time of a server time in seconds since 1970-01-01 UTC.
	/// </summary>
	public static void GreenwichSecond_2_DataTime(uint second, ref DateTime time)
	{
		time = Greenwich.AddSeconds(second).ToLocalTime();
	}

	/// <summary>
	/// A server time text such as "2015-02-18 20:00:00"; a text that is no time gives DateTime.MinValue.
	/// </summary>
	public static DateTime ServerTimeFormatToDataTime(string text)
	{
		DateTime time;
		if (!DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out time))
		{
			return DateTime.MinValue;
		}
		return time;
	}
}
