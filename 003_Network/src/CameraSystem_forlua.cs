/*
 * Exposes camera control to Lua: OpenLib builds a library table of functions plus integer
 * camera-mode constants, and each lua_ function reads its arguments from the Lua stack and
 * forwards them to the SDCameraSystem.Me singleton. No function returns values to Lua, and when
 * the singleton is missing the call silently does nothing. The three mode functions validate their
 * argument before checking the singleton, so a bad argument raises a Lua error even without a
 * camera; the setters only read arguments once the singleton exists.
 */
using UnityEngine;
using UniLua;

public class CameraSystem_forlua
{
	public const string LIB_NAME = "camera";
    public static int OpenLib(ILuaState luaState)
    {
        NameFuncPair[] array = new NameFuncPair[]{
			new NameFuncPair("PushCameraMode", lua_PushCameraMode),
			new NameFuncPair("PopCameraMode", lua_PopCameraMode),
			new NameFuncPair("RemoveCameraMode", lua_RemoveCameraMode),
			new NameFuncPair("UpdateCamera", lua_UpdateCamera),
			new NameFuncPair("AddCameraCullMaskLayer", lua_AddCameraCullMaskLayer),
			new NameFuncPair("SetVehiclePosition", lua_SetVehiclePosition),
			new NameFuncPair("SetPillarHeight", lua_SetPillarHeight),
			new NameFuncPair("SetPoleLength", lua_SetPoleLength),
			new NameFuncPair("SetPoleYawAngle", lua_SetPoleYawAngle),
			new NameFuncPair("SetPolePitchAngle", lua_SetPolePitchAngle),
			new NameFuncPair("SetHangOffset", lua_SetHangOffset),
			new NameFuncPair("SetCameraYawAngle", lua_SetCameraYawAngle),
			new NameFuncPair("SetCameraPitchAngle", lua_SetCameraPitchAngle),
			new NameFuncPair("SetCameraRollAngle", lua_SetCameraRollAngle)
		};

		// L_NewLib leaves the new table on top of the stack, so each constant below is pushed at
		// -1 and stored into the table at -2, with SetField popping the pushed value.
		luaState.L_NewLib(array);
		
		//Push CameraMode Enum
		luaState.PushInteger(1);
		luaState.SetField(-2, "FollowMainPlayer");
		luaState.PushInteger(2);
		luaState.SetField (-2, "FollowSpecEntity");
		luaState.PushInteger (30);
		luaState.SetField (-2, "SpecSceneCameraSetup");
		luaState.PushInteger(100);
		luaState.SetField (-2, "OperaCamera");
		// Returning 1 hands the table left on the stack back to Lua as the library value.
		return 1;
    }
	
	//	lua input: int
	static int lua_PushCameraMode(ILuaState luaState)
	{
		int CameraMode = luaState.L_CheckInteger(1);
		// Mode 0 is ignored; any other integer is cast to SDCameraMode unchecked, so Lua should
		// pass one of the constants registered in OpenLib.
		if(CameraMode != 0 && SDCameraSystem.Me)
		{
			SDCameraSystem.Me.PushCameraMode ((SDCameraMode)CameraMode);
		}
		return 0;
	}
	
	//	lua input: int
	static int lua_PopCameraMode(ILuaState luaState)
	{
		int CameraMode = luaState.L_CheckInteger(1);
		if(CameraMode != 0 && SDCameraSystem.Me)
		{
			SDCameraSystem.Me.PopCameraMode ((SDCameraMode)CameraMode);
		}
		return 0;
	}
	
	//	lua input: int
	static int lua_RemoveCameraMode(ILuaState luaState)
	{
		int CameraMode = luaState.L_CheckInteger(1);
		if(CameraMode != 0 && SDCameraSystem.Me)
		{
			SDCameraSystem.Me.RemoveCameraMode((SDCameraMode)CameraMode);
		}
		return 0;
	}
	
