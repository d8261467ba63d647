using System;
using System.Collections.Generic;

/// <summary>
/// "key=value" lines, as in the channel config and the channel_download_info.txt of a new
/// client build on the resource server (keys url, md5, apk_len).
/// </summary>
public class ChannelDownloadInfo
{
	Dictionary<string, string> m_Values = new Dictionary<string, string>();

	/// <summary>
	/// Each line "key=value" (split at the first '='), both trimmed; lines without '=' are skipped.
	/// </summary>
	public void FromConfigText(string text)
	{
		m_Values.Clear();
		foreach (string line in text.Split(new char[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries))
		{
			int eq = line.IndexOf('=');
			if (eq > 0)
			{
				m_Values[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
			}
		}
	}

	public bool HasKey(string key)
	{
		return m_Values.ContainsKey(key);
	}

	/// <summary>
	/// The value, or "" when the key is missing.
	/// </summary>
	public string GetValue(string key)
	{
		string value;
		return m_Values.TryGetValue(key, out value) ? value : string.Empty;
	}
}
