// Stand-in for UniLua (C# Lua): constants of the Lua API (the values of Lua 5.4, which runs underneath).
namespace UniLua
{
	public static class LuaDef
	{
		public const int LUA_REGISTRYINDEX = -1001000;
	}
}
