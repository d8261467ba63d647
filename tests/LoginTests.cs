/*
 * Each test plays both ends of a login: the client runs in a reset Unity player and is connected
 * to a local NetworkPeer, and the test clicks panel buttons by path. Sent reads the commands the
 * client put on the wire, and Reply writes the server's answers. Every check that follows a reply
 * goes through Until, which runs the network, the timers and a Unity step until the condition
 * holds or time runs out. Dispose disconnects and resets the player so the next test builds
 * everything again. Being in the "UnityPlayer" xUnit collection keeps these tests from running in
 * parallel with the others in it.
 */
using System;
using Network;
using UnityEngine;
using Xunit;

// Login and characters as the running program joins them: the login panels under the UI root, the
// login state (LoginHandler), and a loopback game server (NetworkPeer) the client is connected to,
// whose replies go through the client's dispatch; the user clicks the layouts' buttons.
[Collection("UnityPlayer")]
public class LoginTests : IDisposable
{
	/// <summary>
	/// Path prefixes of the three sub-UIs inside CreateSelectPanel.
	/// </summary>
	const string Select = "SelectCharactorUI/", Create = "CreateCharactorUI/", Delete = "DeleteCharactorUI/";
	readonly NetworkPeer m_Server = new NetworkPeer();
	// The server host of the channel settings (login_server=host:port, this machine).
	readonly string m_Host;

	public LoginTests()
	{
		UnityPlayer.Reset();
		PlayerPrefs.DeleteAll();
		TSingletonX<UtilGlobalEvent>.CreateSingleton();
		TSingletonX<UtilGlobalTimer>.CreateSingleton();
		// NetworkManager is created once and reused by later tests; Dispose only disconnects it.
		if (NetworkManager.Me == null)
			NetworkManager.Create();
		// Starts at the warrior so the create test can see the server's reply change it to the
		// rabbi.
		TSingleton<LoginSystem>.Me.m_LeastRole = (byte)Role.Role_Warrior;
		// Each panel gets a layout config row whose id is its own name.
		foreach (string panel in new[] { "LoginPanel", "CreateSelectPanel", "BroadcastPanel", "WaitingPanel" })
			RCD.m_UILayoutLoadConfig[panel] = new UILayoutLoadConfig { id = panel };
		GameObject main = new GameObject("Main");
		main.AddComponent<BackgroundWorker>();
		main.AddComponent<LoginHandler>();
		// The roots the character previews go under.
		new GameObject("Player").transform.parent = new GameObject("Entity").transform;
		GameObject uiRoot = new GameObject("UIRootPanel");
		uiRoot.transform.parent = main.transform;
		new GameObject("UICameraRoot").transform.parent = uiRoot.transform;
		uiRoot.AddComponent<PanelManager>();
		PanelManager.Me.AddLoginPanels();
		ChannelConfig1.ReadChannelConfig();
		// Only the host before the colon is kept; for "a:1" that is "a". The port comes from the
		// peer instead.
		m_Host = ChannelConfig1.GetValue("login_server").Split(':')[0];
		Assert.True(NetworkManager.Me.ConnectPlatform(m_Host, m_Server.Port));
		// The connection is accepted and the first frame the client sends is read and dropped, so
		// a later Sent does not see it.
		m_Server.Accept();
		m_Server.ReadFrame();
		Assert.True(Until(() => NetworkManager.Me.Connected));
	}

	public void Dispose()
	{
		NetworkManager.Me.Disconnect();
		m_Server.Dispose();
		UnityPlayer.Reset();
	}

	/// <summary>
	/// The loop stops when done holds or the time is up. done is checked once more on return, so a
	/// condition met on the last pass still counts. Each pass advances the player by 0.05 s and
	/// sleeps 5 ms so socket data can arrive.
	/// </summary>
	static bool Until(Func<bool> done, int seconds = 5)
	{
		for (System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew(); watch.Elapsed.TotalSeconds < seconds && !done(); )
		{
			// As MainObject.Update: the network, then the game's timers.
			NetworkManager.Me.Process();
			TSingletonX<UtilGlobalTimer>.Me.Update();
			UnityPlayer.Step(0.05f);
			System.Threading.Thread.Sleep(5);
		}
		return done();
	}

	/// <summary>
	/// Returns null when the panel has no object, the path is missing or the object is inactive in
	/// the hierarchy, so null means "not shown". The checks on go and t use Unity's object-to-bool
	/// conversion.
	/// </summary>
	static GameObject UI(string panel, string path)
	{
		GameObject go = PanelManager.GetPanel(panel).gameObject;
		Transform t = go ? go.transform.Find(path) : null;
		return t && t.gameObject.activeInHierarchy ? t.gameObject : null;
	}

