// Stand-in for UniLua (C# Lua): a Lua table as read by ILuaState.ToObject (a snapshot of its pairs at that moment).
using System.Collections.Generic;

namespace UniLua
{
	public class LuaTable
	{
		private readonly List<StkId> m_Keys = new List<StkId>();
		private readonly List<StkId> m_Values = new List<StkId>();
		private readonly Dictionary<object, int> m_Index = new Dictionary<object, int>();

		public int Length { get; private set; }

		internal LuaTable(int length)
		{
			Length = length;
		}

		internal void Add(TValue key, TValue value)
		{
			m_Index[KeyOf(key)] = m_Keys.Count;
			m_Keys.Add(new StkId { V = key });
			m_Values.Add(new StkId { V = value });
		}

		private static object KeyOf(TValue key)
		{
			return key.Tt == (int)LuaType.LUA_TNUMBER ? key.NValue : key.OValue;
		}

		private StkId Get(object key)
		{
			int i;
			return m_Index.TryGetValue(key, out i) ? m_Values[i] : new StkId();
		}

		/// <summary>The value at t[key]; a nil value when absent.</summary>
		public StkId GetInt(int key)
		{
			return Get((double)key);
		}

		/// <summary>The value at t[key]; a nil value when absent.</summary>
		public StkId GetStr(string key)
		{
			return Get(key);
		}

		/// <summary>Steps to the pair after key (the first pair when key is nil), as Lua's next does.</summary>
		public bool Next(StkId key, StkId val)
		{
			int pos = 0;
			if (key.V.Tt != (int)LuaType.LUA_TNIL)
			{
				object k = KeyOf(key.V);
				if (k == null || !m_Index.TryGetValue(k, out pos))
				{
					return false;
				}
				pos++;
			}
			if (pos >= m_Keys.Count)
			{
				return false;
			}
			key.V = m_Keys[pos].V;
			val.V = m_Values[pos].V;
			return true;
		}
	}
}
