using System;
using Network;
using Xunit;

/// <summary>
/// The game server's side for the social tests: replies of the server's form go into the
/// client's receive buffer and its dispatch (ServiceClient.Process); requests the client sends are
/// read back from a loopback peer it is connected to.
/// </summary>
public static class SocialPeer
{
	public static ServiceClient Client
	{
		get
		{
			// MainObject makes the event hub before the network registers its handlers.
			TSingletonX<UtilGlobalEvent>.CreateSingleton();
			if (NetworkManager.Me == null)
				NetworkManager.Create();
			return NetworkManager.Me.m_ServiceClient;
		}
	}

	public static void Reply(ClientCmdFirstNumber first, byte second, object cmd)
	{
		Message msg = new Message(first, second);
		if (cmd != null)
		{
			if (cmd.GetType().IsClass) msg.WriteClass(cmd);
			else msg.WriteStruct(cmd);
		}
		Reply(msg);
	}

	public static void Reply(Message msg)
	{
		byte[] frame = ServiceClient.PackMessage(msg);
		Client.Receive(frame, frame.Length);
		Client.Process();
	}

	/// <summary>
	/// Runs send while the client is connected to a peer and gives back the message it sent.
	/// </summary>
	public static Message Request(Action send)
	{
		using (NetworkPeer peer = new NetworkPeer())
		{
			Assert.NotNull(Client);
			Assert.True(NetworkManager.Me.ConnectPlatform("127.0.0.1", peer.Port));
			peer.Accept();
			peer.ReadFrame();
			send();
			Message sent = new ServiceClient().UnpackMessage(peer.ReadFrame());
			NetworkManager.Me.Disconnect();
			return sent;
		}
	}
}
