using System.Collections.Generic;
using UnityEngine;
using Network;

/// <summary>
/// 登录流程: the server list (serverlist.csv beside the game, MobileServerlistData rows), the
/// connection to the login server (channel setting login_server=host:port), the login request of
/// the chosen server, the answers to the account check and fast register, and the character
/// list, select, create, delete, random name and least role replies.
/// </summary>
public class LoginSystem : TSingleton<LoginSystem>
{
	public const string ServerListFile = "serverlist.csv";
	const string LastGameIdKey = "LastGameId";
	const string LastZoneIdKey = "LastZoneId";
	const float RetryConnectTime = 3f;

	public List<ServerListInfo> AccessServerList = new List<ServerListInfo>();
	public List<SelectPlayerData> m_SelectPlayerList = new List<SelectPlayerData>();
	/// <summary>
	/// The role fewest players have, offered first at character creation.
	/// </summary>
	public byte m_LeastRole = (byte)Role.Role_Warrior;

	List<MobileServerlistData> m_ServerData = new List<MobileServerlistData>();

	public ushort LastGameId { get { return (ushort)PlayerPrefs.GetInt(LastGameIdKey, 0); } }
	public ushort LastZoneId { get { return (ushort)PlayerPrefs.GetInt(LastZoneIdKey, 0); } }

	public LoginSystem()
	{
		Message.RegisterCommandHandler(OnPlayerList, ClientCmdFirstNumber.SELECT_CLIENTCMD, select_command.PLAYER_LIST_SELECT_CLIENTCMD_S);
		Message.RegisterCommandHandler(OnCheckName, ClientCmdFirstNumber.SELECT_CLIENTCMD, select_command.CHECKNAME_SELECT_CLIENTCMD_C);
		Message.RegisterCommandHandler(OnLoginStep, ClientCmdFirstNumber.SELECT_CLIENTCMD, select_command.LOGIN_STEP_SELECT_CLIENTCMD_S);
		Message.RegisterCommandHandler(OnLoginFailed, ClientCmdFirstNumber.LOGIN_CLIENTCMD, login_command.SERVER_RETURN_LOGIN_FAILED_S);
		Message.RegisterCommandHandler(OnDeletePlayer, ClientCmdFirstNumber.SELECT_CLIENTCMD, select_command.RETURN_DELETE_SELECT_CLIENTCMD_S);
		Message.RegisterCommandHandler(OnRandomName, ClientCmdFirstNumber.SELECT_CLIENTCMD, select_command.REPOND_RANDOM_NAME_CLIENTCMD_S);
		Message.RegisterCommandHandler(OnLessRole, ClientCmdFirstNumber.SELECT_CLIENTCMD, select_command.REPOND_LESS_ROLE_CLIENTCMD_S);
		Message.RegisterCommandHandler(OnAccountCheck, ClientCmdFirstNumber.LOGIN_CLIENTCMD, login_command.NEW_ACCOUNT_REPOND_LOGIN_CLIENTCMD_S);
		Message.RegisterCommandHandler(OnFastRegisterFailed, ClientCmdFirstNumber.LOGIN_CLIENTCMD, login_command.REPOND_NEW_ACCOUNT_CLIENTCMD_S);
	}

	/// <summary>
	/// Connects to the login server and loads the server list; while the server cannot be reached
	/// it tries again every few seconds until FinishLogin. reconnect drops a live connection first.
	/// </summary>
	public void StartTryConnectPlatformAndRequestServer(bool reconnect)
	{
		if (reconnect && NetworkManager.Me.Connected)
		{
			NetworkManager.Me.Disconnect();
		}
		UtilGlobalTimer._RemoveTimer(TryConnectPlatformAndRequestServer);
		TryConnectPlatformAndRequestServer();
	}

