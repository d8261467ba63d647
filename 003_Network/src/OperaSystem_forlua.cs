/*
 * Lets Lua drive the SDOperaSystem singleton: start or stop an opera by integer id, start one
 * after a delay through a one-shot UtilGlobalTimer, and freeze or unfreeze a timeline found by
 * name. An id of 0 or an empty name is ignored, and every handler returns no results to Lua.
 */
using UnityEngine;
using UniLua;



public static class OperaSystem_forlua
{
    public const string LIB_NAME = "opera";

    public static int OpenLib(ILuaState luaState)
    {
        NameFuncPair[] array = new NameFuncPair[]
		{
            new NameFuncPair("StartOpera",                              lua_StartOpera),
            new NameFuncPair("StartOperaDelay",                         lua_StartOperaDelay),
            new NameFuncPair("StopOpera",                               lua_StopOpera),
            new NameFuncPair("FreezeTimeline",				            lua_FreezeTimeline),
            new NameFuncPair("UnFreezeTimeline",				        lua_UnFreezeTimeline),
		};

        luaState.L_NewLib(array);

        return 1;
    }

    static int lua_StartOpera(ILuaState luaState)
    {
        int opera_id = luaState.L_CheckInteger(1);
        // An id of 0 is treated as no opera and skipped.
        if (0 != opera_id)
        {
            TSingleton<SDOperaSystem>.Me.startOpera(opera_id);
        }
        return 0;
    }

    static int lua_StartOperaDelay(ILuaState luaState)
    {
        int opera_id = luaState.L_CheckInteger(1);
        float delay_time = (float)luaState.L_CheckNumber(2);
        // When the timer singleton does not exist, nothing is scheduled and the opera does not
        // start; there is no fallback to starting it at once.
        if (0 != opera_id && null != TSingletonX<UtilGlobalTimer>.Me)
        {
            // The lambda captures opera_id, and the SDOperaSystem singleton is resolved only when
            // the timer fires; delay_time is passed in whatever unit AddOnceTimer uses.
            TSingletonX<UtilGlobalTimer>.Me.AddOnceTimer(delay_time, () =>
            {
                TSingleton<SDOperaSystem>.Me.startOpera(opera_id);
            }, false);
        }
        return 0;
    }

    static int lua_StopOpera(ILuaState luaState)
    {
        int opera_id = luaState.L_CheckInteger(1);
        if (0 != opera_id)
        {
            TSingleton<SDOperaSystem>.Me.stopOpera(opera_id);
        }
        return 0;
    }

    static int lua_FreezeTimeline(ILuaState luaState)
    {
        string timeline_name = luaState.L_CheckString(1);
        if (!string.IsNullOrEmpty(timeline_name))
        {
            SD_Timeline timeLine = TSingleton<SDOperaSystem>.Me.findTimeline(timeline_name);
            // The truth test skips the call when no timeline with that name was found.
            if (timeLine)
            {
                timeLine.Freeze();
            }
        }
        return 0;
    }

    static int lua_UnFreezeTimeline(ILuaState luaState)
    {
        string timeline_name = luaState.L_CheckString(1);
        if (!string.IsNullOrEmpty(timeline_name))
        {
            // Same lookup as FreezeTimeline; a name that finds nothing is ignored.
            SD_Timeline timeLine = TSingleton<SDOperaSystem>.Me.findTimeline(timeline_name);
            if (timeLine)
            {
                timeLine.UnFreeze();
            }
        }
        return 0;
    }
}
