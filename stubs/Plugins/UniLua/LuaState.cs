// Stand-in for UniLua (C# Lua): ILuaState over the served package KeraLua (native Lua 5.4).
// A C# function pushed into Lua runs through one dispatcher (a static delegate, so it stays alive) and a small
// Lua wrapper: the dispatcher returns a code before the results, and the wrapper turns it into a return, a yield
// or a Lua error. So neither a yield nor an error ever jumps across C# frames.
// Native Lua is bound to a copy of liblua54.so of its own (named by its content, in the temp folder): a loaded library
// must not be rewritten in place, as a rebuild or a test host refreshing an application domain's folder would do to
// the one beside the output. The main states are closed when their application domain unloads, while the C# functions
// their __gc metamethods may call are still there; KeraLua's finalizer then finds them closed.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using KeraLua;

namespace UniLua
{
	public class LuaState : ILuaState
	{
		private const string WRAPPER_FACTORY =
			"local yield, raise = ...\n" +
			"local function post(code, ...)\n" +
			"  if code == 0 then return ... end\n" +
			"  if code == 1 then return yield(...) end\n" +
			"  raise((...), 2)\n" +
			"end\n" +
			"return function(raw) return function(...) return post(raw(...)) end end\n";

		private const int CODE_RETURN = 0;
		private const int CODE_YIELD = 1;
		private const int CODE_ERROR = 2;

		[DllImport("lua54", CallingConvention = CallingConvention.Cdecl)]
		private static extern int luaopen_base(IntPtr L);

		[DllImport("lua54", CallingConvention = CallingConvention.Cdecl)]
		private static extern int luaopen_coroutine(IntPtr L);

		[DllImport("__Internal")]
		private static extern void mono_dllmap_insert(IntPtr assembly, string dll, string func, string tdll, string tfunc);

		private static readonly LuaFunction s_Dispatch = Dispatch;
		private static readonly List<WeakReference> s_MainStates = new List<WeakReference>();
		private static readonly List<CSharpFunctionDelegate> s_Functions = new List<CSharpFunctionDelegate>();
		private static readonly Dictionary<CSharpFunctionDelegate, int> s_FunctionIds = new Dictionary<CSharpFunctionDelegate, int>();
		private static readonly Dictionary<IntPtr, WeakReference> s_States = new Dictionary<IntPtr, WeakReference>();
		private static readonly Dictionary<long, WeakReference> s_UserData = new Dictionary<long, WeakReference>();
		private static readonly ConditionalWeakTable<object, object> s_UserDataIds = new ConditionalWeakTable<object, object>();
		private static long s_NextUserDataId = 1;

		private readonly Lua m_Lua;
		private readonly LuaState m_Main;
		private int m_WrapperFactory;
		private int m_ThreadRef = -1;
		private ConcurrentQueue<int> m_DeadThreadRefs;
		private int m_PendingYield = -1;

		private LuaState(Lua lua, LuaState main)
		{
			m_Lua = lua;
			m_Main = main ?? this;
			s_States[lua.Handle] = new WeakReference(this);
		}

		static LuaState()
		{
			BindNativeLua();
			AppDomain.CurrentDomain.DomainUnload += (sender, e) =>
			{
				foreach (WeakReference w in s_MainStates)
				{
					LuaState state = w.Target as LuaState;
					if (state != null) state.m_Lua.Close();
				}
			};
		}

		private static void BindNativeLua()
		{
			string lib = Path.Combine(Path.GetDirectoryName(typeof(Lua).Assembly.Location), "liblua54.so");
			if (Type.GetType("Mono.Runtime") == null || !File.Exists(lib))
			{
				return;
			}
			byte[] bytes = File.ReadAllBytes(lib);
			string hash;
			using (SHA1 sha = SHA1.Create())
			{
				hash = BitConverter.ToString(sha.ComputeHash(bytes)).Replace("-", "");
			}
			string copy = Path.Combine(Path.Combine(Path.GetTempPath(), "lua54-" + hash), "liblua54.so");
			if (!File.Exists(copy))
			{
				Directory.CreateDirectory(Path.GetDirectoryName(copy));
				string part = copy + "." + Guid.NewGuid().ToString("N");
				File.WriteAllBytes(part, bytes);
				try { File.Move(part, copy); }
				catch (IOException) { File.Delete(part); }
			}
			mono_dllmap_insert(IntPtr.Zero, "lua54", null, copy, null);
		}

		~LuaState()
		{
			// A thread made by NewThread is anchored in the registry; it is released on the game thread later.
			if (m_ThreadRef >= 0 && m_Main.m_DeadThreadRefs != null)
			{
				m_Main.m_DeadThreadRefs.Enqueue(m_ThreadRef);
			}
		}

