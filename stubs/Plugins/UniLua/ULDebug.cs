// Stand-in for UniLua (C# Lua): where the Lua layer sends its log lines.
using System;

namespace UniLua.Tools
{
	public static class ULDebug
	{
		public static Action<object> Log = Console.WriteLine;
		public static Action<object> LogError = Console.Error.WriteLine;
	}
}
