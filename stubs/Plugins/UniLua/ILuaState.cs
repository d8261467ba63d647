// Stand-in for UniLua (C# Lua): the Lua state API the game calls (stack, tables, calls, threads, checks).
namespace UniLua
{
	/// <summary>
	/// UniLua's own ILuaState has more members than the ones declared here, among them GetTop and
	/// PushValue.
	/// </summary>
	public interface ILuaState
	{
		int AbsIndex(int index);
		void Pop(int n);
		bool IsNoneOrNil(int index);
		bool IsTable(int index);
		bool IsFunction(int index);

		void PushNil();
		void PushBoolean(bool b);
		void PushInteger(int n);
		void PushUnsigned(uint n);
		void PushUInt64(ulong n);
		void PushNumber(double n);
		void PushString(string s);
		void PushLightUserData(object o);

		bool ToBoolean(int index);
		int ToInteger(int index);
		string ToString(int index);
		object ToUserData(int index);
		object ToObject(int index);

		int L_CheckInteger(int narg);
		uint L_CheckUnsigned(int narg);
		ulong L_CheckUInt64(int narg);
		double L_CheckNumber(int narg);
		string L_CheckString(int narg);
		string L_ToString(int index);

		void GetField(int index, string key);
		void SetField(int index, string key);
		void GetGlobal(string name);
		void SetGlobal(string name);
		void RawGetI(int index, int n);
		int L_Ref(int t);

		ThreadStatus L_LoadString(string s);
		ThreadStatus L_DoString(string s);
		ThreadStatus PCall(int numArgs, int numResults, int errFunc);
		void L_OpenLibs();
		void L_NewLib(NameFuncPair[] define);
		void L_RequireF(string moduleName, CSharpFunctionDelegate openFunc, bool global);

		ILuaState NewThread();
		ThreadStatus Resume(ILuaState from, int numArgs);
		int Yield(int numResults);
	}
}
