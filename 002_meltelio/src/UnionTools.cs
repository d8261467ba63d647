/// <summary>
/// Packs two halves into an integer twice their width and splits it back again. This covers signed
/// and unsigned 8, 16 and 32 bit halves.
/// </summary>
public static class UnionTools
{
	public static short merge(sbyte high, sbyte low)
	{
		// Casting low to byte stops its sign bits from covering high, so merge(1, -1) gives 256 |
		// 255 = 511.
		return (short)((high << 8) | (byte)low);
	}

	public static void reduce(short large, out sbyte high, out sbyte low)
	{
		low = (sbyte)large;
		// The arithmetic shift keeps the sign, so reducing -1 gives high -1 and low -1.
		high = (sbyte)(large >> 8);
	}

	public static ushort merge(byte high, byte low)
	{
		return (ushort)((high << 8) + low);
	}

	public static void reduce(ushort large, out byte high, out byte low)
	{
		low = (byte)large;
		high = (byte)(large >> 8);
	}

	public static int merge(short high, short low)
	{
		// The ushort cast keeps a negative low from filling the upper 16 bits with ones.
		return (high << 16) | (ushort)low;
	}

	public static void reduce(int large, out short high, out short low)
	{
		low = (short)large;
		high = (short)(large >> 16);
	}

	public static uint merge(ushort high, ushort low)
	{
		// Using + here is fine because low stays within 16 bits and cannot carry into high.
		return ((uint)high << 16) + low;
	}

	public static void reduce(uint large, out ushort high, out ushort low)
	{
		low = (ushort)large;
		high = (ushort)(large >> 16);
	}

	public static long merge(int high, int low)
	{
		return ((long)high << 32) | (uint)low;
	}

	public static void reduce(long large, out int high, out int low)
	{
		low = (int)large;
		high = (int)(large >> 32);
	}

	public static ulong merge(uint high, uint low)
	{
		return ((ulong)high << 32) + low;
	}

	public static void reduce(ulong large, out uint high, out uint low)
	{
		low = (uint)large;
		high = (uint)(large >> 32);
	}
}