	void TryConnectPlatformAndRequestServer()
	{
		if (!ConnectPlatformServer())
		{
			UtilGlobalTimer._AddOnceTimer(RetryConnectTime, TryConnectPlatformAndRequestServer, true);
			return;
		}
		if (AccessServerList.Count <= 0)
		{
			StartTryRequestServerList();
		}
	}

	/// <summary>
	/// True when connected to the login server, connecting first if need be.
	/// </summary>
	public bool ConnectPlatformServer()
	{
		if (NetworkManager.Me.Connected)
		{
			return true;
		}
		string[] address = (ChannelConfig1.GetValue("login_server") ?? "").Split(':');
		ushort port;
		if (address.Length != 2 || !ushort.TryParse(address[1], out port))
		{
			Debug.LogError("LoginSystem: no login_server=host:port in " + ChannelConfig1.FileName);
			return false;
		}
		return NetworkManager.Me.ConnectPlatform(address[0], port);
	}

	public void StartTryRequestServerList()
	{
		m_ServerData.Clear();
		string error = RecordCSV.ReadFromCsvFileList(ResManager.ResPath + ServerListFile, m_ServerData, typeof(MobileServerlistData), false, true);
		if (!string.IsNullOrEmpty(error))
		{
			Debug.LogError(error);
		}
		AccessServerList.Clear();
		foreach (MobileServerlistData data in m_ServerData)
		{
			ServerListInfo info = new ServerListInfo();
			info.game_id = (ushort)data.gameid;
			info.zone_id = data.Zone;
			info.ServerName = data.name;
			AccessServerList.Add(info);
		}
		if (AccessServerList.Count > 0 && null != LoginPanel.Me && LoginPanel.Me.visible)
		{
			LoginPanel.Me.SubPanelSelectServer.FillAccessServerList();
		}
	}

	public ServerListInfo GetServerByIndex(int index)
	{
		return (index >= 0 && index < AccessServerList.Count) ? AccessServerList[index] : null;
	}

	/// <summary>
	/// The index of the server in the list, -1 when it is not there.
	/// </summary>
	public int GetServerIndex(ushort game_id, ushort zone_id)
	{
		return AccessServerList.FindIndex(s => s.game_id == game_id && s.zone_id == zone_id);
	}

	public ServerListInfo GetLastServer()
	{
		return GetServerByIndex(GetServerIndex(LastGameId, LastZoneId));
	}

	/// <summary>
	/// Remembers the server; once signed in (the platform SDK's sign-in, or without an SDK an
	/// account given at start login), choosing a server of the list logs in there.
	/// </summary>
	public void SelectServer(ushort game_id, ushort zone_id)
	{
		PlayerPrefs.SetInt(LastGameIdKey, game_id);
		PlayerPrefs.SetInt(LastZoneIdKey, zone_id);
		bool signedIn = (PlatformSdkMain.Sdk is Platforms.SdkWrapper.NullSdkWrapper)
			? !string.IsNullOrEmpty(PlayerPrefs.GetString(LoginPanel.LoginUserName))
			: PlatformSdkMain.Sdk.logined;
		if (null != GetLastServer() && signedIn)
		{
			SendUserLoginRequest();
		}
	}

	/// <summary>
	/// Connects to the chosen game server and asks to log in; the server answers with the
	/// character list.
	/// </summary>
	public void SendUserLoginRequest()
	{
		int index = GetServerIndex(LastGameId, LastZoneId);
		if (index < 0)
		{
			return;
		}
		MobileServerlistData server = m_ServerData[index];
		if (!NetworkManager.Me.IsConnecting(server.ip_value, server.port) && !NetworkManager.Me.ConnectAccessServer(server.ip_value, server.port))
		{
			BroadcastPanel.Me.AddBroadcastText("[C9AC80]" + Localization.Get("ServerConnectFailed"));
			return;
		}
		Message.SendCommand(ClientCmdFirstNumber.LOGIN_CLIENTCMD, login_command.PLAYER_REQUEST_LOGIN_PARA_C);
	}

