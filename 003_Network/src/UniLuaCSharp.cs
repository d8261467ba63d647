/*
 * Loads Lua scripts that return a table of functions and calls those functions from C# through the
 * shared global Lua state. InitModule runs the script on a new thread, reads the table's
 * FUNCTION_LIST entry and stores a registry reference for each listed function in ModuleMethod.
 * Each CallMethod or CallMethodRet overload pushes the referenced function and then its arguments,
 * runs PCall, and for the Ret forms reads and pops one result. Find caches modules by script URL,
 * while CreateInstance builds a new one on every call. UniLuaTypeIdAttribute picks a concrete C#
 * type from a type-name string stored in a Lua table.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UniLua;

public class UniLuaCSharpModule{
	protected string m_LuaUrl = "";

	public Dictionary<string, int> ModuleMethod = new Dictionary<string, int>();

	public const string FUNCTION_LIST = "FUNCTION_LIST";

	/// <summary>
	/// Static cache shared by all Find calls; it can hold null for a URL whose module failed to
	/// load.
	/// </summary>
	static Dictionary<string, UniLuaCSharpModule> ModuleList = new Dictionary<string, UniLuaCSharpModule>();

	//*****************************************************************
	//								静态函数
	//*****************************************************************
	public static UniLuaCSharpModule Find(string lua_url){
		UniLuaCSharpModule pModule = null;
		if( ModuleList.TryGetValue(lua_url,out pModule) ){
			return pModule;
		}
		//如果缓存中没有找到对应的模块，则创建一个新的并返回
		pModule = new UniLuaCSharpModule();
		// A failed load caches null, so later Find calls for the same URL return null without
		// loading again.
		if( !pModule.InitModule(lua_url) ){
			pModule = null;
		}
		ModuleList[lua_url] = pModule;
		return pModule;
	}

	public static UniLuaCSharpModule CreateInstance(string lua_url){
		UniLuaCSharpModule pModule = new UniLuaCSharpModule();
		// The result of InitModule is ignored, so a failed load still returns a module; its
		// ModuleMethod is empty, and each call on it pushes nil and fails in PCall.
		pModule.InitModule(lua_url);
		return pModule;
	}

	//*****************************************************************
	//							构造函数，对象操作
	//*****************************************************************
	private UniLuaCSharpModule(){}

	private bool InitModule(string lua_url){
		//初始化Lua虚拟机
		m_LuaUrl = lua_url;
		string lua_script = UniLuaUtil.GetScript(m_LuaUrl);
        if (string.IsNullOrEmpty(lua_script))
        {
            return false;
        }
		// The new thread is only used to run the script; the function references live in the
		// registry, which the thread shares with the global state that makes the calls.
		ILuaState lua_state = UniLuaUtil.GlobalLuaState.NewThread();
		UniLuaUtil.GlobalLuaState.Pop(1); //弹出新创建的Thread
		
		//开始执行代码
        ThreadStatus status = lua_state.L_DoString(lua_script);
        if (status != ThreadStatus.LUA_OK)
        {
            return false;
        }
        // The script must end by returning a table; any other result makes the load fail.
        if (!lua_state.IsTable(-1))
        {
            return false;
        }
		// The table's index is made absolute so it still points to the table after more values are
		// pushed.
		int iTable = lua_state.AbsIndex(-1);
        lua_state.GetField(-1, UniLuaCSharpModule.FUNCTION_LIST);
        string funcList = lua_state.L_CheckString(-1);
        if (string.IsNullOrEmpty(funcList))
        {
            return false;
        }
        // For example, "Init|Update||" gives "Init" and "Update", because empty entries are
        // dropped.
        string[] strFuncList = funcList.Split(new char[]{'|'}, StringSplitOptions.RemoveEmptyEntries);
		foreach( var func in strFuncList ){
			lua_state.GetField(iTable,func);
			if( lua_state.IsFunction(-1) ){
				// L_Ref pops the function from the stack and returns an integer key for it in the
				// registry.
				ModuleMethod[func] = lua_state.L_Ref(LuaDef.LUA_REGISTRYINDEX);
			}
		}
		lua_state.Pop(1); //弹出生成的table
		return true;
	}
	//*****************************************************************
	//								调用函数
	//*****************************************************************
	protected void PushArg<T>(T t){
		var l = UniLuaUtil.GlobalLuaState;
		Type type = typeof(T);
		// Each C# type maps to one push call, so every argument adds exactly one stack slot and
		// the count given to PCall stays correct.
		if( typeof(bool) == type ){
			l.PushBoolean((bool)(object)t);
		}
		else if( typeof(byte) == type || typeof(ushort) == type ){
			l.PushInteger(Convert.ToInt32(t));
		}
		else if( typeof(int) == type ){
			l.PushInteger((int)(object)t);
		}
		else if( typeof(uint) == type ){
			l.PushUnsigned((uint)(object)t);
		}
		else if( typeof(float) == type || typeof(double) == type ){
			l.PushNumber(Convert.ToDouble(t));
		}
		else if( typeof(UInt64) == type ){
			l.PushUInt64((UInt64)(object)t);
		}
		else if( typeof(string) == type ){
			l.PushString((string)(object)t);
		}
		else{
			// Unsupported types push nil, so the argument count still matches.
			l.PushNil();
		}
	}

	protected T GetReturn<T>(){
		var l = UniLuaUtil.GlobalLuaState;
		Type type = typeof(T);
		if( typeof(bool) == type ){
			// Reads the value at the top of the stack; the caller pops it afterwards.
			return (T)(object)l.ToBoolean(-1);
		}
		else if( typeof(byte) == type){
			return (T)(object)(byte)l.L_CheckInteger(-1);
		}
		else if( typeof(ushort) == type){
			return (T)(object)(ushort)l.L_CheckInteger(-1);
		}
		else if( typeof(int) == type ){
			return (T)(object)(int)l.L_CheckInteger(-1);
		}
		else if( typeof(uint) == type ){
			return (T)(object)(uint)l.L_CheckUnsigned(-1);
		}
		else if( typeof(float) == type ){
			return (T)(object)(float)l.L_CheckNumber(-1);
		}
		else if( typeof(double) == type ){
			return (T)(object)l.L_CheckNumber(-1);
		}
		else if( typeof(UInt64) == type ){
			return (T)(object)l.L_CheckUInt64(-1);
		}
		else if( typeof(string) == type ){
			return (T)(object)l.L_CheckString(-1);
		}
		// Any type not listed above returns its default without reading the stack.
		return default (T);
	} 

	public bool HasMethod(string func){
		return ModuleMethod.ContainsKey(func);
	}
	private bool GetFunction(string func){
		//检查该模块是否可以执行该方法
		int iFuncRef = -1;
		if( !ModuleMethod.TryGetValue(func,out iFuncRef)
			|| -1 == iFuncRef ){
			UniLuaUtil.GlobalLuaState.PushNil(); // calling nil fails in PCall: the default is returned
			return false;
		}
		//取得想要执行的方法
		var l = UniLuaUtil.GlobalLuaState;
		l.RawGetI(LuaDef.LUA_REGISTRYINDEX,iFuncRef);
		return true; //栈顶的是Func
	}

	private bool PCall(int args,int result){
		var l = UniLuaUtil.GlobalLuaState;
		try{
			// PCall pops the function and its arguments; on success it leaves the requested number
			// of results, and on failure it leaves one error value.
			ThreadStatus status = l.PCall(args,result,0);
			if( ThreadStatus.LUA_OK == status ){
				return true;
			}
			l.Pop(1); // the error message
		}catch(Exception){
			return false;
		}
		return false;
	}

	public void CallMethod(string func){
		GetFunction(func);
		PCall(0,0);
	}

	public void CallMethod<T>(string func,T t){
		GetFunction(func);
		PushArg<T>(t);
		PCall(1,0);
	}

	public void CallMethod<T1,T2>(string func,T1 t1,T2 t2){
		GetFunction(func);
		PushArg<T1>(t1);
		PushArg<T2>(t2);
		PCall(2,0);
	}

	public void CallMethod<T1,T2,T3>(string func,T1 t1,T2 t2,T3 t3){
		GetFunction(func);
		PushArg<T1>(t1);
		PushArg<T2>(t2);
		PushArg<T3>(t3);
		PCall(3,0);
	}

	public RET CallMethodRet<RET>(string func){
		GetFunction(func);
		if( PCall(0,1) ){
			// The return value is popped after it is read, so each call leaves the global stack as
			// it found it.
			RET ret = GetReturn<RET>(); UniLuaUtil.GlobalLuaState.Pop(1); return ret;
		}
		return default(RET);
	}

	public RET CallMethodRet<RET,T>(string func,T t){
		GetFunction(func);
		PushArg<T>(t);
		if( PCall(1,1) ){
			RET ret = GetReturn<RET>(); UniLuaUtil.GlobalLuaState.Pop(1); return ret;
		}
		return default(RET);
	}

	public RET CallMethodRet<RET,T1,T2>(string func,T1 t1,T2 t2){
		GetFunction(func);
		PushArg<T1>(t1);
		PushArg<T2>(t2);
		if( PCall(2,1) ){
			RET ret = GetReturn<RET>(); UniLuaUtil.GlobalLuaState.Pop(1); return ret;
		}
		return default(RET);
	}


	public RET CallMethodRet<RET,T1,T2,T3>(string func,T1 t1,T2 t2,T3 t3){
		GetFunction(func);
		PushArg<T1>(t1);
		PushArg<T2>(t2);
		PushArg<T3>(t3);
		if( PCall(3,1) ){
			RET ret = GetReturn<RET>(); UniLuaUtil.GlobalLuaState.Pop(1); return ret;
		}
		return default(RET);
	}

}

[AttributeUsage(AttributeTargets.Class)]
public class UniLuaTypeIdAttribute : Attribute
{
    public const string UniLuaTypeId = "__UniLuaTypeId__";
    /// <summary>
    /// Returns tp unless the class is marked with this attribute and the value is a table whose
    /// "__UniLuaTypeId__" field is a non-empty string.
    /// </summary>
    public static Type find_type(Type tp, StkId table)
    {
        if (!tp.IsDefined(typeof(UniLuaTypeIdAttribute), true))
        {
            return tp;
        }
        if (table.V.Tt != (int)LuaType.LUA_TTABLE)
        {
            return tp;
        }
        var tbl = table.V.OValue as LuaTable;
        if (tbl == null)
        {
            return tp;
        }
        var typeid = tbl.GetStr(UniLuaTypeId);
        if (typeid.V.Tt != (int)LuaType.LUA_TSTRING)
        {
            return tp;
        }
        var name = typeid.V.OValue as string;
        if (string.IsNullOrEmpty(name))
        {
            return tp;
        }
        // Type.GetType returns null when it cannot resolve the name.
        return Type.GetType(name);
    }
}
