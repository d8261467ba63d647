/*
 * Provides the single network entry point for game code. It links ServiceTcp's receive callback to
 * ServiceClient, connects to either the platform server or an access server, and sends packed
 * messages. Process must be called regularly on the game thread: it runs queued handlers, compares
 * the socket state with the previous call to detect a drop, sends a command every 5 seconds while
 * connected, and sends the player back to login or starts a reconnect when the link is lost.
 * m_ServerType records which kind of server the link belongs to and controls the quit command and
 * drop handling.
 */
using System;
using UnityEngine;

using Network;
using Network.MsgDataHolder;
using System.Net.Sockets;

public class NetworkManager
{
	private static NetworkManager _Me = null;
	public static NetworkManager Me
	{
		get { return _Me; }
	}

	/// <summary>
	/// Later calls do nothing, so message handlers are registered only once.
	/// </summary>
	public static void Create()
	{
		if (_Me == null)
		{
			_Me = new NetworkManager();
			MsgRegister.RegisterMsgs();
		}
		
	}
	
	/// <summary>
	/// Must follow Create, since it calls through _Me. An access-server link gets the quit command
	/// before the socket is disposed.
	/// </summary>
	public static void Destory()
	{
		_Me._ImplDestroy();
		_Me = null;
	}
	
	public ServiceClient m_ServiceClient = new ServiceClient();
	public ServiceTcp m_ServiceTcp = new ServiceTcp();

    //断线重连使用的，防止连接的超时
    byte[] CloseCheckSendData = new byte[1];
    public NetworkManager()
	{
		// Bytes read on the socket thread flow into ServiceClient.Receive, which queues them for
		// Process.
		m_ServiceTcp.Attach(m_ServiceClient.Receive);
	}
	
	void _ImplDestroy()
	{
		if (ServerType.AccessServer == m_ServerType)
		{
			Message.SendCommand(ClientCmdFirstNumber.LOGIN_CLIENTCMD, login_command.REQUEST_QUIT_GAME_CLIENTCMD_C);
        }
        m_ServiceTcp.Dispose();
		m_ServiceTcp = null;	
	}

    public void ResetConnect()
    {
        this.Disconnect();
    }
    /// <summary>
    /// 是否仍处于连接状态
    /// </summary>
    public bool Connected
    {
        // This is the state seen at the last Process call (or false after Disconnect), not a live
        // socket check.
        get { return m_last_connected; }
    }
    bool m_last_connected = false;

    ServerType m_ServerType;
	public ServerType ServerType
	{
		get{return m_ServerType;}
	}
    /// <returns>表明是否已连接上传入的ip和端口</returns>
	public bool IsConnecting(string ip , ushort port)
	{
		// Matches only against the address ServiceTcp stored on success; Disconnect resets it to
		// an empty address and port 0.
		if (false == Connected)
			return false;
		
		if (null == m_ServiceTcp)
			return false;
				
		if (false == m_ServiceTcp.Ip.Equals(ip))
			return false;
		
		if (false == m_ServiceTcp.Port.Equals(port))
			return false;
		
		return true;
	}
	
    /// <summary>
    /// 断开现有主客户端？
    /// </summary>
	public void Disconnect()
	{
		// The quit command is skipped while ReConnectSystem is mid-reconnect. The link state is
		// cleared here, so the next Process does not treat this planned close as a drop.
		Debug.Log("Disconnect : " + m_ServiceTcp.Ip + " -- " + m_ServiceTcp.Port);
        if (ServerType.AccessServer == m_ServerType)
        {
            if (TSingleton<ReConnectSystem>.Me.ReConnState == ReConnState.None)
            {
                Message.SendCommand(ClientCmdFirstNumber.LOGIN_CLIENTCMD, login_command.REQUEST_QUIT_GAME_CLIENTCMD_C);
            }
        }
        
        m_ServerType = ServerType.None;
        m_ServiceTcp.Disconnect();
        m_ServiceClient.ClearReceiveBuffer();
		m_last_connected = false;
	}
	#region 连接平台服务器
    /// <summary>
    /// 连接登录平台?
    /// </summary>
    /// <param name="ip"></param>
    /// <param name="port"></param>
    /// <returns></returns>
	public bool ConnectPlatform(string ip ,ushort port)
	{
        // Any current link is closed first. ServerType stays None unless the connect succeeds.
        Disconnect();
		Debug.Log("Connect Platform Sever : " + ip + " -- " + port);
		m_ServerType = ServerType.None;
		bool result = m_ServiceTcp.Connect(ip, port);
		if ( result == true )
		{
			m_ServerType = ServerType.Platform;
			// After a successful connect, the client immediately sends the same command id
			// (NONE_CLIENTCMD, 200) that the heartbeat handler listens for.
			Message.SendCommand(ClientCmdFirstNumber.NONE_CLIENTCMD , (byte)200);
		}
		return result;
	}
	#endregion

