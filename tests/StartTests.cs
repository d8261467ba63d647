using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using Xunit;

// The start as a player goes through it: each test runs the host example Start.exe (built beside
// the tests) in a process of its own with a fresh data folder and drives it with its typed commands.
// It serves the sample resource server on localhost, the first scene's boot asks to download the
// update from there and hands over to GameMain's MainObject, and the channel setting single_simulate
// serves the game from the program's own simulation of the game server on localhost.
[Collection("Network")]
public class StartTests : IDisposable
{
	const string UIRoot = "Main/UIRootPanel/UICameraRoot/";
	const string Mark = "--";
	readonly string m_Data = Path.Combine(Path.GetTempPath(), "start-test-" + Guid.NewGuid().ToString("N"));
	readonly BlockingCollection<string> m_Output = new BlockingCollection<string>();
	readonly Process m_Game;

	public StartTests()
	{
		string bin = AppDomain.CurrentDomain.BaseDirectory.Replace(Path.Combine("tests", "bin"), Path.Combine("Start", "bin"));
		ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + Path.Combine(bin, "Start.exe") + "\"")
		{
			UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true,
		};
		start.EnvironmentVariables["UNITY_DATA"] = m_Data;
		start.StandardOutputEncoding = System.Text.Encoding.UTF8;
		m_Game = Process.Start(start);
		m_Game.OutputDataReceived += (s, e) => { if (e.Data != null) m_Output.Add(e.Data); };
		m_Game.ErrorDataReceived += (s, e) => { };
		m_Game.BeginOutputReadLine();
		m_Game.BeginErrorReadLine();
		try
		{
			Assert.True(Shows("ResourcePrepareUI/ConfirmDownload/OkButton"));
			Run("click " + UIRoot + "ResourcePrepareUI/ConfirmDownload/OkButton");
		}
		catch
		{
			Dispose();
			throw;
		}
	}

	public void Dispose()
	{
		try { m_Game.StandardInput.WriteLine("quit"); } catch (IOException) { }
		if (!m_Game.WaitForExit(20000))
			m_Game.Kill();
		m_Game.WaitForExit();
		try { Directory.Delete(m_Data, true); } catch (IOException) { }
	}

	/// <summary>Runs a command and gives the lines it printed.</summary>
	List<string> Run(string command)
	{
		m_Game.StandardInput.WriteLine(command + "\necho " + Mark);
		List<string> lines = new List<string>();
		for (string line; m_Output.TryTake(out line, 60000); lines.Add(line))
			if (line == Mark)
				return lines;
		throw new TimeoutException("Start.exe gave no answer to " + command + ":\n" + string.Join("\n", lines));
	}

	/// <summary>The lines "show" prints for the object (a path from the UI root, or from a root): none when it is not active.</summary>
	List<string> Show(string path)
	{
		path = path.StartsWith("Entity/") ? path : UIRoot + path;
		List<string> lines = Run("show " + path);
		string name = path.Substring(path.LastIndexOf('/') + 1);
		return lines.SkipWhile(l => l != name && !l.StartsWith(name + ": ")).TakeWhile((l, i) => i == 0 || l.StartsWith(" ")).ToList();
	}

	/// <summary>Lets the game run until the done holds (at most a minute and a half of frames).</summary>
	bool Until(Func<bool> done)
	{
		for (int i = 0; i < 300 && !done(); i++)
			Run("wait 0.3");
		return done();
	}

	bool Shows(string path) { return Until(() => Show(path).Count > 0); }

	string Text(string path) { string line = Show(path).FirstOrDefault(); return line?.Substring(line.IndexOf(": ") + 2); }

	float[] Position(string path)
	{
		string line = Run("where " + path).Last(l => l.StartsWith(path + " ("));
		return line.Substring(path.Length + 2).TrimEnd(')').Split(',').Select(n => float.Parse(n, CultureInfo.InvariantCulture)).ToArray();
	}

	void Login()
	{
		Assert.True(Shows("LoginPanel(Clone)/NonSdkLoginRegisterUI/StartLoginUI"));
		Run("input " + UIRoot + "LoginPanel(Clone)/NonSdkLoginRegisterUI/StartLoginUI/Login_AccountInput player");
		Run("input " + UIRoot + "LoginPanel(Clone)/NonSdkLoginRegisterUI/StartLoginUI/Login_PasswordInput secret");
		Run("click " + UIRoot + "LoginPanel(Clone)/NonSdkLoginRegisterUI/StartLoginUI/LoginButton");
		Assert.True(Shows("LoginPanel(Clone)/SelectServerSubPanel/ServerButton"));
		Run("click " + UIRoot + "LoginPanel(Clone)/SelectServerSubPanel/ServerButton");
		Assert.True(Shows("LoginPanel(Clone)/SelectServerSubPanel/SelectServerUI/ServerTable/ServerGrid_0"));
		Run("click " + UIRoot + "LoginPanel(Clone)/SelectServerSubPanel/SelectServerUI/ServerTable/ServerGrid_0");
		Assert.True(Shows("CreateSelectPanel(Clone)/SelectCharactorUI/EnterButton"));
	}

	/// <summary>Logs in and enters the first character's map.</summary>
	void EnterTown()
	{
		Login();
		Run("click " + UIRoot + "CreateSelectPanel(Clone)/SelectCharactorUI/EnterButton");
	}

	[Fact]
	public void BootShowsTheLoginPanel()
	{
		Assert.True(Shows("LoginPanel(Clone)/NonSdkLoginRegisterUI/StartLoginUI"));
		Assert.EndsWith(" Local", Text("LoginPanel(Clone)/SelectServerSubPanel/ServerButton/RecentServer"));
	}

	[Fact]
	public void OfflineLoginListsBothCharacters()
	{
		Login();
		Assert.Equal("Lv12", Text("CreateSelectPanel(Clone)/SelectCharactorUI/SelChar_Char_1/Level"));
		Assert.Equal("Lv8", Text("CreateSelectPanel(Clone)/SelectCharactorUI/SelChar_Char_2/Level"));
		Assert.True(Shows("CreateSelectPanel(Clone)/SelectCharactorUI/SelChar_Char_3/LabelCreatePlayer"));
	}

	[Fact]
	public void SelectingACharacterEntersItsMap()
	{
		EnterTown();
		Assert.True(Shows("Entity/Player/MainPlayer"));
		Assert.True(Until(() => Show("Entity/Npc").Count(l => l.StartsWith("  ") && l[2] != ' ') == 3));
		Assert.Equal(new float[] { 12f, 0f, 8f }, Position("Entity/Player/MainPlayer"));
	}

	[Fact]
	public void TheJoystickWalksTheMainPlayerInTown()
	{
		EnterTown();
		Assert.True(Shows("PlayerAlwaysPanel(Clone)/JoyStick"));
		// A press with no push stays. The stick pushed fully right for a second (of real frames, give
		// or take one) walks the screen's right, +z with the camera at +x: the row of a level 12
		// warrior gives speed 6.
		Run("drag " + UIRoot + "PlayerAlwaysPanel(Clone)/JoyStick 0 0 1");
		Assert.Equal(new float[] { 12f, 0f, 8f }, Position("Entity/Player/MainPlayer"));
		Run("drag " + UIRoot + "PlayerAlwaysPanel(Clone)/JoyStick 80 0 1");
		float[] p = Position("Entity/Player/MainPlayer");
		Assert.InRange(p[2], 13.8f, 14.6f);
		Assert.Equal(new float[] { 12f, 0f }, new float[] { p[0], p[1] });
	}

	[Fact]
	public void AHudFunctionButtonOpensItsScreen()
	{
		EnterTown();
		// The ninth function row (WorldMapPanel) fills the ninth slot.
		Assert.True(Shows("HUDPanel(Clone)/HUD_Rest/GroupTween/GroupTweenScale/Function_8"));
		Run("click " + UIRoot + "HUDPanel(Clone)/HUD_Rest/GroupTween/GroupTweenScale/Function_8");
		Assert.True(Shows("WorldMapPanel(Clone)/WatchArea"));
	}

	[Fact]
	public void TheGuildButtonBelowItsLevelTipsTheLevelItOpensAt()
	{
		EnterTown();
		// The seventh function row (GuildPanel); the level 12 player is below GuildParam's MinLevel 20.
		Assert.True(Shows("HUDPanel(Clone)/HUD_Rest/GroupTween/GroupTweenScale/Function_6"));
		Run("click " + UIRoot + "HUDPanel(Clone)/HUD_Rest/GroupTween/GroupTweenScale/Function_6");
		Assert.True(Shows("BroadcastPanel(Clone)/Content"));
		Assert.EndsWith("20级开放公会", Text("BroadcastPanel(Clone)/Content"));
	}

	[Fact]
	public void CreatingACharacterWithAnEmptyNameIsRefused()
	{
		Login();
		Run("click " + UIRoot + "CreateSelectPanel(Clone)/SelectCharactorUI/SelChar_Char_3");
		Assert.True(Shows("CreateSelectPanel(Clone)/CreateCharactorUI/CreateButton"));
		Run("click " + UIRoot + "CreateSelectPanel(Clone)/CreateCharactorUI/CreateButton");
		Assert.True(Shows("BroadcastPanel(Clone)/Content"));
		Assert.Contains("名字不能为空", Text("BroadcastPanel(Clone)/Content"));
		Assert.True(Shows("CreateSelectPanel(Clone)/CreateCharactorUI"));
	}

	[Fact]
	public void AClickWhileTheCodeHasTurnedTheColliderOff_IsNotTaken()
	{
		EnterTown();
		Assert.True(Shows("HUDPanel(Clone)/HUD_Rest/TopLeftButtonLayoutTable/QueueButton"));
		Run("click " + UIRoot + "HUDPanel(Clone)/HUD_Rest/TopLeftButtonLayoutTable/QueueButton");
		Assert.True(Shows("QueuePanel(Clone)/ArenaButton"));
		// Below the 1V1's level (20) the queue greys its button and turns its collider off: a touch does not reach it.
		Assert.Contains("no collider: " + UIRoot + "QueuePanel(Clone)/ArenaButton", Run("click " + UIRoot + "QueuePanel(Clone)/ArenaButton"));
	}

	[Fact]
	public void TheBackKeyOpensTheSettings_AndMusicSwitchesOff()
	{
		EnterTown();
		Assert.True(Shows("PlayerAlwaysPanel(Clone)/JoyStick"));
		Run("key Escape");
		Assert.True(Shows("ExitPanel(Clone)/Background/MusicOn"));
		Assert.Equal("开", Text("ExitPanel(Clone)/Background/MusicOn/MusicLabel"));
		Run("click " + UIRoot + "ExitPanel(Clone)/Background/MusicOn");
		Assert.Equal("关", Text("ExitPanel(Clone)/Background/MusicOn/MusicLabel"));
	}

	[Fact]
	public void ATwoFingerDoubleTapOpensTheGmPanel_AndItsSecondRowIsClickedByNumber()
	{
		EnterTown();
		Assert.True(Shows("PlayerAlwaysPanel(Clone)/JoyStick"));
		Run("gesture DoubleTap2Fingers");
		Assert.True(Shows("ClientGMHelperPanel(Clone)/Background/GMListBg/GMListPanel/Parent"));
		Run("click " + UIRoot + "ClientGMHelperPanel(Clone)/Background/GMListBg/GMListPanel/Parent/GMGrid(Clone)#2");
		Assert.Equal("Opens the adventure doors", Text("ClientGMHelperPanel(Clone)/DescribeLabel"));
	}
}
