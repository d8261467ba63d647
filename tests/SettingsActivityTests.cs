/*
 * Runs whole game screens against a scripted server. Each test opens a SocialScreen for one panel
 * inside a using block, loads the tables it needs from CSV into the RCD tables with Rows, injects
 * server replies with SocialPeer.Reply, clicks through SocialScreen.Click or UICamera.Notify, and
 * reads the requests the client produced from screen.Sent. Message ids come from Id, which joins a
 * command group and a command byte, and Text reads the label at a path under a panel. Waits for
 * panels and broadcasts go through SocialScreen.Until, and any extra panel a test expects to open
 * first gets an entry in RCD.m_UILayoutLoadConfig.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Network;
using UnityEngine;
using Xunit;

/// <summary>
/// Settings, tools, adventure, legend quest and guild jobs on the game's screens: the panel opens
/// the way the game opens it, clicks send the request it filled, replies of the server's form go
/// through the client's dispatch. Tables are the shipped rows (Assets/editordata/csv).
/// </summary>
[Collection("Network")]
public class SettingsActivityTests
{
	/// <summary>
	/// Fills a list table from the named CSV. The element type comes from the list's generic
	/// argument, the reader must return an empty string, and the table is cleared before the rows
	/// are added, so loading it again replaces the rows rather than appending to them.
	/// </summary>
	static void Rows(IList table, string file)
	{
		Type type = table.GetType().GetGenericArguments()[0];
		List<object> rows = new List<object>();
		// An empty result is the success case; any other returned text fails the test and appears
		// in its message.
		Assert.Equal("", RecordCSV.ReadFromCsvFileList(Application.dataPath + "/editordata/csv/" + file + ".csv", rows, type, true, true));
		table.Clear();
		foreach (object row in rows)
			table.Add(row);
	}

	/// <summary>
	/// Fills a dictionary table. The rows are read into a List of the dictionary's value type,
	/// built by reflection, and each is then stored under the value of its public field named key;
	/// two rows with the same key leave only the later one.
	/// </summary>
	static void Rows(IDictionary table, string file, string key)
	{
		Type type = table.GetType().GetGenericArguments()[1];
		IList rows = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(type));
		Rows(rows, file);
		foreach (object row in rows)
			table[type.GetField(key).GetValue(row)] = row;
	}

	/// <summary>
	/// Joins the command group and the command byte into the 16-bit id that sent and received
	/// messages carry.
	/// </summary>
	static ushort Id(ClientCmdFirstNumber first, byte second)
	{
		return Message.MakeMessageID((byte)first, second);
	}

	/// <summary>
	/// Reads the UILabel on the object found at the given path beneath the panel.
	/// </summary>
	static string Text(PanelBase panel, string path)
	{
		return SocialScreen.UI(panel, path).GetComponent<UILabel>().text;
	}

	// The first scene's settings object, as BuildMainObject fills it.
	static GameObject Settings()
	{
		// Both managers sit on one object, and the restart check destroys it and builds it again,
		// so their start-up reads run a second time.
		GameObject go = new GameObject("GameSet");
		go.AddComponent<VideoQualityManager>();
		go.AddComponent<SoundSetManager>();
		return go;
	}

	// The game's state handlers with the given one current (as HandlerManager sets it on entering).
	static void Current(HandlerType handler)
	{
		GameObject handlers = new GameObject("Handlers");
		// m_CurrentHandler is private, so it is set by reflection on a fresh HandlerManager; the
		// object is then deactivated, which stops its per-frame updates and leaves only the stored
		// handler in effect.
		typeof(HandlerManager).GetField("m_CurrentHandler", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(handlers.AddComponent<HandlerManager>(), handler);
		handlers.SetActive(false);
	}

	[Fact]
	public void Settings_FirstStartTakesTheTablesDefaults_AChangedOneIsKeptAfterARestart()
	{
		using (SocialScreen screen = new SocialScreen("ExitPanel", 30))
		{
			// Clearing PlayerPrefs makes this a first start, so the managers fall back to the
			// values in the GameSet table.
			PlayerPrefs.DeleteAll();
			Rows(RCD.m_GameSet, "GameSet");
			GameObject set = Settings();
			// Nothing saved yet: music on and sound effects off, as the table's row has them.
			Assert.True(SoundSetManager.Me.IsBackMusic);
			Assert.False(SoundSetManager.Me.IsSoundEffect);
			// With sound effects off, the UI click sound's volume scale is zero.
			Assert.Equal(0f, NGUIX_UIPlaySound.VolumeScale);

			// The settings screen opens only while the game runs (the run handler is current).
			Current(HandlerType.RUNHANDLER);
			// The run handler has just been made current, which is what lets the settings screen
			// open.
			PanelBase exit = ExitPanel.Me;
			exit.ShowPanel();
			Assert.True(SocialScreen.Until(() => exit.visible));
			Assert.Equal(Localization.Get("GameSet_Open"), Text(exit, "Background/MusicOn/MusicLabel"));
			Assert.Equal(Localization.Get("GameSet_Close"), Text(exit, "Background/MusicEffectOn/EffectLabel"));

			// One click on MusicOn turns music off and its label to the close text; Quality_0
			// selects the lowest quality, which its sprite reflects.
			SocialScreen.Click(exit, "Background/MusicOn");
			SocialScreen.Click(exit, "Background/Quality_0");
			Assert.Equal(Localization.Get("GameSet_Close"), Text(exit, "Background/MusicOn/MusicLabel"));
			Assert.Equal("button_middle_01", SocialScreen.UI(exit, "Background/Quality_0").GetComponent<UISprite>().spriteName);

			// A restart makes the settings object anew: it reads what was kept.
			UnityEngine.Object.DestroyImmediate(set);
			Settings();
			// After the restart music stays off, effects stay off as in the table, and the
			// Quality_0 choice comes back as Quality_Low.
			Assert.False(SoundSetManager.Me.IsBackMusic);
			Assert.False(SoundSetManager.Me.IsSoundEffect);
			Assert.Equal(VideoQuality.Quality_Low, VideoQualityManager.Me.Quality);
		}
	}

	[Fact]
	public void GMHelper_APickedCommandIsSentSplitAtItsSpace_AClientOneRunsHere()
	{
		using (SocialScreen screen = new SocialScreen("ClientGMHelperPanel", 30))
		{
			// The GMCommand table gives the commands, one of which is hidden.
			Rows(RCD.m_GMCommand, "GMCommand");
			// AdventurePanel gets a layout config here so the client-side command further down can
			// load and open it.
			RCD.m_UILayoutLoadConfig["AdventurePanel"] = new UILayoutLoadConfig { id = "AdventurePanel" };
			PanelBase gm = ClientGMHelperPanel.Me;
			gm.ShowPanel();
			Assert.True(SocialScreen.Until(() => gm.visible));
			// The hidden command has no row.
			Transform rows = SocialScreen.UI(gm, "Background/GMListBg/GMListPanel/Parent").transform;
			// Only the two visible commands get a row.
			Assert.Equal(2, rows.childCount);
			Assert.Equal("Add item", rows.GetChild(0).Find("Des").GetComponent<UILabel>().text);

			// Clicking a row shows its description and fills the input from it.
			UICamera.Notify(rows.GetChild(0).gameObject, "OnClick", null);
			Assert.Equal("Puts five potions in the bag", Text(gm, "DescribeLabel"));
			// Sending splits the text at its space: the word before goes as the command,
			// "additem", and the rest as its data, "1001 5".
			SocialScreen.Click(gm, "Background/SendButton");
			GMChatClientCmd sent = new GMChatClientCmd();
			screen.Sent(Id(ClientCmdFirstNumber.CHAT_CLIENTCMD, (byte)chat_command.GM_CHAT_CLIENTCMD_C)).ReadClass(sent);
			Assert.Equal("additem", Utf8Util.String(sent.cmd_data.command));
			Assert.Equal("1001 5", Utf8Util.String(sent.cmd_data.data));

			// A client command runs here and nothing leaves; typed text with no space is not sent.
			UICamera.Notify(rows.GetChild(1).gameObject, "OnClick", null);
			Assert.Equal("#show AdventurePanel", SocialScreen.UI(gm, "Background/InputBg").GetComponent<UIInput>().value);
			SocialScreen.Click(gm, "Background/SendButton");
			Assert.True(SocialScreen.Until(() => AdventurePanel.Me.visible));
			// Text without a space is not sent.
			SocialScreen.UI(gm, "Background/InputBg").GetComponent<UIInput>().value = "help";
			SocialScreen.Click(gm, "Background/SendButton");
			// A guild request made now must be the next message out, which shows that neither the
			// client command nor "help" put anything on the wire before it.
			GuildInfoPanel.Me.RequireGuildData(1);
			Assert.Equal(Id(ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.REQUEST_GUILD_INFO_CLIENTCMD_C), screen.Sent().GetMessageID());
		}
	}

	[Fact]
	public void Adventure_LockedDoorsShowTheirLevel_ALockedOneSaysSo_AnOpenOneOpensItsPanel()
	{
		using (SocialScreen screen = new SocialScreen("AdventurePanel", 30))
		{
			// The Some table gives each door its opening level.
			Rows(RCD.m_Some, "Some");
			// AwardTaskPanel gets a layout config so the open door can load it.
			RCD.m_UILayoutLoadConfig["AwardTaskPanel"] = new UILayoutLoadConfig { id = "AwardTaskPanel" };
			PanelBase adventure = AdventurePanel.Me;
			// The panel is reached the way a player reaches it, through the HUD's adventure
			// button.
			Hud.Show();
			Hud.Click("LeftButtonLayoutTable/AdventureButton");
			Assert.True(SocialScreen.Until(() => adventure.visible));
			// Level 30: team instances open at 35, bounties at 20.
			Assert.True(SocialScreen.UI(adventure, "MulInstanceButton/MulOpenMark").activeSelf);
			// The locked team-instance door shows the open-level text filled with 35, while the
			// bounty door's mark stays hidden at level 30.
			Assert.Equal(string.Format(Localization.Get("Some_OpenLevel"), 35), Text(adventure, "MulInstanceButton/MulOpenMark/Label"));
			Assert.False(SocialScreen.UI(adventure, "AwardTaskButton/AwardTaskOpenMark").activeSelf);

			// Clicking a locked door opens nothing and broadcasts the same level text instead.
			SocialScreen.Click(adventure, "MulInstanceButton");
			Assert.True(SocialScreen.Until(() => SocialScreen.Broadcast() != null));
			Assert.Contains(string.Format(Localization.Get("Some_OpenLevel"), 35), SocialScreen.Broadcast());
			SocialScreen.Click(adventure, "AwardTaskButton");
			// An open door swaps panels: the bounty panel shows, the adventure panel hides, and
			// the reward-quest request is sent.
			Assert.True(SocialScreen.Until(() => AwardTaskPanel.Me.visible && !adventure.visible));
			screen.Sent(Id(ClientCmdFirstNumber.QUEST_CLIENTCMD, quest_command.REQUEST_REWARD_QUEST_CLIENTCMD_S));
		}
	}

	[Fact]
	public void LegendScroll_TheServersOfferAsksFirst_TheConfirmSendsTheNewQuestAndTheScroll()
	{
		using (SocialScreen screen = new SocialScreen("NoticeDialogPanel", 30))
		{
			// The server's offer alone opens the notice dialog; the client clicks nothing before
			// it appears.
			SocialPeer.Reply(ClientCmdFirstNumber.QUEST_CLIENTCMD, quest_command.QUEST_USE_LEGEND_SCROLL_CLIENTCMD_S, new QuestUseLegendScrollClientCmd { current_legend_quest_id = 2, new_legend_quest_id = 3, item_this_id = 51 });
			PanelBase notice = PanelManager.GetPanel("NoticeDialogPanel");
			Assert.True(SocialScreen.Until(() => notice.visible));
			Assert.Contains(Localization.Get("LegendTaskReplaceTips"), Text(notice, "Content"));
			// Confirming answers with the offered new quest id 3 and scroll item 51; the current
			// quest id 2 is not among the fields checked.
			SocialScreen.Click(notice, "OnlyConfirmButton");
			ConfirmUseLegendScrollClientCmd confirm = new ConfirmUseLegendScrollClientCmd();
			screen.Sent(Id(ClientCmdFirstNumber.QUEST_CLIENTCMD, quest_command.CONFIRM_USE_LEGEND_SCROLL_CLIENTCMD_S)).ReadStruct(ref confirm);
			Assert.Equal(3u, confirm.new_legend_quest_id);
			Assert.Equal(51u, confirm.item_this_id);
		}
	}

	[Fact]
	public void GuildCard_AskedByIdShowsTheReply_AndApplyingSendsItsId()
	{
		using (SocialScreen screen = new SocialScreen("GuildInfoPanel", 30))
		{
			// Clearing the guild data keeps a guild from an earlier test out of this one.
			TSingleton<GuildManager>.Me.ClearAllData();
			// Asking for guild 7 sends 7 as the request's gid.
			GuildInfoPanel.Me.RequireGuildData(7);
			RequestGuildInfoClientCmd ask = new RequestGuildInfoClientCmd();
			screen.Sent(Id(ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.REQUEST_GUILD_INFO_CLIENTCMD_C)).ReadClass(ask);
			Assert.Equal(7u, ask.gid);

			// The ViewOther flag makes the reply show as another guild's card, with its apply
			// button; the member count reads size/max_size, so 12 and 30 give "12/30".
			GuildInfoClientCmd card = new GuildInfoClientCmd { flag = (uint)GuildInfoFlag.GuildInfoFlag_ViewOther };
			card.info.gid = 7;
			card.info.level = 3;
			card.info.size = 12;
			card.info.max_size = 30;
			Utf8Util.CopyStringToByteArray("Ann", ref card.info.leaderName);
			SocialPeer.Reply(ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.GUILD_INFO_CLIENTCMD_S, card);
			PanelBase info = GuildInfoPanel.Me;
			Assert.True(SocialScreen.Until(() => info.visible && SocialScreen.UI(info, "FindSendBtn").activeSelf));
			Assert.Equal("Ann", Text(info, "GuildLeaderName"));
			Assert.Equal("12/30", Text(info, "GuildNum"));

			// Applying sends an invite-or-request of the request kind, carrying the card's guild
			// id.
			SocialScreen.Click(info, "FindSendBtn");
			InviteOrRequestGuildClientCmd apply = new InviteOrRequestGuildClientCmd();
			screen.Sent(Id(ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.INVITE_OR_REQUEST_PLAYER_GUILD_CLIENTCMD_C)).ReadStruct(ref apply);
			Assert.Equal((byte)GuildInvitFlag.GUILD_INVIT_REQUEST, apply.flag);
			Assert.Equal(7u, apply.des_guild_id);
		}
	}

	/// <summary>
	/// Builds an invite event: name1 carries the sender and name2 the guild, and param3 is always
	/// 33.
	/// </summary>
	static InvitaEvent Invite(byte type, string from, string guild, uint param1, uint param2)
	{
		InvitaEvent et = new InvitaEvent { type = type, param1 = param1, param2 = param2, param3 = 33 };
		Utf8Util.CopyStringToByteArray(from, ref et.name1);
		Utf8Util.CopyStringToByteArray(guild, ref et.name2);
		return et;
	}

	[Fact]
	public void Invites_EachShowsItsRow_AGuildOneIsAccepted_AFriendOneRefusedOnlyHere()
	{
		using (SocialScreen screen = new SocialScreen("GuildInviteManagePanel", 30))
		{
			// Two invites arrive: type 0 carries a guild name and params 5 and 7; type 2 has no
			// guild.
			SocialPeer.Reply(ClientCmdFirstNumber.CHAT_CLIENTCMD, chat_command.ADD_NEW_INVITA_EVENT_CLIENTCMD_S, Invite(0, "Ann", "Wolves", 5, 7));
			SocialPeer.Reply(ClientCmdFirstNumber.CHAT_CLIENTCMD, chat_command.ADD_NEW_INVITA_EVENT_CLIENTCMD_S, Invite(2, "Bob", "", 9, 2));
			PanelBase invites = PanelManager.GetPanel("GuildInviteManagePanel");
			invites.ShowPanel();
			Assert.True(SocialScreen.Until(() => invites.visible));
			Transform rows = SocialScreen.UI(invites, "MemberContent/MemberParent").transform;
			Assert.Equal(2, rows.childCount);
			// The order of the rows is not fixed, so the guild row is the one with a GuildName
			// child and the friend row is the other one.
			Transform guild = rows.GetChild(0).Find("GuildName") ? rows.GetChild(0) : rows.GetChild(1);
			Transform friend = guild == rows.GetChild(0) ? rows.GetChild(1) : rows.GetChild(0);
			Assert.Equal("Wolves", guild.Find("GuildName").GetComponent<UILabel>().text);
			Assert.Equal("Bob", friend.Find("PlayerName").GetComponent<UILabel>().text);

			// Accepting tells the server the invite is gone, then answers the guild.
			UICamera.Notify(guild.Find("AcceptButton").gameObject, "OnClick", null);
			// The delete request comes first, and the guild answer follows it.
			Assert.Equal(Id(ClientCmdFirstNumber.CHAT_CLIENTCMD, chat_command.DELETE_INVITA_EVENT_CLIENTCMD_C), screen.Sent().GetMessageID());
			ClientResGuildClientCmd yes = new ClientResGuildClientCmd();
			screen.Sent(Id(ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.CLINET_RES_GUILD_CLIENTCMD_C)).ReadClass(yes);
			// The answer carries flag 1, ok 1, the invite's param2 as guild id 7, and the sender's
			// name.
			Assert.Equal(new uint[] { 1, 1, 7 }, new[] { yes.flag, yes.ok, yes.guild_id });
			Assert.Equal("Ann", Utf8Util.String(yes.player_name));

			// A refused friend invite is only dropped: the last one gone closes the panel.
			UICamera.Notify(friend.Find("RefuseButton").gameObject, "OnClick", null);
			DeleteInvitaEventClientCmd gone = new DeleteInvitaEventClientCmd();
			screen.Sent(Id(ClientCmdFirstNumber.CHAT_CLIENTCMD, chat_command.DELETE_INVITA_EVENT_CLIENTCMD_C)).ReadStruct(ref gone);
			// The delete carries the refused invite's type, 2; no guild answer is involved for a
			// friend invite.
			Assert.Equal(2, gone.type);
			// With the last invite gone, the panel closes and the invite count is zero.
			Assert.True(SocialScreen.Until(() => !invites.visible));
			Assert.Equal(0, MainPlayerInviteComponent.InviteCount);
		}
	}

	// The activities' tables, the server's clock in their time, and the given ones shown this time.
	static ActivityPanel Activities(params uint[] shown)
	{
		// Dictionary tables are keyed by "id" for items and "Id" for star stones, matching the
		// field names of their row types.
		Rows(RCD.m_ActivityConfig, "ActivityConfig");
		Rows(RCD.m_GiftDataEntry, "GiftDataEntry");
		Rows(RCD.m_GiftItem, "GiftItem");
		Rows(RCD.m_ItemDataEntry, "ItemDataEntry", "id");
		Rows(RCD.m_BuyStarStone, "BuyStarStone", "Id");
		// The clock reply gives game time as whole seconds since the Unix epoch, computed as a
		// DateTime difference.
		SocialPeer.Reply(ClientCmdFirstNumber.TIME_CLIENTCMD, time_command.GAMETIME_TIMER_CLIENTCMD_PARA, new GameTimeTimerClientCmd { game_time = (ulong)(new DateTime(2026, 6, 1) - new DateTime(1970, 1, 1)).TotalSeconds });
		// This only switches activities on: an id in shown sets Isdisplay to 1, and every other
		// row keeps the value from the table.
		foreach (ActivityConfig conf in RCD.m_ActivityConfig)
			conf.Isdisplay = Array.IndexOf(shown, conf.Id) >= 0 ? (byte)1 : conf.Isdisplay;
		return ActivityPanel.Me;
	}

	[Fact]
	public void ActivityPages_AButtonOpensItsPage_AReadyWellTradeIsClaimed_AClaimedSpendTierIsNot()
	{
		using (SocialScreen screen = new SocialScreen("ActivityPanel", 30))
		{
			// Activities 4 (spending) and 5 (well) are switched on for this test.
			ActivityPanel activity = Activities(4, 5);
			activity.ShowPanel();
			Assert.True(SocialScreen.Until(() => activity.visible));
			// Button 5 shows the Wish page and hides the charge-sum page, and the tips label
			// follows the page shown.
			SocialScreen.Click(activity, "Background/Buttons/Panel/Table/ActivityButton_5");
			Assert.True(SocialScreen.UI(activity, "ActivitySubPanel_Wish").activeSelf);
			Assert.False(SocialScreen.UI(activity, "ActivitySubPanel_SumCharge").activeSelf);
			Assert.Equal("Trade well tokens for gifts", Text(activity, "ActivityTips"));

			// Seven tokens in, one trade taken: two more trades of three are ready; the other gift needs five.
			RetWellActivityInfo well = new RetWellActivityInfo { num = 2 };
			// The first item needs 3 tokens per trade with 7 held; the second needs 5 with only 2
			// held.
			well.data = new[] { new RetWellActivityInfo.ItemInfo { item_id = 1005, once_need_num = 3, current_num = 7, got_num = 1 }, new RetWellActivityInfo.ItemInfo { item_id = 1016, once_need_num = 5, current_num = 2 } };
			SocialPeer.Reply(ClientCmdFirstNumber.ACTIVITY_CLIENTCMD, activity_command.RET_WELL_ACTIVITY_INFO_S, well);
			Transform trades = SocialScreen.UI(activity, "ActivitySubPanel_Wish/Panel/Table").transform;
			// The test treats Grid_0_0 as the first item's entry and Grid_1_1 as the second's.
			Transform ready = trades.Find("Grid_0_0"), notYet = trades.Find("Grid_1_1");
			Assert.Equal(string.Format(Localization.Get("Activity_CanReciveNum"), 2), ready.Find("Times").GetComponent<UILabel>().text);
			// The item not yet reachable shows held/needed, 2/5, after a colour tag, and its claim
			// button's collider is off.
			Assert.Equal("[C32900]2/5", notYet.Find("StateNum").GetComponent<UILabel>().text);
			Assert.False(notYet.Find("GetButton").GetComponent<BoxCollider>().enabled);
			// Claiming the ready item sends its item id, 1005.
			UICamera.Notify(ready.Find("GetButton").gameObject, "OnClick", null);
			GetWellActivityItem trade = new GetWellActivityItem();
			screen.Sent(Id(ClientCmdFirstNumber.ACTIVITY_CLIENTCMD, activity_command.GET_WELL_ACTIVITY_ITEM_C)).ReadStruct(ref trade);
			Assert.Equal(1005u, trade.item_id);

			// 800 spent: the 500 tier is reached and already claimed, the 2000 one is not reached.
			RetChargeSumActivityInfo spent = new RetChargeSumActivityInfo { consume_sum_flag = 1, consume_sum_got_flag = 1, consume_sum_cur = 800 };
			// The spending info arrives before its page is opened, and the page still shows it
			// once button 4 is clicked.
			SocialPeer.Reply(ClientCmdFirstNumber.CHARGE_CLIENTCMD, (byte)charge_command.RET_CHARGE_SUM_ACTIVITY_INFO_S, spent);
			SocialScreen.Click(activity, "Background/Buttons/Panel/Table/ActivityButton_4");
			Assert.Equal(string.Format(Localization.Get("Activity_TotalComesume"), 800), Text(activity, "MoneyNum"));
			Transform tiers = SocialScreen.UI(activity, "ActivitySubPanel_Consume/Panel/Table").transform;
			// Grid_2_1 is the 500 tier: reached and already claimed, so its button is disabled.
			Transform got = tiers.Find("Grid_2_1");
			Assert.Equal("500", got.Find("CostNum").GetComponent<UILabel>().text);
			Assert.Equal(Localization.Get("Activity_HasAward"), got.Find("State").GetComponent<UILabel>().text);
			Assert.False(got.Find("GetButton").GetComponent<BoxCollider>().enabled);
			// Grid_1_2's button is off too, because 800 has not reached that tier.
			Assert.False(tiers.Find("Grid_1_2/GetButton").GetComponent<BoxCollider>().enabled);
		}
	}

	[Fact]
	public void ActivityPages_APageOfAnActivityNotOn_LeavesThePanelOpenWithoutIt()
	{
		using (SocialScreen screen = new SocialScreen("ActivityPanel", 30))
		{
			// Only the charge gifts (3) are on; the spend gifts (4) are not.
			ActivityPanel activity = Activities();
			activity.ShowPanel();
			Assert.True(SocialScreen.Until(() => activity.visible));
			// Asking for page 4 while it is not displayed leaves the panel open, and no button 4
			// exists.
			activity.ShowPanelSubPage(4);
			Assert.True(activity.visible);
			Assert.Null(SocialScreen.UI(activity, "Background/Buttons/Panel/Table").transform.Find("ActivityButton_4"));
		}
	}

	static GuildPlayerInfo Member(uint pid, string name, uint job, byte online)
	{
		// merit is 10 × pid, so the player (5) has 50 and the other member (9) has 90; role and
		// level are the same for everyone.
		GuildPlayerInfo info = new GuildPlayerInfo { pid = pid, role = 1, level = 30, job = job, merit = 10 * pid, is_online = online };
		Utf8Util.CopyStringToByteArray(name, ref info.name);
		return info;
	}

	// The server tells the player's guild, the guild panel opens on it and the members the page
	// asks for arrive: the player (id 5) and Ann (id 9) with the given jobs.
	static PanelBase MyGuild(SocialScreen screen, uint job, uint annsJob = 1)
	{
		// Starts from empty guild data, so only this reply defines the player's guild.
		TSingleton<GuildManager>.Me.ClearAllData();
		// The notice dialog gets a layout config because the guild tests click confirmations in
		// it.
		RCD.m_UILayoutLoadConfig["NoticeDialogPanel"] = new UILayoutLoadConfig { id = "NoticeDialogPanel" };
		// The Update flag marks the reply as the player's own guild: gid 7, level 2, money 900.
		GuildInfoClientCmd mine = new GuildInfoClientCmd { flag = (uint)GuildInfoFlag.GuildInfoFlag_Update };
		mine.info.gid = 7;
		mine.info.level = 2;
		mine.info.money = 900;
		Utf8Util.CopyStringToByteArray("Wolves", ref mine.info.name);
		Utf8Util.CopyStringToByteArray("Hunt at dawn", ref mine.info.desc);
		SocialPeer.Reply(ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.GUILD_INFO_CLIENTCMD_S, mine);
		PanelBase guild = PanelManager.GetPanel("GuildPanel");
		guild.ShowPanel();
		// Waits for the have-guild page, which appears once the guild is known.
		Assert.True(SocialScreen.Until(() => guild.visible && SocialScreen.UI(guild, "GuildSubPanel_HaveGuild").activeInHierarchy));
		// Opening the page requests the members; the list reply is a uint count followed by each
		// member in turn.
		screen.Sent(Id(ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.REQUEST_GUILD_MEMBER_LIST_CLIENTCMD_C));
		Message list = new Message(ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.GUILD_MEMBER_LIST_CLIENTCMD_S);
		list.Writer.Write(2u);
		list.WriteClass(Member(5, "Hero", job, 1));
		list.WriteClass(Member(9, "Ann", annsJob, 0));
		// The other member's job defaults to 1 unless a test passes its own.
		SocialPeer.Reply(list);
		return guild;
	}

	[Fact]
	public void MyGuild_ItsCardAndMembersShow_SigningInIsOnceADay_AMemberLeavesAfterConfirming()
	{
		using (SocialScreen screen = new SocialScreen("GuildPanel", 30))
		{
			// Job 4 makes the player a plain member, while the other member keeps job 1.
			PanelBase guild = MyGuild(screen, 4);
			Assert.Equal("Wolves", Text(guild, "GuildSubPanel_HaveGuild/GuildInfoBg/Name"));
			Assert.Equal("Hunt at dawn", Text(guild, "GuildSubPanel_HaveGuild/GuildNoticeBg/Notice"));
			// The leader comes first; the offline one says so.
			Transform members = SocialScreen.UI(guild, "GuildSubPanel_HaveGuild/MemberMaskPanel/MemberParent").transform;
			// The job-1 member is listed first although she was sent second, and being offline she
			// shows OnlineStateBg.
			Assert.Equal("Ann", members.GetChild(0).Find("Name").GetComponent<UILabel>().text);
			Assert.True(members.GetChild(0).Find("OnlineStateBg").gameObject.activeSelf);
			Assert.Equal("tag_02", members.GetChild(1).GetComponent<UISprite>().spriteName);
			// A plain member's operation button leaves the guild.
			Assert.Equal(Localization.Get("Guild_ExitGuild"), Text(guild, "GuildSubPanel_HaveGuild/OperationBtn/ExitLabel"));

			// Signing in sends the sign request; the signed reply changes the button's sprite, and
			// a second click only broadcasts the once-a-day text.
			SocialScreen.Click(guild, "GuildSubPanel_HaveGuild/SignInBtn");
			Assert.Equal(Id(ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.GUILD_SIGN_CLIENT_C), screen.Sent().GetMessageID());
			SocialPeer.Reply(new Message(ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.GUILD_SIGNED_CLIENT_S));
			Assert.Equal("button_03", SocialScreen.UI(guild, "GuildSubPanel_HaveGuild/SignInBtn").GetComponent<UISprite>().spriteName);
			SocialScreen.Click(guild, "GuildSubPanel_HaveGuild/SignInBtn");
			Assert.True(SocialScreen.Until(() => SocialScreen.Broadcast() != null));
			Assert.Contains(Localization.Get("Guild_GuildSignOnce"), SocialScreen.Broadcast());

			// Leaving asks for confirmation first; only the confirm button sends the leave
			// request.
			SocialScreen.Click(guild, "GuildSubPanel_HaveGuild/OperationBtn");
			PanelBase notice = PanelManager.GetPanel("NoticeDialogPanel");
			Assert.True(SocialScreen.Until(() => notice.visible));
			SocialScreen.Click(notice, "ConfirmButton");
			Assert.Equal(Id(ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.LEAVE_PLAYER_GUILD_CLIENTCMD_C), screen.Sent().GetMessageID());
		}
	}

	[Fact]
	public void GuildLeader_AcceptsAnApplicant_AndSetsTheNoticeAndOpenness_AMemberMayNotSeeApplications()
	{
		using (SocialScreen screen = new SocialScreen("GuildPanel", 30))
		{
			// Here the player holds job 1.
			PanelBase guild = MyGuild(screen, 1);
			// The applicant list is a uint count followed by each applicant, and one arriving
			// shows the applications marker.
			Message applicants = new Message(ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.RET_GUILD_REQUEST_LIST_CLIENT_S);
			applicants.Writer.Write(1u);
			GuildRequestPlayer bob = new GuildRequestPlayer { pid = 12, role = 2, level = 25, power = 800 };
			Utf8Util.CopyStringToByteArray("Bob", ref bob.name);
			applicants.WriteClass(bob);
			SocialPeer.Reply(applicants);
			Assert.True(SocialScreen.UI(guild, "GuildSubPanel_HaveGuild/ApplyNumBg").activeSelf);

			// The leader's operations: no leaving, but dissolving; the applications open.
			SocialScreen.Click(guild, "GuildSubPanel_HaveGuild/OperationBtn");
			Assert.True(SocialScreen.UI(guild, "GuildSubPanel_GuildOperate/DissolveButton").activeSelf);
			Assert.False(SocialScreen.UI(guild, "GuildSubPanel_GuildOperate/ExitButton").activeSelf);
			SocialScreen.Click(guild, "GuildSubPanel_GuildOperate/ApplyButton");
			Transform rows = SocialScreen.UI(guild, "GuildSubPanel_GuildApply/GuildApplyManagePanel/MemberParent").transform;
			Assert.Equal("Bob", rows.GetChild(0).Find("Name").GetComponent<UILabel>().text);
			// Accepting the applicant sends flag 2, ok 0, guild 7 and the applicant's id 12, and
			// the marker disappears.
			UICamera.Notify(rows.GetChild(0).Find("OkButton").gameObject, "OnClick", null);
			ClientResGuildClientCmd ok = new ClientResGuildClientCmd();
			screen.Sent(Id(ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.CLINET_RES_GUILD_CLIENTCMD_C)).ReadClass(ok);
			Assert.Equal(new uint[] { 2, 0, 7, 12 }, new[] { ok.flag, ok.ok, ok.guild_id, ok.player_id });
			Assert.False(SocialScreen.UI(guild, "GuildSubPanel_HaveGuild/ApplyNumBg").activeSelf);

			// A new notice and free joining leave with the guild's id.
			SocialScreen.Click(guild, "GuildSubPanel_HaveGuild/OperationBtn");
			SocialScreen.Click(guild, "GuildSubPanel_GuildOperate/SetButton");
			// The notice input starts with the current notice; Flag_2 gives open_flag 2, and after
			// sending, the new notice already shows on the guild page.
			Assert.Equal("Hunt at dawn", SocialScreen.UI(guild, "GuildSubPanel_GuildOperate/GuildSetPanel/NoticeBg").GetComponent<UIInput>().value);
			SocialScreen.UI(guild, "GuildSubPanel_GuildOperate/GuildSetPanel/NoticeBg").GetComponent<UIInput>().value = "Hunt at dusk";
			SocialScreen.Click(guild, "GuildSubPanel_GuildOperate/GuildSetPanel/FlagParent/Flag_2");
			SocialScreen.Click(guild, "GuildSubPanel_GuildOperate/GuildSetPanel/SureButton");
			UpdateGuildInfoClientCmd set = new UpdateGuildInfoClientCmd();
			screen.Sent(Id(ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.UPDATE_GUILD_INFO_CLIENTCMD_C)).ReadClass(set);
			Assert.Equal(7u, set.gid);
			Assert.Equal(2, set.open_flag);
			Assert.Equal("Hunt at dusk", Utf8Util.String(set.desc));
			Assert.Equal("Hunt at dusk", Text(guild, "GuildSubPanel_HaveGuild/GuildNoticeBg/Notice"));

			// Demoted to a plain member, the applications are refused.
			TSingleton<GuildManager>.Me.MyGuildPlayerInfo.job = 4;
			SocialScreen.Click(guild, "GuildSubPanel_GuildOperate/ApplyButton");
			Assert.True(SocialScreen.Until(() => SocialScreen.Broadcast() != null));
			Assert.Contains(Localization.Get("Guild_PowerTips_4"), SocialScreen.Broadcast());
		}
	}

	[Fact]
	public void GuildLeader_PromotesAMemberFromHerProfile_ButNotToTheJobSheHas()
	{
		using (SocialScreen screen = new SocialScreen("GuildPanel", 30))
		{
			// GuildConfig gives the job limits for each guild level, and PlayerInfoPanel needs a
			// layout config to open.
			Rows(RCD.m_GuildConfig, "GuildConfig", "Id");
			RCD.m_UILayoutLoadConfig["PlayerInfoPanel"] = new UILayoutLoadConfig { id = "PlayerInfoPanel" };
			// The player holds job 1 and the other member job 4, so the other member is the second
			// row.
			PanelBase guild = MyGuild(screen, 1, 4);
			Transform ann = SocialScreen.UI(guild, "GuildSubPanel_HaveGuild/MemberMaskPanel/MemberParent").transform.GetChild(1);
			SocialScreen.Click(guild, "GuildSubPanel_HaveGuild/MemberButton");
			// With the member page open, a click on her row requests her profile, and the
			// request's first uint is her id, 9.
			UICamera.Notify(ann.gameObject, "OnClick", null);
			Message ask = screen.Sent(Id(ClientCmdFirstNumber.DATA_CLIENTCMD, player_data_command.WATCH_OTHER_CROSS_DATA_CLIENTCMD_C));
			Assert.Equal(9u, ask.Reader.ReadUInt32());
			BeWatchPlayerDataClientCmd profile = new BeWatchPlayerDataClientCmd { online = false };
			profile.info = new PlayerInfo { id = 9, role = 1, level = 30 };
			Utf8Util.CopyStringToByteArray("Ann", ref profile.info.name);
			// The profile's arrays are filled in before the reply is written: an empty status list
			// and three dragon-soul entries.
			profile.map_player_data.status = new uint[0];
			profile.m_dragon_soul_info = new[] { new DragonSoulInfo(), new DragonSoulInfo(), new DragonSoulInfo() };
			SocialPeer.Reply(ClientCmdFirstNumber.DATA_CLIENTCMD, player_data_command.BEWATCH_PLAYER_DATA_CLIENTCMD_C, profile);
			PanelBase info = PlayerInfoPanel.Me;
			Assert.True(SocialScreen.Until(() => info.visible));
			// Her profile offers the apply-job button, which opens the guild's job page.
			Assert.Equal(Localization.Get("PlayerInfoName_ApplyJob"), Text(info, "Button/MiddleBtn_0/MiddleLLabel"));
			SocialScreen.Click(info, "Button/MiddleBtn_0");

			// Level 2 allows one sub-leader and three officers; none are named yet.
			Assert.True(SocialScreen.Until(() => SocialScreen.UI(guild, "GuildSubPanel_Job").activeInHierarchy));
			Assert.Equal("0/1", Text(guild, "GuildSubPanel_Job/SubLeaderBtn/Num"));
			Assert.Equal("0/3", Text(guild, "GuildSubPanel_Job/OfficerBtn/Num"));
			// Choosing plain member, the job she already holds, is refused with a broadcast.
			SocialScreen.Click(guild, "GuildSubPanel_Job/NormalBtn");
			SocialScreen.Click(guild, "GuildSubPanel_Job/OkButton");
			Assert.True(SocialScreen.Until(() => SocialScreen.Broadcast() != null));
			Assert.Contains(Localization.Get("Guild_PowerTips_7"), SocialScreen.Broadcast());
			// Choosing sub-leader sends job 2 for gid 7 and pid 9, and the job page closes.
			SocialScreen.Click(guild, "GuildSubPanel_Job/SubLeaderBtn");
			SocialScreen.Click(guild, "GuildSubPanel_Job/OkButton");
			UpdateGuildMemberInfoClientCmd job = new UpdateGuildMemberInfoClientCmd();
			Message sent = screen.Sent();
			sent.ReadStruct(ref job);
			Assert.Equal(Id(ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.UPDATE_GUILD_MEMBER_INFO_CLIENTCMD_C), sent.GetMessageID());
			Assert.Equal(new uint[] { 7, 9, 2 }, new uint[] { job.gid, job.pid, job.job });
			Assert.False(SocialScreen.UI(guild, "GuildSubPanel_Job").activeSelf);
		}
	}

	/// <summary>
	/// Builds a friend entry with role 1 and the given id, name, level and online state.
	/// </summary>
	static FriendInfo Friend(uint pid, string name, ushort level, bool online)
	{
		FriendInfo friend = new FriendInfo();
		friend.info = new PlayerRoleInfo { pid = pid, role = 1, level = level, online = online };
		Utf8Util.CopyStringToByteArray(name, ref friend.info.fname);
		return friend;
	}

	[Fact]
	public void GuildInvite_MyFriendsAreListed_OneOfTheGuildsLevelIsInvited_AYoungerOneIsNot()
	{
		using (SocialScreen screen = new SocialScreen("GuildPanel", 30))
		{
			// The player holds job 3, the other member job 1.
			PanelBase guild = MyGuild(screen, 3, 1);
			SocialScreen.Click(guild, "GuildSubPanel_HaveGuild/InviteButton");
			// The invite button first requests the friend list; its reply is a uint count followed
			// by the entries.
			screen.Sent(Id(ClientCmdFirstNumber.FRIEND_CLIENTCMD, friend_command.REQ_FRIEND_LIST_CLIENTCMD_C));
			Message friends = new Message(ClientCmdFirstNumber.FRIEND_CLIENTCMD, friend_command.RES_FRIEND_LIST_CLIENTCMD_S);
			friends.Writer.Write(2u);
			friends.WriteClass(Friend(21, "Cid", 35, true));
			friends.WriteClass(Friend(22, "Dee", 12, false));
			SocialPeer.Reply(friends);
			Transform rows = SocialScreen.UI(guild, "GuildSubPanel_Invite/InvitePlayerPanel/MemberParent").transform;
			Assert.Equal(2, rows.childCount);
			// Rows are named by their index in arrival order, "0" and "1".
			Assert.Equal("Cid", rows.Find("0/Name").GetComponent<UILabel>().text);
			// The offline second friend shows OnlineStateBg, as offline members do in the member
			// list.
			Assert.True(rows.Find("1/OnlineStateBg").gameObject.activeSelf);

			// Guilds take players from level 20: Dee is refused here, Cid's invitation leaves.
			UICamera.Notify(rows.Find("1/InviteButton").gameObject, "OnClick", null);
			Assert.True(SocialScreen.Until(() => SocialScreen.Broadcast() != null));
			Assert.Contains(Localization.Get("Guild_InviteNotEnough"), SocialScreen.Broadcast());
			// The level-35 friend's invite is sent.
			UICamera.Notify(rows.Find("0/InviteButton").gameObject, "OnClick", null);
			InviteOrRequestGuildClientCmd invite = new InviteOrRequestGuildClientCmd();
			Message sent = screen.Sent();
			sent.ReadStruct(ref invite);
			Assert.Equal(Id(ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.INVITE_OR_REQUEST_PLAYER_GUILD_CLIENTCMD_C), sent.GetMessageID());
			// Flag 1 marks an invitation, sent with guild 7 and the friend's id 21.
			Assert.Equal(new uint[] { 1, 7, 21 }, new uint[] { invite.flag, invite.des_guild_id, invite.des_player_id });
		}
	}

	[Fact]
	public void GuildLog_APageIsAskedFor_ItsDaysHeadTheirEvents_TheEndOfAFullPageAsksForTheNext()
	{
		using (SocialScreen screen = new SocialScreen("GuildPanel", 30))
		{
			PanelBase guild = MyGuild(screen, 4);
			// Opening the log sends its first page request.
			SocialScreen.Click(guild, "GuildSubPanel_HaveGuild/LogButton");
			GetGuildLogCmd ask = new GetGuildLogCmd();
			screen.Sent(Id(ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.GET_GUILD_LOG_CLIENT_C)).ReadStruct(ref ask);
			// The first page asks for 15 entries from time 0.
			Assert.Equal(new uint[] { 15, 0 }, new[] { ask.num, ask.time });

			// A full page of fifteen: Bob joined on one day, Ann signed in fourteen times the next.
			uint day = (uint)(new DateTime(2026, 6, 1, 12, 0, 0) - new DateTime(1970, 1, 1)).TotalSeconds;
			// day is a Unix time in seconds; the other entries fall one day plus i seconds after
			// it.
			Message page = new Message(ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.RET_GUILD_LOG_CLIENT_S);
			page.Writer.Write(15u);
			for (uint i = 0; i < 15; i++)
			{
				// Entry 0 has op 1 and the other fourteen op 9, so the page covers two days.
				GuildLogRecod log = new GuildLogRecod { op = (byte)(i == 0 ? 1 : 9), time = i == 0 ? day : day + 86400 + i };
				Utf8Util.CopyStringToByteArray(i == 0 ? "Bob" : "Ann", ref log.name);
				page.WriteClass(log);
			}
			SocialPeer.Reply(page);
			Transform rows = SocialScreen.UI(guild, "GuildSubPanel_GuildLog/GuildLogPanel/MemberContent/MemberParent").transform;
			// Fifteen events plus one date header per day make 17 rows: row 0 is the first day's
			// header, row 1 the op-1 event, row 2 the next day's header.
			Assert.Equal(17, rows.childCount);
			// The header is formatted with the month and day of the first entry.
			Assert.Equal(string.Format(Localization.Get("Guild_Data"), 6, 1), rows.GetChild(0).Find("Data").GetComponent<UILabel>().text);
			Assert.Equal("Bob", rows.GetChild(1).Find("Name").GetComponent<UILabel>().text);
			Assert.Equal(Localization.Get("Guild_GuildOp_Attend"), rows.GetChild(1).Find("Event").GetComponent<UILabel>().text);
			Assert.NotNull(rows.GetChild(2).Find("Data"));

			// Moving the scrollbar to its end after a full page requests the next page from the
			// last entry's time, day + 86400 + 14.
			SocialScreen.UI(guild, "GuildSubPanel_GuildLog/GuildLogPanel/ScrollBar").GetComponent<UIProgressBar>().value = 1f;
			screen.Sent(Id(ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.GET_GUILD_LOG_CLIENT_C)).ReadStruct(ref ask);
			Assert.Equal(day + 86400 + 14, ask.time);
		}
	}

	static GuildBasicInfo Guild(uint gid, string name, uint size)
	{
		// Every guild listed here is level 1 with room for 20 members.
		GuildBasicInfo info = new GuildBasicInfo { gid = gid, level = 1, size = size, max_size = 20 };
		Utf8Util.CopyStringToByteArray(name, ref info.name);
		return info;
	}

	[Fact]
	public void NoGuild_TheListShowsItsGuilds_AnOpenOneIsAppliedToOnce()
	{
		using (SocialScreen screen = new SocialScreen("GuildPanel", 30))
		{
			TSingleton<GuildManager>.Me.ClearAllData();
			PanelBase guild = PanelManager.GetPanel("GuildPanel");
			guild.ShowPanel();
			Assert.True(SocialScreen.Until(() => guild.visible));
			screen.Sent(Id(ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.REQUEST_GUILD_INFO_LIST_CLIENTCMD_C));
			Message list = new Message(ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.GUILD_INFO_LIST_CLIENTCMD_S);
			// The guild list's count is written as a ushort, unlike the uint counts of the member
			// and applicant lists.
			list.Writer.Write((ushort)2);
			list.WriteClass(Guild(7, "Wolves", 12));
			list.WriteClass(Guild(8, "Bears", 20));
			SocialPeer.Reply(list);
			// Each guild's row is named Guild_ plus its gid, under the first child of the list
			// parent.
			Transform wolves = SocialScreen.UI(guild, "GuildSubPanel_HaveNot/GuildContent/GuildParent").transform.GetChild(0).Find("Guild_7");
			Assert.Equal("Wolves", wolves.Find("Name").GetComponent<UILabel>().text);
			// A guild with no notice shows the no-notice text.
			Assert.Equal(Localization.Get("Guild_NoNotice"), wolves.Find("Notice").GetComponent<UILabel>().text);

			// Applying sends gid 7 and relabels the row as already applied.
			UICamera.Notify(wolves.Find("ApplyButton").gameObject, "OnClick", null);
			InviteOrRequestGuildClientCmd apply = new InviteOrRequestGuildClientCmd();
			screen.Sent(Id(ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.INVITE_OR_REQUEST_PLAYER_GUILD_CLIENTCMD_C)).ReadStruct(ref apply);
			Assert.Equal(7u, apply.des_guild_id);
			Assert.Equal(Localization.Get("Guild_ApplyAlread"), wolves.Find("GuildApplyLabel").GetComponent<UILabel>().text);
			// A second apply only broadcasts that a guild cannot be applied to twice.
			UICamera.Notify(wolves.Find("ApplyButton").gameObject, "OnClick", null);
			Assert.True(SocialScreen.Until(() => SocialScreen.Broadcast() != null));
			Assert.Contains(Localization.Get("Guild_CantApplyTwice"), SocialScreen.Broadcast());
			// The row itself asks for the guild's card.
			UICamera.Notify(wolves.gameObject, "OnClick", null);
			RequestGuildInfoClientCmd card = new RequestGuildInfoClientCmd();
			Message sent = screen.Sent();
			sent.ReadClass(card);
			Assert.Equal(Id(ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.REQUEST_GUILD_INFO_CLIENTCMD_C), sent.GetMessageID());
			// The row's own click requests the card with flag 5 and gid 7.
			Assert.Equal(new uint[] { 5, 7 }, new[] { card.flag, card.gid });
		}
	}

	[Fact]
	public void SnapShoot_TheBlurredCaptureIsShown_AndTheSceneIsNotDrawnBehindItWhileItIsOpen()
	{
		using (SocialScreen screen = new SocialScreen("SnapShootPanel", 30))
		{
			// The camera system's real camera is the one the panel changes.
			SDCameraSystem cameras = new GameObject("CameraRoot").AddComponent<SDCameraSystem>();
			Camera cam = new GameObject("MainCamera").AddComponent<Camera>();
			cameras.m_RealCamera = cam;
			int scene = LayerDefine.MakeMask("Default", "Entity");
			cam.cullingMask = scene | LayerDefine.MakeMask("UI");
			SnapShootPanel snap = SnapShootPanel.Me;
			snap.ShowPanel();
			Assert.True(SocialScreen.Until(() => snap.visible));
			// While the panel is open, the camera draws only the UI layer.
			Assert.Equal(LayerDefine.MakeMask("UI"), cam.cullingMask);

			// The capture is 1280×720; afterwards the camera renders to the screen again and its
			// BlurEffect is off.
			snap.SnapShootScreen();
			UITexture shown = SocialScreen.UI(snap, "Texture").GetComponent<UITexture>();
			RenderTexture capture = (RenderTexture)shown.mainTexture;
			Assert.Equal(new[] { 1280, 720 }, new[] { capture.width, capture.height });
			Assert.Null(cam.targetTexture);
			Assert.False(cam.GetComponent<BlurEffect>().enabled);

			// Closing restores the scene layers, while the captured texture stays until
			// ReleaseSnapTexture clears it.
			snap.ClosePanel();
			Assert.True(SocialScreen.Until(() => !snap.gameObject.activeSelf));
			Assert.Equal(scene | LayerDefine.MakeMask("UI"), cam.cullingMask);
			snap.ReleaseSnapTexture();
			Assert.Null(shown.mainTexture);
		}
	}

	[Fact]
	public void LoginMusic_PlaysLoopingWithTheCamera_SwitchedOffItFadesAway_AndNoneStartsWhileOff()
	{
		using (SocialScreen screen = new SocialScreen("ExitPanel", 30))
		{
			// Both sounds are saved as on, so the managers start with music.
			PlayerPrefs.SetInt(SoundSetManager.BackMusicOpen, 1);
			PlayerPrefs.SetInt(SoundSetManager.SoundEffectOpen, 1);
			SDCameraSystem cameras = new GameObject("CameraRoot").AddComponent<SDCameraSystem>();
			Transform cam = new GameObject("MainCamera").AddComponent<Camera>().transform;
			cameras.m_RealCamera = cam.GetComponent<Camera>();
			// Having the login handler current selects the login music.
			Current(HandlerType.LOGINHANDLER);
			// A load an earlier test's reset cut off would stay pending: the store forgets it.
			((IDictionary)typeof(SoundClipStore).GetField("m_LoadedSoundClip", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(TSingleton<SoundClipStore>.Me)).Remove("LoginBackSound");
			// Creating the settings object starts the music as the camera's only child: looping,
			// playing, with priority 0.
			Settings();
			Assert.True(SocialScreen.Until(() => cam.childCount == 1));
			AudioSource music = cam.GetChild(0).GetComponent<AudioSource>();
			Assert.Equal("LoginBackSound", music.clip.name);
			Assert.True(music.loop && music.isPlaying);
			Assert.Equal(0, music.priority);

			// Switched off (as the settings screen does): it fades out and goes a second later.
			SoundSetManager.Me.IsBackMusic = false;
			// Switched off, the music source is removed from the camera once its fade is over.
			Assert.True(SocialScreen.Until(() => cam.childCount == 0));
			// A direct request while music is off adds no child within two steps.
			TSingleton<RepeatSoundManager>.Me.PlaySound(new RepeatSoundManager.LoopSoundRequestInfo { clipName = "LoginBackSound", soundType = LoopSoundType.SceneBackgrounMusic, volume = 1f });
			UnityPlayer.Step(0.1f);
			UnityPlayer.Step(0.1f);
			Assert.Equal(0, cam.childCount);
		}
	}

	[Fact]
	public void ChargeGiftPages_TheBlessingOpensOnItsPage_AnEarnedFirstChargeGiftIsClaimed_AClaimedOneIsNot()
	{
		using (SocialScreen screen = new SocialScreen("ActivityPanel", 30))
		{
			// Activities 6, 7 and 2 are switched on.
			ActivityPanel activity = Activities(6, 7, 2);
			// Opening straight on page 7 shows the blessing page.
			activity.ShowPanelSubPage(7);
			Assert.True(SocialScreen.Until(() => activity.visible && SocialScreen.UI(activity, "ActivitySubPanel_NewYearBless").activeSelf));
			// The blessing's gift (5002) is five elixirs: the other places are hidden.
			Assert.Equal("5", Text(activity, "ActivitySubPanel_NewYearBless/Item_0/Count"));
			Assert.False(SocialScreen.UI(activity, "ActivitySubPanel_NewYearBless/Item_1").activeSelf);
			// have = 1 makes the gift claimable, and the claim sends the new-year gift request.
			SocialPeer.Reply(ClientCmdFirstNumber.ACTIVITY_CLIENTCMD, activity_command.RET_NEW_YEAR_GIFT_STATUS_S, new RetNewYearGiftStatus { have = 1 });
			Assert.Equal(Localization.Get("Activity_CanAward"), Text(activity, "ActivitySubPanel_NewYearBless/State"));
			SocialScreen.Click(activity, "ActivitySubPanel_NewYearBless/GetButton");
			screen.Sent(Id(ClientCmdFirstNumber.ACTIVITY_CLIENTCMD, activity_command.GET_NEW_YEAR_GIFT_C));

			// A first charge of 30 earned its gift, one of 98 did not happen.
			SocialScreen.Click(activity, "Background/Buttons/Panel/Table/ActivityButton_2");
			// Bit 6 of the flag is set, and the test pairs it with the gift of id 7 shown in
			// Grid_0_7.
			SocialPeer.Reply(ClientCmdFirstNumber.CHARGE_CLIENTCMD, (byte)charge_command.FIRST_CHARGE_FLAG_CHARGECMD_S, new FirstChargeFlagCommand { first_charge_double_item_flag = 1 << 6 });
			Transform tiers = SocialScreen.UI(activity, "ActivitySubPanel_OnceCharge/Panel/Table").transform;
			Transform earned = tiers.Find("Grid_0_7");
			// The charge amount is drawn as one sprite per digit.
			Assert.Equal(new[] { "number_honor_03", "number_honor_00" }, System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(earned.Find("MoneyTable").GetComponentsInChildren<UISprite>(), x => x.spriteName)));
			Assert.Equal("5", earned.Find("Item_0/Count").GetComponent<UILabel>().text);
			// Grid_1_8's button is off, as that charge has not happened.
			Assert.False(tiers.Find("Grid_1_8/GetButton").GetComponent<BoxCollider>().enabled);
			// Claiming sends the gift's id, 7.
			UICamera.Notify(earned.Find("GetButton").gameObject, "OnClick", null);
			GetFirstChargeDoubleItem claim = new GetFirstChargeDoubleItem();
			screen.Sent(Id(ClientCmdFirstNumber.CHARGE_CLIENTCMD, charge_command.GET_FIRST_CHARGE_DOUBLE_ITEM_C)).ReadStruct(ref claim);
			Assert.Equal(7u, claim.id);

			// The single 300 charge is done and its gift already taken.
			SocialPeer.Reply(ClientCmdFirstNumber.CHARGE_CLIENTCMD, (byte)charge_command.RET_CHARGE_SUM_ACTIVITY_INFO_S, new RetChargeSumActivityInfo { charge_sum_1_flag = 1, charge_sum_1_got_flag = 1, charge_sum_1_cur = 300, charge_sum_1_max = 300 });
			SocialScreen.Click(activity, "Background/Buttons/Panel/Table/ActivityButton_6");
			// cur and max both being 300 give "300/300" and a full slider, and the claimed flag
			// leaves the button disabled.
			Assert.Equal("300/300", Text(activity, "ActivitySubPanel_NewYear/Exp_Label"));
			Assert.Equal(1f, SocialScreen.UI(activity, "ActivitySubPanel_NewYear/Progress").GetComponent<UISlider>().value);
			Assert.Equal(Localization.Get("Activity_HasAward"), Text(activity, "ActivitySubPanel_NewYear/State"));
			Assert.False(SocialScreen.UI(activity, "ActivitySubPanel_NewYear/GetButton").GetComponent<BoxCollider>().enabled);
		}
	}
}
