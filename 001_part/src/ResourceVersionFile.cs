using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The resource version file (resource_version.chk), little-endian:
/// uint ResourcesVersion, uint ReleaseTimeCode, int count, then per file: url (length-prefixed
/// UTF-8), uint version, uint batch, uint file_len, int md5 length, the md5 bytes, bool on_sdcard.
/// </summary>
public class ResourceVersionFile
{
	public uint ResourcesVersion = 0;
	public uint ReleaseTimeCode = 0;
	public Dictionary<string, ResourceVersion> Versions = new Dictionary<string, ResourceVersion>();

	/// <summary>
	/// The version number at the head of the file's bytes; 0 when there are too few bytes.
	/// </summary>
	public static uint PeekResourceVersion(byte[] bytes)
	{
		if (null == bytes || bytes.Length < 4)
		{
			return 0;
		}
		return BitConverter.ToUInt32(bytes, 0);
	}

	/// <summary>
	/// The release time code that follows the version number; 0 when there are too few bytes.
	/// </summary>
	public static uint PeedReleaseTimeCode(byte[] bytes)
	{
		if (null == bytes || bytes.Length < 8)
		{
			return 0;
		}
		return BitConverter.ToUInt32(bytes, 4);
	}

	public ResourceVersion GetResourceVersion(string url)
	{
		ResourceVersion ver = null;
		Versions.TryGetValue(url, out ver);
		return ver;
	}

	/// <summary>
	/// Reads the file's bytes. On bad bytes it logs and keeps the entries read before them.
	/// </summary>
	public void BinaryLoad(byte[] bytes)
	{
		Versions.Clear();
		try
		{
			using (BinaryReader br = new BinaryReader(new MemoryStream(bytes)))
			{
				ResourcesVersion = br.ReadUInt32();
				ReleaseTimeCode = br.ReadUInt32();
				int count = br.ReadInt32();
				for (int i = 0; i < count; i++)
				{
					ResourceVersion ver = new ResourceVersion();
					ver.url = br.ReadString();
					ver.version = br.ReadUInt32();
					ver.batch = br.ReadUInt32();
					ver.file_len = br.ReadUInt32();
					ver.md5_code = br.ReadBytes(br.ReadInt32());
					ver.on_sdcard = br.ReadBoolean();
					Versions[ver.url] = ver;
				}
			}
		}
		catch (Exception ex)
		{
			Debug.LogError("ResourceVersionFile.BinaryLoad failed := " + ex.Message);
		}
	}

	public void BinarySave(string path)
	{
		using (BinaryWriter bw = new BinaryWriter(File.Create(path)))
		{
			bw.Write(ResourcesVersion);
			bw.Write(ReleaseTimeCode);
			bw.Write(Versions.Count);
			foreach (ResourceVersion ver in Versions.Values)
			{
				bw.Write(ver.url);
				bw.Write(ver.version);
				bw.Write(ver.batch);
				bw.Write(ver.file_len);
				bw.Write(ver.md5_code.Length);
				bw.Write(ver.md5_code);
				bw.Write(ver.on_sdcard);
			}
		}
	}
}
