using System.Collections;
using System.Text;
using UnityEngine;
using Xunit;

// The Lua layer: scripts come from the script package (the packaged one under Assets, or a
// downloaded copy as after an update), the global state opens the game's libraries, and modules
// and coroutines run on it.
public partial class LuaPlatformTests
{
	const string ScriptPackage = "script/all_scrpt_in_one.package";

	static void RunLoad(IEnumerator load)
	{
		while (load.MoveNext())
		{
			WWW www = load.Current as WWW;
			if (www != null)
				UnityPlayer.RunUntil(() => www.isDone, 5f);
		}
	}

	// The game's start of the Lua layer: load the scripts, then the global state and its libraries.
	static void StartLua()
	{
		UniLuaUtil.DestroyGlobalLua();
		RunLoad(UniLuaUtil.LoadAllScript());
		UniLuaUtil.CreateLuaStateAndOpenAllLib();
	}

	// A downloaded script package (name, source pairs), read instead of the packaged one.
	static void StartLuaWithDownloaded(params string[] scripts)
	{
		DataPackage pack = new DataPackage(DataPackage.CompressMode.Gzip);
		for (int i = 0; i < scripts.Length; i += 2)
			pack.WriteDataBlock(Encoding.UTF8.GetBytes(scripts[i + 1]), scripts[i]);
		System.IO.Directory.CreateDirectory(ResManager.AndroidResPathRoot + "script");
		pack.SaveToFile(ResManager.AndroidResPathRoot + ScriptPackage);
		ResManager.AddResInfo(ScriptPackage, true);
		try { StartLua(); }
		finally { ResManager.AddResInfo(ScriptPackage, false); }
	}

	// The NPC logic script the single-player instance's NPCs run, as the packaged scripts ship it.
	[Fact]
	public void NpcLogicModule_FromThePackagedScripts_ListsItsHooks()
	{
		StartLua();

		UniLuaCSharpModule npc = ServerScript.GameNpcScript.GetNpcModule(3005);

		Assert.NotNull(npc);
		Assert.True(npc.HasMethod(ServerScript.GameNpcScript.ScriptFunc_Init));
		Assert.True(npc.HasMethod(ServerScript.GameNpcScript.ScriptFunc_Die));
		Assert.Same(npc, ServerScript.GameNpcScript.GetNpcModule(3005));
	}

	[Fact]
	public void Module_CallsItsListedFunctionsAndTheGameLibraries()
	{
		StartLuaWithDownloaded("test/calc.lua",
			"local m = { FUNCTION_LIST = 'Add|Greet|IsZero|Libs' }\n" +
			"function m.Add(a, b) return a + b end\n" +
			"function m.Greet(name) return 'hello ' .. name end\n" +
			"function m.IsZero(n) return util.UInt64IsZero(n) end\n" +
			"function m.Libs()\n" +
			"  net.SendCommand(1, 2, '<x/>')\n" +
			"  return camera.OperaCamera + item.GetItemQuality(999999)\n" +
			"end\n" +
			"return m\n");

		UniLuaCSharpModule m = UniLuaCSharpModule.Find("test/calc.lua");

		Assert.Equal(5, m.CallMethodRet<int, int, int>("Add", 2, 3));
		Assert.Equal(13, m.CallMethodRet<int, int, int>("Add", 10, 3));
		Assert.Equal("hello bob", m.CallMethodRet<string, string>("Greet", "bob"));
		Assert.True(m.CallMethodRet<bool, ulong>("IsZero", 0UL));
		Assert.False(m.CallMethodRet<bool, ulong>("IsZero", 7UL));
		Assert.Equal(100, m.CallMethodRet<int>("Libs"));
	}

	// Rules: a script that does not load, or gives no module table, is no module (and stays so);
	// a function left out of FUNCTION_LIST or missing is not called and gives the default.
	[Fact]
	public void Module_ThatFailsToLoad_OrMissingFunction()
	{
		StartLuaWithDownloaded(
			"test/broken.lua", "return {",
			"test/notable.lua", "return 1",
			"test/part.lua", "local m = { FUNCTION_LIST = 'One|Two' } function m.One() return 1 end function m.Three() return 3 end return m");

		Assert.Null(UniLuaCSharpModule.Find("test/broken.lua"));
		Assert.Null(UniLuaCSharpModule.Find("test/notable.lua"));
		Assert.Null(UniLuaCSharpModule.Find("test/absent.lua"));
		UniLuaCSharpModule m = UniLuaCSharpModule.Find("test/part.lua");
		Assert.True(m.HasMethod("One"));
		Assert.False(m.HasMethod("Two"));
		Assert.False(m.HasMethod("Three"));
		Assert.Equal(0, m.CallMethodRet<int>("Three"));
		Assert.Equal(1, m.CallMethodRet<int>("One"));
	}

