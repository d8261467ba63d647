/*
 * Owns one TCP socket to a server and a background thread that reads from it. Connect replaces any
 * existing socket, waits up to 3 seconds for the asynchronous connect, and on success starts the
 * receive thread and records the address. The thread loops, handing every chunk it reads straight
 * to the callback set by Attach on that same thread, and ends when the socket stops reporting
 * Connected. Send writes synchronously from the caller's thread, and Disconnect aborts the thread
 * and closes the socket.
 */
using System;
using System.Net.Sockets;
using System.Threading;
using System.Net;
using UnityEngine;

namespace Network
{    
    public class ServiceTcp : IDisposable
    {   
        /// <summary>
        /// Runs on the receive thread; the array is the shared read buffer, valid only until the
        /// callback returns.
        /// </summary>
        public delegate bool OnReceive(byte[] cmd, int len);
        OnReceive m_ReceiveFunction;
        Thread m_ReceiveThread;
        Socket m_Socket;


        public const uint m_BufferSize = 1024 * 1024;
        /// <summary>
        /// One 1 MiB array, reused by every read on the receive thread.
        /// </summary>
        byte[] m_ReceiveBuffer = new byte[ServiceTcp.m_BufferSize];

        string m_ip = "";
        public string Ip { get { return m_ip;  } }
        ushort m_port = 0;
        public ushort Port { get { return m_port; } }

        public void Attach(OnReceive rece_fun)
        {
            m_ReceiveFunction = rece_fun;
        }

        /// <summary>
        /// 监察状态
        /// </summary>
        /// <returns></returns>
        public bool CheckConnect()
        {
            return (null != m_Socket) && m_Socket.Connected;
        }

        /// <summary>
        /// 断开连接
        /// </summary>
        public void Disconnect()
        {
            // Does nothing if there is no socket. Otherwise it aborts the reader before closing,
            // then clears the address so IsConnecting stops matching.
            if (null == m_Socket)
                return;
			
            if (null != m_ReceiveThread)
            {
                m_ReceiveThread.Abort();
            }
			//正真的断线在此操作
            Thread.Sleep(100);
            m_Socket.Close(100);
            m_Socket = null;
            m_ReceiveThread = null;
            m_ip = "";
            m_port = 0;
        }

        /// <summary>
        /// 连接服务器
        /// </summary>
        /// <param name="ip"></param>
        /// <param name="port"></param>
        /// <returns></returns>
        public bool Connect(string ip, ushort port)
        {
            // Only literal IPv4 text is accepted: a host name fails TryParse and returns false.
            // Any exception is logged and also returns false.
            try
            {
                if (!InitSocket())
                {
                    return false;
                }

                if (null == this.m_Socket)
                {
                    return false;
                }

                IPAddress server_ip = null;
                if (false == IPAddress.TryParse(ip, out server_ip))
                {
                    return false;
                }

                var wait_handle = new System.Threading.ManualResetEvent(false);
                m_Socket.BeginConnect(server_ip, port, ConnectAsyncCallback, wait_handle);

                // After up to 3000 ms, the result is decided by Connected alone, whether the
                // callback finished or the wait timed out.
                wait_handle.WaitOne(3000);
			
                if (m_Socket.Connected)
                {
                    this.StartReceiveThread();
                    m_ip = ip;
                    m_port = port;
                    return true;
                }
                else
                {
                    m_Socket.Close();
                    m_Socket = null;
                    return false;
                }
            }
            catch (System.Exception exp)
            {
                Debug.LogException(exp);
                return false;
            }
        }

		/// <summary>
		/// Errors from EndConnect are swallowed; a failed connect shows up as Connected being
		/// false. The wait handle is released in every case where the socket still exists.
		/// </summary>
		void ConnectAsyncCallback(IAsyncResult asyncResult)
		{
			if(m_Socket != null)
            {
                System.Threading.ManualResetEvent wait_handle = null;
                try
                {
                    wait_handle = asyncResult.AsyncState as ManualResetEvent;
                    m_Socket.EndConnect(asyncResult);
                }
                catch (System.Exception)
                {
                }
                finally
                {
                    if (null != wait_handle)
                    {
                        wait_handle.Set();
                    }
                }
            }
		}
		
        /// <summary>
        /// 无限循环接收数据
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public void Receive()
        {
            // Exits only when CheckConnect turns false or the peer closes the link. Exceptions
            // from a read are ignored and the loop tries again after the pause.
            while (true)
            {
                if(false == this.CheckConnect())
                {
                    return;
                }
                
                try
                {
                    SocketError error_code = SocketError.Success;
                    // Reads at most Length - 1 bytes; a zero return with an error code other than
                    // Success also falls through to the pause.
                    int len =m_Socket.Receive(m_ReceiveBuffer, 0, m_ReceiveBuffer.Length - 1, SocketFlags.None, out error_code);
                    if (len > 0)
                    {
                        // Called synchronously on this thread, so nothing more is read until the
                        // callback returns.
                        m_ReceiveFunction(m_ReceiveBuffer, len);
                    }
                    else if (SocketError.Success == error_code)
                    {
                        // The peer closed the connection; close the socket so Connected turns false.
                        m_Socket.Close();
                        return;
                    }
                }
                catch (Exception)
                {
                }

                // A 12 ms pause between reads, even after a read that returned data.
                Thread.Sleep(12);
            }
        }

        /// <summary>
        /// 发送数据
        /// </summary>
        /// <param name="send"></param>
        /// <returns></returns>
        public bool Send(byte[] send)
        {
            // Returns true only when the socket is connected and the send reports Success. A null
            // array, a missing link, an error code or an exception all give false.
            if (null == send)
            {
                return false;
            }
            if (this.CheckConnect())
            {
                try
                {
                    SocketError error_code = SocketError.Success;
                    m_Socket.Send(send, 0, send.Length, SocketFlags.None, out error_code);
                    if (SocketError.Success != error_code)
                    {
                        return false;
                    }
                    return true;
                }
                catch (Exception)
                {
                }
            }
            return false;
        }


        /// <summary>
        /// A second call while a thread exists does nothing; Disconnect clears the reference so the
        /// next Connect can start a new one.
        /// </summary>
        void StartReceiveThread()
        {
            if (null != m_ReceiveThread)
            {
                return;
            }
            m_ReceiveThread = new Thread(ReceiveThreadFunction);
            m_ReceiveThread.Start(this);
        }

        static void ReceiveThreadFunction(object arg)
        {
            ServiceTcp this_ptr = arg as ServiceTcp;
            if (null != this_ptr)
            {
                this_ptr.Receive();
            }
        }

        /// <summary>
        /// Any existing socket is fully disconnected first, so one instance never holds two
        /// sockets.
        /// </summary>
        bool InitSocket()
        {
            if (null != m_Socket)
            {
                Disconnect();
            } 
            
            try
            {
                m_Socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                m_Socket.LingerState = new LingerOption(false, 0);//确保断线重连不会出现端口占用情况
                return true;
            }
            catch (Exception)
            {
                m_Socket.Close();
                m_Socket = null;
                return false;
            }
        }
				
		   public void Dispose()
        {
            this.Disconnect();
        }
    }
}
