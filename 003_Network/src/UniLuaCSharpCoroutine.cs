/*
 * Runs a Lua script as a coroutine on a new thread of the shared global Lua state; each time the
 * script yields it hands back a wait in milliseconds before the next step. Start fetches the
 * script text by URL, Start1 takes the text directly, and both publish this object as a global and
 * run the script to its first yield. The owner then advances it either by calling Execute
 * repeatedly, which returns true while the script is alive, or by running Execute1 as a Unity
 * coroutine. Suspend and Resume toggle a flag both paths honour, and a null luaState means the
 * script has finished or was stopped.
 */
using System;
using System.Collections;
using UniLua;
using UnityEngine;

public class UniLuaCSharpCoroutine
{
    /// <summary>
    /// Name of the Lua global through which the script receives this object as light userdata.
    /// </summary>
    public const string CSharpCoroutine = "CSharpCoroutine";
    /// <summary>
    /// Callback run on the new thread before the first resume, for setting script globals.
    /// </summary>
    public delegate void OnSetLuaGlobal(ILuaState luaState);
    protected ILuaState luaState;
    /// <summary>
    /// Wait in milliseconds from the last yield; a positive value means a wait is pending.
    /// </summary>
    protected int m_WaitMilliSecond;
    protected bool m_ForceSuspend;
    protected string m_LuaUrl = "";
    /// <summary>
    /// Util.systemTime, in seconds, when the pending wait began; -1 means none.
    /// </summary>
    protected double m_LastYieldTime = -1;

    public bool Start(string lua_url)
    {
        return Start(lua_url, null);
    }

    public bool Start(string lua_url, OnSetLuaGlobal on_set_global)
    {
        m_LuaUrl = lua_url;
        // An empty script text makes Start1 return false.
        string lua = UniLuaUtil.GetScript(m_LuaUrl);
        return Start1(lua, on_set_global);
    }

    public bool Start1(string lua)
    {
        return Start1(lua, null);
    }

    public bool Start1(string lua, OnSetLuaGlobal on_set_global)
    {
        try
        {
            if (string.IsNullOrEmpty(lua))
                return false;

            luaState = UniLuaUtil.GlobalLuaState.NewThread();
            // NewThread pushes the new thread onto the global state's stack; the Pop removes that
            // value so the global stack does not grow with each start.
            UniLuaUtil.GlobalLuaState.Pop(1);

            // Compiling leaves the chunk as a function on the thread's stack, which the first
            // Resume runs; a syntax error makes the start fail.
            ThreadStatus ret = luaState.L_LoadString(lua);
            if (ret != ThreadStatus.LUA_OK)
            {
                luaState = null;
                return false;
            }

            if (on_set_global != null)
            {
                on_set_global(luaState);
            }

            luaState.PushLightUserData(this);
            // Globals live in the table shared with the main state, so starting another coroutine
            // replaces this value for every script.
            luaState.SetGlobal(CSharpCoroutine);

            try
            {
                // An exception is swallowed here; ret then still holds LUA_OK from loading, so the
                // LUA_OK branch below drops the thread and returns false.
                ret = luaState.Resume(null, 0);
            }
            catch (System.Exception )
            {
            }

            if (ThreadStatus.LUA_YIELD == ret)
            {
                // The yielded value on top of the stack is read as the wait; a yield of 0 or less
                // stores no timestamp, so the next step runs without waiting.
                m_WaitMilliSecond = luaState.L_CheckInteger(-1);
                if (m_WaitMilliSecond > 0)
                {
                    m_LastYieldTime = Util.systemTime;
                }
                // True means the script is alive and waiting for Execute or Execute1.
                return true;
            }
            else if (ret == ThreadStatus.LUA_OK)
            {
                // The script ran to its end without yielding, so nothing is left to resume.
                luaState = null;
                return false;
            }
            else
            {
                luaState = null;
                return false;
            }
        }
        catch (System.Exception )
        {
            luaState = null;
            return false;
        }
    }

