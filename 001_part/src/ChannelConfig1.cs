using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The channel's settings, "key=value" lines in StreamingAssets/channel_config.txt
/// (download_url: the resource server list; force_update: "1" to fetch a new client build).
/// </summary>
public static class ChannelConfig1
{
	public const string FileName = "channel_config.txt";

	static ChannelDownloadInfo m_Config = new ChannelDownloadInfo();

	/// <summary>
	/// Reads the file again; a missing or unreadable file leaves no keys.
	/// </summary>
	public static void ReadChannelConfig()
	{
		m_Config = new ChannelDownloadInfo();
		try
		{
			m_Config.FromConfigText(File.ReadAllText(ResManager.ResPath + FileName));
		}
		catch (Exception ex)
		{
			Debug.LogError("ChannelConfig1.ReadChannelConfig failed := " + ex.Message);
		}
	}

	public static bool HasKey(string key)
	{
		return m_Config.HasKey(key);
	}

	public static string GetValue(string key)
	{
		return m_Config.GetValue(key);
	}
}