	public void FinishLogin()
	{
		UtilGlobalTimer._RemoveTimer(TryConnectPlatformAndRequestServer);
	}

	void OnPlayerList(Message msg)
	{
		PlayerListSelectClientCmd cmd = new PlayerListSelectClientCmd();
		cmd.ReadFromMessage(msg);
		m_SelectPlayerList.Clear();
		m_SelectPlayerList.AddRange(cmd.Data);
		CreateSelectPanel.SendLessRoleCommand();
		LoginHandler.Me.LoginUI = LoginUIEnum.CreateSelectUI;
		LoginHandler.Me.ShowLoginUI();
	}

	void OnCheckName(Message msg)
	{
		CheckNameSelectClientCmd cmd = new CheckNameSelectClientCmd();
		msg.ReadClass(cmd);
		if (null != CreateSelectPanel.Me)
		{
			CreateSelectPanel.Me.CheckNameRetrun(cmd.err_code);
		}
	}

	/// <summary>
	/// Step 5: the main player has been put in its map, so the map loads.
	/// </summary>
	void OnLoginStep(Message msg)
	{
		LoginStepSelectClientCmd cmd = new LoginStepSelectClientCmd();
		msg.ReadStruct(ref cmd);
		if (5 == cmd.step)
		{
			LoadHandler.Me.WantTo(HandlerType.RUNHANDLER);
		}
	}

	void OnLoginFailed(Message msg)
	{
		ServerReturnLoginFailedCmd cmd = new ServerReturnLoginFailedCmd();
		msg.ReadStruct(ref cmd);
		WaitingPanel.Me.ClosePanel();
		BroadcastPanel.Me.AddBroadcastText("[C9AC80]" + Localization.Get("LoginFailed") + " " + cmd.ret_code);
	}

	void OnDeletePlayer(Message msg)
	{
		ReturnDeleteSelectClientCmd cmd = new ReturnDeleteSelectClientCmd();
		msg.ReadStruct(ref cmd);
		m_SelectPlayerList.RemoveAll(p => p.charid == cmd.charid);
		if (null != CreateSelectPanel.Me && CreateSelectPanel.Me.visible)
		{
			CreateSelectPanel.Me.ShowPanel();
		}
	}

	void OnRandomName(Message msg)
	{
		RepondRandomNameClientCmd cmd = new RepondRandomNameClientCmd();
		msg.ReadClass(cmd);
		if (null != CreateSelectPanel.Me)
		{
			CreateSelectPanel.Me.ShowRanderName(Utf8Util.String(cmd.name));
		}
	}

	void OnLessRole(Message msg)
	{
		RepondLessRoleClientCmd cmd = new RepondLessRoleClientCmd();
		msg.ReadStruct(ref cmd);
		m_LeastRole = cmd.role;
	}

	/// <summary>
	/// The answer to the account check of start login: a refused account is forgotten, so choosing
	/// a server does not log in with it; an accepted one's id is kept for a reconnect.
	/// </summary>
	void OnAccountCheck(Message msg)
	{
		NewAccountRepondLoginClientCmd cmd = new NewAccountRepondLoginClientCmd();
		msg.ReadStruct(ref cmd);
		WaitingPanel.Me.ClosePanel();
		if (0 != cmd.err_code)
		{
			PlayerPrefs.DeleteKey(LoginPanel.LoginUserName);
			BroadcastPanel.Me.AddBroadcastText("[C9AC80]" + Localization.Get("LoginErrorTip"));
			return;
		}
		TSingleton<ReConnectSystem>.Me.SetAccessServerAccountID(cmd.acc_id);
	}

	void OnFastRegisterFailed(Message msg)
	{
		WaitingPanel.Me.ClosePanel();
		BroadcastPanel.Me.AddBroadcastText("[C9AC80]" + Localization.Get("RegisterFailed"));
	}
}
