/*
 * Computes MD5 digests of files, byte buffers and UTF-8 strings, and makes sure a folder exists.
 * Failures are logged through Unity's Debug and returned as null or false instead of being thrown.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using UnityEngine;

public static class ResourceTools
{
	public static byte[] FileMD5(string path, out uint file_len)
	{
		file_len = 0;
		byte[] result = null;
		FileStream fs = null;
		try
		{
			fs = new FileStream(path, FileMode.Open);
			// The length is read before hashing, so file_len can be nonzero even when hashing
			// fails and null is returned.
			file_len = (uint)fs.Length;
			result = MD5.Create().ComputeHash(fs);
			
		}
		catch (Exception err)
		{
			//error
			Debug.Log("ResourceTools.FileMD5( ' " + path+ " ' ) raise an exception := " + err.Message);
		}
		finally
		{
			if (null != fs)
			{
				fs.Close();
			}
		}

		return result;
	}

	public static byte[] BufferMD5(byte[] buf)
	{
		// Null input gives null without hashing.
		if (null == buf)
		{
			return null;
		}

		new MD5CryptoServiceProvider();
		return MD5.Create().ComputeHash(buf);
	}

	public static byte[] StringMD5(string str)
	{
		byte[] bytes =  Utf8Util.Bytes(str);
		return BufferMD5( bytes );

	}

	public static bool CheckAndCreateFolder(string path)
	{
		string folder_path = path;

		// A path with an extension is taken as a file path, so for a/b/c.txt the folder a/b is
		// checked.
		if (System.IO.Path.HasExtension(path))
		{
			folder_path = System.IO.Path.GetDirectoryName(path);
		}

		if (System.IO.Directory.Exists(folder_path))
		{
			return true;
		}
		else
		{
			try
			{
				return null != System.IO.Directory.CreateDirectory(folder_path);
			}
			catch (System.Exception exc)
			{
				Debug.LogError(exc.Message);
			}
		}

		return false;
	}
}