	static void Click(string panel, string path)
	{
		// Waits until the button is shown, using the path as the failure message. It then sends
		// the click through UICamera and steps one frame.
		Assert.True(Until(() => UI(panel, path) != null), path);
		UICamera.Notify(UI(panel, path), "OnClick", null);
		UnityPlayer.Step(0.05f);
	}

	void Reply(ClientCmdFirstNumber first, byte second, object cmd)
	{
		Message msg = new Message(first, second);
		// The character list writes itself, other classes go through WriteClass, structs through
		// WriteStruct, and a null command sends only the header.
		if (cmd is PlayerListSelectClientCmd)
			((PlayerListSelectClientCmd)cmd).WriteToMessage(msg);
		else if (cmd != null && cmd.GetType().IsClass)
			msg.WriteClass(cmd);
		else if (cmd != null)
			msg.WriteStruct(cmd);
		byte[] frame = ServiceClient.PackMessage(msg);
		m_Server.Send(frame, frame.Length);
	}

	// The next command of this first and second number the client sent, passing over others.
	Message Sent(ClientCmdFirstNumber first, byte second)
	{
		// The id merges the first and second numbers. Frames with any other id are read and
		// dropped, so they are lost to later calls.
		ushort id = (ushort)UnionTools.merge((byte)first, second);
		Message msg;
		while ((msg = new ServiceClient().UnpackMessage(m_Server.ReadFrame())).GetMessageID() != id) { }
		return msg;
	}

	static SelectPlayerData Player(uint charid, string name, byte sex)
	{
		SelectPlayerData data = new SelectPlayerData { charid = charid, level = 10, sex = sex };
		Utf8Util.CopyStringToByteArray(name, ref data.name);
		return data;
	}

	// The server's character list after the game login: the character screen opens on it.
	void CharacterList(params SelectPlayerData[] players)
	{
		Reply(ClientCmdFirstNumber.SELECT_CLIENTCMD, select_command.PLAYER_LIST_SELECT_CLIENTCMD_S, new PlayerListSelectClientCmd { Data = players });
		// With characters in the list, the Enter button shows; with none, the create screen's
		// button does.
		Assert.True(Until(() => UI("CreateSelectPanel", players.Length > 0 ? Select + "EnterButton" : Create + "CreateButton") != null));
	}

	static string NameInput() { return UI("CreateSelectPanel", Create + "CC_NameInput").GetComponent<UIInput>().value; }

	[Fact]
	public void CreateScreen_OpensOnTheLeastRole_SwitchesRoles_AndShowsTheRandomName()
	{
		CharacterList(Player(7, "Knight", 1));
		// After the list, the client asks for the least role, and the server replies with the
		// rabbi.
		Sent(ClientCmdFirstNumber.SELECT_CLIENTCMD, select_command.REQUEST_LESS_ROLE_CLIENTCMD_C);
		Reply(ClientCmdFirstNumber.SELECT_CLIENTCMD, select_command.REPOND_LESS_ROLE_CLIENTCMD_S, new RepondLessRoleClientCmd { role = (byte)Role.Role_Rabbi });
		Assert.True(Until(() => TSingleton<LoginSystem>.Me.m_LeastRole == (byte)Role.Role_Rabbi));
		Assert.Equal(Localization.Get("SelChar_CreatePlayer"), UI("CreateSelectPanel", Select + "SelChar_Char_2/LabelCreatePlayer").GetComponent<UILabel>().text);

		// Clicking the empty slot opens the create screen on the least role's group (CC_2), with
		// the warrior's CC_1 hidden.
		Click("CreateSelectPanel", Select + "SelChar_Char_2");
		Assert.True(Until(() => UI("CreateSelectPanel", Create + "CC_2_Group") != null));
		Assert.Null(UI("CreateSelectPanel", Create + "CC_1_Group"));
		Message ask = Sent(ClientCmdFirstNumber.SELECT_CLIENTCMD, select_command.REQUEST_RANDOM_NAME_CLIENTCMD_C);
		// The random-name request for this role asks for a female name.
		Assert.Equal((ushort)Sex.Sex_Female, PanelLayout.Read<RequestRandomNameClientCmd>(ask).boy_or_girl);
		RepondRandomNameClientCmd name = new RepondRandomNameClientCmd();
		Utf8Util.CopyStringToByteArray("Merlin", ref name.name);
		Reply(ClientCmdFirstNumber.SELECT_CLIENTCMD, select_command.REPOND_RANDOM_NAME_CLIENTCMD_S, name);
		Assert.True(Until(() => NameInput() == "Merlin"));

		// The role switch: the warrior's group comes in and the rabbi's goes out, then back.
		Click("CreateSelectPanel", Create + "CC_Group");
		Assert.True(Until(() => UI("CreateSelectPanel", Create + "CC_2_Group") == null));
		Assert.NotNull(UI("CreateSelectPanel", Create + "CC_1_Group"));
		Click("CreateSelectPanel", Create + "CC_Group");
		Assert.True(Until(() => UI("CreateSelectPanel", Create + "CC_1_Group") == null));
		Assert.NotNull(UI("CreateSelectPanel", Create + "CC_2_Group"));
	}

