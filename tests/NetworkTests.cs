/*
 * Runs the client's network stack against a loopback NetworkPeer, and also covers how commands
 * serialize and how replies reach handlers, caches and panels. The constructor makes sure the
 * global singletons and one NetworkManager exist. Frame builds the expected wire bytes with the
 * same PackMessage the client uses, so tests compare whole frames. Connect opens a platform
 * connection and checks its opening frame. PumpUntil drives NetworkManager.Process so received
 * frames are dispatched. Handlers registered on the static Message dispatch are removed again so
 * later tests do not see them.
 */
using System;
using System.Diagnostics;
using Network;
using UnityEngine;
using Xunit;

/// <summary>
/// The client's network layer against a loopback peer: connect, frame and send a command, receive
/// frames split across reads, dispatch, disconnect and reconnect.
/// </summary>
public class NetworkTests
{
	// The server host of the channel settings (login_server=host:port, this machine); the peer
	// listens there on a port of its own.
	static readonly string Loopback = SettingsHost();

	/// <summary>
	/// Takes the text before the first ':' of login_server, e.g. "host:1234" gives "host"; a value
	/// without ':' is returned whole.
	/// </summary>
	static string SettingsHost()
	{
		// The config has to be read before GetValue can return login_server.
		ChannelConfig1.ReadChannelConfig();
		return ChannelConfig1.GetValue("login_server").Split(':')[0];
	}

	/// <summary>
	/// xUnit makes a new instance for each test, so this runs before every test; the null check
	/// keeps a single NetworkManager across all of them.
	/// </summary>
	public NetworkTests()
	{
		// As MainObject.Awake: the global event and timer singletons come before the network.
		TSingletonX<UtilGlobalEvent>.CreateSingleton();
		TSingletonX<UtilGlobalTimer>.CreateSingleton();
		if (NetworkManager.Me == null)
			NetworkManager.Create();
	}

	/// <summary>
	/// With a null cmd the frame carries only the length and the 6 header bytes, as in the opening
	/// (0, 200) command.
	/// </summary>
	static byte[] Frame(ClientCmdFirstNumber first, byte second, object cmd)
	{
		Message msg = new Message(first, second);
		if (cmd != null)
			msg.WriteStruct(cmd);
		return ServiceClient.PackMessage(msg);
	}

	/// <summary>
	/// The condition is checked before each pump. After 5 s the loop just stops without failing, so
	/// the assertion that follows reports the timeout.
	/// </summary>
	static void PumpUntil(Func<bool> done)
	{
		Stopwatch watch = Stopwatch.StartNew();
		while (!done() && watch.ElapsedMilliseconds < 5000)
		{
			NetworkManager.Me.Process();
			System.Threading.Thread.Sleep(10);
		}
	}

	/// <summary>
	/// ConnectPlatform must succeed before Accept, which blocks until the client's socket arrives.
	/// </summary>
	static NetworkPeer Connect()
	{
		NetworkPeer peer = new NetworkPeer();
		Assert.True(NetworkManager.Me.ConnectPlatform(Loopback, peer.Port));
		peer.Accept();
		// A platform connection opens with the bare (0, 200) command.
		Assert.Equal(Frame(ClientCmdFirstNumber.NONE_CLIENTCMD, 200, null), peer.ReadFrame());
		return peer;
	}

	[Fact]
	public void PackMessage_LengthCountsHeaderAndBody()
	{
		PlayerVerifyVerCmd cmd = new PlayerVerifyVerCmd { game = 1, zone = 2, version = 3 };
		byte[] frame = Frame(ClientCmdFirstNumber.LOGIN_CLIENTCMD, login_command.PLAYER_VERIFY_VER_PARA_C, cmd);

		// The first 4 bytes hold 14 little-endian: 6 header bytes (1, 200 and four zeros) plus 8
		// body bytes (game 2, zone 2, version 4). The length does not count its own 4 bytes.
		Assert.Equal(new byte[] { 14, 0, 0, 0, 1, 200, 0, 0, 0, 0, 1, 0, 2, 0, 3, 0, 0, 0 }, frame);
		Message back = new ServiceClient().UnpackMessage(frame);
		PlayerVerifyVerCmd read = new PlayerVerifyVerCmd();
		back.ReadStruct(ref read);
		// The message id is the first and second numbers merged, here 1 and 200.
		Assert.Equal((ushort)UnionTools.merge((byte)1, (byte)200), back.GetMessageID());
		Assert.Equal(3u, read.version);
	}