	// Rule: a library function given an argument of the wrong type raises a Lua error, which the
	// script can catch; uncaught it fails the call, which then gives the default.
	[Fact]
	public void WrongArgumentType_RaisesALuaError()
	{
		StartLuaWithDownloaded("test/args.lua",
			"local m = { FUNCTION_LIST = 'Caught|Uncaught' }\n" +
			"function m.Caught() local ok, err = pcall(util.UInt64IsZero, 'abc') return err end\n" +
			"function m.Uncaught() return util.UInt64IsZero({}) end\n" +
			"return m\n");
		UniLuaCSharpModule m = UniLuaCSharpModule.Find("test/args.lua");

		Assert.Contains("bad argument #1 (number expected, got string)", m.CallMethodRet<string>("Caught"));
		Assert.False(m.CallMethodRet<bool>("Uncaught"));
	}

	// A script run as a coroutine: util.Sleep yields its wait and Execute resumes it once the wait
	// is over; util.Exit ends the script where it stands.
	[Fact]
	public void Coroutine_SleepsAndResumes_AndExits()
	{
		StartLua();
		var co = new UniLuaCSharpCoroutine();

		Assert.True(co.Start1("step = 1 util.Sleep(0) step = 2 util.Sleep(60000) step = 3"));
		Assert.Equal(1, Global("step"));
		Assert.True(co.Execute());
		Assert.Equal(2, Global("step"));
		Assert.True(co.IsSuspend);
		Assert.True(co.Execute());
		Assert.Equal(2, Global("step"));

		Assert.False(new UniLuaCSharpCoroutine().Start1("step = 5 util.Exit() step = 6"));
		Assert.Equal(5, Global("step"));
		Assert.False(new UniLuaCSharpCoroutine().Start1("util.Sleep("));
	}

	// A timeline's Lua action runs its script from the package with the action's variables as
	// globals and lasts until the script ends; an action whose script is missing ends at once.
	[Fact]
	public void TimelineLuaAction_RunsItsScriptWithItsVariables()
	{
		StartLuaWithDownloaded("timeline/gate.lua", "total = count * 2 util.Sleep(0) done = name == 'gate' and 1 or 0");
		var action = new SD_Action_LuaCoroutine { LuaUrl = "timeline/gate.lua", m_FreezeTimeline = false };
		action.IntVariable.Add(new SDIntegerProperty { PropertyName = "count", PropertyValue = 21 });
		action.StringVariable.Add(new SDStringProperty { PropertyName = "name", PropertyValue = "gate" });

		action.start();
		Assert.Equal(-1f, action.Duration);
		Assert.Equal(42, Global("total"));
		Assert.False(action.tick());
		Assert.Equal(1, Global("done"));

		var missing = new SD_Action_LuaCoroutine { LuaUrl = "timeline/absent.lua", m_FreezeTimeline = false };
		missing.start();
		Assert.Equal(0f, missing.Duration);
		Assert.False(missing.tick());
	}

	// An NPC's AI script hears its death once: a revival (dead state cleared) calls no death hook.
	[Fact]
	public void NpcAiScript_DeathHookRunsOnDeath_NotOnRevival()
	{
		StartLuaWithDownloaded("test/npcai.lua",
			"local m = { FUNCTION_LIST = 'on_npc_dead' }\n" +
			"deaths = 0\n" +
			"function m.on_npc_dead(id) deaths = deaths + 1 end\n" +
			"return m\n");
		GameObject npc = new GameObject("Npc");
		EntityCreator.AddCommonComponent(npc, EntityUtil.MakeEntityID(SceneEntryType.SceneEntry_NPC, 531));
		EntityBaseComponent entity = npc.GetComponent<EntityBaseComponent>();
		npc.AddComponent<EntityNpcAiConditionComponent>();
		EntityUtil.PreInitEntity(npc);
		entity.SetValueT<string>(EntityPropertyID.AiScriptUrl, "test/npcai.lua");
		EntityUtil.InitEntity(npc);

		entity.SetEntityState(EntityStateIndex.ES_DEAD, true);
		Assert.Equal(1, Global("deaths"));
		entity.SetEntityState(EntityStateIndex.ES_DEAD, false);
		Assert.Equal(1, Global("deaths"));
	}

	static int Global(string name)
	{
		UniLua.ILuaState l = UniLuaUtil.GlobalLuaState;
		l.GetGlobal(name);
		int v = l.ToInteger(-1);
		l.Pop(1);
		return v;
	}

	class CurveRecord
	{
		public int id;
		public AnimationCurve curve;
	}

	// Records such as timelines are written to Lua text and read back from a Lua table; a curve
	// goes through MyAnimationCurve.
	[Fact]
	public void Record_ToLuaTextAndBack()
	{
		var record = new CurveRecord { id = 7, curve = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(2f, 5f, 0.5f, 0f)) };
		UniLua.ILuaState l = UniLua.LuaAPI.NewState();
		Assert.Equal(UniLua.ThreadStatus.LUA_OK, l.L_DoString("return " + UniLuaUtil.ObjectToLuaString(record)));

		object back = new CurveRecord();
		UniLuaUtil.ObjectFromLuaTable(ref back, l.ToObject(-1) as UniLua.LuaTable);

		CurveRecord read = (CurveRecord)back;
		Assert.Equal(7, read.id);
		Assert.Equal(2, read.curve.length);
		Assert.Equal(0.5f, read.curve[1].inTangent);
		Assert.Equal(record.curve.Evaluate(1f), read.curve.Evaluate(1f));
	}
}