	[Fact]
	public void DeleteDialog_CancelCloses_ConfirmSendsTheDelete_AndTheReplyTakesTheCharacterOff()
	{
		CharacterList(Player(7, "Knight", 1), Player(8, "Witch", 2));
		Click("CreateSelectPanel", Select + "SelChar_Char_2");
		Click("CreateSelectPanel", Select + "DeleteButton");
		// Cancel hides the whole DeleteCharactorUI, not just the dialog's buttons.
		Click("CreateSelectPanel", Delete + "CancelButton");
		Assert.Null(UI("CreateSelectPanel", "DeleteCharactorUI"));

		Click("CreateSelectPanel", Select + "DeleteButton");
		Assert.Equal("Witch", UI("CreateSelectPanel", Delete + "DelChar_Char/Char_name").GetComponent<UILabel>().text);
		// Confirm needs the name input to equal the shown check code, so the test copies it
		// across.
		string code = UI("CreateSelectPanel", Delete + "DelChar_Char/CheckCode").GetComponent<UILabel>().text;
		UI("CreateSelectPanel", Delete + "CC_NameInput").GetComponent<UIInput>().value = code;
		Click("CreateSelectPanel", Delete + "ConfirmButton");
		Assert.Null(UI("CreateSelectPanel", "DeleteCharactorUI"));
		Message sent = Sent(ClientCmdFirstNumber.SELECT_CLIENTCMD, select_command.DELETE_SELECT_CLIENTCMD_C);
		// Slot 2 is the second character, Witch, so the delete carries charid 8.
		Assert.Equal(8u, PanelLayout.Read<DeleteSelectClientCmd>(sent).charid);

		Reply(ClientCmdFirstNumber.SELECT_CLIENTCMD, select_command.RETURN_DELETE_SELECT_CLIENTCMD_S, new ReturnDeleteSelectClientCmd { charid = 8 });
		// The reply drops 8 from the list, leaving [7], and slot 2 shows the create label again.
		Assert.True(Until(() => UI("CreateSelectPanel", Select + "SelChar_Char_2/LabelCreatePlayer") != null));
		Assert.Equal(new uint[] { 7 }, TSingleton<LoginSystem>.Me.m_SelectPlayerList.ConvertAll(p => p.charid).ToArray());
	}

	static string Broadcast()
	{
		// Null while the broadcast content is not shown.
		GameObject content = UI("BroadcastPanel", "Content");
		return content ? content.GetComponent<UILabel>().text : null;
	}

	// The login panel with its server list, and the server chosen from it.
	static void ChooseServer()
	{
		Click("LoginPanel", "SelectServerSubPanel/ServerButton");
		// ServerGrid_0 is the first entry in the server list.
		Click("LoginPanel", "SelectServerSubPanel/SelectServerUI/ServerTable/ServerGrid_0");
	}