	[Fact]
	public void ByteBuffer_GivesAFrameOnlyWhenWhole()
	{
		byte[] a = Frame(ClientCmdFirstNumber.TIME_CLIENTCMD, 1, new PlayerSelectClientCmd { charid = 7 });
		byte[] b = Frame(ClientCmdFirstNumber.TIME_CLIENTCMD, 2, null);
		ByteBuffer buffer = new ByteBuffer(64);

		// These 5 bytes are the 4 length bytes and one header byte, so no frame may come out yet.
		buffer.Push(a, 5);
		Assert.False(buffer.CheckOK());
		// The second push finishes a and adds all of b, so one read ends with two complete frames
		// queued.
		byte[] rest = new byte[a.Length - 5 + b.Length];
		Array.Copy(a, 5, rest, 0, a.Length - 5);
		b.CopyTo(rest, a.Length - 5);
		buffer.Push(rest, (uint)rest.Length);

		Assert.True(buffer.CheckOK());
		Assert.Equal(a, buffer.GetData());
		buffer.Pop();
		Assert.True(buffer.CheckOK());
		Assert.Equal(b, buffer.GetData());
		buffer.Pop();
		Assert.False(buffer.CheckOK());
	}

	[Fact]
	public void Connect_SendsFramedCommandToServer()
	{
		using (NetworkPeer peer = Connect())
		{
			PlayerVerifyVerCmd cmd = new PlayerVerifyVerCmd { game = 4, zone = 5, version = 6 };
			// SendCommand goes through the connected manager, and the peer must receive exactly
			// the bytes Frame builds.
			Assert.True(Message.SendCommand(ClientCmdFirstNumber.LOGIN_CLIENTCMD, login_command.PLAYER_VERIFY_VER_PARA_C, cmd));
			Assert.Equal(Frame(ClientCmdFirstNumber.LOGIN_CLIENTCMD, login_command.PLAYER_VERIFY_VER_PARA_C, cmd), peer.ReadFrame());
		}
	}

	[Fact]
	public void Receive_SplitFrames_ReachEveryHandlerOfTheirNumber()
	{
		uint first = 0, second = 0, other = 0;
		// h1 and h2 share number 77, so a single frame must reach both; h3 on 79 counts any frame
		// that reaches it.
		NetworkMessageParseCommand h1 = m => { PlayerSelectClientCmd c = new PlayerSelectClientCmd(); m.ReadStruct(ref c); first += c.charid; };
		NetworkMessageParseCommand h2 = m => { PlayerSelectClientCmd c = new PlayerSelectClientCmd(); m.ReadStruct(ref c); second += c.charid; };
		NetworkMessageParseCommand h3 = m => { other++; };
		Message.RegisterCommandHandler(h1, ClientCmdFirstNumber.NONE_CLIENTCMD, 77);
		Message.RegisterCommandHandler(h2, ClientCmdFirstNumber.NONE_CLIENTCMD, 77);
		Message.RegisterCommandHandler(h3, ClientCmdFirstNumber.NONE_CLIENTCMD, 79);
		try
		{
			using (NetworkPeer peer = Connect())
			{
				byte[] a = Frame(ClientCmdFirstNumber.NONE_CLIENTCMD, 77, new PlayerSelectClientCmd { charid = 42 });
				byte[] b = Frame(ClientCmdFirstNumber.NONE_CLIENTCMD, 78, new PlayerSelectClientCmd { charid = 1 });
				byte[] both = new byte[a.Length + b.Length];
				a.CopyTo(both, 0);
				b.CopyTo(both, a.Length);
				// Pieces of 3 bytes with pauses split every frame, and even its length prefix,
				// across several reads.
				peer.Send(both, 3);
				PumpUntil(() => first != 0 && second != 0);

				// Both handlers read the body from its start; the unregistered number 78 reaches none.
				Assert.Equal(42u, first);
				// 42 here as well shows the second handler read charid from the start of the body,
				// not after the first handler's read.
				Assert.Equal(42u, second);
				Assert.Equal(0u, other);

				// With h2 gone, resending a adds 42 only to first (42 + 42 = 84) and leaves second
				// at 42.
				Message.UnRegisterCommandHandler(h2, ClientCmdFirstNumber.NONE_CLIENTCMD, 77);
				peer.Send(a, a.Length);
				PumpUntil(() => first == 84);
				Assert.Equal(84u, first);
				Assert.Equal(42u, second);
			}
		}
		finally
		{
			// h2 was already removed inside the block; these remove the other two so the static
			// dispatch is left as it was.
			Message.UnRegisterCommandHandler(h1, ClientCmdFirstNumber.NONE_CLIENTCMD, 77);
			Message.UnRegisterCommandHandler(h3, ClientCmdFirstNumber.NONE_CLIENTCMD, 79);
		}
	}

