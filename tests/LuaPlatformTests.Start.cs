using System;
using System.Reflection;
using UnityEngine;
using Xunit;

// The Lua layer of the started program: MainObject, added to the first scene's root as the boot adds
// it, loads the packaged scripts and opens the game's libraries in the global state (it also starts
// the offline server on its port, hence the Network collection).
[Collection("Network")]
public class LuaStartTests : IDisposable
{
	public void Dispose()
	{
		UnityPlayer.Reset();
		MainObject.Me = null;
	}

	// An NPC's death runs its logic script's Die hook (ServerNpcLogic_Death): the packaged logic of the
	// first instance's goblins (NpcProperty 3005) resumes every paused NPC AI through the game_npc library.
	[Fact]
	public void StartedProgram_NpcDeathHookResumesTheNpcAiThroughTheGameLibrary()
	{
		// A new run of the program: no Lua state, no modules yet.
		UnityPlayer.Reset();
		UniLuaUtil.DestroyGlobalLua();
		((System.Collections.IDictionary)typeof(UniLuaCSharpModule).GetField("ModuleList", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
		// The first scene, with MainObject added as the boot adds it once GameMain is loaded.
		GameObject main = FirstScene.Create();
		UnityEngine.Object.DestroyImmediate(main.GetComponent<ResourcePrepare>());
		main.AddComponent<MainObject>();
		Assert.True(UnityPlayer.RunUntil(() => UniLuaUtil.GetScript("server/npc/3005.lua") != null, 5f));

		// A paused NPC of the single-player server (its logic component holds the pause, as
		// GameNpcManager.CreateServerAiNpc builds it).
		GameObject npc = new GameObject("Npc");
		EntityCreator.CreateNpc(npc, EntityUtil.MakeEntityID(SceneEntryType.SceneEntry_NPC, 7));
		npc.AddComponent<EntityNpcServerLogicComponent>();
		EntityUtil.PreInitEntity(npc);
		EntityBaseComponent entity = npc.GetComponent<EntityBaseComponent>();
		entity.SetValueT("NpcAiPause", true);
		try
		{
			ServerScript.GameNpcScript.GetNpcModule(3005).CallMethod("Die", 42UL, entity.EntityID);

			Assert.False(entity.GetValueT("NpcAiPause", true));
		}
		finally
		{
			EntityManager.Me.DestroyAllEntity(true);
		}
	}
}
