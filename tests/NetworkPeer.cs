using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

/// <summary>
/// The other end of the client's connection in the network tests: a listener on 127.0.0.1 with a
/// port the system picks, which reads and writes raw frames.
/// </summary>
public class NetworkPeer : IDisposable
{
	TcpListener m_Listener = new TcpListener(IPAddress.Loopback, 0);
	Socket m_Client;

	public NetworkPeer() { m_Listener.Start(); }

	public ushort Port { get { return (ushort)((IPEndPoint)m_Listener.LocalEndpoint).Port; } }

	public void Accept()
	{
		if (m_Client != null) m_Client.Close();
		m_Client = m_Listener.AcceptSocket();
		m_Client.ReceiveTimeout = 5000;
	}

	byte[] ReadExactly(int n)
	{
		byte[] buf = new byte[n];
		int got = 0;
		while (got < n)
		{
			int r = m_Client.Receive(buf, got, n - got, SocketFlags.None);
			if (r <= 0) throw new IOException("peer closed");
			got += r;
		}
		return buf;
	}

	/// <summary>
	/// The next whole frame, skipping the keep-alive probes (0, 0) the client sends on its own.
	/// </summary>
	public byte[] ReadFrame()
	{
		while (true)
		{
			byte[] len = ReadExactly(4);
			byte[] rest = ReadExactly(BitConverter.ToInt32(len, 0));
			if (rest[0] == 0 && rest[1] == 0) continue;
			byte[] frame = new byte[4 + rest.Length];
			len.CopyTo(frame, 0);
			rest.CopyTo(frame, 4);
			return frame;
		}
	}

	/// <summary>
	/// Sends the bytes in pieces of at most chunk bytes, pausing between them so that each piece
	/// reaches the client as its own read.
	/// </summary>
	public void Send(byte[] data, int chunk)
	{
		for (int i = 0; i < data.Length; i += chunk)
		{
			m_Client.Send(data, i, Math.Min(chunk, data.Length - i), SocketFlags.None);
			Thread.Sleep(60);
		}
	}

	public void Dispose()
	{
		if (m_Client != null) m_Client.Close();
		m_Listener.Stop();
	}
}
