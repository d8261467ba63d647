/*
 * Gives Lua a library table whose single handler, SendCommand, reads a sequence value, a command
 * number and an optional XML-format string from the stack and returns no results.
 */
using UnityEngine;
using UniLua;



public static class Network_forlua
{
    
    public const string LIB_NAME = "net";
    
    public static int OpenLib(ILuaState luaState)
    {
        NameFuncPair[] array = new NameFuncPair[]
		{
            new NameFuncPair("SendCommand",				lua_SendCommand),
		};
        
        luaState.L_NewLib(array);
        
        return 1;
    }


    static int lua_SendCommand(ILuaState luaState)
    {
        int iCommon = luaState.L_CheckInteger(1);//序列值
        int iCmd = luaState.L_CheckInteger(2);

        // IsNoneOrNil lets argument 3 be omitted or nil; only a present value is passed to
        // L_CheckString.
        if (!luaState.IsNoneOrNil(3))//这个值可以为空
        {
            string strXml = luaState.L_CheckString(3);//xml格式字符串
        }
        

        return 0;
    }

}