    public void Process()
    {
        // Queued handlers run before the link check. As a result, messages received just before a
        // drop are still handled in that same call.
        Profiler.BeginSample("NetworkManager_Process");
        m_ServiceClient.Process();
        Profiler.EndSample();

        // A true-to-false change between calls means the socket dropped since the last check.
        bool last_connected = m_last_connected;
        bool connected = m_ServiceTcp.CheckConnect();
        m_last_connected = connected;
        // -> disconnected
        if (last_connected && !connected)
        {
            ProcessNetworkError();
        }
        else if (connected)
        {
            float real_time = Time.realtimeSinceStartup;
            // With a last send at 10.0, a call at 15.1 sends (NONE_CLIENTCMD, 0) and resets the
            // timer.
            if (real_time - m_LastCloseCheckSendTime > CloseCheckInterval)
            {
                m_LastCloseCheckSendTime = real_time;
                Message.SendCommand(ClientCmdFirstNumber.NONE_CLIENTCMD, (byte)0);
            }
        }
        else
        {
            // Runs on every call while the link stays down, not only on the first one.
            CheckDisconnect();
        }
    }

    /// <summary>
    /// A drop of the access server while running starts the reconnect, which goes back to login
    /// when it fails; any other drop goes back to login at once.
    /// </summary>
    void ProcessNetworkError()
    {
        // Unlike CheckDisconnect, this path starts the reconnect without checking ReConnState.
        if (ServerType.AccessServer == m_ServerType && HandlerType.RUNHANDLER == HandlerManager.CurrentHandlerType)
        {
            TSingleton<ReConnectSystem>.Me.OnDisConnect();
            return;
        }
        NetworkErrorBackToLogin();
    }

    const float CloseCheckInterval = 5f;
    float m_LastCloseCheckSendTime = 0f;

	public void CheckDisconnect()
	{		
		// m_ServerType keeps its value after a drop until Disconnect, so an access-server link
		// that was lost is still recognised here on later calls.
		if (Connected)
			return;
		
		// Only an access-server link is handled: while running it is reconnected (the reconnect
		// sends the player back when it fails), while loading into the running state the player
		// goes back.
		if ( ServerType.AccessServer == this.ServerType)
		{
            HandlerType currentType = HandlerManager.CurrentHandlerType;
            if( HandlerType.RUNHANDLER == currentType)
            {
                if (ReConnState.None == TSingleton<ReConnectSystem>.Me.ReConnState)
                {
                    TSingleton<ReConnectSystem>.Me.OnDisConnect();
                }
            }
            else if( (HandlerType.LOADHANDLER == currentType) && (HandlerType.RUNHANDLER == LoadHandler.Me.WantToHandlerType))
            {
                if (SceneLoader.Me)
                {
                    // Loading coroutines are stopped so the scene loader does not keep going after
                    // the link is lost.
                    SceneLoader.Me.StopAllCoroutines();
                }

                NetworkErrorBackToLogin();
            }
		}
	}
	
  
	public bool Send(Network.Message msg)
	{		
		if (null == msg)
			return false;
		
		try
		{
            // Packing errors and send failures are both reported as false; packing exceptions are
            // also logged.
            return m_ServiceTcp.Send(ServiceClient.PackMessage(msg));
        }
        catch (Exception exp)
        {
			Debug.LogException(exp);
        }
		return false;
	}
	
    public bool RegisterMessage(NetworkMessageParseCommand parse_fun, ClientCmdFirstNumber first, byte second)
    {
        // The first and second bytes are merged into the ushort id that ServiceClient.Parse looks
        // up.
        return m_ServiceClient.RegisterMessage(parse_fun, (ushort)UnionTools.merge((byte)first, second));
    }

    public void UnregisterMessage(NetworkMessageParseCommand parse_fun, ClientCmdFirstNumber first, byte second)
    {
        m_ServiceClient.UnregisterMessage(parse_fun, (ushort)UnionTools.merge((byte)first, second));
    }

    /// <summary>
    /// 连接从login服务器得到的accessserver
    /// </summary>
    /// <param name="ip"></param>
    /// <param name="port"></param>
    /// <returns></returns>
    public bool ConnectAccessServer(string ip, ushort port)
    {
        Disconnect();

        Debug.Log("Connect Access Server : " + ip + " -- " + port);
        
        m_ServerType = ServerType.None;
        // Only on success is the link marked as an access server and the address saved for
        // ReConnectSystem.
        bool result = m_ServiceTcp.Connect(ip, port);
        if (result == true)
        {
            m_ServerType = ServerType.AccessServer;
            TSingleton<ReConnectSystem>.Me.SetAccessServerIPPort(ip, port);
        }
        return result;
    }

    public void NetworkErrorBackToLogin()
    {
        // The network-error login UI is chosen first, so whichever path reaches login shows it.
        LoginHandler.Me.LoginUI = LoginUIEnum.NetworkErrorLoginUI;

        // 服务器连接错误，会跳转到登录界面
        if (HandlerType.HANDLERINVALID == HandlerManager.CurrentHandlerType)
        {
            LoginHandler.Me.ShowLoginUI();
        }
        else
        {
            LoadHandler.Me.WantTo(HandlerType.LOGINHANDLER);
        }
    }
}