	[Fact]
	public void Disconnect_ThenReconnectToTheSameServer()
	{
		uint got = 0;
		NetworkMessageParseCommand h = m => { PlayerSelectClientCmd c = new PlayerSelectClientCmd(); m.ReadStruct(ref c); got = c.charid; };
		Message.RegisterCommandHandler(h, ClientCmdFirstNumber.NONE_CLIENTCMD, 81);
		byte[] frame = Frame(ClientCmdFirstNumber.NONE_CLIENTCMD, 81, new PlayerSelectClientCmd { charid = 9 });
		using (NetworkPeer peer = Connect())
		{
			NetworkManager.Me.Process();
			Assert.True(NetworkManager.Me.IsConnecting(Loopback, peer.Port));
			// The old link drops halfway through a frame.
			byte[] half = new byte[5];
			// The first 5 bytes of frame: its length prefix and one header byte.
			Array.Copy(frame, half, 5);
			peer.Send(half, 5);
			// After Disconnect, SendCommand must return false while no connection is up.
			NetworkManager.Me.Disconnect();
			Assert.False(NetworkManager.Me.Connected);
			Assert.False(Message.SendCommand(ClientCmdFirstNumber.LOGIN_CLIENTCMD, login_command.PLAYER_VERIFY_VER_PARA_C, new PlayerVerifyVerCmd()));

			// The same listener takes the new connection; Accept closes the old server-side socket
			// first.
			Assert.True(NetworkManager.Me.ConnectPlatform(Loopback, peer.Port));
			peer.Accept();
			Assert.Equal(Frame(ClientCmdFirstNumber.NONE_CLIENTCMD, 200, null), peer.ReadFrame());
			NetworkManager.Me.Process();
			Assert.True(NetworkManager.Me.IsConnecting(Loopback, peer.Port));
			// The new link's first frame is read whole, not after the old half.
			peer.Send(frame, frame.Length);
			PumpUntil(() => got != 0);
			NetworkManager.Me.Disconnect();
		}
		// The handler is removed before the check on got, so a failed check still leaves the
		// dispatch clean.
		Message.UnRegisterCommandHandler(h, ClientCmdFirstNumber.NONE_CLIENTCMD, 81);
		Assert.Equal(9u, got);
	}

	[Fact]
	public void PeerClosingTheLink_IsSeenAsADisconnect()
	{
		// No using block here, because the test closes the peer itself partway through.
		NetworkPeer peer = Connect();
		ServiceTcp tcp = NetworkManager.Me.m_ServiceTcp;
		Assert.True(tcp.CheckConnect());
		// The peer closes its end in order: the client's read returns no bytes and no error.
		peer.Dispose();
		Stopwatch watch = Stopwatch.StartNew();
		// CheckConnect is polled directly with no Process calls, for up to 5 s, until it sees the
		// close.
		while (tcp.CheckConnect() && watch.ElapsedMilliseconds < 5000)
			System.Threading.Thread.Sleep(10);
		Assert.False(tcp.CheckConnect());
		NetworkManager.Me.Disconnect();
	}

