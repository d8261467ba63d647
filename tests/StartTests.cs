using System;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

// The start as a player goes through it: the first scene of the host example, the boot hands over
// to GameMain's MainObject, and the channel setting single_simulate serves the game from the
// program's own simulation of the game server on localhost (Assets/StreamingAssets). Each test
// plays in an application domain of its own whose folder holds no GameMain.dll, as the program
// runs: there the GameMain the boot loads from bytes is the only one, so the components of the
// layouts are the game's own.
[Collection("Network")]
public class StartTests : IDisposable
{
	static readonly string Bin = Path.Combine(Path.GetTempPath(), "start-tests-bin");
	readonly AppDomain m_Domain;
	readonly Game m_Game;

	public StartTests()
	{
		Environment.SetEnvironmentVariable("UNITY_ASSETS", Application.dataPath);
		Directory.CreateDirectory(Bin);
		foreach (string file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory))
			if (!Path.GetFileName(file).StartsWith("GameMain."))
				File.Copy(file, Path.Combine(Bin, Path.GetFileName(file)), true);
		m_Domain = AppDomain.CreateDomain("StartTests", null, new AppDomainSetup { ApplicationBase = Bin });
		m_Domain.SetData("GameMain", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GameMain.dll"));
		m_Game = (Game)m_Domain.CreateInstanceAndUnwrap(typeof(Game).Assembly.FullName, typeof(Game).FullName);
	}

	public void Dispose()
	{
		m_Game.Quit();
		AppDomain.Unload(m_Domain);
	}

	public class Game : MarshalByRefObject
	{
		const string UIRoot = "Main/UIRootPanel/UICameraRoot/";

