// Stand-in for the NGUI library: NGUIText, the colour parsing of NGUI's text markup ("[RRGGBB]").
using UnityEngine;

public static class NGUIText
{
	public enum Alignment { Automatic, Left, Center, Right, Justified }

	// A character that is not a hex digit counts as 0xF.
	static int HexToDecimal(char ch)
	{
		if (ch >= '0' && ch <= '9') return ch - '0';
		if (ch >= 'a' && ch <= 'f') return ch - 'a' + 10;
		if (ch >= 'A' && ch <= 'F') return ch - 'A' + 10;
		return 0xF;
	}

	static float Channel(string text, int index)
	{
		int high = index < text.Length ? HexToDecimal(text[index]) : 0xF;
		int low = index + 1 < text.Length ? HexToDecimal(text[index + 1]) : 0xF;
		return ((high << 4) | low) / 255f;
	}

	// Reads six hex digits starting at offset as red, green and blue; alpha is 1.
	public static Color ParseColor24(string text, int offset)
	{
		return new Color(Channel(text, offset), Channel(text, offset + 2), Channel(text, offset + 4), 1f);
	}

	public static Color ParseColor(string text, int offset = 0)
	{
		return ParseColor24(text, offset);
	}
}
