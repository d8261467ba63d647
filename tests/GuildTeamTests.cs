/*
 * Drives the client's guild battle, guild siege, team instance, arena and notice screens with no
 * live server. Each test opens a SocialScreen for one panel and loads the table rows it needs into
 * RCD. It then feeds messages of the server's form through SocialPeer.Reply, so the client's own
 * dispatch handles them, and checks labels, sprites and the requests captured by screen.Sent.
 * Until ticks the global timer while stepping frames, so countdowns, card shuffles and broadcasts
 * move on during waits. State sits in singletons (GuildManager, UtilGlobalTimer, UtilGlobalEvent,
 * the RCD tables), so helpers clear or overwrite what a test relies on before using it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Network;
using UnityEngine;
using Xunit;

/// <summary>
/// Guild battle, team instance and result jobs on the game's screens: the panel opens the way the
/// game opens it, requests leave with the fields it filled, and replies of the server's form go
/// through the client's dispatch. Tables are the shipped rows (Assets/editordata/csv).
/// </summary>
[Collection("Network")]
public class GuildTeamTests
{
	/// <summary>
	/// Fills any generic list from a CSV file of that name. The reader builds untyped rows of the
	/// list's element type, and its return value must equal the empty string for the test to go on.
	/// </summary>
	static void Rows(IList table, string file)
	{
		// The element type comes from the list's generic argument, so table must be a constructed
		// generic list such as List<InstanceEntry>; a non-generic IList has no arguments and
		// indexing [0] throws.
		Type type = table.GetType().GetGenericArguments()[0];
		List<object> rows = new List<object>();
		Assert.Equal("", RecordCSV.ReadFromCsvFileList(Application.dataPath + "/editordata/csv/" + file + ".csv", rows, type, true, true));
		// Clearing first makes a repeated load replace the table instead of appending to it;
		// OpenGuildBattle reloads RCD.m_GuildPvp in every guild battle test.
		table.Clear();
		foreach (object row in rows)
			table.Add(row);
	}

	/// <summary>
	/// Indexes the shipped item rows by id into RCD.m_ItemDataEntry. The indexer assignment means a
	/// later row with an id already present replaces the earlier one. Tests that show item counts,
	/// cards or tooltips call this first.
	/// </summary>
	static void Items()
	{
		List<ItemDataEntry> rows = new List<ItemDataEntry>();
		Rows(rows, "ItemDataEntry");
		foreach (ItemDataEntry row in rows)
			RCD.m_ItemDataEntry[row.id] = row;
	}

	/// <summary>
	/// Builds ids with the same MakeMessageID call the client uses, so they compare directly with
	/// GetMessageID on captured requests.
	/// </summary>
	static ushort Id(ClientCmdFirstNumber first, byte second)
	{
		return Message.MakeMessageID((byte)first, second);
	}

	// Steps frames, running the game's timers as MainObject does, until done() or 20 seconds.
	static bool Until(Func<bool> done)
	{
		// The timer singleton exists only once a test has created it (directly or through
		// EnterInstance), so the null check lets Until run without it. done() is checked after the
		// tick, so it sees that frame's timer effects.
		return SocialScreen.Until(() => { if (TSingletonX<UtilGlobalTimer>.Me != null) TSingletonX<UtilGlobalTimer>.Me.Update(); return done(); });
	}

	static string Text(PanelBase panel, string path)
	{
		// Expects a UILabel on the node; GetComponent gives null on any other node, and reading
		// text then throws.
		return SocialScreen.UI(panel, path).GetComponent<UILabel>().text;
	}

	static void ServerTime(DateTime utc)
	{
		// Converts the time to whole seconds since the Unix epoch; the cast drops fractions, so
		// 90.7 seconds past the epoch is sent as 90. Only the ticks are subtracted: utc's Kind is
		// not checked.
		GameTimeTimerClientCmd time = new GameTimeTimerClientCmd { game_time = (ulong)(utc - new DateTime(1970, 1, 1)).TotalSeconds };
		// Sent as the time command, so checks such as battle.IsGuildBattleTime run against this
		// known clock.
		SocialPeer.Reply(ClientCmdFirstNumber.TIME_CLIENTCMD, time_command.GAMETIME_TIMER_CLIENTCMD_PARA, time);
	}

	// My guild (id 7) with its money, and me in it as its leader.
	static void MyGuild(uint money)
	{
		// Earlier tests leave their guild and members in the GuildManager singleton, so they are
		// cleared before this guild is set.
		TSingleton<GuildManager>.Me.ClearAllData();
		GuildBasicInfo guild = new GuildBasicInfo { gid = 7, money = money };
		Utf8Util.CopyStringToByteArray("Lions", ref guild.name);
		// The name is copied into the record's fixed byte array, the form the client reads it in.
		TSingleton<GuildManager>.Me.SetMyGuildInfo(GuildInfoFlag.GuildInfoFlag_Update, guild);
		TSingleton<GuildManager>.Me.AddGuildPlayerInfo(new GuildPlayerInfo { pid = 5, job = 1 });
	}

	// Panels of earlier tests' screens still listen on the game-wide events; the program builds its
	// panels once, so only the current screen's panels are kept listening to ev.
	static void OnlyCurrentPanelsListen(GlobalEvent ev)
	{
		// Reads UtilGlobalEvent's private m_Events field by reflection and uses it as a dictionary
		// keyed by the event's int value, holding one multicast delegate per event. ev must
		// already have handlers: a missing entry gives null, and GetInvocationList then throws.
		IDictionary events = (IDictionary)typeof(UtilGlobalEvent).GetField("m_Events", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(UtilGlobalEvent.Me);
		// GetInvocationList returns a copy of the handler list, so unregistering handlers inside
		// the loop does not disturb the iteration.
		foreach (Delegate d in ((Delegate)events[(int)ev]).GetInvocationList())
		{
			PanelBase panel = d.Target as PanelBase;
			// A handler is dropped only when its target is a panel and PanelManager holds a
			// different instance under that panel's type name. Handlers on other targets, and on
			// the current panel, stay registered.
			if (panel != null && PanelManager.GetPanel(panel.GetType().Name) != panel)
				UtilGlobalEvent.Me.UnregisterEvent(ev, (UtilEventHandler)d);
		}
	}

	// The instances, their inspire buffs and the VIP rows.
	static void InstanceTables()
	{
		// Instance rows are keyed by Id. EnterInstance reloads them, so any change to a row must
		// come after that call.
		List<InstanceEntry> instances = new List<InstanceEntry>();
		Rows(instances, "InstanceEntry");
		foreach (InstanceEntry row in instances)
			RCD.m_InstanceEntry[row.Id] = row;
		List<SkillStatusEntry> buffs = new List<SkillStatusEntry>();
		Rows(buffs, "SkillStatusEntry");
		foreach (SkillStatusEntry row in buffs)
			RCD.m_SkillStatusEntry[UnionTools.merge(row.id, row.Level)] = row;
		List<VIP> vips = new List<VIP>();
		Rows(vips, "VIP");
		foreach (VIP row in vips)
			RCD.m_Vip[row.Id] = row;
	}

	static void EnterInstance(uint id, byte type, byte step)
	{
		// The timer must exist before the status reply, because the instance panels' countdowns
		// and self-closing results run on it.
		TSingletonX<UtilGlobalTimer>.CreateSingleton();
		InstanceTables();
		// Stale panels are unregistered before the status reply goes out, so only the current
		// screen's panel reacts to it.
		OnlyCurrentPanelsListen(GlobalEvent.OnSyncInstanceStatus);
		// fb_type picks the instance panel (the callers' comments name 10 and 2). fb_step is the
		// run's stage; the team test later sends INSTANCE_STATUS_SELECT_BUFF as the step.
		SyncInstanceStatusClientCmd status = new SyncInstanceStatusClientCmd { fb_id = id, leave_time = 600000, fb_type = type, fb_step = step };
		SocialPeer.Reply(ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.SYNC_INSTANCE_STATUS_CLIENT_S, status);
	}

	static byte[] Name(string name)
	{
		// Names go out as fixed-width fields of MAX_NAMESIZE bytes; bytes after the copied text
		// stay zero. An empty name gives a blank slot, which the team result uses to leave its
		// third row hidden.
		byte[] bytes = new byte[type_define.MAX_NAMESIZE];
		Utf8Util.CopyStringToByteArray(name, ref bytes);
		return bytes;
	}

	/// <summary>
	/// guilds is a flat list of triples (id, name, bid), and integer division ignores a trailing
	/// partial triple. Bids(2, 210, 7u, "Lions", 210u, 9u, "Wolves", 200u) puts guild 7 with 210 at
	/// index 0 and guild 9 with 200 at index 1, while Bids(3, 0) gives a castle with no bidders.
	/// The values are unboxed as uint, so ids and bids must be written with the u suffix.
	/// </summary>
	static GUILDPVP_BID_INFO Bids(uint castle, uint max, params object[] guilds)
	{
		GUILDPVP_BID_INFO info = new GUILDPVP_BID_INFO { castle_id = castle, MaxBidPrice = max };
		for (int i = 0; i < guilds.Length / 3; i++)
		{
			info.guild_id[i] = (uint)guilds[3 * i];
			// Only two name fields exist: the first triple writes guild_name1 and every later one
			// writes guild_name2.
			byte[] name = i == 0 ? info.guild_name1 : info.guild_name2;
			Utf8Util.CopyStringToByteArray((string)guilds[3 * i + 1], ref name);
			info.bid_num[i] = (uint)guilds[3 * i + 2];
		}
		return info;
	}

	// What the server pushes to a guild: the bids on every castle, who holds which, the daily award
	// flag, then the battle report, which opens the guild battle window.
	static GuildBattlePanel OpenGuildBattle(GUILDPVP_BID_INFO bids)
	{
		// Both castle tables and the items are reloaded before any message, because the handlers
		// read them while building the window.
		Rows(RCD.m_GuildPvp, "GuildPvp");
		Rows(RCD.m_GuildPvpConfig, "GuildPvpConfig");
		Items();
		Message msg = new Message(ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.RESULT_SYNC_CASTLE_BID_INFO_S);
		// Each sync message is a uint count followed by that many records; each one here carries a
		// single record.
		msg.Writer.Write(1u);
		msg.WriteClass(bids);
		SocialPeer.Reply(msg);
		msg = new Message(ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.RESULT_SYNC_CASTLE_INFO_S);
		msg.Writer.Write(1u);
		// Castle 1 is held by guild 9 and no other castle gets a holder. This is why House_1 shows
		// the holder's name and House_2 shows an empty one.
		GUILDPVP_CASTLE_INFO held = new GUILDPVP_CASTLE_INFO { castle_id = 1, winer_guild_id = 9 };
		Utf8Util.CopyStringToByteArray("Wolves", ref held.winner_guild_name);
		msg.WriteClass(held);
		SocialPeer.Reply(msg);
		SocialPeer.Reply(ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.RET_GUILD_PVP_DAILY_AWARD_INFO_S, new RetGuildPvpDailyAwardInfoClientCmd { status = 1 });
		// The report is sent last because its arrival opens the window; the bids, holders and
		// award flag are already in place when it draws.
		msg = new Message(ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.REPOND_GUILD_PVP_REPORT_S);
		msg.Writer.Write(1u);
		GUILDPVP_REPORT report = new GUILDPVP_REPORT { type = (uint)GuildPvpBattleStatType.GPVPBS_OCUPPATION, castle_id = 1 };
		Utf8Util.CopyStringToByteArray("Wolves", ref report.name1);
		msg.WriteClass(report);
		SocialPeer.Reply(msg);
		GuildBattlePanel battle = GuildBattlePanel.Me;
		// Visible alone is not enough: the wait also needs the map sub-panel active, which the
		// tests below read from.
		Assert.True(Until(() => battle.visible && SocialScreen.UI(battle, "GuildBattleSubPanel_Map").activeInHierarchy));
		return battle;
	}

	[Fact]
	public void GuildBattle_TheReportOpensTheMap_AHigherBidLeaves_AndTheReplyShowsMyGuildLeading()
	{
		using (SocialScreen screen = new SocialScreen("GuildBattlePanel", 30))
		{
			TSingletonX<UtilGlobalTimer>.CreateSingleton();
			ServerTime(new DateTime(2026, 6, 3, 12, 0, 0)); // a Wednesday; the battle is on Saturday
			MyGuild(500);
			// Castle 2 has a single bidder, guild 9, at 200; my guild (7) has not bid yet.
			GuildBattlePanel battle = OpenGuildBattle(Bids(2, 200, 9u, "Wolves", 200u));
			Assert.Equal("Wolves", Text(battle, "GuildBattleSubPanel_Map/House/House_1/Name"));
			Assert.Equal("", Text(battle, "GuildBattleSubPanel_Map/House/House_2/Name"));
			// Outside the battle hour EnterBtn shows button_04; the in-hour test expects
			// button_01.
			Assert.Equal("button_04", SocialScreen.UI(battle, "GuildBattleSubPanel_Map/EnterBtn").GetComponent<UISprite>().spriteName);

			SocialScreen.Click(battle, "GuildBattleSubPanel_Map/ReportBtn");
			Transform rows = SocialScreen.UI(battle, "GuildBattleSubPanel_Report/Background/Panel/Table").transform;
			Assert.Equal(1, rows.childCount);
			Assert.Equal(string.Format(Localization.Get("GuildBattle_Report_3"), "Wolves"), rows.GetChild(0).Find("Content").GetComponent<UILabel>().text);

			// The keep: its bids are asked for again; its two-star minimum is 200, as high as the
			// leading bid, so the bid starts there and an equal bid is refused.
			SocialScreen.Click(battle, "GuildBattleSubPanel_Map/House/House_2");
			// Clicking a castle sends a request for that castle's bids; this call checks that it
			// was sent.
			screen.Sent(Id(ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.REQUEST_SYNC_CASTLE_BID_INFO_C));
			Assert.Equal("Wolves", Text(battle, "GuildBattleSubPanel_Bid/GuildInfo_1/Name"));
			Assert.False(SocialScreen.UI(battle, "GuildBattleSubPanel_Bid/HouseBg/Star_2").activeSelf);
			// MyPrice shows the guild's money (500 from MyGuild) and CurPrice the starting bid,
			// 200, the leading bid.
			Assert.Equal("500", Text(battle, "GuildBattleSubPanel_Bid/BidBg/MyPrice"));
			Assert.Equal("200", Text(battle, "GuildBattleSubPanel_Bid/BidBg/CurPrice"));
			SocialScreen.Click(battle, "GuildBattleSubPanel_Bid/BidBg/BidButton");
			Assert.True(Until(() => SocialScreen.Broadcast() != null));
			// An equal bid is refused on the client with the Error_4 broadcast, so no bid request
			// goes out.
			Assert.Contains(Localization.Get("GuildBattle_Error_4"), SocialScreen.Broadcast());

			// One press of AddBtn raises the bid from 200 to the 210 that the sent request carries
			// below.
			SocialScreen.Click(battle, "GuildBattleSubPanel_Bid/BidBg/AddBtn");
			SocialScreen.Click(battle, "GuildBattleSubPanel_Bid/BidBg/BidButton");
			RequestBidCastleClientCmd bid = new RequestBidCastleClientCmd();
			Message sent = screen.Sent();
			sent.ReadStruct(ref bid);
			Assert.Equal(Id(ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.REQUEST_BID_CASTLE_C), sent.GetMessageID());
			Assert.Equal(2u, bid.castle_id);
			Assert.Equal(210u, bid.bid_num);

			// The reply carries the castle id, a success flag, then the castle's new bids, with
			// guild 7 leading at 210 over guild 9 at 200.
			Message reply = new Message(ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.RESULT_BID_CASTLE_S);
			reply.Writer.Write(2u);
			reply.Writer.Write(true);
			reply.WriteClass(Bids(2, 210, 7u, "Lions", 210u, 9u, "Wolves", 200u));
			SocialPeer.Reply(reply);
			Assert.Equal("Lions", Text(battle, "GuildBattleSubPanel_Bid/GuildInfo_1/Name"));
			Assert.Equal(Localization.Get("GuildBattle_Bid1"), Text(battle, "GuildBattleSubPanel_Bid/GuildInfo_1/BidState"));
			Assert.Equal(Localization.Get("GuildBattle_Bid2"), Text(battle, "GuildBattleSubPanel_Bid/GuildInfo_2/BidState"));
			// After the accepted bid, the panel's MyGuildCastle points at castle 2.
			Assert.Equal(2u, battle.MyGuildCastle.bidInfo.castle_id);
		}
	}

	[Fact]
	public void GuildBattle_AFullReportOfMoreThanFiftyEntries_ShowsTheLatestFifty()
	{
		using (SocialScreen screen = new SocialScreen("GuildBattlePanel", 30))
		{
			TSingletonX<UtilGlobalTimer>.CreateSingleton();
			ServerTime(new DateTime(2026, 6, 3, 12, 0, 0));
			MyGuild(500);
			GuildBattlePanel battle = OpenGuildBattle(Bids(2, 200, 9u, "Wolves", 200u));
			Message msg = new Message(ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.REPOND_GUILD_PVP_REPORT_S);
			// The count written here must equal the number of records the loop writes after it,
			// 51.
			msg.Writer.Write(51u);
			for (int i = 0; i < 51; i++)
			{
				GUILDPVP_REPORT report = new GUILDPVP_REPORT { type = (uint)GuildPvpBattleStatType.GPVPBS_OCUPPATION, castle_id = 1 };
				Utf8Util.CopyStringToByteArray("Guild" + i, ref report.name1);
				msg.WriteClass(report);
			}
			SocialPeer.Reply(msg);

			SocialScreen.Click(battle, "GuildBattleSubPanel_Map/ReportBtn");
			List<string> shown = new List<string>();
			// Only active rows are counted, since the table's child list can also hold inactive
			// rows.
			foreach (Transform row in SocialScreen.UI(battle, "GuildBattleSubPanel_Report/Background/Panel/Table").transform)
				if (row.gameObject.activeSelf)
					shown.Add(row.Find("Content").GetComponent<UILabel>().text);
			Assert.Equal(50, shown.Count);
			// Guild0, the oldest of the 51 entries, is left out: the 50 shown run from Guild1 to
			// Guild50 in message order.
			Assert.Equal(string.Format(Localization.Get("GuildBattle_Report_3"), "Guild1"), shown[0]);
			Assert.Equal(string.Format(Localization.Get("GuildBattle_Report_3"), "Guild50"), shown[49]);
		}
	}

	[Fact]
	public void GuildBattle_InTheBattleHourTheCastleMyGuildBidOnIsEntered()
	{
		using (SocialScreen screen = new SocialScreen("GuildBattlePanel", 30))
		{
			TSingletonX<UtilGlobalTimer>.CreateSingleton();
			ServerTime(new DateTime(2026, 6, 6, 20, 10, 0)); // Saturday, within 20:00-20:30
			MyGuild(500);
			// Here my guild, 7, leads the bids on castle 2, the castle the enter request below
			// must name.
			GuildBattlePanel battle = OpenGuildBattle(Bids(2, 210, 7u, "Lions", 210u, 9u, "Wolves", 200u));
			Assert.True(battle.IsGuildBattleTime);
			// In the battle hour, the castle my guild leads on shows its State sprite and EnterBtn
			// switches to button_01.
			Assert.True(SocialScreen.UI(battle, "GuildBattleSubPanel_Map/House/House_2/State").GetComponent<UISprite>().enabled);
			Assert.Equal("button_01", SocialScreen.UI(battle, "GuildBattleSubPanel_Map/EnterBtn").GetComponent<UISprite>().spriteName);
			SocialScreen.Click(battle, "GuildBattleSubPanel_Map/EnterBtn");
			RequestIntoGuildPvpInstanceClientCmd enter = new RequestIntoGuildPvpInstanceClientCmd();
			screen.Sent(Id(ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.REQUEST_INTO_GUILD_PVP_INSTANCE_CLIENTCMD_C)).ReadStruct(ref enter);
			Assert.Equal(2u, enter.castle_id);
		}
	}

	[Fact]
	public void GuildBattle_ABidBelowTheCastlesMinimum_IsRefusedWithoutARequest()
	{
		using (SocialScreen screen = new SocialScreen("GuildBattlePanel", 30))
		{
			TSingletonX<UtilGlobalTimer>.CreateSingleton();
			ServerTime(new DateTime(2026, 6, 3, 12, 0, 0));
			// The castle asks for at least 300; the guild has 250.
			MyGuild(250);
			// Castle 3 has no bidders and a 250 bid ceiling, so the only limit in play is the
			// castle's own minimum.
			GuildBattlePanel battle = OpenGuildBattle(Bids(3, 0));
			SocialScreen.Click(battle, "GuildBattleSubPanel_Map/House/House_3");
			screen.Sent(Id(ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.REQUEST_SYNC_CASTLE_BID_INFO_C));
			// With no bids, CurPrice starts at the guild's money, 250, which is below the castle's
			// minimum.
			Assert.Equal("250", Text(battle, "GuildBattleSubPanel_Bid/BidBg/CurPrice"));
			SocialScreen.Click(battle, "GuildBattleSubPanel_Bid/BidBg/BidButton");
			Assert.True(Until(() => SocialScreen.Broadcast() != null));
			Assert.Contains(Localization.Get("GuildBattle_Error_2"), SocialScreen.Broadcast());
			// Nothing left for the bid: the next request is the next castle's bids.
			SocialScreen.Click(battle, "GuildBattleSubPanel_Map/House/House_1");
			// The next captured request is the bid-info request for House_1, so no bid request was
			// sent for castle 3.
			Assert.Equal(Id(ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.REQUEST_SYNC_CASTLE_BID_INFO_C), screen.Sent().GetMessageID());
		}
	}

	[Fact]
	public void GuildBattleInstance_TheInspiresShow_OneIsBoughtWithGuildMoney_TheWonCastleGoesBackToTown()
	{
		using (SocialScreen screen = new SocialScreen("GuildBattleInstancePanel", 30))
		{
			// Adds a layout row for GuildBattleResultPanel, the panel the result reply below
			// opens.
			RCD.m_UILayoutLoadConfig["GuildBattleResultPanel"] = new UILayoutLoadConfig { id = "GuildBattleResultPanel" };
			MyGuild(500);
			EnterInstance(3001, 10, 0); // SceneType_GuildPVP
			PanelBase siege = GuildBattleInstancePanel.Me;
			Assert.True(Until(() => siege.visible));
			// The guild's info and the inspires bought so far are asked for.
			screen.Sent(Id(ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.REQUEST_GUILD_INFO_CLIENTCMD_C));
			screen.Sent(Id(ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.REQUEST_SYNC_INSTANCE_BUFF_LAYOUT_C));
			// The layout is a count and then InstBuff records: idx 0 with num 2 sets AttackNum to
			// 2 and leaves HpNum at 0. Index 0 is the attack inspire and 1 the hp inspire,
			// matching the select indexes the two grids send.
			Message layout = new Message(ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.REPOND_SYNC_INSTANCE_BUFF_LAYOUT_S);
			layout.Writer.Write(1u);
			layout.WriteClass(new InstBuff { idx = 0, num = 2 });
			SocialPeer.Reply(layout);
			Assert.Equal("2", Text(siege, "AttackNum"));
			Assert.Equal("0", Text(siege, "HpNum"));

			SocialScreen.Click(siege, "InspireButton");
			SocialScreen.Click(siege, "BuffSelectPanel/Background/HpSelectGrid");
			SelectInstBuffAddClientCmd inspire = new SelectInstBuffAddClientCmd();
			screen.Sent(Id(ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.SELECT_INST_BUFF_ADD_CLIENT_C)).ReadStruct(ref inspire);
			Assert.Equal(1, inspire.select_idx);
			// The choice panel closes as soon as the request goes out. The count changes only when
			// the server's SYNC_ADD_GUILD_PVP_BUFF_S arrives, taking HpNum from 0 to 1.
			Assert.False(SocialScreen.UI(siege, "BuffSelectPanel").activeSelf);
			SocialPeer.Reply(ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.SYNC_ADD_GUILD_PVP_BUFF_S, new SyncAddGuildPVPBuffClientCmd { idx = 1 });
			Assert.Equal("1", Text(siege, "HpNum"));

			// The result opens with uint 2 and uint 7, then each side as a fixed-width name and
			// four uints, then two feat entries of id, name and value. The losing side's values
			// {2, 18, 30, 2} give the "18/30" checked below.
			Message result = new Message(ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.RESULT_GUILD_PVP_INSTANCE_CLIENT_S);
			result.Writer.Write(2u);
			result.Writer.Write(7u);
			result.Writer.Write(Name("Lions"));
			foreach (uint v in new uint[] { 1, 3, 20, 30 })
				result.Writer.Write(v);
			result.Writer.Write(Name("Wolves"));
			foreach (uint v in new uint[] { 2, 18, 30, 2 })
				result.Writer.Write(v);
			foreach (object[] score in new[] { new object[] { 7u, "Hero", 40u }, new object[] { 9u, "Bo", 25u } })
			{
				result.Writer.Write((uint)score[0]);
				result.Writer.Write(Name((string)score[1]));
				result.Writer.Write((uint)score[2]);
			}
			SocialPeer.Reply(result);
			PanelBase won = GuildBattleResultPanel.Me;
			Assert.True(Until(() => won.visible));
			Assert.Equal("Lions", Text(won, "GuildInfoSucceed/Name"));
			Assert.Equal("18/30", Text(won, "GuildInfoFaild/Num"));
			Transform mine = SocialScreen.UI(won, "FeatsSucceed/Panel/Table").transform.GetChild(0);
			Assert.True(mine.Find("IsMe").gameObject.activeSelf);
			Assert.Equal("40", mine.Find("FeatsNum").GetComponent<UILabel>().text);
			// The losing side's feat rows put the colour code [4C4C4C] in front of the name.
			Assert.Equal("[4C4C4C]Bo", SocialScreen.UI(won, "FeatsFaild/Panel/Table").transform.GetChild(0).Find("Name").GetComponent<UILabel>().text);
			SocialScreen.Click(won, "ReturnButton");
			// Return sends the exit request, and the panel then hides.
			screen.Sent(Id(ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.EXIT_INSTANCE_CLIENTCMD_C));
			Assert.True(Until(() => !won.visible));
		}
	}

	[Fact]
	public void GuildBattleInstance_ASiegeOfferingOneInspire_ShowsAndBuysIt()
	{
		using (SocialScreen screen = new SocialScreen("GuildBattleInstancePanel", 30))
		{
			MyGuild(500);
			EnterInstance(3001, 10, 0);
			// This siege offers the attack inspire alone; the panel reads the row when its layout is in.
			RCD.m_InstanceEntry[3001].SelectBuffs = "503=1";
			PanelBase siege = GuildBattleInstancePanel.Me;
			Assert.True(Until(() => siege.visible));
			Assert.Equal("0", Text(siege, "AttackNum"));
			Assert.Equal("0", Text(siege, "HpNum"));
			Assert.False(SocialScreen.UI(siege, "BuffSelectPanel").activeSelf);
			SocialScreen.Click(siege, "InspireButton");
			SocialScreen.Click(siege, "BuffSelectPanel/Background/AttackSelectGrid");
			SelectInstBuffAddClientCmd inspire = new SelectInstBuffAddClientCmd();
			screen.Sent(Id(ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.SELECT_INST_BUFF_ADD_CLIENT_C)).ReadStruct(ref inspire);
			// Here the attack grid sends index 0, while the hp grid sends index 1 in the siege
			// test above.
			Assert.Equal(0, inspire.select_idx);
			SocialPeer.Reply(ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.SYNC_ADD_GUILD_PVP_BUFF_S, new SyncAddGuildPVPBuffClientCmd { idx = 0 });
			Assert.Equal("1", Text(siege, "AttackNum"));
			Assert.True(Until(() => SocialScreen.Broadcast() != null));
			Assert.Contains(string.Format(Localization.Get("GuildBattle_Tips_0"), 10), SocialScreen.Broadcast());
		}
	}

	[Fact]
	public void GuildBattleInstance_AnInspireTheGuildCannotPayFor_IsRefused()
	{
		using (SocialScreen screen = new SocialScreen("GuildBattleInstancePanel", 30))
		{
			// The first inspire costs 20 of the guild's money; it has 15.
			MyGuild(15);
			EnterInstance(3001, 10, 0);
			PanelBase siege = GuildBattleInstancePanel.Me;
			Assert.True(Until(() => siege.visible));
			SocialScreen.Click(siege, "InspireButton");
			SocialScreen.Click(siege, "BuffSelectPanel/Background/AttackSelectGrid");
			Assert.True(Until(() => SocialScreen.Broadcast() != null));
			Assert.Contains(Localization.Get("GuildBattle_InspireError"), SocialScreen.Broadcast());
			Assert.True(SocialScreen.UI(siege, "BuffSelectPanel").activeSelf);
			// The two requests checked are those the panel sends on opening, guild info and then
			// the buff layout.
			screen.Sent(Id(ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.REQUEST_GUILD_INFO_CLIENTCMD_C));
			Assert.Equal(Id(ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.REQUEST_SYNC_INSTANCE_BUFF_LAYOUT_C), screen.Sent().GetMessageID());
		}
	}

	[Fact]
	public void GuildBattleInstance_DeathShowsTheRebornWait_TheReliveHidesIt()
	{
		using (SocialScreen screen = new SocialScreen("GuildBattleInstancePanel", 30))
		{
			MyGuild(500);
			EnterInstance(3001, 10, 0);
			PanelBase siege = GuildBattleInstancePanel.Me;
			Assert.True(Until(() => siege.visible));
			// Stale handlers for both death events are removed first, so only this siege panel
			// reacts to the two replies.
			OnlyCurrentPanelsListen(GlobalEvent.OnMainPlayerDeath);
			OnlyCurrentPanelsListen(GlobalEvent.OnRelivePlayerDeathReliveClientCmd);
			SocialPeer.Reply(ClientCmdFirstNumber.DEATH_RELIVE_CLIENTCMD, death_relive_command.DIE_PLAYER_DEATHRELIVE_CLIENTCMD_S, new DiePlayerDeathReliveClientCmd { tempid = 5 });
			Assert.True(SocialScreen.UI(siege, "RelievePanel").activeSelf);
			// One death message raises the main player's DeadTimes to 1.
			Assert.Equal((byte)1, EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>().GetValueT<byte>("DeadTimes", 0));
			SocialPeer.Reply(ClientCmdFirstNumber.DEATH_RELIVE_CLIENTCMD, death_relive_command.RELIVE_PLAYER_DEATHRELIVE_CLIENTCMD_S, new RelivePlayerDeathReliveClientCmd { tempid = 5 });
			Assert.False(SocialScreen.UI(siege, "RelievePanel").activeSelf);
		}
	}

	/// <summary>
	/// Writes a count of 1, the win flag, three member slots and then the awards. Slot i gets id 5
	/// + i and damage 300 - 100i, so slot 1 is id 6 with 200 damage named Ann. The third slot's
	/// empty name leaves its row hidden.
	/// </summary>
	static void TeamResult(bool win, params AwardItem[] items)
	{
		Message msg = new Message(ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.SYNC_TEAM_INSTANCE_AWARD_CLIENT_S);
		msg.Writer.Write(1u);
		msg.Writer.Write(win);
		string[] names = { "Hero", "Ann", "" };
		for (int i = 0; i < 3; i++)
		{
			msg.Writer.Write((uint)(5 + i));
			msg.Writer.Write((uint)(300 - 100 * i));
			msg.Writer.Write(Name(names[i]));
		}
		// A uint count goes before the AwardItem records; TeamResult(false) sends a count of 0 and
		// no records.
		msg.Writer.Write((uint)items.Length);
		foreach (AwardItem item in items)
			msg.WriteClass(item);
		SocialPeer.Reply(msg);
	}

	[Fact]
	public void TeamInstance_EnteringOffersTheBuffs_ThePickedOneLeaves_ALostRunShowsTheDamageAndGoesBackToTown()
	{
		using (SocialScreen screen = new SocialScreen("MulInstancePanel", 30))
		{
			EnterInstance(2001, 2, 0); // SceneType_InstanceTeam
			PanelBase team = MulInstancePanel.Me;
			Assert.True(Until(() => team.visible));
			// The run reaches its buff choice.
			SyncInstanceStatusClientCmd status = new SyncInstanceStatusClientCmd { fb_id = 2001, leave_time = 500000, fb_type = 2, fb_step = InstanceStatus.INSTANCE_STATUS_SELECT_BUFF };
			SocialPeer.Reply(ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.SYNC_INSTANCE_STATUS_CLIENT_S, status);
			Assert.True(SocialScreen.UI(team, "BuffSelectPanel").activeSelf);
			Transform buffs = SocialScreen.UI(team, "BuffSelectPanel/BuffParent").transform;
			Assert.Equal(2, buffs.childCount);
			Assert.Equal("15%", buffs.GetChild(1).Find("Name").GetComponent<UILabel>().text);
			Assert.Equal("0%", Text(team, "BuffSelectPanel/CurBuff_0"));

			// The second buff row is clicked directly, and it sends select_idx 1.
			UICamera.Notify(buffs.GetChild(1).gameObject, "OnClick", null);
			SelectInstBuffAddClientCmd pick = new SelectInstBuffAddClientCmd();
			screen.Sent(Id(ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.SELECT_INST_BUFF_ADD_CLIENT_C)).ReadStruct(ref pick);
			Assert.Equal(1, pick.select_idx);
			Assert.False(SocialScreen.UI(team, "BuffSelectPanel").activeSelf);

			TeamResult(false);
			Assert.True(SocialScreen.UI(team, "MulInsResultPanel/FailPanel").activeSelf);
			Assert.Equal("Ann", Text(team, "MulInsResultPanel/FailPanel/Limits/Limint_1/Name"));
			Assert.Equal("300", Text(team, "MulInsResultPanel/FailPanel/Limits/Limint_0/Damage"));
			Assert.False(SocialScreen.UI(team, "MulInsResultPanel/FailPanel/Limits/Limint_2").activeSelf);
			// The fail panel starts a countdown to return; the check below waits for it to close
			// the result by itself and send the exit request.
			Assert.Equal(string.Format(Localization.Get("Result_LastSecond"), 10), Text(team, "MulInsResultPanel/FailPanel/ReturnBotton/lastTime"));
			Assert.True(Until(() => !SocialScreen.UI(team, "MulInsResultPanel").activeSelf));
			screen.Sent(Id(ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.EXIT_INSTANCE_CLIENTCMD_C));
		}
	}

	[Fact]
	public void TeamInstance_AWonRunDealsTheCards_ThePickedCardLeaves_ThenTheDropsShowOnTheWayToTown()
	{
		using (SocialScreen screen = new SocialScreen("MulInstancePanel", 30))
		{
			Items();
			EnterInstance(2001, 2, 0);
			PanelBase team = MulInstancePanel.Me;
			Assert.True(Until(() => team.visible));
			// Two awards are dealt; the first, 3 of item 1001, fills item1's count.
			TeamResult(true, new AwardItem { item_id = 1001, item_num = 3 }, new AwardItem { item_id = 3001, item_num = 1 });
			Assert.True(SocialScreen.UI(team, "BalancePanel").activeSelf);
			Assert.Equal("3", Text(team, "BalancePanel/WarItem/item1/Count"));
			// The cards are shuffled, then they take clicks.
			GameObject card = SocialScreen.UI(team, "BalancePanel/WarItem/ItemBg3");
			// The cards ignore clicks until the shuffle is over and their colliders are enabled
			// again.
			Assert.True(Until(() => card.GetComponent<BoxCollider>().enabled));
			UICamera.Notify(card, "OnClick", null);
			TeamInstanceAwardLotteryClientCmd lottery = new TeamInstanceAwardLotteryClientCmd();
			screen.Sent(Id(ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.TEAM_INSTANCE_AWARD_LOTTERY_CLIENT_CS)).ReadStruct(ref lottery);
			Assert.Equal(3u, lottery.index);

			// The picked card stays blank until the server's lottery reply names what it held; the
			// reply then fills item3's count and ItemBg1's text with 20.
			Assert.Equal("", Text(team, "BalancePanel/WarItem/item3/Count"));
			SocialPeer.Reply(ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.TEAM_INSTANCE_AWARD_LOTTERY_CLIENT_CS, new TeamInstanceAwardLotteryClientCmd { index = 3, item_id = 1001, stone_num = 20 });
			Assert.Equal("3", Text(team, "BalancePanel/WarItem/item3/Count"));
			Assert.True(Until(() => SocialScreen.UI(team, "BalancePanel/ReturnBotton").activeSelf));
			Assert.Equal("20", Text(team, "BalancePanel/WarItem/ItemBg1/text"));

			// The instance's drops, then back: the damage and the drops show before the way to town.
			Message drops = new Message(ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.SYNC_TEAM_INSTANCE_LOST_AWARD_CLIENT_S);
			// The drops message has two uint fields, both 0 here, then a count of 1 and one
			// AwardItem; one drop fills ItemGrid_0 and leaves ItemGrid_1 hidden.
			drops.Writer.Write(0u);
			drops.Writer.Write(0u);
			drops.Writer.Write(1u);
			drops.WriteClass(new AwardItem { item_id = 3001, item_num = 2 });
			SocialPeer.Reply(drops);
			SocialScreen.Click(team, "BalancePanel/ReturnBotton");
			Assert.True(SocialScreen.UI(team, "MulInsResultPanel/SucceedPanel").activeSelf);
			Assert.Equal("Hero", Text(team, "MulInsResultPanel/SucceedPanel/Limits/Limint_0/Name"));
			Assert.True(SocialScreen.UI(team, "MulInsResultPanel/SucceedPanel/ItemAward/ItemGrid_0").activeSelf);
			Assert.False(SocialScreen.UI(team, "MulInsResultPanel/SucceedPanel/ItemAward/ItemGrid_1").activeSelf);
			SocialScreen.Click(team, "MulInsResultPanel/SucceedPanel/ReturnBotton");
			screen.Sent(Id(ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.EXIT_INSTANCE_CLIENTCMD_C));
		}
	}

	[Fact]
	public void TeamInstanceList_ClosedAndOpenedAgain_ItsRewardStillShowsItsTips()
	{
		using (SocialScreen screen = new SocialScreen("MulPlayerPreparePanel", 35))
		{
			Items();
			RCD.m_UILayoutLoadConfig["ToolTipPanel"] = new UILayoutLoadConfig { id = "ToolTipPanel" };
			RCD.m_InstanceEntry[2001] = new InstanceEntry { Id = 2001, Name = "Dragon Lair", AwardItem = "1001=2=0" };
			// The team instance table is cleared so 2001 is the only listed instance and appears
			// as MulInstance_0.
			RCD.m_TeamInstance.Clear();
			RCD.m_TeamInstance[2001] = new TeamInstance { id = 2001, BitIndex = 0 };
			PanelBase lobby = PanelManager.GetPanel("MulPlayerPreparePanel");
			lobby.ShowPanel();
			Assert.True(Until(() => lobby.visible));
			// The panel is closed and reopened to check that the reward grid still opens its
			// tooltip the second time the panel opens.
			lobby.ClosePanel();
			Assert.True(Until(() => !lobby.gameObject.activeSelf));
			lobby.ShowPanel();
			Assert.True(Until(() => lobby.visible));
			// The potions the instance gives show their tips.
			SocialScreen.Click(lobby, "SubPanel_InstanceList/InstanceListPanel/InstanceListTable/MulInstance_0/ItemGrid_0");
			Assert.True(Until(() => ToolTipPanel.Me.visible));
		}
	}

	[Fact]
	public void ArenaLost_TheScoreFallShows_AndTenSecondsLaterItGoesBackToTown()
	{
		using (SocialScreen screen = new SocialScreen("ArenaResultPanel", 30))
		{
			TSingletonX<UtilGlobalTimer>.CreateSingleton();
			SyncArenaOutComeClientCmd lost = new SyncArenaOutComeClientCmd { is_win = false, result = 2, old_score = 1200, score = 1180, dan = 2 };
			SocialPeer.Reply(ClientCmdFirstNumber.BATTLEFIELD_CLIENTCMD, battlefield_command.SYNC_ARENA_OUTCOME_CLIENTCMD_S, lost);
			PanelBase result = ArenaResultPanel.Me;
			Assert.True(Until(() => result.visible));
			Assert.True(SocialScreen.UI(result, "FailPanel").activeSelf);
			Assert.Equal("1180", Text(result, "FailPanel/Score"));
			// ScoreChange is the score's size of change: 1200 - 1180 = 20, shown with the down
			// arrow.
			Assert.Equal("20", Text(result, "FailPanel/ScoreChange"));
			Assert.Equal("arrows_down_01", SocialScreen.UI(result, "FailPanel/UpdownSpr").GetComponent<UISprite>().spriteName);
			// No rewarded matches are left today: no honour.
			Assert.Equal("0", Text(result, "FailPanel/HonorGet"));
			// The lost result closes by itself on the global timer and then sends the exit
			// request.
			Assert.True(Until(() => !result.visible));
			screen.Sent(Id(ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.EXIT_INSTANCE_CLIENTCMD_C));
		}
	}

	[Fact]
	public void ShadowArenaWon_TheRankRiseShowsAfterTheSlowDown_AndReturnGoesBackToTown()
	{
		using (SocialScreen screen = new SocialScreen("ArenaRobotResultPanel", 30))
		{
			TSingletonX<UtilGlobalTimer>.CreateSingleton();
			FightResultShadowCmd won = new FightResultShadowCmd { result = 1, old_rank = 35, new_rank = 21, got_money = 1520 };
			SocialPeer.Reply(ClientCmdFirstNumber.SHADOW_CLIENTCMD, shadow_command.FIGHT_RESULT_SHADOWCMD_S, won);
			PanelBase result = ArenaRobotResultPanel.Me;
			Assert.True(Until(() => result.visible && SocialScreen.UI(result, "SucceedPanel").activeSelf));
			Assert.Equal("21", Text(result, "SucceedPanel/Limint_0/Score"));
			// The change is the rank gained: 35 - 21 = 14, shown with the up arrow; got_money 1520
			// shows as HonorGet.
			Assert.Equal("14", Text(result, "SucceedPanel/Limint_0/ScoreChange"));
			Assert.Equal("arrows_up_01", SocialScreen.UI(result, "SucceedPanel/Limint_0/UpdownSpr").GetComponent<UISprite>().spriteName);
			Assert.Equal("1520", Text(result, "SucceedPanel/Limint_1/HonorGet"));
			SocialScreen.Click(result, "SucceedPanel/ReturnBotton");
			screen.Sent(Id(ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.EXIT_INSTANCE_CLIENTCMD_C));
			Assert.True(Until(() => !result.visible));
		}
	}

	[Fact]
	public void ArenaAbandoned_GoesBackToTownAtOnce()
	{
		using (SocialScreen screen = new SocialScreen("ArenaResultPanel", 30))
		{
			SocialPeer.Reply(ClientCmdFirstNumber.BATTLEFIELD_CLIENTCMD, battlefield_command.SYNC_ARENA_OUTCOME_CLIENTCMD_S, new SyncArenaOutComeClientCmd { result = 4 });
			// Only the panel's object is waited for: with result 4 the panel sends the exit
			// request without showing, and one frame later it is still hidden.
			Assert.True(Until(() => ArenaResultPanel.Me.gameObject != null));
			screen.Sent(Id(ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.EXIT_INSTANCE_CLIENTCMD_C));
			UnityPlayer.Step();
			Assert.False(ArenaResultPanel.Me.visible);
		}
	}

	[Fact]
	public void AncientBattlefieldResult_ShowsThePlayersKilled()
	{
		using (SocialScreen screen = new SocialScreen("AncientBattleResultPanel", 30))
		{
			SocialPeer.Reply(ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.ANCIENT_FIELD_RESULT_CLIENT_S, new AncientFieldResultClientCmd { kill_player_num = 7 });
			PanelBase result = AncientBattleResultPanel.Me;
			Assert.True(Until(() => result.visible));
			// kill_player_num is shown as it was sent, 7.
			Assert.Equal("7", Text(result, "KillNum"));
			SocialScreen.Click(result, "CloseButton");
			Assert.True(Until(() => !result.visible));
		}
	}

	[Fact]
	public void NoticePrompt_AsksWithBothAnswers_CancelRunsOnlyItsOwn_AnEmptyMessageAsksNothing()
	{
		using (SocialScreen screen = new SocialScreen("NoticeDialogPanel", 30))
		{
			List<string> answers = new List<string>();
			PanelBase.ShowMessageBox("Guild", "Leave the guild?[n]Its money stays.", () => answers.Add("ok"), () => answers.Add("cancel"));
			PanelBase notice = PanelManager.GetPanel("NoticeDialogPanel");
			Assert.True(Until(() => notice.visible));
			Assert.Equal("Guild", Text(notice, "Title"));
			// The content gets the [4C4C4C] colour code in front, and [n] becomes a line break.
			// With both callbacks given, OnlyConfirmButton stays hidden.
			Assert.Equal("[4C4C4C]Leave the guild?\nIts money stays.", Text(notice, "Content"));
			Assert.False(SocialScreen.UI(notice, "OnlyConfirmButton").activeSelf);
			SocialScreen.Click(notice, "CancelButton");
			Assert.Equal(new[] { "cancel" }, answers.ToArray());
			Assert.True(Until(() => !notice.visible));

			// An empty title and message show nothing: after a frame the panel is still hidden and
			// answers holds only "cancel".
			PanelBase.ShowMessageBox("", "", () => answers.Add("empty"));
			UnityPlayer.Step();
			Assert.False(notice.visible);

			// With no cancel only the confirm button is offered.
			PanelBase.ShowMessageBox("", "Leave the battle?", () => answers.Add("ok"));
			Assert.True(Until(() => notice.visible));
			Assert.False(SocialScreen.UI(notice, "CancelButton").activeSelf);
			SocialScreen.Click(notice, "OnlyConfirmButton");
			// Only the second box's confirm ran, so answers holds "cancel" from the first box and
			// then "ok".
			Assert.Equal(new[] { "cancel", "ok" }, answers.ToArray());
		}
	}
}
