// Stand-in for UniLua (C# Lua): a name and a C# function, for L_NewLib and L_RequireF.
namespace UniLua
{
	public struct NameFuncPair
	{
		public string Name;
		public CSharpFunctionDelegate Func;

		public NameFuncPair(string name, CSharpFunctionDelegate func)
		{
			Name = name;
			Func = func;
		}
	}
}
