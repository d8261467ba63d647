/*
 * Actions a trigger runs when fired: the base done and remove do nothing, the callback variant
 * invokes each listed delegate, and the script variant starts a new Lua coroutine on its stored
 * script text.
 */
using UnityEngine;
using System.Collections.Generic;

public class TriggerAction
{
	public virtual void done()
	{}

	public virtual void remove()
	{}
}

public class TriggerActionWithCallback : TriggerAction
{
	public delegate void TriggerActionCallback();
	public List<TriggerActionCallback> list = new List<TriggerActionCallback>();

	public override void done()
	{
		foreach (TriggerActionCallback cb in list)
		{
			// An exception from one callback is discarded, so the remaining callbacks still run.
			try
			{
				cb();
			}
			catch (System.Exception)
			{
			}
		}
	}
}

public class TriggerActionScript : TriggerAction
{
	public string m_Lua = "";

	public void SetLuaString(string lua)
	{
		m_Lua = lua;
	}

	public void SetLuaFile(string lua_url)
	{
		m_Lua = UniLuaUtil.GetScript(lua_url);
	}

	public override void done()
	{
		if (string.IsNullOrEmpty(m_Lua))
		{
			return;
		}

		UniLuaCSharpCoroutine co = new UniLuaCSharpCoroutine();
		co.Start1(m_Lua);
	}
}