	//	lua input: bool (optional)
	static int lua_UpdateCamera(ILuaState luaState)
	{
		if(SDCameraSystem.Me)
		{
			bool bForceSetup = false;
			// An absent or nil argument keeps false; otherwise Lua truthiness applies, so any
			// value but false or nil, including 0, forces setup.
			if(!luaState.IsNoneOrNil(1))
			{
				bForceSetup = luaState.ToBoolean (1);
			}
			SDCameraSystem.Me.UpdateCamera(bForceSetup);
		}
		return 0;
	}
	
	//	lua input: string
	static int lua_AddCameraCullMaskLayer(ILuaState luaState)
	{
		// Both the singleton and its m_RealCamera must exist; if not, the layer name is never
		// read.
		if(SDCameraSystem.Me && SDCameraSystem.Me.m_RealCamera)
		{
			string LayerName = luaState.L_CheckString (1);
			// OR only adds the layer's bits to the current mask, so existing layers stay visible
			// and repeating a name changes nothing.
			SDCameraSystem.Me.m_RealCamera.cullingMask |= LayerDefine.MakeMask(LayerName);
		}
		return 0;
	}
	
	//	lua input: float, float, float
	static int lua_SetVehiclePosition(ILuaState luaState)
	{
		if(SDCameraSystem.Me)
		{
			Vector3 InPos = new Vector3();
			// Arguments 1 to 3 are x, y and z in that order, each Lua number narrowed to float.
			InPos.x = (float)luaState.L_CheckNumber(1);
			InPos.y = (float)luaState.L_CheckNumber(2);
			InPos.z = (float)luaState.L_CheckNumber(3);
			SDCameraSystem.Me.CameraVehiclePosition = InPos;
		}
		return 0;
	}
	
	//	lua input: float
	static int lua_SetPillarHeight(ILuaState luaState)
	{
		if(SDCameraSystem.Me)
		{
			float InHeight = (float)luaState.L_CheckNumber(1);
			// The setters below follow the same pattern: one required number, narrowed to float,
			// stored on the singleton.
			SDCameraSystem.Me.PillarHeight = InHeight;
		}
		return 0;
	}
	
	//	lua input: float
	static int lua_SetPoleLength(ILuaState luaState)
	{
		if(SDCameraSystem.Me)
		{
			float InLength = (float)luaState.L_CheckNumber(1);
			SDCameraSystem.Me.PoleLength = InLength;
		}
		return 0;
	}
	
	//	lua input: float
	static int lua_SetPoleYawAngle(ILuaState luaState)
	{
		if(SDCameraSystem.Me)
		{
			float InAngle = (float)luaState.L_CheckNumber(1);
			SDCameraSystem.Me.PoleYawAngle = InAngle;
		}
		return 0;
	}
	
	//	lua input: float
	static int lua_SetPolePitchAngle(ILuaState luaState)
	{
		if(SDCameraSystem.Me)
		{
			float InAngle = (float)luaState.L_CheckNumber(1);
			SDCameraSystem.Me.PolePitchAngle = InAngle;
		}
		return 0;
	}
	
	//	lua input: float
	static int lua_SetHangOffset(ILuaState luaState)
	{
		if(SDCameraSystem.Me)
		{
			float InValue = (float)luaState.L_CheckNumber(1);
			SDCameraSystem.Me.HangOffset = InValue;
		}
		return 0;
	}
	
	//	lua input: float
	static int lua_SetCameraYawAngle(ILuaState luaState)
	{
		if(SDCameraSystem.Me)
		{
			float InAngle = (float)luaState.L_CheckNumber(1);
			SDCameraSystem.Me.CameraYawAngle = InAngle;
		}
		return 0;
	}
	
	//	lua input: float
	static int lua_SetCameraPitchAngle(ILuaState luaState)
	{
		if(SDCameraSystem.Me)
		{
			float InAngle = (float)luaState.L_CheckNumber(1);
			SDCameraSystem.Me.CameraPitchAngle = InAngle;
		}
		return 0;
	}
	
	//	lua input: float
	static int lua_SetCameraRollAngle(ILuaState luaState)
	{
		if(SDCameraSystem.Me)
		{
			float InAngle = (float)luaState.L_CheckNumber(1);
			SDCameraSystem.Me.CameraRollAngle = InAngle;
		}
		return 0;
	}

}