		internal static LuaState NewMainState()
		{
			Lua lua = new Lua(false);
			lua.Encoding = Encoding.UTF8;
			LuaState state = new LuaState(lua, null);
			state.m_DeadThreadRefs = new ConcurrentQueue<int>();
			state.BuildWrapperFactory();
			s_MainStates.RemoveAll(w => !w.IsAlive);
			s_MainStates.Add(new WeakReference(state));
			return state;
		}

		private void BuildWrapperFactory()
		{
			Lua l = m_Lua;
			l.LoadString(WRAPPER_FACTORY, "=UniLua");
			luaopen_coroutine(l.Handle);
			l.GetField(-1, "yield");
			l.Remove(-2);
			// 'error' comes from the base library, opened into a scratch globals table so the state's globals stay as they are.
			l.RawGetInteger(LuaRegistry.Index, (long)LuaRegistryIndex.Globals);
			l.NewTable();
			l.RawSetInteger(LuaRegistry.Index, (long)LuaRegistryIndex.Globals);
			luaopen_base(l.Handle);
			l.GetField(-1, "error");
			l.Remove(-2);
			l.Insert(-2);
			l.RawSetInteger(LuaRegistry.Index, (long)LuaRegistryIndex.Globals);
			l.Call(2, 1);
			m_WrapperFactory = l.Ref(LuaRegistry.Index);
		}

		private static LuaState FromPtr(IntPtr L)
		{
			WeakReference w;
			LuaState state;
			if (s_States.TryGetValue(L, out w) && (state = w.Target as LuaState) != null)
			{
				return state;
			}
			// A coroutine created by a script: wrap it, sharing the main state's wrapper.
			Lua lua = Lua.FromIntPtr(L);
			return new LuaState(lua, FromPtr(lua.MainThread.Handle));
		}

		private static int Dispatch(IntPtr L)
		{
			LuaState state;
			try
			{
				state = FromPtr(L);
			}
			catch (NullReferenceException)
			{
				// A state dropped without a close, closed by KeraLua's finalizer after its owner went: no C# runs.
				return 0;
			}
			Lua lua = state.m_Lua;
			CSharpFunctionDelegate func = s_Functions[(int)lua.ToInteger(Lua.UpValueIndex(1))];
			int code = CODE_RETURN;
			int n;
			state.m_PendingYield = -1;
			try
			{
				n = func(state);
				if (state.m_PendingYield >= 0)
				{
					n = state.m_PendingYield;
					code = CODE_YIELD;
					state.m_PendingYield = -1;
				}
			}
			catch (Exception e)
			{
				lua.CheckStack(2);
				lua.PushInteger(CODE_ERROR);
				lua.PushString(e is LuaRuntimeException ? e.Message : e.ToString());
				return 2;
			}
			int top = lua.GetTop();
			if (n < 0) n = 0;
			if (n > top) n = top;
			lua.CheckStack(1);
			lua.PushInteger(code);
			lua.Insert(-(n + 1));
			return n + 1;
		}

		private void PushCSharpFunction(CSharpFunctionDelegate f)
		{
			int id;
			if (!s_FunctionIds.TryGetValue(f, out id))
			{
				id = s_Functions.Count;
				s_Functions.Add(f);
				s_FunctionIds[f] = id;
			}
			m_Lua.RawGetInteger(LuaRegistry.Index, m_Main.m_WrapperFactory);
			m_Lua.PushInteger(id);
			m_Lua.PushCClosure(s_Dispatch, 1);
			m_Lua.Call(1, 1);
		}

		private LuaRuntimeException ArgError(int narg, string expected)
		{
			return new LuaRuntimeException(string.Format("bad argument #{0} ({1} expected, got {2})",
				narg, expected, m_Lua.TypeName(m_Lua.Type(narg))));
		}

		private double CheckNumber(int narg, out long integer, out bool isInteger)
		{
			isInteger = m_Lua.IsInteger(narg);
			integer = isInteger ? m_Lua.ToInteger(narg) : 0;
			double? d = m_Lua.ToNumberX(narg);
			if (d == null)
			{
				throw ArgError(narg, "number");
			}
			return d.Value;
		}

		public int AbsIndex(int index) { return m_Lua.AbsIndex(index); }
		public void Pop(int n) { m_Lua.Pop(n); }
		public bool IsNoneOrNil(int index) { return m_Lua.IsNoneOrNil(index); }
		public bool IsTable(int index) { return m_Lua.IsTable(index); }
		public bool IsFunction(int index) { return m_Lua.IsFunction(index); }

