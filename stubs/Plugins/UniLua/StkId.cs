// Stand-in for UniLua (C# Lua): a slot holding one Lua value.
namespace UniLua
{
	public class StkId
	{
		public TValue V;
	}
}
