using System;
using System.Diagnostics;
using Network;

/// <summary>
/// The game server's side of the item tests: a loopback peer the client connects to, which sends
/// replies of the server's form into the client's dispatch and reads what the client sent.
/// </summary>
public class ItemServer : IDisposable
{
	NetworkPeer m_Peer = new NetworkPeer();

	public ItemServer()
	{
		// MainObject makes the event hub before the network registers its handlers.
		TSingletonX<UtilGlobalEvent>.CreateSingleton();
		if (NetworkManager.Me == null)
			NetworkManager.Create();
		NetworkManager.Me.ConnectPlatform("127.0.0.1", m_Peer.Port);
		m_Peer.Accept();
		m_Peer.ReadFrame();
	}

	public void Send(ClientCmdFirstNumber first, byte second, object cmd)
	{
		Message msg = new Message(first, second);
		if (cmd.GetType().IsClass)
			msg.WriteClass(cmd);
		else
			msg.WriteStruct(cmd);
		byte[] frame = ServiceClient.PackMessage(msg);
		m_Peer.Send(frame, frame.Length);
	}

	/// <summary>
	/// Runs the client's network loop until done() or five seconds.
	/// </summary>
	public bool Pump(Func<bool> done)
	{
		Stopwatch watch = Stopwatch.StartNew();
		while (!done() && watch.ElapsedMilliseconds < 5000)
		{
			NetworkManager.Me.Process();
			System.Threading.Thread.Sleep(10);
		}
		return done();
	}

	/// <summary>
	/// The next frame the client sent, read back as a message.
	/// </summary>
	public Message Read()
	{
		return new ServiceClient().UnpackMessage(m_Peer.ReadFrame());
	}

	public static ItemSerialize Item(uint thisId, uint baseId, uint num, PackageSubType package, ushort cell)
	{
		ItemSerialize item = new ItemSerialize();
		item.base_data.thisid = thisId;
		item.base_data.baseid = baseId;
		item.base_data.num = num;
		item.base_data.pos.x = cell;
		item.base_data.pos.z = (byte)package;
		return item;
	}

	public void Dispose()
	{
		NetworkManager.Me.Disconnect();
		m_Peer.Dispose();
	}
}