		public Game()
		{
			if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("UNITY_DATA")))
				Environment.SetEnvironmentVariable("UNITY_DATA", Path.Combine(Path.GetTempPath(), "start-test-data"));
			PlayerPrefs.DeleteAll();
			File.Copy((string)AppDomain.CurrentDomain.GetData("GameMain"), ResManager.RawPath + "GameMain.dii", true);
			FirstScene.Create();
			// No resource server: the boot starts the game with the resources it has.
			ResourcePrepare.ResourceServerListURL = "";
		}

		public void Quit() { UnityPlayer.Reset(); }

		static bool Until(Func<bool> done)
		{
			for (int i = 0; i < 2000 && !done(); i++)
			{
				UnityPlayer.Step(0.05f);
				Thread.Sleep(1);
			}
			return done();
		}

		static GameObject Panel(string name)
		{
			GameObject go = GameObject.Find(UIRoot + name + "(Clone)") ?? GameObject.Find(UIRoot + name);
			return go && go.activeInHierarchy ? go : null;
		}

		static GameObject UI(string panel, string path)
		{
			GameObject go = Panel(panel);
			return go && path != "" ? go.transform.Find(path)?.gameObject : go;
		}

		/// <summary>Steps frames until the object (a panel's, or a path from a root) is active.</summary>
		public bool Shows(string panel, string path) { return Until(() => panel != null ? UI(panel, path) != null && UI(panel, path).activeInHierarchy : GameObject.Find(path) != null); }

		public bool HasChildren(string path, int count) { return Until(() => GameObject.Find(path) != null && GameObject.Find(path).transform.childCount == count); }

		public bool HasComponent(string path, string type) { return Until(() => GameObject.Find(path).GetComponent(type) != null); }

		public void Click(string panel, string path) { UICamera.Notify(UI(panel, path), "OnClick", null); }

		/// <summary>Presses the object, drags the touch by dx,dy pixels and holds it there for the seconds, then lets go.</summary>
		public void Drag(string panel, string path, float dx, float dy, float seconds)
		{
			GameObject go = UI(panel, path);
			UICamera.currentTouch.pos = NGUITools.FindCameraForLayer(go.layer).WorldToScreenPoint(go.transform.position);
			UICamera.Notify(go, "OnPress", true);
			UICamera.Notify(go, "OnDragStart", null);
			UICamera.currentTouch.pos += new Vector2(dx, dy);
			UICamera.Notify(go, "OnDrag", new Vector2(dx, dy));
			for (float end = Time.time + seconds; Time.time < end - 0.001f; )
				UnityPlayer.Step(0.05f);
			UICamera.Notify(go, "OnDragEnd", null);
			UICamera.Notify(go, "OnPress", false);
		}

		public void Input(string panel, string path, string text) { UI(panel, path).GetComponent<UIInput>().value = text; }

		public string Text(string panel, string path) { return UI(panel, path).GetComponent<UILabel>().text; }

		public bool ActiveSelf(string panel, string path) { return UI(panel, path).activeSelf; }

		public float[] Position(string path) { Vector3 p = GameObject.Find(path).transform.position; return new float[] { p.x, p.y, p.z }; }

		public string Localized(string key) { return Localization.Get(key); }
	}

	void Login()
	{
		Assert.True(m_Game.Shows("LoginPanel", "NonSdkLoginRegisterUI/StartLoginUI"));
		m_Game.Input("LoginPanel", "NonSdkLoginRegisterUI/StartLoginUI/Login_AccountInput", "player");
		m_Game.Input("LoginPanel", "NonSdkLoginRegisterUI/StartLoginUI/Login_PasswordInput", "secret");
		m_Game.Click("LoginPanel", "NonSdkLoginRegisterUI/StartLoginUI/LoginButton");
		m_Game.Click("LoginPanel", "SelectServerSubPanel/ServerButton");
		Assert.True(m_Game.Shows("LoginPanel", "SelectServerSubPanel/SelectServerUI/ServerTable/ServerGrid_0"));
		m_Game.Click("LoginPanel", "SelectServerSubPanel/SelectServerUI/ServerTable/ServerGrid_0");
		Assert.True(m_Game.Shows("CreateSelectPanel", ""));
	}

	[Fact]
	public void BootShowsTheLoginPanel()
	{
		Assert.True(m_Game.HasComponent("Main", "MainObject"));
		Assert.True(m_Game.Shows("LoginPanel", "NonSdkLoginRegisterUI/StartLoginUI"));
		Assert.Equal("Local", m_Game.Text("LoginPanel", "SelectServerSubPanel/SelectServerUI/LastServerGrid/ServerName"));
	}

	[Fact]
	public void OfflineLoginListsBothCharacters()
	{
		Login();
		Assert.Equal("Lv12", m_Game.Text("CreateSelectPanel", "SelectCharactorUI/SelChar_Char_1/Level"));
		Assert.Equal("Lv8", m_Game.Text("CreateSelectPanel", "SelectCharactorUI/SelChar_Char_2/Level"));
		Assert.True(m_Game.ActiveSelf("CreateSelectPanel", "SelectCharactorUI/SelChar_Char_3/LabelCreatePlayer"));
	}

	[Fact]
	public void SelectingACharacterEntersItsMap()
	{
		Login();
		m_Game.Click("CreateSelectPanel", "SelectCharactorUI/EnterButton");
		Assert.True(m_Game.Shows(null, "Entity/Player/MainPlayer"));
		Assert.True(m_Game.HasChildren("Entity/Npc", 2));
		Assert.Equal(new float[] { 12f, 0f, 8f }, m_Game.Position("Entity/Player/MainPlayer"));
	}

	[Fact]
	public void TheJoystickWalksTheMainPlayerInTown()
	{
		Login();
		m_Game.Click("CreateSelectPanel", "SelectCharactorUI/EnterButton");
		Assert.True(m_Game.Shows("PlayerAlwaysPanel", "JoyStick"));
		// The stick pushed fully right for a second: the row of a level 12 warrior gives speed 6.
		m_Game.Drag("PlayerAlwaysPanel", "JoyStick", 80f, 0f, 1f);
		float[] p = m_Game.Position("Entity/Player/MainPlayer");
		Assert.Equal(new float[] { 18f, 0f, 8f }, new float[] { (float)Math.Round(p[0], 1), p[1], p[2] });
	}

	[Fact]
	public void AHudFunctionButtonOpensItsScreen()
	{
		Login();
		m_Game.Click("CreateSelectPanel", "SelectCharactorUI/EnterButton");
		// The ninth function row (WorldMapPanel) fills the ninth slot.
		Assert.True(m_Game.Shows("HUDPanel", "HUD_Rest/GroupTween/GroupTweenScale/Function_8"));
		m_Game.Click("HUDPanel", "HUD_Rest/GroupTween/GroupTweenScale/Function_8");
		Assert.True(m_Game.Shows("WorldMapPanel", "WatchArea"));
	}

	[Fact]
	public void CreatingACharacterWithAnEmptyNameIsRefused()
	{
		Login();
		m_Game.Click("CreateSelectPanel", "SelectCharactorUI/SelChar_Char_3");
		Assert.True(m_Game.Shows("CreateSelectPanel", "CreateCharactorUI"));
		m_Game.Click("CreateSelectPanel", "CreateCharactorUI/CreateButton");
		Assert.True(m_Game.Shows("BroadcastPanel", ""));
		Assert.Contains(m_Game.Localized("CreatePlayerNameEmpty"), m_Game.Text("BroadcastPanel", "Content"));
		Assert.True(m_Game.Shows("CreateSelectPanel", "CreateCharactorUI"));
	}
}
