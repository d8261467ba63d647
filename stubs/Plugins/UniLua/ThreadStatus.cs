// Stand-in for UniLua (C# Lua): results of loading, calling and resuming (the numbers Lua 5.4 uses).
namespace UniLua
{
	public enum ThreadStatus
	{
		LUA_OK = 0,
		LUA_YIELD = 1,
		LUA_ERRRUN = 2,
		LUA_ERRSYNTAX = 3,
		LUA_ERRMEM = 4,
		LUA_ERRERR = 5,
	}
}