	[Fact]
	public void InstanceEnd_SendsEachEventTypeAsItsInt()
	{
		// Offsets: the header ends at 10, and the 8 body bytes before the event put event_num (1)
		// at 16. The type takes 18 to 21, clock 22 to 25, the two 5-byte targets 26 to 35, so
		// param_1 is at 36. The frame is 48 bytes.
		FinishClientInstance cmd = new FinishClientInstance { instance_id = 3, result = 1 };
		cmd.setEventList(new System.Collections.Generic.List<ClientInstanceEvent> { new ClientInstanceEvent { EventType = ClientInstanceEventType.ClientInstanceEventType_NpcDie, clock = 5, param_1 = 6 } });
		using (NetworkPeer peer = Connect())
		{
			Assert.True(Message.SendCommand(ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.FINISH_CLIENT_INSTANCE_C, cmd));
			byte[] frame = peer.ReadFrame();

			// instance_id, result, event_num, then the event: type (4 bytes), clock, two targets
			// (id and type), param_1 to param_3.
			Assert.Equal(4 + 6 + 8 + 4 + 4 + 5 + 5 + 12, frame.Length);
			Assert.Equal(new byte[] { 1, 0, 4, 0, 0, 0, 5, 0, 0, 0 }, new ArraySegment<byte>(frame, 16, 10));
			Assert.Equal(6, frame[36]);
		}
	}

	[Fact]
	public void InstanceEnd_ReadsBackItsEventsAsWritten()
	{
		FinishClientInstance cmd = new FinishClientInstance { instance_id = 3, result = 1 };
		cmd.setEventList(new System.Collections.Generic.List<ClientInstanceEvent> { new ClientInstanceEvent { clock = 5, param_1 = 6 }, new ClientInstanceEvent { clock = 7, param_3 = 8 } });
		Message msg = new Message(ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.FINISH_CLIENT_INSTANCE_C);
		msg.WriteClass(cmd);
		// Rewinds the stream so ReadClass starts at the first byte WriteClass wrote.
		msg.ResetMemoryStreamPos();

		FinishClientInstance read = new FinishClientInstance();
		msg.ReadClass(read);
		Assert.Equal(2, read.event_list.Length);
		Assert.Equal(6u, read.event_list[0].param_1);
		Assert.Equal(7u, read.event_list[1].clock);
		Assert.Equal(8u, read.event_list[1].param_3);
		// Position equal to Length means the read used up exactly the bytes the write produced,
		// with two events.
		Assert.Equal(msg.Length, msg.Position);
	}

	[Fact]
	public void TeamFightInfo_ACharAbove127_TakesOneByteAndReadsBack()
	{
		GroupFightInfo info = new GroupFightInfo { hurt = 300, kill = 2 };
		info.name[0] = (char)0xE9;
		Message msg = new Message(ClientCmdFirstNumber.TEAM_CLIENTCMD, 1);
		msg.WriteClass(info);
		// The total is 47, with 32 bytes for the name, so the char 0xE9 is written as a single
		// byte.
		Assert.Equal(32 + 4 + 4 + 2 + 4 + 1, msg.Length);
		msg.ResetMemoryStreamPos();

		GroupFightInfo read = new GroupFightInfo();
		msg.ReadClass(read);
		Assert.Equal((char)0xE9, read.name[0]);
		Assert.Equal(300u, read.hurt);
		Assert.Equal((ushort)2, read.kill);
	}

