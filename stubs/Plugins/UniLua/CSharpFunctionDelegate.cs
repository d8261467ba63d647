// Stand-in for UniLua (C# Lua): the signature of a C# function callable from Lua; it returns the number of results it pushed.
namespace UniLua
{
	public delegate int CSharpFunctionDelegate(ILuaState luaState);
}
