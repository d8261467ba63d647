using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Where resources are read from: the packaged streaming assets, or the download folder for
/// those the resource server updated; and the count of resource loads in flight.
/// </summary>
public static class ResManager
{
	static Dictionary<string, bool> m_ResOnSDCard = new Dictionary<string, bool>();

	static int m_LoadingCount = 0;
	static int m_TotalCount = 0;

	/// <summary>
	/// Set once the game's own loading is done, so the boot's prepare screen may close.
	/// </summary>
	public static bool IsNeedClosePrepareUI = false;

	/// <summary>
	/// The download folder (the device's sdcard folder), ending in '/'.
	/// </summary>
	public static string AndroidResPathRoot
	{
		get
		{
			return Application.persistentDataPath + "/";
		}
	}

	/// <summary>
	/// The packaged resources as a file path, ending in '/'.
	/// </summary>
	public static string ResPath
	{
		get
		{
			return Application.streamingAssetsPath + "/";
		}
	}

	/// <summary>
	/// The packaged resources as WWW reads them, ending in '/'.
	/// </summary>
	public static string RawPath
	{
		get
		{
			return ResPath;
		}
	}

	public static void AddResInfo(string url, bool on_sdcard)
	{
		m_ResOnSDCard[url] = on_sdcard;
	}

	public static bool IsResOnSDCard(string url)
	{
		bool on_sdcard;
		return m_ResOnSDCard.TryGetValue(url, out on_sdcard) && on_sdcard;
	}

	/// <summary>
	/// The WWW path of a resource: the downloaded copy when there is one, else the packaged one.
	/// </summary>
	public static string WWW_Path(string url)
	{
		if (IsResOnSDCard(url))
		{
			return "file://" + AndroidResPathRoot + url;
		}
		return RawPath + url;
	}

	public static void IncResourceLoadingCount()
	{
		m_LoadingCount++;
		m_TotalCount++;
	}

	public static void DecResourceLoadingCount()
	{
		if (m_LoadingCount > 0)
		{
			m_LoadingCount--;
		}
	}

	public static void ResetResourceLoadingCount()
	{
		m_LoadingCount = 0;
		m_TotalCount = 0;
	}

	/// <summary>
	/// Returns the loads still in flight; total gets the loads started since the last reset.
	/// </summary>
	public static int GetLoadingCount(ref int total)
	{
		total = m_TotalCount;
		return m_LoadingCount;
	}

	public static bool IsResourceingLoadingFinish
	{
		get
		{
			return m_LoadingCount <= 0;
		}
	}

	/// <summary>
	/// The share of the loads since the last reset that have finished; 1 when none were started.
	/// </summary>
	public static float ResourceLoadingProgress
	{
		get
		{
			if (m_TotalCount <= 0)
			{
				return 1.0f;
			}
			return (float)(m_TotalCount - m_LoadingCount) / (float)m_TotalCount;
		}
	}
}
