/*
 * Exposes visual effects to Lua: OpenLib builds a library table whose functions load effect
 * bundles, start effects and stop them through the EffectResourceDatabase and EffectManager
 * singletons. The PlayEffect variants return an integer effect id that Lua keeps and later passes
 * to StopEffect or StopEffect1. Bundle loading does nothing when EffectResourceDatabase.Me is
 * null.
 */
using UnityEngine;
using UniLua;

public static class EffectManager_forlua
{
	public const string LIB_NAME = "effect";
	public static int OpenLib(ILuaState luaState)
	{
        NameFuncPair[] array = new NameFuncPair[]{
            new NameFuncPair("LoadEffectBundle", lua_LoadEffectBundle),
			new NameFuncPair("PlayEffect", lua_PlayEffect),
			new NameFuncPair("PlayEffect1", lua_PlayEffect1),
			new NameFuncPair("PlayEffect2", lua_PlayEffect2),
			new NameFuncPair("StopEffect", lua_StopEffect),
			new NameFuncPair("StopEffect1", lua_StopEffect1),
			new NameFuncPair("StopAllEffect", lua_StopAllEffect)};
		
		// The new table stays on the stack and the return of 1 gives it to Lua as the library.
		luaState.L_NewLib(array);
		
        return 1;
    }
	
	//	Lua input: string , bool
	private static int lua_LoadEffectBundle(ILuaState luaState)
	{
		string BundleName = luaState.L_CheckString(1);
		bool bSceneObject = false;
        // The second argument is optional; absent or nil means false, and any other value follows
        // Lua truthiness.
        if (!luaState.IsNoneOrNil(2))
            bSceneObject = luaState.ToBoolean(2);
		
		if ( EffectResourceDatabase.Me != null )
			EffectResourceDatabase.Me.RequestAssetBundle(BundleName, bSceneObject );

		return 0;
	}
	
	//	Lua input: EffectName , Position(Vecter3)
	//	Lua output: EffectId
	private static int lua_PlayEffect(ILuaState luaState)
	{
		string EffectName = luaState.L_CheckString(1);

		float x	= (float)luaState.L_CheckNumber(2);
		float y = (float)luaState.L_CheckNumber(3);
		float z = (float)luaState.L_CheckNumber(4);
		// Arguments 2 to 4 form the world position; the id returned by the manager is pushed as
		// the single Lua result.
		int nEffectId = GameMain.Effect.EffectManager.Me.PlayEffect( EffectName, new Vector3( x, y, z ) );
		luaState.PushInteger(nEffectId);
        return 1;
	}
	
	//	Lua input: EffectName , Position(Vecter3), Rotation(Euler angles)
	//	Lua output: EffectId
	private static int lua_PlayEffect1(ILuaState luaState)
	{
		string EffectName = luaState.L_CheckString(1);

		float x	= (float)luaState.L_CheckNumber(2);
		float y = (float)luaState.L_CheckNumber(3);
		float z = (float)luaState.L_CheckNumber(4);
		
		float rx	= (float)luaState.L_CheckNumber(5);
		float ry	= (float)luaState.L_CheckNumber(6);
		float rz	= (float)luaState.L_CheckNumber(7);

		// Arguments 5 to 7 are Euler angles and are all required, as is the position before them.
		int nEffectId = GameMain.Effect.EffectManager.Me.PlayEffect( EffectName, new Vector3( x, y, z ), new Vector3(rx,ry,rz) );
		luaState.PushInteger( nEffectId );
        return 1;
	}
	
	//	Lua input: EffectName , Position(Vecter3), Rotation(Euler angles), Scale
	//	Lua output: EffectId
	private static int lua_PlayEffect2(ILuaState luaState)
	{
		string EffectName = luaState.L_CheckString(1);
		
		float x	= (float)luaState.L_CheckNumber(2);
		float y = (float)luaState.L_CheckNumber(3);
		float z = (float)luaState.L_CheckNumber(4);
		
		float rx	= (float)luaState.L_CheckNumber(5);
		float ry	= (float)luaState.L_CheckNumber(6);
		float rz	= (float)luaState.L_CheckNumber(7);
		
		float scale	= (float)luaState.L_CheckNumber(8);

		// The single scale number is applied uniformly, so a scale of 2 yields (2, 2, 2).
		int nEffectId = GameMain.Effect.EffectManager.Me.PlayEffect( EffectName, new Vector3( x, y, z ), new Vector3(rx,ry,rz), Vector3.one * scale );
		luaState.PushInteger( nEffectId );
        return 1;
	}
	
	//	Lua input: EffectId
	private static int lua_StopEffect(ILuaState luaState)
	{
		// The id is one previously returned by a PlayEffect variant.
		int nEffectId = luaState.L_CheckInteger(1);
		
		GameMain.Effect.EffectManager.Me.StopEffect( nEffectId );
		
		return 0;
	}
	
	//	Lua input: EffectId, Delay
	private static int lua_StopEffect1(ILuaState luaState)
	{
		int nEffectId = luaState.L_CheckInteger(1);
		
		// The delay is required here and is passed unchanged to the manager.
		float Delay	= (float)luaState.L_CheckNumber(2);
		
		GameMain.Effect.EffectManager.Me.StopEffect( nEffectId, Delay );
		
		return 0;
	}
	
	/// <summary>
	/// Takes no Lua arguments and returns none.
	/// </summary>
	private static int lua_StopAllEffect(ILuaState luaState)
	{
		GameMain.Effect.EffectManager.Me.StopAllEffect();
		
		return 0;
	}

}
