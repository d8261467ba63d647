using System.IO;
using System.Text;

/// <summary>
/// UTF-8 text in the zero-padded byte arrays that network commands carry.
/// </summary>
public static class Utf8Util
{
	/// <summary>
	/// Decodes up to the first zero byte; null gives "".
	/// </summary>
	public static string String(byte[] bytes)
	{
		if (null == bytes)
		{
			return string.Empty;
		}
		int len = System.Array.IndexOf(bytes, (byte)0);
		if (len < 0)
		{
			len = bytes.Length;
		}
		return Encoding.UTF8.GetString(bytes, 0, len);
	}

	public static byte[] Bytes(string str)
	{
		return Encoding.UTF8.GetBytes(str ?? string.Empty);
	}

	/// <summary>
	/// Copies the UTF-8 bytes of str into the fixed-size array, cut to leave at least one
	/// trailing zero, the rest zeroed. A null array gets the bytes plus a zero.
	/// </summary>
	public static void CopyStringToByteArray(string str, ref byte[] array)
	{
		byte[] bytes = Bytes(str);
		if (null == array)
		{
			array = new byte[bytes.Length + 1];
		}
		System.Array.Clear(array, 0, array.Length);
		System.Array.Copy(bytes, array, System.Math.Min(bytes.Length, array.Length - 1));
	}

	/// <summary>
	/// Reads a zero-terminated byte string from the stream; the zero is read and not returned.
	/// </summary>
	public static byte[] BinaryStreamRendBytes_sz(BinaryReader reader)
	{
		MemoryStream ms = new MemoryStream();
		byte b;
		while (0 != (b = reader.ReadByte()))
		{
			ms.WriteByte(b);
		}
		return ms.ToArray();
	}
}
