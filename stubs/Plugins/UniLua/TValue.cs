// Stand-in for UniLua (C# Lua): a Lua value as read back from a table snapshot (type tag, number, 64-bit integer, object).
namespace UniLua
{
	public struct TValue
	{
		public int Tt;
		public double NValue;
		public ulong UInt64Value;
		public object OValue;
	}
}