	[Fact]
	public void RefusedAccount_GetsTheTip_AndChoosingAServerDoesNotLogIn()
	{
		PanelManager.GetPanel("LoginPanel").ShowPanel();
		// Opens the register UI and returns from it before logging in.
		Click("LoginPanel", "NonSdkLoginRegisterUI/StartLoginUI/RegisterButton");
		Assert.NotNull(UI("LoginPanel", "NonSdkLoginRegisterUI/RegisterUI/RegisterButton"));
		Click("LoginPanel", "NonSdkLoginRegisterUI/RegisterUI/ReturnButton");
		UI("LoginPanel", "NonSdkLoginRegisterUI/StartLoginUI/Login_AccountInput").GetComponent<UIInput>().value = "player";
		UI("LoginPanel", "NonSdkLoginRegisterUI/StartLoginUI/Login_PasswordInput").GetComponent<UIInput>().value = "wrong";
		Click("LoginPanel", "NonSdkLoginRegisterUI/StartLoginUI/LoginButton");
		NewAccountRequestLoginClientCmd check = new NewAccountRequestLoginClientCmd();
		// The account request carries the account name typed in.
		Sent(ClientCmdFirstNumber.LOGIN_CLIENTCMD, login_command.NEW_ACCOUNT_REQUEST_LOGIN_CLIENTCMD_C).ReadClass(check);
		Assert.Equal("player", Utf8Util.String(check.account));

		// A nonzero err_code is a refusal; the tip appears in the broadcast with the label's
		// colour prefix.
		Reply(ClientCmdFirstNumber.LOGIN_CLIENTCMD, login_command.NEW_ACCOUNT_REPOND_LOGIN_CLIENTCMD_S, new NewAccountRepondLoginClientCmd { err_code = 1 });
		Assert.True(Until(() => ("[C9AC80]" + Localization.Get("LoginErrorTip")) == Broadcast()));
		Assert.False(WaitingPanel.Me.visible);
		ChooseServer();
		// After a refusal, choosing a server leaves the connection on the platform server.
		Assert.Equal(ServerType.Platform, NetworkManager.Me.ServerType);
	}

	[Fact]
	public void SdkChosen_AnAccountSavedByAnEarlierLogin_DoesNotLeadToTheGameLogin()
	{
		PlayerPrefs.SetString("LoginUserName", "player");
		// finally restores the empty platform so other tests are unaffected.
		ScreenTests.Platform("QuickSdkWrapper");
		try
		{
			PanelManager.GetPanel("LoginPanel").ShowPanel();
			ChooseServer();
			Assert.False(PlatformSdkMain.Sdk.logined);
			Assert.Equal(ServerType.Platform, NetworkManager.Me.ServerType);
		}
		finally
		{
			ScreenTests.Platform("");
		}
	}

	[Fact]
	public void AccessServerDropWhileRunning_Reconnects_WithTheCheckedAccountsId()
	{
		// Moves the client to the access server. The account reply's acc_id 77 is the id the
		// reconnect must carry.
		NetworkManager.Me.ConnectAccessServer(m_Host, m_Server.Port);
		m_Server.Accept();
		Reply(ClientCmdFirstNumber.LOGIN_CLIENTCMD, login_command.NEW_ACCOUNT_REPOND_LOGIN_CLIENTCMD_S, new NewAccountRepondLoginClientCmd { acc_id = 77 });
		Assert.True(Until(() => NetworkManager.Me.Connected));
		// In town: the running state is current.
		GameObject states = new GameObject("HandlerManager");
		// The object is inactive, so Unity does not call Awake on the added component. Instead,
		// reflection sets the instance and the current handler to the running state.
		states.SetActive(false);
		HandlerManager handlers = states.AddComponent<HandlerManager>();
		System.Reflection.BindingFlags hidden = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Instance;
		typeof(HandlerManager).GetField("ms_instance", hidden).SetValue(null, handlers);
		typeof(HandlerManager).GetField("m_CurrentHandler", hidden).SetValue(handlers, HandlerType.RUNHANDLER);
		try
		{
			// The server drops the link and takes the client's next connection; the client sees the
			// drop when its keep-alive probe (every 5 seconds) fails.
			System.Threading.Tasks.Task accept = System.Threading.Tasks.Task.Run(() => m_Server.Accept());
			// Up to 15 seconds, which covers at least one 5-second probe.
			Assert.True(Until(() => accept.IsCompleted, 15));
			Assert.Equal(77u, Sent(ClientCmdFirstNumber.LOGIN_CLIENTCMD, login_command.RECONNECT_LOGIN_PLAYERCMD_PARA_C).Reader.ReadUInt32());
			Reply(ClientCmdFirstNumber.LOGIN_CLIENTCMD, login_command.RETURN_RECONNECT_LOGIN_PLAYERCMD_PARA_S, new ReturnReconnectLoginClientCmd());
			// The reconnect first rebuilds the game state and then returns to None, still on the
			// access server.
			Assert.True(Until(() => ReConnState.RebuildGameState == TSingleton<ReConnectSystem>.Me.ReConnState));
			Assert.True(Until(() => ReConnState.None == TSingleton<ReConnectSystem>.Me.ReConnState));
			Assert.Equal(ServerType.AccessServer, NetworkManager.Me.ServerType);
		}
		finally
		{
			// The static instance is cleared so no later test sees this handler manager.
			typeof(HandlerManager).GetField("ms_instance", hidden).SetValue(null, null);
		}
	}
}