    public void Suspend()
    {
        m_ForceSuspend = true;
    }

    public void Resume()
    {
        m_ForceSuspend = false;
    }

    public bool Execute()
    {
        if (null == luaState)
        {
            return false;
        }
        if (m_ForceSuspend)
        {
            return true;
        }
        if (m_LastYieldTime > 0 && m_WaitMilliSecond > 0)
        {
            // Example: a yield of 1500 at systemTime 100.0 keeps returning true until systemTime
            // reaches 101.5.
            if (Util.systemTime < m_LastYieldTime + (m_WaitMilliSecond / 1000.0))
            {
                return true;
            }
            // Clearing both values marks the wait as done before the script is resumed.
            m_LastYieldTime = -1.0f;
            m_WaitMilliSecond = 0;
        }

        try
        {
            ThreadStatus ret = luaState.Resume(null, 0);
            // Guards against Stop having been called while the script ran.
            if (null == luaState)
            {
                return false;
            }
            if (ThreadStatus.LUA_YIELD == ret)
            {
                m_WaitMilliSecond = luaState.L_CheckInteger(-1);
                if (m_WaitMilliSecond > 0)
                {
                    m_LastYieldTime = Util.systemTime;
                }
                return true;
            }
            else if (ret != ThreadStatus.LUA_OK)
            {
                // Logs the script URL, empty when Start1 was called directly, and the error
                // message the failed resume left on top of the stack.
                Debug.LogError(m_LuaUrl + "\n" + luaState.ToString(-1));
            }
        }
        catch (System.Exception ex)
        {
            UnityEngine.Debug.LogException(ex);
        }
        // Reached after completion, an error or an exception; later calls then return false at the
        // null check.
        luaState = null;
        return false;
    }

    public delegate void OnExecute1Finished();

    /// <summary>
    /// Alternative to polling Execute: loops until the script ends, errors or is stopped, then
    /// calls the callback.
    /// </summary>
    public IEnumerator Execute1(OnExecute1Finished onFished)
    {
        while (null != luaState)
        {
            while (m_ForceSuspend)
            {
                // A suspended script is rechecked every half second.
                yield return new WaitForSeconds(0.5f);
            }
            while (m_WaitMilliSecond > 0)
            {
                // WaitForSeconds uses Unity's scaled game time rather than Util.systemTime, so
                // Time.timeScale stretches these waits.
                yield return new WaitForSeconds(m_WaitMilliSecond / 1000.0f);
                m_WaitMilliSecond = 0;
                m_LastYieldTime = -1.0f;
            }

            try
            {
                ThreadStatus ret = luaState.Resume(null, 0);
                if (null == luaState)
                {
                    break;
                }
                // Both normal completion and a Lua error end the loop here, without logging.
                if (ret != ThreadStatus.LUA_YIELD)
                {
                    luaState = null;
                    break;
                }
                m_WaitMilliSecond = luaState.L_CheckInteger(-1);
                if (m_WaitMilliSecond > 0)
                {
                    m_LastYieldTime = Util.systemTime;
                }
            }
            catch (System.Exception )
            {
                luaState = null;
                break;
            }
        }
        // The callback runs however the loop ended.
        if (null != onFished)
        {
            onFished();
        }
    }

    /// <summary>
    /// Resets all wait and suspend state and drops the thread, so Execute returns false and
    /// Execute1 leaves its loop.
    /// </summary>
    public void Stop()
    {
        m_ForceSuspend = false;
        m_WaitMilliSecond = 0;
        m_LastYieldTime = -1;
        luaState = null;
    }

    public bool IsForceSuspend
    {
        get { return m_ForceSuspend; }
    }

    /// <summary>
    /// Also true while a positive wait is stored; on the Execute path the wait is cleared only when
    /// Execute runs after the deadline, so this stays true until then.
    /// </summary>
    public bool IsSuspend
    {
        get
        {
            if (m_ForceSuspend)
                return true;
            return m_WaitMilliSecond > 0;
        }
    }
}