	[Fact]
	public void VipInfo_AfterLogin_ReachesThePlayerAndTheHud()
	{
		using (SocialScreen screen = new SocialScreen("HUDPanel", 30))
		{
			Hud.Show();
			// Before any reply the HUD shows level 0. Reply then runs the VIP handler, which must
			// update both the label and the player's values.
			Assert.Equal("VIP 0", SocialScreen.UI(HUDPanel.Me, "HUD_Rest/Char_Viplevel").GetComponent<UILabel>().text);
			SocialPeer.Reply(ClientCmdFirstNumber.VIP_CLIENTCMD, vip_command.VIP_INFO_CLIENTCMD_S, new VIPInfoClientCmd { vip_level = 3, vip_time = 600, relive_origin = 2, relive_origin_dup = 1, hook_on_times = 4 });
			Assert.Equal("VIP 3", SocialScreen.UI(HUDPanel.Me, "HUD_Rest/Char_Viplevel").GetComponent<UILabel>().text);
			EntityBaseComponent me = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
			Assert.Equal(600ul, me.GetValueT<ulong>("VipTime", 0));
			Assert.Equal(2u, me.GetValueT<uint>("VipReliveCount", 0));
			Assert.Equal(4u, me.GetValueT<uint>("VipHookOnTimes", 0));
		}
	}

	[Fact]
	public void TeamRemoval_TheRemovedMemberLeavesTheCachedList()
	{
		// No team panel yet: the members wait in the cache for it.
		MulInstancePanel panel = MulInstancePanel.Me;
		// With no team panel the added members go to the cache. The panel is put back in finally.
		MulInstancePanel.Me = null;
		// The cache is reached by reflection on the TeamMsg singleton and emptied before and
		// after, so other tests' members don't count.
		object team = Type.GetType("Network.MsgDataHolder.TeamMsg, GameMain").GetProperty("Me").GetValue(null);
		var cache = (System.Collections.Generic.List<TeamPlayerInfo>)team.GetType().GetField("m_CacheTeamList").GetValue(team);
		cache.Clear();
		try
		{
			foreach (uint pid in new uint[] { 11, 12 })
				SocialPeer.Reply(ClientCmdFirstNumber.TEAM_CLIENTCMD, team_command.ADD_MEMBER_TEAM_CLIENTCMD_S, new AddMemberTeamClientCmd { info = new TeamPlayerInfo { pid = pid, level = 30 } });
			SocialPeer.Reply(ClientCmdFirstNumber.TEAM_CLIENTCMD, team_command.REMOVE_PLAYER_TEAM_CLIENTCMD_S, new RemovePlayerTeamClientCmd { team_id = 1, pid = 12 });
			// Of the two members added, removing pid 12 must leave only 11.
			Assert.Equal(new uint[] { 11 }, cache.ConvertAll(info => info.pid).ToArray());
		}
		finally
		{
			cache.Clear();
			MulInstancePanel.Me = panel;
		}
	}

	[Fact]
	public void PanelCommand_GoesOutWithItsFieldsInWireOrder()
	{
		// The guild search box: a number typed in searches by guild id.
		GameObject root = new GameObject("GuildFind");
		new GameObject("ResultTrue").transform.parent = root.transform;
		GameObject input = new GameObject("TextInput");
		input.transform.parent = root.transform;
		// A number in the box makes the panel search by id, so flag is 1 and the name stays empty.
		input.AddComponent<UIInput>().value = "1024";
		GuildSubPanel_Find panel = root.AddComponent<GuildSubPanel_Find>();

		using (NetworkPeer peer = Connect())
		{
			panel.OnFindSendBtnClick(null);
			byte[] frame = peer.ReadFrame();

			// Header 23/20, then flag (Find = 1), gid, and the 32-byte name, all little-endian.
			Assert.Equal(4 + 6 + 4 + 4 + 32, frame.Length);
			Assert.Equal(new byte[] { 23, 20 }, new[] { frame[4], frame[5] });
			// flag 1 as 4 bytes, then gid 1024 = 0x400, little-endian 0, 4, 0, 0.
			Assert.Equal(new byte[] { 1, 0, 0, 0, 0, 4, 0, 0 }, new ArraySegment<byte>(frame, 10, 8));
			// The name field is 32 zero bytes, since the search goes by id.
			Assert.Equal(new byte[32], new ArraySegment<byte>(frame, 18, 32));
		}
		// The test object is destroyed after the peer closes, so its panel does not carry over to
		// later tests.
		UnityEngine.Object.DestroyImmediate(root);
	}
}
