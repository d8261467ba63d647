using System;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

// A client-run single-player instance as a player goes through it: offline login (the channel
// setting single_simulate serves the game from the program's GameServerSimulator) to the town, the
// world map's instance and its details panel, entering, the instance's own server spawning its
// monsters with their AI, the fight with the skill buttons, the end and its result panel, and back
// to town. The game plays in an application domain of its own where the GameMain
// the boot loads from bytes is the only one; the tests share one session (one domain, logged in
// once), each starting and ending in town.
[Collection("Network")]
public partial class InstanceRunTests : IClassFixture<InstanceRunTests.Session>
{
	readonly Game m_Game;

	public InstanceRunTests(Session session)
	{
		m_Game = session.Game;
		Assert.True(m_Game.InTown(), m_Game.Dump());
	}

	public class Session : IDisposable
	{
		static readonly string Bin = Path.Combine(Path.GetTempPath(), "instance-tests-bin-" + System.Diagnostics.Process.GetCurrentProcess().Id);
		readonly AppDomain m_Domain;
		public readonly Game Game;

		public Session()
		{
			Environment.SetEnvironmentVariable("UNITY_ASSETS", Application.dataPath);
			Directory.CreateDirectory(Bin);
			foreach (string file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory))
				if (!Path.GetFileName(file).StartsWith("GameMain."))
					File.Copy(file, Path.Combine(Bin, Path.GetFileName(file)), true);
			m_Domain = AppDomain.CreateDomain("InstanceRunTests", null, new AppDomainSetup { ApplicationBase = Bin });
			m_Domain.SetData("GameMain", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GameMain.dll"));
			Game = (Game)m_Domain.CreateInstanceAndUnwrap(typeof(Game).Assembly.FullName, typeof(Game).FullName);
			Enter();
		}

		protected virtual void Enter() { Game.EnterTown(); }

		public void Dispose()
		{
			Game.Quit();
			AppDomain.Unload(m_Domain);
		}
	}

	public partial class Game : MarshalByRefObject
	{
		const string UIRoot = "Main/UIRootPanel/UICameraRoot/";
		static System.Reflection.Assembly s_GameMain;

