// Stand-in for UniLua (C# Lua): a Lua error raised by a C# check (L_Check*); inside a C# function called from Lua it becomes a Lua error.
using System;

namespace UniLua
{
	public class LuaRuntimeException : Exception
	{
		public LuaRuntimeException(string message) : base(message) { }
	}
}
