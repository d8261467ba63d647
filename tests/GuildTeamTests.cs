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
	static void Rows(IList table, string file)
	{
		Type type = table.GetType().GetGenericArguments()[0];
		List<object> rows = new List<object>();
		Assert.Equal("", RecordCSV.ReadFromCsvFileList(Application.dataPath + "/editordata/csv/" + file + ".csv", rows, type, true, true));
		table.Clear();
		foreach (object row in rows)
			table.Add(row);
	}

	static void Items()
	{
		List<ItemDataEntry> rows = new List<ItemDataEntry>();
		Rows(rows, "ItemDataEntry");
		foreach (ItemDataEntry row in rows)
			RCD.m_ItemDataEntry[row.id] = row;
	}

	static ushort Id(ClientCmdFirstNumber first, byte second)
	{
		return Message.MakeMessageID((byte)first, second);
	}

	static bool Until(Func<bool> done)
	{
		return SocialScreen.Until(done);
	}

	static string Text(PanelBase panel, string path)
	{
		return SocialScreen.UI(panel, path).GetComponent<UILabel>().text;
	}

	static void ServerTime(DateTime utc)
	{
		GameTimeTimerClientCmd time = new GameTimeTimerClientCmd { game_time = (ulong)(utc - new DateTime(1970, 1, 1)).TotalSeconds };
		SocialPeer.Reply(ClientCmdFirstNumber.TIME_CLIENTCMD, time_command.GAMETIME_TIMER_CLIENTCMD_PARA, time);
	}

	// My guild (id 7) with its money, and me in it as its leader.
	static void MyGuild(uint money)
	{
		TSingleton<GuildManager>.Me.ClearAllData();
		GuildBasicInfo guild = new GuildBasicInfo { gid = 7, money = money };
		Utf8Util.CopyStringToByteArray("Lions", ref guild.name);
		TSingleton<GuildManager>.Me.SetMyGuildInfo(GuildInfoFlag.GuildInfoFlag_Update, guild);
		TSingleton<GuildManager>.Me.AddGuildPlayerInfo(new GuildPlayerInfo { pid = 5, job = 1 });
	}

	static GUILDPVP_BID_INFO Bids(uint castle, uint max, params object[] guilds)
	{
		GUILDPVP_BID_INFO info = new GUILDPVP_BID_INFO { castle_id = castle, MaxBidPrice = max };
		for (int i = 0; i < guilds.Length / 3; i++)
		{
			info.guild_id[i] = (uint)guilds[3 * i];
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
		Rows(RCD.m_GuildPvp, "GuildPvp");
		Rows(RCD.m_GuildPvpConfig, "GuildPvpConfig");
		Items();
		Message msg = new Message(ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.RESULT_SYNC_CASTLE_BID_INFO_S);
		msg.Writer.Write(1u);
		msg.WriteClass(bids);
		SocialPeer.Reply(msg);
		msg = new Message(ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.RESULT_SYNC_CASTLE_INFO_S);
		msg.Writer.Write(1u);
		GUILDPVP_CASTLE_INFO held = new GUILDPVP_CASTLE_INFO { castle_id = 1, winer_guild_id = 9 };
		Utf8Util.CopyStringToByteArray("Wolves", ref held.winner_guild_name);
		msg.WriteClass(held);
		SocialPeer.Reply(msg);
		SocialPeer.Reply(ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.RET_GUILD_PVP_DAILY_AWARD_INFO_S, new RetGuildPvpDailyAwardInfoClientCmd { status = 1 });
		msg = new Message(ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.REPOND_GUILD_PVP_REPORT_S);
		msg.Writer.Write(1u);
		GUILDPVP_REPORT report = new GUILDPVP_REPORT { type = (uint)GuildPvpBattleStatType.GPVPBS_OCUPPATION, castle_id = 1 };
		Utf8Util.CopyStringToByteArray("Wolves", ref report.name1);
		msg.WriteClass(report);
		SocialPeer.Reply(msg);
		GuildBattlePanel battle = GuildBattlePanel.Me;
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
			GuildBattlePanel battle = OpenGuildBattle(Bids(2, 200, 9u, "Wolves", 200u));
			Assert.Equal("Wolves", Text(battle, "GuildBattleSubPanel_Map/House/House_1/Name"));
			Assert.Equal("", Text(battle, "GuildBattleSubPanel_Map/House/House_2/Name"));
			Assert.Equal("button_04", SocialScreen.UI(battle, "GuildBattleSubPanel_Map/EnterBtn").GetComponent<UISprite>().spriteName);

			SocialScreen.Click(battle, "GuildBattleSubPanel_Map/ReportBtn");
			Transform rows = SocialScreen.UI(battle, "GuildBattleSubPanel_Report/Background/Panel/Table").transform;
			Assert.Equal(1, rows.childCount);
			Assert.Equal("GuildBattle_Report_3", rows.GetChild(0).Find("Content").GetComponent<UILabel>().text);

			// The keep: its bids are asked for again; its two-star minimum is 200, as high as the
			// leading bid, so the bid starts there and an equal bid is refused.
			SocialScreen.Click(battle, "GuildBattleSubPanel_Map/House/House_2");
			screen.Sent(Id(ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.REQUEST_SYNC_CASTLE_BID_INFO_C));
			Assert.Equal("Wolves", Text(battle, "GuildBattleSubPanel_Bid/GuildInfo_1/Name"));
			Assert.False(SocialScreen.UI(battle, "GuildBattleSubPanel_Bid/HouseBg/Star_2").activeSelf);
			Assert.Equal("500", Text(battle, "GuildBattleSubPanel_Bid/BidBg/MyPrice"));
			Assert.Equal("200", Text(battle, "GuildBattleSubPanel_Bid/BidBg/CurPrice"));
			SocialScreen.Click(battle, "GuildBattleSubPanel_Bid/BidBg/BidButton");
			Assert.True(Until(() => SocialScreen.Broadcast() != null));
			Assert.Contains(Localization.Get("GuildBattle_Error_4"), SocialScreen.Broadcast());

			SocialScreen.Click(battle, "GuildBattleSubPanel_Bid/BidBg/AddBtn");
			SocialScreen.Click(battle, "GuildBattleSubPanel_Bid/BidBg/BidButton");
			RequestBidCastleClientCmd bid = new RequestBidCastleClientCmd();
			Message sent = screen.Sent();
			sent.ReadStruct(ref bid);
			Assert.Equal(Id(ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.REQUEST_BID_CASTLE_C), sent.GetMessageID());
			Assert.Equal(2u, bid.castle_id);
			Assert.Equal(210u, bid.bid_num);

			Message reply = new Message(ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.RESULT_BID_CASTLE_S);
			reply.Writer.Write(2u);
			reply.Writer.Write(true);
			reply.WriteClass(Bids(2, 210, 7u, "Lions", 210u, 9u, "Wolves", 200u));
			SocialPeer.Reply(reply);
			Assert.Equal("Lions", Text(battle, "GuildBattleSubPanel_Bid/GuildInfo_1/Name"));
			Assert.Equal(Localization.Get("GuildBattle_Bid1"), Text(battle, "GuildBattleSubPanel_Bid/GuildInfo_1/BidState"));
			Assert.Equal(Localization.Get("GuildBattle_Bid2"), Text(battle, "GuildBattleSubPanel_Bid/GuildInfo_2/BidState"));
			Assert.Equal(2u, battle.MyGuildCastle.bidInfo.castle_id);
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
			GuildBattlePanel battle = OpenGuildBattle(Bids(3, 0));
			SocialScreen.Click(battle, "GuildBattleSubPanel_Map/House/House_3");
			screen.Sent(Id(ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.REQUEST_SYNC_CASTLE_BID_INFO_C));
			Assert.Equal("250", Text(battle, "GuildBattleSubPanel_Bid/BidBg/CurPrice"));
			SocialScreen.Click(battle, "GuildBattleSubPanel_Bid/BidBg/BidButton");
			Assert.True(Until(() => SocialScreen.Broadcast() != null));
			Assert.Contains(Localization.Get("GuildBattle_Error_2"), SocialScreen.Broadcast());
			// Nothing left for the bid: the next request is the next castle's bids.
			SocialScreen.Click(battle, "GuildBattleSubPanel_Map/House/House_1");
			Assert.Equal(Id(ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.REQUEST_SYNC_CASTLE_BID_INFO_C), screen.Sent().GetMessageID());
		}
	}
}