		public void PushNil() { m_Lua.PushNil(); }
		public void PushBoolean(bool b) { m_Lua.PushBoolean(b); }
		public void PushInteger(int n) { m_Lua.PushInteger(n); }
		public void PushUnsigned(uint n) { m_Lua.PushInteger(n); }
		public void PushUInt64(ulong n) { m_Lua.PushInteger(unchecked((long)n)); }
		public void PushNumber(double n) { m_Lua.PushNumber(n); }

		public void PushString(string s)
		{
			if (s == null) m_Lua.PushNil();
			else m_Lua.PushString(s);
		}

		public void PushLightUserData(object o)
		{
			if (o == null)
			{
				m_Lua.PushNil();
				return;
			}
			object boxed;
			long id;
			if (s_UserDataIds.TryGetValue(o, out boxed))
			{
				id = (long)boxed;
			}
			else
			{
				id = s_NextUserDataId++;
				s_UserDataIds.Add(o, id);
				if (id % 256 == 0)
				{
					List<long> dead = new List<long>();
					foreach (KeyValuePair<long, WeakReference> kv in s_UserData)
						if (!kv.Value.IsAlive) dead.Add(kv.Key);
					foreach (long k in dead) s_UserData.Remove(k);
				}
				s_UserData[id] = new WeakReference(o);
			}
			m_Lua.PushLightUserData(new IntPtr(id));
		}

		public bool ToBoolean(int index) { return m_Lua.ToBoolean(index); }

		public int ToInteger(int index)
		{
			if (m_Lua.IsInteger(index)) return unchecked((int)m_Lua.ToInteger(index));
			double? d = m_Lua.ToNumberX(index);
			return d == null ? 0 : (int)d.Value;
		}

		public string ToString(int index) { return m_Lua.ToString(index, false); }

		public object ToUserData(int index)
		{
			WeakReference w;
			if (m_Lua.Type(index) == KeraLua.LuaType.LightUserData
				&& s_UserData.TryGetValue(m_Lua.ToUserData(index).ToInt64(), out w))
			{
				return w.Target;
			}
			return null;
		}

		/// <summary>A table comes back as a snapshot (LuaTable); strings, numbers (double), booleans and light user data as themselves.</summary>
		public object ToObject(int index)
		{
			return ReadValue(index, new Dictionary<IntPtr, LuaTable>()).OValue;
		}

		private TValue ReadValue(int index, Dictionary<IntPtr, LuaTable> seen)
		{
			TValue v = new TValue();
			KeraLua.LuaType type = m_Lua.Type(index);
			v.Tt = type == KeraLua.LuaType.None ? 0 : (int)type;
			switch (type)
			{
				case KeraLua.LuaType.Boolean:
					bool b = m_Lua.ToBoolean(index);
					v.NValue = b ? 1 : 0;
					v.UInt64Value = b ? 1UL : 0UL;
					v.OValue = b;
					break;
				case KeraLua.LuaType.Number:
					if (m_Lua.IsInteger(index))
					{
						long i = m_Lua.ToInteger(index);
						v.NValue = i;
						v.UInt64Value = unchecked((ulong)i);
					}
					else
					{
						v.NValue = m_Lua.ToNumber(index);
						v.UInt64Value = unchecked((ulong)(long)v.NValue);
					}
					v.OValue = v.NValue;
					break;
				case KeraLua.LuaType.String:
					v.OValue = m_Lua.ToString(index, false);
					break;
				case KeraLua.LuaType.Table:
					v.OValue = ReadTable(index, seen);
					break;
				case KeraLua.LuaType.LightUserData:
					v.OValue = ToUserData(index);
					break;
			}
			return v;
		}

		private LuaTable ReadTable(int index, Dictionary<IntPtr, LuaTable> seen)
		{
			index = m_Lua.AbsIndex(index);
			IntPtr p = m_Lua.ToPointer(index);
			LuaTable table;
			if (seen.TryGetValue(p, out table))
			{
				return table;
			}
			table = new LuaTable(m_Lua.RawLen(index));
			seen[p] = table;
			m_Lua.CheckStack(3);
			m_Lua.PushNil();
			while (m_Lua.Next(index))
			{
				TValue key = ReadValue(-2, seen);
				table.Add(key, ReadValue(-1, seen));
				m_Lua.Pop(1);
			}
			return table;
		}

		public int L_CheckInteger(int narg)
		{
			long i;
			bool isInteger;
			double d = CheckNumber(narg, out i, out isInteger);
			return isInteger ? unchecked((int)i) : (int)d;
		}

