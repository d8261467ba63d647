// Stand-in for the NGUI library (the game's NGUIX build of it): NGUIX_AtlasHandle, the hooks through which
// UISprite.requestAtlas finds a loaded atlas by name or asks the game to load it.
using System.Collections.Generic;

public static class NGUIX_AtlasHandle
{
	public delegate UIAtlas GetAtlasHandle(string atlasName);
	public delegate void ResponesAtlasLoad(string atlasName, UIAtlas atlas);
	public delegate void RequestAtlasHandle(string atlasName, ResponesAtlasLoad onLoad);

	static List<GetAtlasHandle> ms_Handles = new List<GetAtlasHandle>();
	public static RequestAtlasHandle ms_RequestHandle;

	public static void AddHandle(GetAtlasHandle handle)
	{
		if (handle != null && !ms_Handles.Contains(handle)) ms_Handles.Add(handle);
	}

	public static UIAtlas GetAtlas(string atlasName)
	{
		foreach (GetAtlasHandle h in ms_Handles)
		{
			UIAtlas atlas = h(atlasName);
			if (atlas != null) return atlas;
		}
		return null;
	}

	// The atlas when it is loaded, otherwise null; onLoad is called at once or when the game has loaded it.
	public static void Request(string atlasName, ResponesAtlasLoad onLoad)
	{
		UIAtlas atlas = GetAtlas(atlasName);
		if (atlas != null) onLoad(atlasName, atlas);
		else if (ms_RequestHandle != null) ms_RequestHandle(atlasName, onLoad);
	}
}
