using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class CoreStringTools
{
	/// <summary>
	/// Upper-case hex, two digits a byte; null gives "".
	/// </summary>
	public static string BytesToHexString(byte[] bytes)
	{
		if (null == bytes)
		{
			return string.Empty;
		}
		StringBuilder sb = new StringBuilder(bytes.Length * 2);
		foreach (byte b in bytes)
		{
			sb.Append(b.ToString("X2"));
		}
		return sb.ToString();
	}

	/// <summary>
	/// Keeps the hex digits of chars, upper-cased, e.g. "#ff8000" gives "FF8000".
	/// </summary>
	public static string CharsToHexString(char[] chars)
	{
		StringBuilder sb = new StringBuilder();
		foreach (char c in chars)
		{
			if (Uri.IsHexDigit(c))
			{
				sb.Append(char.ToUpperInvariant(c));
			}
		}
		return sb.ToString();
	}

	/// <summary>
	/// "RRGGBB" or "RRGGBBAA" to a colour; missing alpha is opaque, missing channels are 0.
	/// </summary>
	public static Color StringToEngineColor(string hex)
	{
		float[] c = new float[] { 0f, 0f, 0f, 1f };
		for (int i = 0; i < 4 && i * 2 + 2 <= hex.Length; i++)
		{
			c[i] = Convert.ToByte(hex.Substring(i * 2, 2), 16) / 255f;
		}
		return new Color(c[0], c[1], c[2], c[3]);
	}

	/// <summary>
	/// Splits on split and parses each part; empty parts are skipped, a part that is not a
	/// number gives 0. Null or "" gives an empty array.
	/// </summary>
	public static int[] StringToInts(string str, char split)
	{
		if (string.IsNullOrEmpty(str))
		{
			return new int[0];
		}
		string[] parts = str.Split(new char[] { split }, StringSplitOptions.RemoveEmptyEntries);
		int[] result = new int[parts.Length];
		for (int i = 0; i < parts.Length; i++)
		{
			int.TryParse(parts[i].Trim(), out result[i]);
		}
		return result;
	}

	public static uint[] StringToUInts(string str, char split)
	{
		if (string.IsNullOrEmpty(str))
		{
			return new uint[0];
		}
		string[] parts = str.Split(new char[] { split }, StringSplitOptions.RemoveEmptyEntries);
		uint[] result = new uint[parts.Length];
		for (int i = 0; i < parts.Length; i++)
		{
			uint.TryParse(parts[i].Trim(), out result[i]);
		}
		return result;
	}

	/// <summary>
	/// The reverse of StringToUInts: null or empty gives "".
	/// </summary>
	public static string UIntsToString(ICollection<uint> values, char split)
	{
		if (null == values)
		{
			return string.Empty;
		}
		return string.Join(split.ToString(), new List<uint>(values).ConvertAll(v => v.ToString()).ToArray());
	}
}
