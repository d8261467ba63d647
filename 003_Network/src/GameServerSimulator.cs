using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

using Network;

/// <summary>
/// 模拟游戏游戏服务器的中间处理机制
/// </summary>
public class GameServerSimulator : TSingleton<GameServerSimulator>
{
    /// <summary>
    /// Handlers must be registered before any message reaches HandleCommand. A message id with no
    /// handler is ignored.
    /// </summary>
    public void Start()
    {
        //各个子系统向模拟器注册消息接收响应
        TSingleton<SingleSimulateLogin>.Me.MsgReceiverRegister();
        TSingleton<SingleSimulateScene>.Me.MsgReceiverRegister();
        // The client-run instance: entering it, its end and leaving it.
        RegisterSimulationHandler(OnRequestIntoClientInstance, ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.REQUEST_INTO_CLIENT_INSTANCE_C);
        RegisterSimulationHandler(OnFinishClientInstance, ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.FINISH_CLIENT_INSTANCE_C);
        RegisterSimulationHandler(OnExitInstance, ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.EXIT_INSTANCE_CLIENTCMD_C);
        // The first battle's end.
        RegisterSimulationHandler(OnGotoMajoyCity, ClientCmdFirstNumber.MOVE_CLIENTCMD, move_command.REQUEST_GOTO_MAJOY_CITY_CLIENTCMD_C);
        // The welfare state the HUD's welfare button waits for.
        RegisterSimulationHandler(OnGetActivenessInfo, ClientCmdFirstNumber.ACTIVITY_CLIENTCMD, activity_command.GET_ACTIVENESS_INFO_CLIENTCMD_C);
    }

    /// <summary>
    /// A player of the offline server has logged in once and claimed nothing.
    /// </summary>
    void OnGetActivenessInfo(Network.Message msg)
    {
        SendCommand(ClientCmdFirstNumber.ACTIVITY_CLIENTCMD, activity_command.RET_ACTIVENESS_INFO_CLIENTCMD_C, new RetActivenessInfoClientCmd { m_login_times = 1 });
    }

    /// <summary>
    /// A client instance the table allows starts on the client (level 0, no drops); the map and
    /// place the player leaves are kept for the way back.
    /// </summary>
    void OnRequestIntoClientInstance(Network.Message msg)
    {
        RequestIntoClientInstance cmd = new RequestIntoClientInstance();
        msg.ReadStruct(ref cmd);
        InstanceEntry entry = RCD.InstanceEntry((ushort)cmd.instance_id);
        EntityBaseComponent player = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
        if (null == entry || 0 == entry.CanBeClientInstance || null == player)
            return;
        m_TownMapId = player.GetValueT<uint>("MapID", 0);
        m_TownPos.XYZ = player.transform.position;
        m_EnterTime = (uint)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
        m_Finished = false;
        SendCommand(ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.INTO_CLIENT_INSTANCE_S, new IntoClientInstance { instance_id = cmd.instance_id, enter_time = m_EnterTime });
    }

    /// <summary>
    /// The end is confirmed, then scored: a success with its time taken and one goal met (the
    /// score S, kept as the instance's score), anything else with no time and no score, which the
    /// client shows as a failure.
    /// </summary>
    void OnFinishClientInstance(Network.Message msg)
    {
        // The id and the result lead the command; the events after them are not scored here.
        FinishClientInstance cmd = new FinishClientInstance { instance_id = msg.Reader.ReadUInt16(), result = msg.Reader.ReadUInt32() };
        m_Finished = true;
        SendCommand(ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.CONFIRM_FINISH_CLIENT_INSTANCE_S, new ConfirmFinishClientInstance { instance_id = cmd.instance_id, result = cmd.result });
        bool success = (uint)ClientInstanceResult.ClientInstanceResult_Success == cmd.result;
        uint now = (uint)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
        Network.Message score = new Network.Message(ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.INSTANCE_SCORE_CLIENT_S);
        // result, score_level, use_times, hp_request, time_request, got_hp_request,
        // got_time_request, item_id, item_num, num: no awards.
        uint[] fields = { cmd.result, success ? (uint)Score.InstanceScore_S : 0, success ? Math.Max(1, now - m_EnterTime) : 0, 0, 0, 0, 0, 0, 0, 0 };
        foreach (uint field in fields)
            score.Writer.Write(field);
        SendCommand(score);
        // A win is the instance's new score.
        if (success)
            SendCommand(ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.INSTANCE_OPENNEW_CLIENTCMD_S, new InstanceOpenNewClientCmd { data = { id = cmd.instance_id, score = (byte)Score.InstanceScore_S } });
    }

    /// <summary>
    /// Leaving the instance puts the player back on the map and at the place it was entered from.
    /// Leaving before its end is its cancel: the client reports the end, shows its result and
    /// leaves again from there, once its instance is gone.
    /// </summary>
    void OnExitInstance(Network.Message msg)
    {
        if (0 == m_TownMapId || !m_Finished)
            return;
        SendCommand(ClientCmdFirstNumber.MAPSCREEN_CLIENTCMD, map_screen_command.ADD_MAP_MAPSCREEN_CLIENTCMD_S, new AddMapMapScreenClientCmd { scene_id = m_TownMapId, pos = m_TownPos });
        m_TownMapId = 0;
    }