		public uint L_CheckUnsigned(int narg)
		{
			long i;
			bool isInteger;
			double d = CheckNumber(narg, out i, out isInteger);
			return isInteger ? unchecked((uint)i) : unchecked((uint)(long)d);
		}

		public ulong L_CheckUInt64(int narg)
		{
			long i;
			bool isInteger;
			double d = CheckNumber(narg, out i, out isInteger);
			if (isInteger) return unchecked((ulong)i);
			return d >= 0 ? (ulong)d : unchecked((ulong)(long)d);
		}

		public double L_CheckNumber(int narg)
		{
			long i;
			bool isInteger;
			return CheckNumber(narg, out i, out isInteger);
		}

		public string L_CheckString(int narg)
		{
			KeraLua.LuaType type = m_Lua.Type(narg);
			if (type != KeraLua.LuaType.String && type != KeraLua.LuaType.Number)
			{
				throw ArgError(narg, "string");
			}
			return m_Lua.ToString(narg, false);
		}

		/// <summary>Any value as text (as Lua's tostring); like Lua's luaL_tolstring it leaves the text on the stack.</summary>
		public string L_ToString(int index)
		{
			string s = m_Lua.ToString(index, true);
			m_Lua.PushString(s);
			return s;
		}

		public void GetField(int index, string key) { m_Lua.GetField(index, key); }
		public void SetField(int index, string key) { m_Lua.SetField(index, key); }
		public void GetGlobal(string name) { m_Lua.GetGlobal(name); }
		public void SetGlobal(string name) { m_Lua.SetGlobal(name); }
		public void RawGetI(int index, int n) { m_Lua.RawGetInteger(index, n); }
		public int L_Ref(int t) { return m_Lua.Ref((LuaRegistry)t); }

		public ThreadStatus L_LoadString(string s)
		{
			return (ThreadStatus)(int)m_Lua.LoadString(s, s);
		}

		public ThreadStatus L_DoString(string s)
		{
			ThreadStatus status = L_LoadString(s);
			if (status != ThreadStatus.LUA_OK)
			{
				return status;
			}
			return PCall(0, -1, 0);
		}

		public ThreadStatus PCall(int numArgs, int numResults, int errFunc)
		{
			return (ThreadStatus)(int)m_Lua.PCall(numArgs, numResults, errFunc);
		}

		public void L_OpenLibs() { m_Lua.OpenLibs(); }

		public void L_NewLib(NameFuncPair[] define)
		{
			m_Lua.CreateTable(0, define.Length);
			foreach (NameFuncPair pair in define)
			{
				PushCSharpFunction(pair.Func);
				m_Lua.SetField(-2, pair.Name);
			}
		}

		public void L_RequireF(string moduleName, CSharpFunctionDelegate openFunc, bool global)
		{
			m_Lua.GetSubTable((int)LuaRegistry.Index, "_LOADED");
			m_Lua.GetField(-1, moduleName);
			if (!m_Lua.ToBoolean(-1))
			{
				m_Lua.Pop(1);
				PushCSharpFunction(openFunc);
				m_Lua.PushString(moduleName);
				if (m_Lua.PCall(1, 1, 0) != LuaStatus.OK)
				{
					string message = m_Lua.ToString(-1, false);
					m_Lua.Pop(2);
					throw new LuaRuntimeException(message);
				}
				m_Lua.PushCopy(-1);
				m_Lua.SetField(-3, moduleName);
			}
			m_Lua.Remove(-2);
			if (global)
			{
				m_Lua.PushCopy(-1);
				m_Lua.SetGlobal(moduleName);
			}
		}

		/// <summary>Pushes the new thread, as Lua does; the thread itself stays alive while its ILuaState does.</summary>
		public ILuaState NewThread()
		{
			int deadRef;
			while (m_Main.m_DeadThreadRefs.TryDequeue(out deadRef))
			{
				m_Lua.Unref(LuaRegistry.Index, deadRef);
			}
			Lua thread = m_Lua.NewThread();
			m_Lua.PushCopy(-1);
			LuaState state = new LuaState(thread, m_Main);
			state.m_ThreadRef = m_Lua.Ref(LuaRegistry.Index);
			return state;
		}

		public ThreadStatus Resume(ILuaState from, int numArgs)
		{
			LuaState fromState = from as LuaState;
			return (ThreadStatus)(int)m_Lua.Resume(fromState == null ? null : fromState.m_Lua, numArgs);
		}

		/// <summary>Called as "return luaState.Yield(n)" from a C# function: the top n values are yielded when it returns.</summary>
		public int Yield(int numResults)
		{
			m_PendingYield = numResults;
			return -1;
		}
	}
}
