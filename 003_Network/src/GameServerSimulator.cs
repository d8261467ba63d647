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
    }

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