    /// <summary>
    /// The first battle ends as an instance is left, in the town at its birth point.
    /// </summary>
    void OnGotoMajoyCity(Network.Message msg)
    {
        SceneConfig town = TSingleton<NpcConfigManager>.Me.GetSceneConfig((int)TownMapId);
        if (null == town)
            return;
        m_TownMapId = TownMapId;
        m_TownPos.XYZ = town.GetFirstBirthPoint();
        m_Finished = true;
        OnExitInstance(msg);
    }

    const uint TownMapId = 101;
    uint m_TownMapId;
    Coordinate3D m_TownPos;
    uint m_EnterTime;
    bool m_Finished;

    /// <summary>
    /// 注册消息处理
    /// </summary>
    public void RegisterSimulationHandler(GameServerMessageHandler handler, ClientCmdFirstNumber first, byte second)
    {
        // The merged key must equal what GetMessageID returns in HandleCommand, or the handler is
        // never found.
        ushort msgId = UnionTools.merge((byte)first , second);
        GameServerMessageHandler list;

        if (!m_Handler.TryGetValue(msgId, out list))
        {
            list = handler;
            m_Handler.Add(msgId, list);
            m_Received.RegisterMessage(HandleCommand, msgId);
        }
        else
        {
            if (list == null)
                return;

            // Removing first and then adding keeps one handler from being registered twice on the
            // same id.
            list -= handler;
            list += handler;
            m_Handler[msgId] = list;
        }
    }

    /// <summary>
    /// 反注册消息处理
    /// </summary>
    public void UnRegisterSimulationHandler(GameServerMessageHandler handler, ClientCmdFirstNumber first, byte second)
    {
        ushort msgId = UnionTools.merge((byte)first, second);
        GameServerMessageHandler list = null;
        m_Handler.TryGetValue(msgId, out list);
        if (list != null)
        {
            list -= handler;
            // Removing the last handler leaves null, so the key is dropped and the dictionary
            // never holds null entries.
            if (list == null)
                m_Handler.Remove(msgId);
            else
                m_Handler[msgId] = list;
        }
    }
    
    /// <summary>
    /// 发送消息
    /// </summary>
    public void SendCommand(Network.Message msg)
    {
        byte[] data = ServiceClient.PackMessage(msg);
        m_Client.GetStream().Write(data, 0, data.Length);
    }

    /// <summary>
    /// Serves the game on this machine: a client connecting to localhost:port talks to the
    /// simulation; what it sends is handled in Process, on the main thread.
    /// </summary>
    public void Listen(ushort port)
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        m_Listener = listener;
        Thread accept = new Thread(() =>
        {
            try
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    m_Client = client;
                    Thread receive = new Thread(() =>
                    {
                        try
                        {
                            byte[] buffer = new byte[ServiceTcp.m_BufferSize];
                            int len;
                            while ((len = client.GetStream().Read(buffer, 0, buffer.Length)) > 0)
                                m_Received.Receive(buffer, len);
                        }
                        catch (Exception) { }   // the connection was closed
                    });
                    receive.IsBackground = true;
                    receive.Start();
                }
            }
            catch (Exception) { }   // Close stopped the listener
        });
        accept.IsBackground = true;
        accept.Start();
    }

    /// <summary>
    /// Stops serving: the listener and the client's connection close.
    /// </summary>
    public void Close()
    {
        if (m_Listener != null)
            m_Listener.Stop();
        if (m_Client != null)
            m_Client.Close();
        m_Listener = null;
        m_Client = null;
    }

    public void Process()
    {
        m_Received.Process();
    }

    TcpListener m_Listener;
    TcpClient m_Client;
    ServiceClient m_Received = new ServiceClient();

    /// <summary>
    /// 发送消息
    /// </summary>
    public void SendCommand(ClientCmdFirstNumber first, byte second, object cmd)
    {
        Network.Message msg = new Network.Message(first, second);
        if (cmd != null)
        {
            if (cmd.GetType().IsClass)
                msg.WriteClass(cmd);
            else
                msg.WriteStruct(cmd);
        }
        SendCommand(msg);
    }

    public void HandleCommand(Network.Message message)
    {
        GameServerMessageHandler list = null;
        m_Handler.TryGetValue(message.GetMessageID(), out list);
        if (list != null)
        {
            Delegate[] delegeteList = list.GetInvocationList();
            foreach (Delegate e in delegeteList)
            {
                // Each handler reads from the start, because the previous handler's reads moved
                // the stream position.
                message.ResetMemoryStreamPos();
                (e as GameServerMessageHandler).Invoke(message);
            }
        }
    }

    public Dictionary<ushort, GameServerMessageHandler> m_Handler = new Dictionary<ushort, GameServerMessageHandler>();
}