		public Game()
		{
			if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("UNITY_DATA")))
				Environment.SetEnvironmentVariable("UNITY_DATA", Path.Combine(Path.GetTempPath(), "instance-test-data-" + System.Diagnostics.Process.GetCurrentProcess().Id));
			// The game's types in these methods bind to the GameMain the boot loads. The resolve
			// handler allocates nothing: it runs inside the runtime's type lookups.
			AppDomain.CurrentDomain.AssemblyLoad += (s, e) => { if (e.LoadedAssembly.GetName().Name == "GameMain") s_GameMain = e.LoadedAssembly; };
			AppDomain.CurrentDomain.AssemblyResolve += (s, e) => e.Name.StartsWith("GameMain,", StringComparison.Ordinal) ? s_GameMain : null;
			PlayerPrefs.DeleteAll();
			File.Copy((string)AppDomain.CurrentDomain.GetData("GameMain"), ResManager.RawPath + "GameMain.dii", true);
			FirstScene.Create();
			ResourcePrepare.ResourceServerListURL = "";
		}

		public void Quit() { UnityPlayer.Reset(); }

		static bool Until(Func<bool> done, float seconds = 100f)
		{
			for (float t = 0f; t < seconds && !done(); t += 0.05f)
			{
				UnityPlayer.Step(0.05f);
				Thread.Sleep(1);
			}
			return done();
		}

		static GameObject UI(string panel, string path)
		{
			GameObject go = GameObject.Find(UIRoot + panel + "(Clone)");
			go = go && path != "" ? go.transform.Find(path)?.gameObject : go;
			return go && go.activeInHierarchy ? go : null;
		}

		public bool Shows(string panel, string path) { return Until(() => UI(panel, path) != null); }

		public bool Gone(string panel, string path) { return Until(() => UI(panel, path) == null); }

		public void Click(string panel, string path) { UICamera.Notify(UI(panel, path), "OnClick", null); }

		public string Text(string panel, string path) { return UI(panel, path).GetComponent<UILabel>().text; }

		public string Find(string panel, string path) { GameObject go = UI(panel, path); return go ? go.name : null; }

		public string Localized(string key) { return Localization.Get(key); }

		public uint PlayerHp { get { return EntityManager.Me.GetPlayerComponent<EntityBaseComponent>().GetValueT<uint>("HP", 0); } }

		public bool PlayerDead { get { return "SceneEntryState_Death" == "" + EntityManager.Me.GetPlayerComponent<EntityBaseComponent>().GetPropertyValue("SceneEntryState"); } }

		public bool InTown() { return Until(() => ServerSingleInstance.GameInstance.Me == null && MapId == 101 && Count("Entity/Npc") == 3 && !PlayerDead); }

		public int Count(string path) { GameObject go = GameObject.Find(path); return go ? go.transform.childCount : -1; }

		public bool Waits(float seconds) { return Until(() => false, seconds); }

		/// <summary>Logs in offline with the first character and steps until it stands in town.</summary>
		public void EnterTown()
		{
			Login();
			Click("CreateSelectPanel", "SelectCharactorUI/EnterButton");
			Assert.True(Until(() => MapId == 101 && Count("Entity/Npc") == 3));
		}

		/// <summary>Creates a character in the empty third slot, which enters the first battle.</summary>
		public void EnterFirstBattle()
		{
			Login();
			Click("CreateSelectPanel", "SelectCharactorUI/SelChar_Char_3");
			Assert.True(Shows("CreateSelectPanel", "CreateCharactorUI/CreateButton"));
			UI("CreateSelectPanel", "CreateCharactorUI/CC_NameInput").GetComponent<UIInput>().value = "Newcomer";
			Click("CreateSelectPanel", "CreateCharactorUI/CreateButton");
			Assert.True(InMap(999), Dump());
		}

		void Login()
		{
			Assert.True(Shows("LoginPanel", "NonSdkLoginRegisterUI/StartLoginUI"));
			UI("LoginPanel", "NonSdkLoginRegisterUI/StartLoginUI/Login_AccountInput").GetComponent<UIInput>().value = "player";
			UI("LoginPanel", "NonSdkLoginRegisterUI/StartLoginUI/Login_PasswordInput").GetComponent<UIInput>().value = "secret";
			Click("LoginPanel", "NonSdkLoginRegisterUI/StartLoginUI/LoginButton");
			Click("LoginPanel", "SelectServerSubPanel/ServerButton");
			Assert.True(Shows("LoginPanel", "SelectServerSubPanel/SelectServerUI/ServerTable/ServerGrid_0"));
			Click("LoginPanel", "SelectServerSubPanel/SelectServerUI/ServerTable/ServerGrid_0");
			Assert.True(Shows("CreateSelectPanel", "SelectCharactorUI/EnterButton"));
		}

		public uint MapId { get { EntityBaseComponent p = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>(); return p ? p.GetValueT<uint>("MapID", 0) : 0; } }

		public bool InMap(uint map) { return Until(() => MapId == map && HandlerManager.CurrentHandlerType == HandlerType.RUNHANDLER); }

		public string Dump()
		{
			var sb = new System.Text.StringBuilder();
			sb.Append("map " + MapId + " handler " + HandlerManager.CurrentHandlerType + " step " + (ServerSingleInstance.GameInstance.Me != null ? ServerSingleInstance.GameInstance.Me.Step.ToString() : "-"));
			foreach (Transform t in GameObject.Find("Entity/Npc").transform) sb.Append(" " + t.name);
			foreach (Transform t in GameObject.Find(UIRoot).transform) sb.Append(" [" + (t.gameObject.activeSelf ? "" : "-") + t.name + "]");
			return sb.ToString();
		}

		/// <summary>
		/// Presses the first skill button every 0.3 s until the instance has ended, or until a
		/// living monster of the logic id wave shows; gives the player's lowest HP on the way.
		/// </summary>
		public uint Fight(string wave = null)
		{
			uint lowest = PlayerHp;
			for (int i = 0; i < 300 && Step < (int)FBStatusStep.DELAY_CLOSE_FB_STEP && (wave == null || !Monsters().Contains(wave)); i++)
			{
				if (UI("FightingPanel", "FightRoot/Char_OKBtn_0") != null)
					Click("FightingPanel", "FightRoot/Char_OKBtn_0");
				Until(() => false, 0.3f);
				lowest = Math.Min(lowest, PlayerHp);
			}
			return lowest;
		}

		/// <summary>The logic ids of the living monsters, in order.</summary>
		public string Monsters()
		{
			var ids = new System.Collections.Generic.List<uint>();
			TSingleton<ServerSingleInstance.GameNpcManager>.Me.ForeachNpc(npc => { if (!npc.HasEntityState(EntityStateIndex.ES_DEAD)) ids.Add(npc.GetValueT<uint>("LogicID", 0)); return true; });
			ids.Sort();
			return string.Join(" ", ids);
		}

		/// <summary>The world map's button of an instance, its details and their enter button.</summary>
		public void Enter(ushort instance, uint map)
		{
			OpenWorldMap();
			Assert.True(Shows("WorldMapPanel", "WatchArea/WorldMapContent/DiTu_1/Instance_" + instance));
			Click("WorldMapPanel", "WatchArea/WorldMapContent/DiTu_1/Instance_" + instance);
			Assert.True(Shows("InstanceExplainPanel", "EnterButton"));
			Click("InstanceExplainPanel", "EnterButton");
			Assert.True(InMap(map), Dump());
		}

		public bool OperaPlays(int id) { return TSingleton<SDOperaSystem>.Me.isOperaPlaying(id); }

		public string Npcs() { var names = new System.Collections.Generic.List<string>(); foreach (Transform t in GameObject.Find("Entity/Npc").transform) if (t.gameObject.activeSelf) names.Add(t.name); return string.Join(" ", names); }

		public void EndFirstBattle() { FirstBattleGuidePanel.Me.SendEnterGameMessage(); }

		/// <summary>The running instance's step (FBStatusStep), 0 when none runs.</summary>
		public int Step { get { return ServerSingleInstance.GameInstance.Me != null ? (int)ServerSingleInstance.GameInstance.Me.Step : 0; } }

		/// <summary>The world map, as the town's map button opens it.</summary>
		public void OpenWorldMap() { PanelManager.GetPanel("WorldMapPanel").ShowPanel(); }
	}

	[Fact]
	public void EnterFightWin_TheResultShows_AndItGoesBackToTown()
	{
		m_Game.OpenWorldMap();
		Assert.True(m_Game.Shows("WorldMapPanel", "WatchArea/WorldMapContent/DiTu_1/Instance_1"));
		m_Game.Click("WorldMapPanel", "WatchArea/WorldMapContent/DiTu_1/Instance_1");
		Assert.True(m_Game.Shows("InstanceExplainPanel", "EnterButton"), m_Game.Dump());
		Assert.Equal("Goblin den", m_Game.Text("InstanceExplainPanel", "InstanceName"));
		m_Game.Click("InstanceExplainPanel", "EnterButton");
		Assert.True(m_Game.InMap(201), m_Game.Dump());
		Assert.True(m_Game.Shows("FightingPanel", "FightRoot/Char_OKBtn_0"), m_Game.Dump());
		// Both goblins fall to the slashes (the kill condition of the stage), their bites cost the
		// player some HP, and the instance ends.
		Assert.InRange(m_Game.Fight(), 1u, 599u);
		// The slashes' damage floats as digits over the goblins.
		Assert.NotNull(m_Game.Find("PlayerAlwaysPanel", "DamagePanel/20"));
		// Their Lua logic (server/npc/3005.lua) makes them cry out as they fall.
		Assert.Equal("Argh! Avenge me!", m_Game.Text("NpcTalkBubblePanel", "Content/TextTemplate(Clone)"));
		Assert.Equal((int)FBStatusStep.DELAY_CLOSE_FB_STEP, m_Game.Step);
		Assert.Equal(0, m_Game.Count("Entity/Npc"));

		// The server confirms the end and scores it: a win with one goal met, one star.
		Assert.True(m_Game.Shows("InstanceResultPanel", "ReturnBotton"), m_Game.Dump());
		Assert.True(m_Game.Shows("InstanceResultPanel", "SingleResult/Stars/Star_0"));
		Assert.Null(m_Game.Find("InstanceResultPanel", "SingleResult/Stars/Star_1"));
		Assert.Equal("[FFFFFF]" + m_Game.Localized("Result_Complete"), m_Game.Text("InstanceResultPanel", "Limits/Limint_0/StateLabel"));
		Assert.Equal("[C32900]" + m_Game.Localized("Result_NotAchieved"), m_Game.Text("InstanceResultPanel", "Limits/Limint_2/StateLabel"));

		// Back to town: the instance is gone and the town's NPCs stand again.
		m_Game.Click("InstanceResultPanel", "ReturnBotton");
		Assert.True(m_Game.InMap(101), m_Game.Dump());
		Assert.True(m_Game.InTown(), m_Game.Dump());
	}

	[Fact]
	public void TheNextWave_ComesOnlyOnceTheWaveBeforeIsKilled_AndTheLastOneWinsTheRun()
	{
		m_Game.Enter(2, 202);
		// The camp keeps one to two monsters alive: its first wave, the two goblins.
		Assert.Equal("3005 3005", m_Game.Monsters());
		// The chief comes when the goblins are dead, not before.
		m_Game.Fight("3004");
		Assert.Equal("3004", m_Game.Monsters());
		// With no monster left and none to come, the run is won.
		m_Game.Fight();
		Assert.Equal((int)FBStatusStep.DELAY_CLOSE_FB_STEP, m_Game.Step);
		Assert.True(m_Game.Shows("InstanceResultPanel", "ReturnBotton"), m_Game.Dump());
		Assert.True(m_Game.Shows("InstanceResultPanel", "SingleResult/Stars/Star_0"));
		m_Game.Click("InstanceResultPanel", "ReturnBotton");
	}

	[Fact]
	public void TheTimeLimit_EndsTheRunAsTimedOut_StraightBackToTown()
	{
		m_Game.Enter(2, 202);
		// The camp gives 60 seconds: the run of a player who touches the screen but does not fight
		// (so auto-fight does not start) goes on through 55 of them...
		m_Game.Touch(true);
		m_Game.Waits(55f);
		Assert.Equal((int)FBStatusStep.BATTLE_FB_STEP, m_Game.Step);
		// ...and then ends as timed out, which the server scores so, and the client leaves at once
		// without a result panel.
		Assert.True(m_Game.InTown(), m_Game.Dump());
		m_Game.Touch(false);
		Assert.Null(m_Game.Find("InstanceFailResultPanel", ""));
		Assert.Null(m_Game.Find("InstanceResultPanel", ""));
	}

	[Fact]
	public void TheNearButton_TalksWithTheTownsStoryNpc()
	{
		// The elder, a story NPC the client puts in town with its talk row, stands within reach.
		Assert.True(m_Game.Shows("HUDPanel", "HUD_Rest/RightSideButtons/Near"));
		m_Game.Click("HUDPanel", "HUD_Rest/RightSideButtons/Near");
		Assert.True(m_Game.Shows("OperaSubtitlePanel", "TalkContentBg/SubtitleContent"), m_Game.Dump());
		Assert.Equal("Goblins hold the hills west of town.", m_Game.Text("OperaSubtitlePanel", "TalkContentBg/SubtitleContent"));
		m_Game.Click("OperaSubtitlePanel", "ClickMask");
		Assert.True(m_Game.Gone("OperaSubtitlePanel", ""));
	}

	[Fact]
	public void LeavingBeforeTheEnd_LosesTheRun_AndTheTownHasItsNpcs()
	{
		m_Game.Enter(1, 201);
		Assert.True(m_Game.Shows("FightingPanel", "FightRoot/BackToButton"), m_Game.Dump());
		m_Game.Click("FightingPanel", "FightRoot/BackToButton");
		Assert.True(m_Game.Shows("NoticeDialogPanel", "OnlyConfirmButton"));
		m_Game.Click("NoticeDialogPanel", "OnlyConfirmButton");
		// The run is cancelled: its failure panel counts down, and its end leaves the instance.
		Assert.True(m_Game.Shows("InstanceFailResultPanel", "ReturnButton/lastTime"), m_Game.Dump());
		Assert.True(m_Game.InTown(), m_Game.Dump());
	}

	[Fact]
	public void ThePlayersDeath_LosesTheRun_TheFailurePanelCountsDownToTown()
	{
		m_Game.Enter(3, 203);
		// The cave's opening opera plays; then the player stands in its trigger region, which
		// brings the ogre.
		Assert.True(m_Game.OperaPlays(2030), m_Game.Dump());
		// The ogre's first bite kills: the run is lost, and after the server's score the failure
		// panel counts its ten seconds down.
		Assert.True(m_Game.Shows("InstanceFailResultPanel", "ReturnButton/lastTime"), m_Game.Dump());
		Assert.True(m_Game.PlayerDead);
		Assert.Contains(m_Game.Text("InstanceFailResultPanel", "ReturnButton/lastTime"), new[] { 10, 9 }.Select(n => string.Format(m_Game.Localized("Result_LastSecond"), n)));
		Assert.Null(m_Game.Find("InstanceResultPanel", ""));
		// Its end takes the player back to town, alive again.
		Assert.True(m_Game.InTown(), m_Game.Dump());
		Assert.False(m_Game.PlayerDead);
	}
}
