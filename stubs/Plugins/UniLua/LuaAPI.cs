// Stand-in for UniLua (C# Lua): creates Lua states; they run on native Lua 5.4 through KeraLua.
namespace UniLua
{
	public static class LuaAPI
	{
		public static ILuaState NewState()
		{
			return LuaState.NewMainState();
		}
	}
}
