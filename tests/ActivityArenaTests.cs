/*
 * Drives the game's activity, welfare, bounty, arena, tower, sweep and map panels end to end
 * through the SocialScreen harness. Each test loads shipped CSV rows into RCD's static tables,
 * sets the player's level and, where needed, the server clock, then opens a panel from the HUD or
 * directly. The client's outgoing requests are read back with screen.Sent(), in order where
 * several leave. Server replies are injected as messages through SocialPeer.Reply, and the
 * client's dispatch hands them to the panels. Tables, singletons and global events are shared
 * static state, so the class sits in the xUnit "Network" collection, whose tests don't run in
 * parallel with each other.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Network;
using UnityEngine;
using Xunit;

/// <summary>
/// Activity and arena jobs on the game's screens: the panel opens from its layout, the request
/// leaves with the fields the panel filled, a reply of the server's form through the client's
/// dispatch updates the panel. Tables are the shipped rows (Assets/editordata/csv).
/// </summary>
[Collection("Network")]
public class ActivityArenaTests
{
	// Rows of a shipped table read with the record loader RCD uses, in place of what the table held.
	static void Rows(IList table, string file)
	{
		// The table must be a generic list. Its first type argument is the row type each CSV line
		// is parsed into; a non-generic IList has no type arguments, and this indexing throws.
		Type type = table.GetType().GetGenericArguments()[0];
		List<object> rows = new List<object>();
		// The loader reports trouble in its returned text, so any text it returns fails the test
		// and appears as the assertion's difference.
		Assert.Equal("", RecordCSV.ReadFromCsvFileList(Application.dataPath + "/editordata/csv/" + file + ".csv", rows, type, true, true));
		// The table is emptied first, so rows left by an earlier test are replaced rather than
		// merged with the new ones.
		table.Clear();
		foreach (object row in rows)
			table.Add(row);
	}

	// The same for a table keyed by one of its fields.
	internal static void Rows(IDictionary table, string file, string key)
	{
		// For a dictionary the row type is the second type argument, the value type; the keys are
		// whatever the named field holds.
		Type type = table.GetType().GetGenericArguments()[1];
		// A List of the row type is built by reflection so the list overload above can fill it.
		IList rows = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(type));
		Rows(rows, file);
		// key must name a public field of the row type, or GetField gives null and the loop
		// throws. Rows that share a key overwrite each other, and the last one read wins.
		foreach (object row in rows)
			table[type.GetField(key).GetValue(row)] = row;
	}

	static void Items()
	{
		// Item rows are keyed by their id field, so tests can look items up as
		// RCD.m_ItemDataEntry[1002].
		Rows(RCD.m_ItemDataEntry, "ItemDataEntry", "id");
	}

	// The server's clock, as its time message sets it (seconds since 1970).
	static void ServerTime(DateTime utc)
	{
		// The ulong cast truncates the elapsed time to whole seconds: a moment 90.7 seconds after
		// the epoch gives game_time 90.
		GameTimeTimerClientCmd time = new GameTimeTimerClientCmd { game_time = (ulong)(utc - new DateTime(1970, 1, 1)).TotalSeconds };
		// The clock is set through the time message's reply path, so whatever the client does on
		// that message runs as well.
		SocialPeer.Reply(ClientCmdFirstNumber.TIME_CLIENTCMD, time_command.GAMETIME_TIMER_CLIENTCMD_PARA, time);
	}

	// Panels of earlier tests' screens still listen on the game-wide events; the program builds its
	// panels once, so only the current screen's panels are kept listening to ev.
	static void OnlyCurrentPanelsListen(GlobalEvent ev)
	{
		// The listener map is a private instance field of the UtilGlobalEvent singleton, reached
		// by reflection. If m_Events is renamed, GetField returns null and this line throws.
		IDictionary events = (IDictionary)typeof(UtilGlobalEvent).GetField("m_Events", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(UtilGlobalEvent.Me);
		// Each event number maps to one multicast delegate. The event must already have a
		// listener, or listeners is null on the next line.
		Delegate listeners = (Delegate)events[(int)ev];
		// GetInvocationList returns a copy of the listeners, so unregistering inside the loop does
		// not disturb the iteration.
		foreach (Delegate d in listeners.GetInvocationList())
		{
			PanelBase panel = d.Target as PanelBase;
			// A panel is kept only while PanelManager still returns that very instance for its
			// type name. Listeners whose target is not a panel are left alone.
			if (panel != null && PanelManager.GetPanel(panel.GetType().Name) != panel)
				UtilGlobalEvent.Me.UnregisterEvent(ev, (UtilEventHandler)d);
		}
	}

	/// <summary>
	/// Expected ids are packed the same way the client packs them, so the assertions compare whole
	/// message ids.
	/// </summary>
	internal static ushort Id(ClientCmdFirstNumber first, byte second)
	{
		return Message.MakeMessageID((byte)first, second);
	}

	[Fact]
	public void Activities_AskForTheirState_AReachedChargeTierIsClaimedByItsPlace()
	{
		// The 30 is the player's level, as the level checks in later tests show. The using block
		// disposes the screen when the test ends.
		using (SocialScreen screen = new SocialScreen("ActivityPanel", 30))
		{
			// The activity buttons and charge tiers checked below come from these rows, so the
			// rows are loaded before the panel opens.
			Rows(RCD.m_ActivityConfig, "ActivityConfig");
			Rows(RCD.m_GiftDataEntry, "GiftDataEntry");
			Rows(RCD.m_GiftItem, "GiftItem");
			Items();
			ServerTime(new DateTime(2026, 6, 1));
			ActivityPanel activity = ActivityPanel.Me;
			activity.ShowPanel();
			// Opening sends four requests, read back in this order: first-charge info, the
			// charge-sum info twice, then the well info. A change in that order fails these
			// asserts.
			Assert.Equal(Id(ClientCmdFirstNumber.CHARGE_CLIENTCMD, (byte)charge_command.GET_FIRST_CHARGE_INFO_C), screen.Sent().GetMessageID());
			Assert.Equal(Id(ClientCmdFirstNumber.CHARGE_CLIENTCMD, (byte)charge_command.GET_CHARGE_SUM_ACTIVITY_INFO_C), screen.Sent().GetMessageID());
			Assert.Equal(Id(ClientCmdFirstNumber.CHARGE_CLIENTCMD, (byte)charge_command.GET_CHARGE_SUM_ACTIVITY_INFO_C), screen.Sent().GetMessageID());
			Assert.Equal(Id(ClientCmdFirstNumber.ACTIVITY_CLIENTCMD, (byte)activity_command.GET_WELL_ACTIVITY_INFO_C), screen.Sent().GetMessageID());
			// The test polls until the panel is visible and its charge-sum sub-panel is also
			// active in the hierarchy.
			Assert.True(SocialScreen.Until(() => activity.visible && SocialScreen.UI(activity, "ActivitySubPanel_SumCharge").activeInHierarchy));
			// Only the displayed activity has a button; it is the one chosen.
			Transform buttons = SocialScreen.UI(activity, "Background/Buttons/Panel/Table").transform;
			Assert.Equal(1, buttons.childCount);
			Assert.Equal("Charge Gifts", buttons.Find("ActivityButton_3/Title").GetComponent<UILabel>().text);
			Assert.Equal("Charge to earn gifts", SocialScreen.UI(activity, "ActivityTips").GetComponent<UILabel>().text);

			// The first tier (100) is reached and not yet claimed, the second (300) is not reached.
			RetChargeSumActivityInfo info = new RetChargeSumActivityInfo { charge_sum_flag = 1, charge_sum_cur = 150 };
			SocialPeer.Reply(ClientCmdFirstNumber.CHARGE_CLIENTCMD, (byte)charge_command.RET_CHARGE_SUM_ACTIVITY_INFO_S, info);
			Transform tiers = SocialScreen.UI(activity, "ActivitySubPanel_SumCharge/Panel/Table").transform;
			Transform reached = tiers.Find("Grid_0_1"), notYet = tiers.Find("Grid_1_2");
			Assert.True(reached.Find("GetButton").GetComponent<BoxCollider>().enabled);
			Assert.False(notYet.Find("GetButton").GetComponent<BoxCollider>().enabled);
			Assert.Equal("3", reached.Find("Item_0/Count").GetComponent<UILabel>().text);
			Assert.False(reached.Find("Item_1").gameObject.activeSelf);

			// UICamera.Notify delivers OnClick straight to the button's object, as a tap would.
			UICamera.Notify(reached.Find("GetButton").gameObject, "OnClick", null);
			GetChargeSumActivityItem claim = new GetChargeSumActivityItem();
			// Sent(id) returns the request with that id, and the claim struct is read from its
			// body.
			screen.Sent(Id(ClientCmdFirstNumber.CHARGE_CLIENTCMD, (byte)charge_command.GET_CHARGE_SUM_ACTIVITY_ITEM_C)).ReadStruct(ref claim);
			// The claim names the tier by its place, 1 for the first, not by its amount of 100.
			Assert.Equal(1u, claim.charge_sum_index);
		}
	}

	// Steps frames, running the game's timers as MainObject does, until done() or 20 seconds.
	static bool Until(Func<bool> done)
	{
		// The global timer is stepped before done() is checked on each frame, so timed panel work
		// advances between checks.
		return SocialScreen.Until(() => { TSingletonX<UtilGlobalTimer>.Me.Update(); return done(); });
	}

	[Fact]
	public void Wish_TenThatDoNotFitAreRefused_OneLeaves_AndItsPrizeShows()
	{
		using (SocialScreen screen = new SocialScreen("WishPanel", 30))
		{
			// Until steps this timer, so the singleton must exist before the first Until call.
			TSingletonX<UtilGlobalTimer>.CreateSingleton();
			Rows(RCD.m_Well, "Well");
			Items();
			DateTime now = new DateTime(2026, 6, 1, 12, 0, 0);
			ServerTime(now);
			ItemManager items = TSingleton<ItemManager>.Me;
			// The bag is emptied so that its free places come only from the package reply below.
			items.ClearAllItem();
			// The test reads num 5 as five free places in this bag of max_num 40.
			SocialPeer.Reply(ClientCmdFirstNumber.PACKAGE_CLIENTCMD, package_command.SET_PACKAGE_GRID_PACKAGE_CLIENTCMD_S, new SetPackageGridPackageClientCmd { pack_type = 3, num = 5, max_num = 40 });
			// 100000 of normal money covers even the ten-wish cost of 90000, so any refusal of the
			// ten wishes comes from the bag's space, not from money.
			SocialPeer.Reply(ClientCmdFirstNumber.ITEM_CLIENTCMD, item_command.REFRESH_MONEY_ITEM_CLIENTCMD_S, new RefreshMoneyItemClientCmd { num = 100000, money_kind = (byte)MoneyKind.MoneyKind_Normal });

			// The HUD's button asks for the wells' history; the reply opens the panel. Today's
			// free wishes are used up.
			NGUIX_UIPanelMessage.Send1("WishPanel", "WantToShowPanel", null);
			// The HUD message must send the wells' history request; the panel itself opens only
			// when the reply below arrives.
			screen.Sent(Id(ClientCmdFirstNumber.ACTIVITY_CLIENTCMD, activity_command.GET_Well_HIS_CLIENTCMD_C));
			uint seconds = (uint)(now - new DateTime(1970, 1, 1)).TotalSeconds;
			// money_time and stone_time are the same second the clock was set to above.
			SocialPeer.Reply(ClientCmdFirstNumber.ACTIVITY_CLIENTCMD, activity_command.RET_Well_HIS_CLIENTCMD_S, new RetWellHisClientCmd { money_time = seconds, money_times = 5, stone_time = seconds });
			PanelBase wish = WishPanel.Me;
			Assert.True(Until(() => wish.visible && SocialScreen.UI(wish, "WishChoosePanel").activeInHierarchy));
			// The ten-wish cost, 90000, is nine times the single wish's 10000.
			Assert.Equal("90000", SocialScreen.UI(wish, "WishChoosePanel/Money10Grid/CostNum").GetComponent<UILabel>().text);
			Assert.Equal("10000", SocialScreen.UI(wish, "WishChoosePanel/Money1Grid/CostNum").GetComponent<UILabel>().text);

			// Ten prizes do not fit in five free places: nothing leaves. One wish leaves with its well.
			SocialScreen.Click(wish, "WishChoosePanel/Money10Grid");
			SocialScreen.Click(wish, "WishChoosePanel/Money1Grid");
			// Only one request is read. If the ten-wish click had sent anything, this first Sent()
			// would return that request and the id check below would fail.
			WellClientCmd sent = new WellClientCmd();
			Message msg = screen.Sent();
			msg.ReadStruct(ref sent);
			Assert.Equal(Id(ClientCmdFirstNumber.ACTIVITY_CLIENTCMD, activity_command.Well_CLIENTCMD_C), msg.GetMessageID());
			Assert.Equal(1u, sent.id);

			// The server puts the prize in the bag, then names it.
			SocialPeer.Reply(ClientCmdFirstNumber.ITEM_CLIENTCMD, item_command.ADD_DATA_ITEM_CLIENTCMD_S, ItemServer.Item(51, 1002, 1, PackageSubType.PackageSubType_Common, 0));
			// The reply is written as three raw uints in the order the client reads them; the last
			// one, 51, matches the item added above.
			Message won = new Message(ClientCmdFirstNumber.ACTIVITY_CLIENTCMD, activity_command.RET_Well_CLIENTCMD_S);
			won.Writer.Write(1u);
			won.Writer.Write(1u);
			won.Writer.Write(51u);
			SocialPeer.Reply(won);
			Assert.True(Until(() => SocialScreen.UI(wish, "WishChoosePanel/WishOneResult").activeInHierarchy));
			ItemDataEntry prize = RCD.m_ItemDataEntry[1002];
			// The expected name is the colour code for the item's Quality followed by its
			// ShortName.
			Assert.Equal(ColorStringUtil.GetColorByPropQualityType((ItemQualityType)prize.Quality) + prize.ShortName, SocialScreen.UI(wish, "WishChoosePanel/WishOneResult/Name").GetComponent<UILabel>().text);
		}
	}

	[Fact]
	public void Welfare_TheStateOpensThePanel_OnlyAReachedActivenessGiftIsAskedFor()
	{
		using (SocialScreen screen = new SocialScreen("WelfarePanel", 30))
		{
			TSingletonX<UtilGlobalTimer>.CreateSingleton();
			Rows(RCD.m_Welfare, "Welfare");
			Rows(RCD.m_Activeness, "Activeness");
			Items();
			DateTime now = new DateTime(2026, 6, 1, 12, 0, 0);
			ServerTime(now);

			// The HUD asks for the gifts' state when it shows; its welfare button asks for today's
			// tasks and the state again, and that state opens the panel.
			Hud.Show();
			screen.Sent(Id(ClientCmdFirstNumber.ACTIVITY_CLIENTCMD, activity_command.GET_ACTIVENESS_INFO_CLIENTCMD_C));
			Hud.Click("LeftButtonLayoutTable/WelfareButton");
			WelfarePanel welfare = WelfarePanel.Me;
			// The welfare click sends two requests, read in order: the task values first, then the
			// gifts' state again.
			screen.Sent(Id(ClientCmdFirstNumber.ACTIVITY_CLIENTCMD, activity_command.GET_ACTIVENESS_VALUE_INFO_CLIENTCMD_C));
			Assert.Equal(Id(ClientCmdFirstNumber.ACTIVITY_CLIENTCMD, activity_command.GET_ACTIVENESS_INFO_CLIENTCMD_C), screen.Sent().GetMessageID());
			// This state reply, with 30 activeness points, is what opens the panel.
			SocialPeer.Reply(ClientCmdFirstNumber.ACTIVITY_CLIENTCMD, activity_command.RET_ACTIVENESS_INFO_CLIENTCMD_C, new RetActivenessInfoClientCmd { m_activeness_value = 30 });
			Assert.True(Until(() => welfare.visible && SocialScreen.UI(welfare, "Background/ActiveWelfare").activeInHierarchy));

			// A count of one is written before the single record, in the order the client reads
			// the list.
			Message done = new Message(ClientCmdFirstNumber.ACTIVITY_CLIENTCMD, activity_command.RET_ACTIVENESS_VALUE_INFO_CLIENTCMD_S);
			done.Writer.Write(1u);
			done.WriteStruct(new ActivenessRecord { id = 2, day = (uint)now.DayOfYear - 1, added_times = 1 });
			SocialPeer.Reply(done);
			Transform tasks = SocialScreen.UI(welfare, "Background/ActiveWelfare/ActiveGetBg/Panel/Parent").transform;
			Assert.Equal("1/3", tasks.Find("active_02/Completeness").GetComponent<UILabel>().text);
			Assert.True(tasks.Find("active_02/ToComplete").gameObject.activeSelf);

			// 30 points reach the gift at 20, not the one at 60.
			Transform gifts = SocialScreen.UI(welfare, "Background/ActiveWelfare/ActiveResultBg/Panel/Parent").transform;
			Assert.True(gifts.Find("ActiveResultGrid_0/CanGet").gameObject.activeSelf);
			Assert.False(gifts.Find("ActiveResultGrid_1/CanGet").gameObject.activeSelf);
			Assert.Equal("30/60", SocialScreen.UI(welfare, "Background/ActiveWelfare/Exp_Label").GetComponent<UILabel>().text);
			// The unreached gift is clicked first. If that click had sent a request, the first
			// Sent() below would return it, and the check for gift 1 would fail.
			UICamera.Notify(gifts.Find("ActiveResultGrid_1/GetButton").gameObject, "OnClick", null);
			UICamera.Notify(gifts.Find("ActiveResultGrid_0/GetButton").gameObject, "OnClick", null);
			GetActivenessGiftClientCmd claim = new GetActivenessGiftClientCmd();
			Message sent = screen.Sent();
			sent.ReadStruct(ref claim);
			Assert.Equal(Id(ClientCmdFirstNumber.ACTIVITY_CLIENTCMD, activity_command.GET_ACTIVENESS_GIFT_CLIENTCMD_C), sent.GetMessageID());
			Assert.Equal(1u, claim.id);

			// The level tab: level 30 has reached both gifts (levels 10 and 20); the first is claimed.
			SocialScreen.Click(welfare, "Buttons/Button_6");
			Transform levels = SocialScreen.UI(welfare, "Background/LevelWelfare/Panel/Parent").transform;
			// Exactly two level rows are built. Their claims use the same gift command as
			// activeness gifts, with the level, here 10, as the id.
			Assert.Equal(2, levels.childCount);
			UICamera.Notify(levels.Find("WelfareLevel_0_010/GetButton").gameObject, "OnClick", null);
			screen.Sent(Id(ClientCmdFirstNumber.ACTIVITY_CLIENTCMD, activity_command.GET_ACTIVENESS_GIFT_CLIENTCMD_C)).ReadStruct(ref claim);
			Assert.Equal(10u, claim.id);

			// A task's shortcut: the bounty task's closes welfare and opens the bounties.
			RCD.m_UILayoutLoadConfig["AwardTaskPanel"] = new UILayoutLoadConfig { id = "AwardTaskPanel" };
			// Button_1 switches back to the activeness tab, where the task rows found earlier
			// live.
			SocialScreen.Click(welfare, "Buttons/Button_1");
			UICamera.Notify(tasks.Find("active_010/ToComplete").gameObject, "OnClick", null);
			// Both conditions must hold at once: the bounties are shown and welfare is hidden.
			Assert.True(SocialScreen.Until(() => AwardTaskPanel.Me.visible && !welfare.visible));
		}
	}

	// The HUD's adventure button, then the door of the adventure screen (Some's open levels).
	static void Adventure(string door)
	{
		// Some's rows give the opening levels the adventure screen checks, and the layout entry
		// lets AdventurePanel load.
		Rows(RCD.m_Some, "Some");
		RCD.m_UILayoutLoadConfig["AdventurePanel"] = new UILayoutLoadConfig { id = "AdventurePanel" };
		Hud.Show();
		Hud.Click("LeftButtonLayoutTable/AdventureButton");
		Assert.True(SocialScreen.Until(() => AdventurePanel.Me.visible));
		SocialScreen.Click(AdventurePanel.Me, door);
	}

	static QuestAwardRecord Bounty(uint id, QuestStep step, byte rank)
	{
		// The step is stored as its byte value, and the rank goes into the record's level field.
		return new QuestAwardRecord { id = id, step = (byte)step, level = rank };
	}

	[Fact]
	public void Bounties_ListShowsRanksAndSteps_AFinishedOneIsClaimed_APaidRefreshNeedsDiamonds()
	{
		using (SocialScreen screen = new SocialScreen("AwardTaskPanel", 30))
		{
			Rows(RCD.m_Some, "Some");
			List<QuestAward> quests = new List<QuestAward>();
			// QuestAward rows are read as a list and put into the table by id in the loop below.
			Rows(quests, "QuestAward");
			foreach (QuestAward q in quests)
				RCD.m_QuestAward[q.id] = q;
			List<QuestParam> param = new List<QuestParam>();
			Rows(param, "QuestParam");
			// Only the first QuestParam row is used, stored under key 1.
			RCD.m_QuestParam[1] = param[0];
			// 10 diamonds (MoneyKind_Real) are fewer than the 50 the next refresh costs, which the
			// refusal checked below relies on.
			SocialPeer.Reply(ClientCmdFirstNumber.ITEM_CLIENTCMD, item_command.REFRESH_MONEY_ITEM_CLIENTCMD_S, new RefreshMoneyItemClientCmd { num = 10, money_kind = (byte)MoneyKind.MoneyKind_Real });

			PanelBase bounty = AwardTaskPanel.Me;
			Adventure("AwardTaskButton");
			Assert.True(SocialScreen.Until(() => bounty.visible));
			// Opening the bounty panel must send the bounty list request.
			screen.Sent(Id(ClientCmdFirstNumber.QUEST_CLIENTCMD, quest_command.REQUEST_REWARD_QUEST_CLIENTCMD_S));

			// The free refresh is used up: the next one costs 50 diamonds.
			Message list = new Message(ClientCmdFirstNumber.QUEST_CLIENTCMD, quest_command.RET_REQUEST_REWARD_QUEST_CLIENTCMD_S);
			// Six uints come before the records. The 50 is the refresh cost the label shows, and
			// the last value, 2, matches the two records written after it.
			foreach (uint v in new uint[] { 18, 2, 50, 1, 1, 2 })
				list.Writer.Write(v);
			// Bounty 11 (finished, rank 3) and bounty 12 (not taken, rank 1) land in rows
			// AwardTask_0 and AwardTask_1 in that order.
			list.WriteStruct(Bounty(11, QuestStep.QuestStep_Finish, 3));
			list.WriteStruct(Bounty(12, QuestStep.QuestStep_NotGet, 1));
			SocialPeer.Reply(list);
			Transform rows = SocialScreen.UI(bounty, "AwardTaskPanel/AwardTaskContent").transform;
			Transform done = rows.Find("AwardTask_0"), open = rows.Find("AwardTask_1");
			Assert.Equal("Wolf Den", done.Find("TaskName").GetComponent<UILabel>().text);
			Assert.Equal("star_m_01", done.Find("Star_2").GetComponent<UISprite>().spriteName);
			Assert.Equal("star_m_02", done.Find("Star_3").GetComponent<UISprite>().spriteName);
			Assert.True(done.Find("GetButton").gameObject.activeSelf);
			// Gold grows with the rank: 1000 at rank 3 (150%).
			Assert.Equal("1500", done.Find("TaskReward/Gold").GetComponent<UILabel>().text);
			Assert.False(open.Find("GetButton").gameObject.activeSelf);
			Assert.True(open.Find("GoButton").gameObject.activeSelf);
			Assert.Equal("50", SocialScreen.UI(bounty, "RefreshButton/RefreshCost").GetComponent<UILabel>().text);

			// 10 diamonds do not pay for the refresh: nothing leaves. The finished bounty is claimed.
			SocialScreen.Click(bounty, "RefreshButton");
			// The refusal is checked through the broadcast text, polled until one appears.
			Assert.True(SocialScreen.Until(() => SocialScreen.Broadcast() != null));
			Assert.Contains(Localization.Get("NotEnoughRealMoney"), SocialScreen.Broadcast());
			// The claim is the first request read after the refresh click, which shows that the
			// refresh sent nothing. Its index is the bounty id 11.
			UICamera.Notify(done.Find("GetButton").gameObject, "OnClick", null);
			RequestRewardQuestPriseClientCmd claim = new RequestRewardQuestPriseClientCmd();
			Message sent = screen.Sent();
			sent.ReadStruct(ref claim);
			Assert.Equal(Id(ClientCmdFirstNumber.QUEST_CLIENTCMD, quest_command.REQUEST_REWARD_QUEST_PRISE_CLIENTCMD_S), sent.GetMessageID());
			Assert.Equal(11u, claim.index);
		}
	}

	[Fact]
	public void BountyWon_TheResultNamesItAfterTheSlowDown_AndGoesBackToTownAfterTenSeconds()
	{
		using (SocialScreen screen = new SocialScreen("AwardTaskResultPanel", 30))
		{
			TSingletonX<UtilGlobalTimer>.CreateSingleton();
			List<QuestAward> quests = new List<QuestAward>();
			Rows(quests, "QuestAward");
			foreach (QuestAward q in quests)
				RCD.m_QuestAward[q.id] = q;
			// The player is in the bandit camp's instance.
			EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>().SetValueT<uint>("InstanceId", 1002);

			// result 1 with success 1 reports a won bounty. The asserts below show that the panel
			// is hidden at first and appears only after timer steps.
			SocialPeer.Reply(ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.AWARD_TASK_INSTANCE_RESULT_CLIENT_S, new AwardTaskInstanceResultClientCmd { result = 1, success = 1 });
			PanelBase result = AwardTaskResultPanel.Me;
			Assert.False(result.visible);
			Assert.True(Until(() => result.visible));
			// The title comes from the QuestAward rows, matched through instance id 1002.
			Assert.Contains("Bandit Camp", SocialScreen.UI(result, "TaskName").GetComponent<UILabel>().text);
			// The countdown starts at 10 seconds. When it runs out, the panel hides and the client
			// asks to exit the instance.
			Assert.Equal(string.Format(Localization.Get("Result_LastSecond"), 10), SocialScreen.UI(result, "lastTime").GetComponent<UILabel>().text);

			Assert.True(Until(() => !result.visible));
			screen.Sent(Id(ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.EXIT_INSTANCE_CLIENTCMD_C));
		}
	}

	[Fact]
	public void Arena_TheSingleArenaAsksForItsInfo_ShowsIt_AndAMatchStartsTheClock()
	{
		using (SocialScreen screen = new SocialScreen("ArenaPanel", 30))
		{
			TSingletonX<UtilGlobalTimer>.CreateSingleton();
			Rows(RCD.m_Some, "Some");
			ArenaPanel arena = ArenaPanel.Me;
			Hud.Show();
			Hud.Click("LeftButtonLayoutTable/BattleButton");
			Assert.True(SocialScreen.Until(() => arena.visible && SocialScreen.UI(arena, "ArenaList").activeInHierarchy));
			// Level 30 opens the single arena (20) and the battlefield (25), not the three-player one (35).
			Assert.False(SocialScreen.UI(arena, "ArenaList/Arena_1/OpenMark_1").activeSelf);
			Assert.True(SocialScreen.UI(arena, "ArenaList/Arena_3/OpenMark_3").activeSelf);
			// A locked arena's mark shows its opening level, 35, through the Some_OpenLevel text.
			Assert.Equal(string.Format(Localization.Get("Some_OpenLevel"), 35), SocialScreen.UI(arena, "ArenaList/Arena_3/OpenMark_3/Label").GetComponent<UILabel>().text);

			SocialScreen.Click(arena, "ArenaList/Arena_1");
			Assert.True(SocialScreen.UI(arena, "Arena").activeInHierarchy);
			// Entering the single arena sends its info request, and the player's own name shows
			// before any reply arrives.
			screen.Sent(Id(ClientCmdFirstNumber.BATTLEFIELD_CLIENTCMD, battlefield_command.REQUEST_ARENA_INFO_CLIENTCMD_C));
			Assert.Equal("Hero", SocialScreen.UI(arena, "Arena/PlayerInfo/PlayerName").GetComponent<UILabel>().text);

			RepondArenaInfoClientCmd info = new RepondArenaInfoClientCmd();
			// Worked: level 7 shows as the rank and score 1200 as the score. used_times 2 with
			// can_got_prise_times 5 shows as 2/5 after the honour-mode text.
			info.info = new ArenaInfo { score = 1200, level = 7, power = 5000, used_times = 2, can_got_prise_times = 5 };
			SocialPeer.Reply(ClientCmdFirstNumber.BATTLEFIELD_CLIENTCMD, battlefield_command.REPOND_ARENA_INFO_CLIENTCMD_S, info);
			Assert.Equal("7", SocialScreen.UI(arena, "Arena/PlayerInfo/PlayerRank").GetComponent<UILabel>().text);
			Assert.Equal("1200", SocialScreen.UI(arena, "Arena/PlayerInfo/PlayerScore").GetComponent<UILabel>().text);
			Assert.Equal(Localization.Get("ArenaPanel_HonorMode") + "2/5", SocialScreen.UI(arena, "Arena/StartFight/LeftCount").GetComponent<UILabel>().text);

			SocialScreen.Click(arena, "Arena/StartFight");
			RequestMatchArenaClientCmd match = new RequestMatchArenaClientCmd();
			screen.Sent(Id(ClientCmdFirstNumber.BATTLEFIELD_CLIENTCMD, battlefield_command.REQUEST_MATCH_ARENA_CLIENTCMD_C)).ReadStruct(ref match);
			// The match request for the single arena carries type 1.
			Assert.Equal(1, match.type);
			SocialPeer.Reply(ClientCmdFirstNumber.BATTLEFIELD_CLIENTCMD, battlefield_command.RESULT_MATCH_ARENA_CLIENTCMD_S, new ResultMatchArenaClientCmd { err_code = (byte)ArenaErrorCode.ARENA_ERROR_SUCCESS });
			Assert.True(SocialScreen.UI(arena, "Arena/MatchInfo").activeSelf);
			// A successful match result shows the match box, with its clock at 00:00.
			Assert.Equal("00:00", SocialScreen.UI(arena, "Arena/MatchInfo/Time").GetComponent<UILabel>().text);
		}
	}

	[Fact]
	public void Queue_TheHudOpensIt_TheTeamInstanceRowTakesASlot_TheArenaButtonsPickTheMatchesThatLeave()
	{
		// The level here is 35 rather than 30, which opens both arenas.
		using (SocialScreen screen = new SocialScreen("QueuePanel", 35))
		{
			Rows(RCD.m_Some, "Some");
			// Both tables are keyed by their own id fields, named id and Id.
			Rows(RCD.m_TeamInstance, "TeamInstance", "id");
			Rows(RCD.m_InstanceEntry, "InstanceEntry", "Id");
			Hud.Show();
			Hud.Click("TopLeftButtonLayoutTable/QueueButton");
			PanelBase queue = QueuePanel.Me;
			Assert.True(SocialScreen.Until(() => queue.visible));
			// Only one team instance row is filled; the second slot stays hidden.
			Assert.Equal("Dragon Lair", SocialScreen.UI(queue, "TeamInstance/Instance_0/Name").GetComponent<UILabel>().text);
			Assert.False(SocialScreen.UI(queue, "TeamInstance/Instance_1").activeSelf);

			// Level 35 opens both arenas; the three-player one is picked and dropped again.
			SocialScreen.Click(queue, "ArenaButton");
			// Two clicks pick the three-player arena and drop it again, so only the single arena
			// stays picked. button_02 marks a pick and button_03 none.
			SocialScreen.Click(queue, "ArenaThreeButton");
			SocialScreen.Click(queue, "ArenaThreeButton");
			Assert.Equal("button_02", SocialScreen.UI(queue, "ArenaButton").GetComponent<UISprite>().spriteName);
			Assert.Equal("button_03", SocialScreen.UI(queue, "ArenaThreeButton").GetComponent<UISprite>().spriteName);
			SocialScreen.Click(queue, "Start");
			Message match = screen.Sent(Id(ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.AUTO_MATCH_TOTAL_CLIENT_C));
			// The three uints are read in order from the match request. 1, 0, 0 sets only the
			// first choice, the single arena.
			Assert.Equal(new uint[] { 1, 0, 0 }, new uint[] { match.Reader.ReadUInt32(), match.Reader.ReadUInt32(), match.Reader.ReadUInt32() });
		}
	}

	static ShadowRankInfo Shadow(uint rank, uint charId, uint tableId, string name)
	{
		// Every shadow gets level 28 and power 4000; only the rank, ids and name differ.
		ShadowRankInfo info = new ShadowRankInfo { m_rank = rank, m_char_id = charId, m_table_id = tableId, m_level = 28, m_power = 4000 };
		// The name is copied as UTF-8 into the record's fixed byte field.
		Utf8Util.CopyStringToByteArray(name, ref info.m_name);
		return info;
	}

	static void Shadows(byte second, uint? myRank, params ShadowRankInfo[] shadows)
	{
		Message msg = new Message(ClientCmdFirstNumber.SHADOW_CLIENTCMD, second);
		// Only the rank list reply carries the player's own rank. The random opponents reply
		// starts straight with the count.
		if (myRank.HasValue)
			msg.Writer.Write(myRank.Value);
		// The count comes before the records so the client knows how many to read.
		msg.Writer.Write((uint)shadows.Length);
		foreach (ShadowRankInfo shadow in shadows)
			msg.WriteClass(shadow);
		SocialPeer.Reply(msg);
	}

	[Fact]
	public void ShadowArena_OpponentsShow_WithoutTriesNoneIsFought_ARobotIsFoughtByItsRow()
	{
		using (SocialScreen screen = new SocialScreen("ArenaRobotPanel", 30))
		{
			Rows(RCD.m_UIControlEnable, "UIControlEnable", "Id");
			Rows(RCD.m_ShadowPrise, "ShadowPrise");
			// The arena screen's list, from the HUD's battle button, has the robot arena's door.
			RCD.m_UILayoutLoadConfig["ArenaPanel"] = new UILayoutLoadConfig { id = "ArenaPanel" };
			Hud.Show();
			Hud.Click("LeftButtonLayoutTable/BattleButton");
			Assert.True(SocialScreen.Until(() => ArenaPanel.Me.visible));
			SocialScreen.Click(ArenaPanel.Me, "ArenaList/ArenaRobot");
			ArenaRobotPanel shadow = ArenaRobotPanel.Me;
			Assert.True(SocialScreen.Until(() => shadow.visible && SocialScreen.UI(shadow, "OpponentChoosePanel").activeInHierarchy));
			GetRankShadowCmd ranks = new GetRankShadowCmd();
			// The rank request asks from rank 1. Three more shadow requests follow, checked by
			// their second bytes 5, 9 and 12 in that order.
			screen.Sent(Id(ClientCmdFirstNumber.SHADOW_CLIENTCMD, shadow_command.GET_RANK_SHADOWCMD_C)).ReadStruct(ref ranks);
			Assert.Equal(1u, ranks.first);
			foreach (byte second in new byte[] { 5, 9, 12 })
				Assert.Equal(Id(ClientCmdFirstNumber.SHADOW_CLIENTCMD, second), screen.Sent().GetMessageID());

			// My rank 8 earns the prize of ranks 1-10.
			Shadows(shadow_command.RET_RANK_SHADOWCMD_S, 8, Shadow(1, 0, 3, "Iron Guard"));
			Assert.Equal("8", SocialScreen.UI(shadow, "OpponentChoosePanel/MyRank").GetComponent<UILabel>().text);
			// 20000 is the ShadowPrise prize for ranks 1 to 10, the band that rank 8 falls in.
			Assert.Equal("20000", SocialScreen.UI(shadow, "OpponentChoosePanel/MyRankMoney").GetComponent<UILabel>().text);
			SocialPeer.Reply(ClientCmdFirstNumber.SHADOW_CLIENTCMD, shadow_command.RET_TIMES_LIMIT_SHADOWCMD_S, new RetTimesLimitShadowCmd { left_times = 3, total_times = 5, cost_stone = 20 });
			Assert.Equal("3/5", SocialScreen.UI(shadow, "OpponentChoosePanel/LastTimes").GetComponent<UILabel>().text);
			// Three opponents: a robot (char 0, table row 3), the player itself by its own entity
			// id, and Ann with char id 77.
			Shadows(shadow_command.RET_RANDOM_RANK_SHADOWCMD_S, null, Shadow(5, 0, 3, "Iron Guard"), Shadow(8, (uint)EntityUtil.GetEntityId(EntityManager.Me.GetPlayerId()), 0, "Hero"), Shadow(9, 77, 0, "Ann"));
			Transform rows = SocialScreen.UI(shadow, "OpponentChoosePanel/ClipPanel/Table").transform;
			Assert.Equal("Iron Guard", rows.Find("OpponentGrid_0/Name").GetComponent<UILabel>().text);
			// No fighting one's own shadow.
			Assert.False(rows.Find("OpponentGrid_1/FightButton").gameObject.activeSelf);

			// With no tries left, nothing leaves; with one, a robot is fought by its table row.
			SocialPeer.Reply(ClientCmdFirstNumber.SHADOW_CLIENTCMD, shadow_command.RET_TIMES_LIMIT_SHADOWCMD_S, new RetTimesLimitShadowCmd { left_times = 0, total_times = 5, cost_stone = 20 });
			// Ann's row is clicked with no tries left. The broadcast is the only effect, and the
			// next request read is the robot fight below.
			UICamera.Notify(rows.Find("OpponentGrid_2/FightButton").gameObject, "OnClick", null);
			Assert.True(SocialScreen.Until(() => SocialScreen.Broadcast() != null));
			Assert.Contains(Localization.Get("Robot_TimesNoTimes"), SocialScreen.Broadcast());
			SocialPeer.Reply(ClientCmdFirstNumber.SHADOW_CLIENTCMD, shadow_command.RET_TIMES_LIMIT_SHADOWCMD_S, new RetTimesLimitShadowCmd { left_times = 1, total_times = 5, cost_stone = 20 });
			UICamera.Notify(rows.Find("OpponentGrid_0/FightButton").gameObject, "OnClick", null);
			RequestFightShadowCmd fight = new RequestFightShadowCmd();
			Message sent = screen.Sent();
			sent.ReadStruct(ref fight);
			Assert.Equal(Id(ClientCmdFirstNumber.SHADOW_CLIENTCMD, shadow_command.REQUEST_FIGHT_SHADOWCMD_C), sent.GetMessageID());
			// A robot is fought by its table row 3, with char id 0, as its record gave.
			Assert.Equal(3u, fight.m_shadow_id);
			Assert.Equal(0u, fight.m_char_id);
		}
	}

	static void Fighter(Message msg, uint id, string name, bool result)
	{
		if (result)
		{
			// The result form has no id field, so id goes unused there. Both forms carry the name
			// as UTF-8 bytes.
			Sync3V3ResultClientCmd.Player p = new Sync3V3ResultClientCmd.Player { level = 30, power = 5000, honor = 12 };
			Utf8Util.CopyStringToByteArray(name, ref p.name);
			msg.WriteClass(p);
		}
		else
		{
			Sync3V3PlayerClientCmd.Player p = new Sync3V3PlayerClientCmd.Player { id = id, level = 30, role = 1 };
			Utf8Util.CopyStringToByteArray(name, ref p.name);
			msg.WriteClass(p);
		}
	}

	static void Teams(byte second, bool result)
	{
		Message msg = new Message(ClientCmdFirstNumber.INSTANCE_CLIENTCMD, second);
		if (result)
			msg.Writer.Write(1u); // the first team wins
		// There are six seats, three per team. The empty name with id 0 fills each side's third
		// seat, which is why Enemy_2 stays hidden.
		string[] names = { "Hero", "Ann", "", "Bo", "Cy", "" };
		uint[] ids = { 5, 6, 0, 7, 8, 0 };
		for (int i = 0; i < names.Length; i++)
			Fighter(msg, ids[i], names[i], result);
		SocialPeer.Reply(msg);
	}

	[Fact]
	public void ThreePlayerArena_TheStatusOpensIt_TeamsShow_TheWinGoesBackToTown()
	{
		using (SocialScreen screen = new SocialScreen("ArenaThreeInstancePanel", 30))
		{
			TSingletonX<UtilGlobalTimer>.CreateSingleton();
			ServerTime(new DateTime(2026, 6, 1, 12, 0, 0));
			// Panels from earlier tests would also react to the status message below, so they are
			// unhooked before it is sent.
			OnlyCurrentPanelsListen(GlobalEvent.OnSyncInstanceStatus);
			// Worked: leave_time 42000 shows as 00:42, so it counts milliseconds. With under a
			// minute left, the countdown appears.
			SyncInstanceStatusClientCmd status = new SyncInstanceStatusClientCmd { fb_id = 9001, leave_time = 42000, fb_type = 11 }; // SceneType_PVP_3V3
			SocialPeer.Reply(ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.SYNC_INSTANCE_STATUS_CLIENT_S, status);
			PanelBase arena = ArenaThreeInstancePanel.Me;
			// Less than a minute is left: the countdown shows.
			Assert.True(Until(() => arena.visible && SocialScreen.UI(arena, "InstanceIn/TimeCountDown").activeInHierarchy));
			Assert.EndsWith("00:42", SocialScreen.UI(arena, "InstanceIn/TimeCountDown").GetComponent<UILabel>().text);

			// The roster reply has no winner field and fills both teams.
			Teams(instance_command.SYNC_3V3_PLAYER_CLIENT_S, false);
			Assert.Equal("Ann", SocialScreen.UI(arena, "InstanceIn/TeamMate/TeamMate_1/PlayerName").GetComponent<UILabel>().text);
			Assert.False(SocialScreen.UI(arena, "InstanceIn/Enemy/Enemy_2").activeSelf);
			// My team's bars are the friendly colour.
			Assert.Equal("bar_hp_01", SocialScreen.UI(arena, "InstanceIn/TeamMate/TeamMate_0/HP_progress/Foreground").GetComponent<UISprite>().spriteName);
			Assert.Equal("bar_hp_02", SocialScreen.UI(arena, "InstanceIn/Enemy/Enemy_0/HP_progress/Foreground").GetComponent<UISprite>().spriteName);

			// The result reply starts with the winning team, 1. Player_0 is Hero, the player's
			// name, so that entry is marked IsMe.
			Teams(instance_command.SYNC_3V3_RESULT_CLIENT_S, true);
			Assert.True(SocialScreen.UI(arena, "InstanceResult/battleVitory").activeSelf);
			Assert.Equal("text_win_01", SocialScreen.UI(arena, "InstanceResult/SucceedPlayerInfo/Winflag").GetComponent<UISprite>().spriteName);
			Assert.True(SocialScreen.UI(arena, "InstanceResult/SucceedPlayerInfo/Player_0/IsMe").activeSelf);
			// After the result, the panel closes on timer steps and the client asks to exit the
			// instance.
			Assert.True(Until(() => !arena.visible));
			screen.Sent(Id(ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.EXIT_INSTANCE_CLIENTCMD_C));
		}
	}

	[Fact]
	public void AncientBattlefield_TheStatusOpensIt_HonourGainsShow_DeathWaitsForTheReborn()
	{
		using (SocialScreen screen = new SocialScreen("AncientBattlePanel", 30))
		{
			TSingletonX<UtilGlobalTimer>.CreateSingleton();
			Rows(RCD.m_Some, "Some");
			MainPlayerBaseComponent me = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();
			// The honour values are set before the status message opens the panel, which shows
			// them as 120/300.
			me.SetValueT<uint>("DaityHonor", 120);
			me.SetValueT<uint>("MaxDaityHonor", 300);
			OnlyCurrentPanelsListen(GlobalEvent.OnSyncInstanceStatus);
			// Worked: leave_time 600000 is ten minutes, so after timer steps the countdown reads
			// 09: followed by the seconds.
			SocialPeer.Reply(ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.SYNC_INSTANCE_STATUS_CLIENT_S, new SyncInstanceStatusClientCmd { fb_id = 9999, leave_time = 600000, fb_type = 8 }); // SceneType_Ancient
			PanelBase battle = AncientBattlePanel.Me;
			Assert.True(Until(() => battle.visible && SocialScreen.UI(battle, "CountDown").GetComponent<UILabel>().text.StartsWith("09:")));
			Assert.Equal("120/300", SocialScreen.UI(battle, "DailyHonor").GetComponent<UILabel>().text);

			// The first change is the entry's sync; later ones show the gain: 125 -> 140 shows +15.
			me.SetValueT<uint>("DaityHonor", 125);
			me.SetValueT<uint>("DaityHonor", 140);
			Assert.Equal("140/300", SocialScreen.UI(battle, "DailyHonor").GetComponent<UILabel>().text);
			Transform gain = SocialScreen.UI(battle, "HornorParent").transform.GetChild(0);
			// The gain is drawn as sprites: a leading sprite, the add sign, then one sprite per
			// digit, 01 and 05 for 15.
			Assert.Equal(new[] { "text_rongyu_01", "number_honor_add", "number_honor_01", "number_honor_05" }, System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(gain.GetComponentsInChildren<UISprite>(true), x => x.spriteName)));

			// Killed: the reborn countdown runs for the table's five seconds.
			SocialPeer.Reply(ClientCmdFirstNumber.DEATH_RELIVE_CLIENTCMD, death_relive_command.DIE_PLAYER_DEATHRELIVE_CLIENTCMD_S, new DiePlayerDeathReliveClientCmd { tempid = 5 });
			Assert.True(SocialScreen.UI(battle, "DeadPanel").activeSelf);
			Assert.Equal(string.Format(Localization.Get("AncientBattle_RebornTips"), 5), SocialScreen.UI(battle, "RebornTips").GetComponent<UILabel>().text);
			Assert.True(Until(() => !SocialScreen.UI(battle, "DeadPanel").activeSelf));
		}
	}

	[Fact]
	public void Sweep_ThreeRunsLeaveWithTheInstance_RunsAndAwardsShow_AFullBagEndsIt()
	{
		using (SocialScreen screen = new SocialScreen("OnhookPanel", 30))
		{
			TSingletonX<UtilGlobalTimer>.CreateSingleton();
			Rows(RCD.m_InstanceEntry, "InstanceEntry", "Id");
			OnhookPanel sweep = OnhookPanel.Me;
			// The sweep panel is opened for instance 1 directly, not through a button.
			sweep.OnhookThisInstance(1);
			Assert.True(SocialScreen.Until(() => sweep.visible));
			// A run of the goblin den takes 600 seconds; three take half an hour.
			SocialScreen.Click(sweep, "Background/NumSelect/Num_3");
			Assert.Equal("button_middle_01", SocialScreen.UI(sweep, "Background/NumSelect/Num_3").GetComponent<UISprite>().spriteName);
			// Worked: 3 runs of 600 seconds make 1800 seconds, formatted as 0 hours, 30 minutes
			// and 0 seconds.
			Assert.Equal(Localization.Get("Onhook_AllTimeNeed") + string.Format(Localization.Get("Onhook_TimeFormat"), 0, 30, 0), SocialScreen.UI(sweep, "StartButton/NeedTime").GetComponent<UILabel>().text);

			SocialScreen.Click(sweep, "StartButton");
			RequestHookonInstanceClientCmd start = new RequestHookonInstanceClientCmd();
			screen.Sent(Id(ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.REQUEST_HOOKON_INSTANCE_CLIENTCMD_C)).ReadStruct(ref start);
			Assert.Equal(1u, start.id);
			Assert.Equal(3, start.times);
			Assert.True(start.sign);

			// The server accepts three runs, and the remaining count shows X3 until an income
			// message arrives.
			SocialPeer.Reply(ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.RESPOND_HOOKON_INSTANCE_CLIENTCMD_S, new RespondHookonInstanceClientCmd { instance_id = 1, ret = true, num = 3, times = 1 });
			Assert.True(SocialScreen.UI(sweep, "StopButton").activeSelf);
			Assert.Equal("X3", SocialScreen.UI(sweep, "Slider/LastNum").GetComponent<UILabel>().text);
			// A run's income: the instance's money and exp.
			SocialPeer.Reply(ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.HOOKON_INSTANCE_INCOME_CLIENTCMD_S, new HookonInstanceIncomeClientCmd());
			// Each income message lowers the remaining count by one, from X3 to X2.
			Assert.Equal("X2", SocialScreen.UI(sweep, "Slider/LastNum").GetComponent<UILabel>().text);
			Assert.Equal(2, SocialScreen.UI(sweep, "AwardPanel/Parent").transform.childCount);

			// A full bag ends the sweep early: the tip is broadcast, the start button comes back
			// and the count drops to X0.
			SocialPeer.Reply(ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.HOOKON_INSTANCE_END_CLIENTCMD_S, new HookonInstanceEndClientCmd { is_packages_full = true });
			Assert.True(SocialScreen.Until(() => SocialScreen.Broadcast() != null));
			Assert.Contains(Localization.Get("Onhook_PackageFullTips"), SocialScreen.Broadcast());
			Assert.True(SocialScreen.UI(sweep, "StartButton").activeSelf);
			Assert.Equal("X0", SocialScreen.UI(sweep, "Slider/LastNum").GetComponent<UILabel>().text);
		}
	}

	[Fact]
	public void TowerFloorCleared_StarsScoreAndMergedAwardsShow_ThenBackToTown()
	{
		using (SocialScreen screen = new SocialScreen("TowerResultPanel", 30))
		{
			TSingletonX<UtilGlobalTimer>.CreateSingleton();
			Rows(RCD.m_InstanceEntry, "InstanceEntry", "Id");
			Items();
			// Instance 2001 is the tower floor the result refers to.
			EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>().SetValueT<uint>("InstanceId", 2001);

			// Score level 1 earns two stars; the two potion stacks are one award, the elixir is the first pass's.
			PanelBase result = TowerResult(new uint[] { 0, 880, 1, 125, 80, 1002, 1, 2 },
				new AwardItem { item_id = 1001, item_num = 2 }, new AwardItem { item_id = 1001, item_num = 3 });
			// Of the numbers, 880 is the score, the 125 seconds show as 2 and 5 in the time text,
			// 80 is the life percentage, 1002 is the first-pass elixir, and the last value, 2,
			// counts the awards that follow.
			Assert.True(SocialScreen.UI(result, "SucceedPanel/SingleResult/Stars/Star_1").activeSelf);
			Assert.False(SocialScreen.UI(result, "SucceedPanel/SingleResult/Stars/Star_2").activeSelf);
			Assert.Equal(string.Format(Localization.Get("Result_Score1"), 880), SocialScreen.UI(result, "SucceedPanel/Limits/Score").GetComponent<UILabel>().text);
			Assert.Equal(string.Format(Localization.Get("Result_Time1"), 2, 5), SocialScreen.UI(result, "SucceedPanel/Limits/Time").GetComponent<UILabel>().text);
			Assert.Equal("80%", SocialScreen.UI(result, "SucceedPanel/Limits/Life").GetComponent<UILabel>().text);
			Assert.True(SocialScreen.UI(result, "SucceedPanel/SpriteFirstPassFlag").activeSelf);
			ItemDataEntry elixir = RCD.m_ItemDataEntry[1002];
			Assert.Equal(ColorStringUtil.GetColorByPropQualityType((ItemQualityType)elixir.Quality) + elixir.ShortName, SocialScreen.UI(result, "SucceedPanel/ItemAward/ItemGrid_0/Name").GetComponent<UILabel>().text);
			// The two stacks of item 1001, 2 and 3, merge into one slot with count 5. Only two
			// slots are used, so the third is hidden.
			Assert.Equal("5", SocialScreen.UI(result, "SucceedPanel/ItemAward/ItemGrid_1/Count").GetComponent<UILabel>().text);
			Assert.False(SocialScreen.UI(result, "SucceedPanel/ItemAward/ItemGrid_2").activeSelf);

			Assert.True(Until(() => !result.visible));
			screen.Sent(Id(ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.EXIT_INSTANCE_CLIENTCMD_C));
		}
	}

	[Fact]
	public void TowerFloorCleared_WithMoreDropsThanSlots_TheBestShow()
	{
		using (SocialScreen screen = new SocialScreen("TowerResultPanel", 30))
		{
			TSingletonX<UtilGlobalTimer>.CreateSingleton();
			Rows(RCD.m_InstanceEntry, "InstanceEntry", "Id");
			Items();
			EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>().SetValueT<uint>("InstanceId", 2001);

			// Four drops for three slots: a potion and a knife of the lowest quality, a whetstone
			// and an azure ball.
			PanelBase result = TowerResult(new uint[] { 0, 880, 1, 125, 80, 0, 0, 4 }, new AwardItem { item_id = 1001, item_num = 1 },
				new AwardItem { item_id = 2101, item_num = 1 }, new AwardItem { item_id = 3001, item_num = 1 }, new AwardItem { item_id = 5301, item_num = 1 });
			// Of the four drops, the azure ball takes the first slot and the whetstone the second.
			ItemDataEntry ball = RCD.m_ItemDataEntry[5301];
			ItemDataEntry stone = RCD.m_ItemDataEntry[3001];
			Assert.Equal(ColorStringUtil.GetColorByPropQualityType((ItemQualityType)ball.Quality) + ball.ShortName, SocialScreen.UI(result, "SucceedPanel/ItemAward/ItemGrid_0/Name").GetComponent<UILabel>().text);
			Assert.Equal(ColorStringUtil.GetColorByPropQualityType((ItemQualityType)stone.Quality) + stone.ShortName, SocialScreen.UI(result, "SucceedPanel/ItemAward/ItemGrid_1/Name").GetComponent<UILabel>().text);
		}
	}

	// The tower's score reply (its numbers, then the awards) and the result panel it opens.
	static PanelBase TowerResult(uint[] numbers, params AwardItem[] awards)
	{
		// The numbers go first as raw uints, then each award as a class, in the order the client
		// reads the reply.
		Message score = new Message(ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.DRAGON_TOWER_INSTANCE_SCORE_CLIENT_S);
		foreach (uint v in numbers)
			score.Writer.Write(v);
		foreach (AwardItem award in awards)
			score.WriteClass(award);
		SocialPeer.Reply(score);
		PanelBase result = TowerResultPanel.Me;
		// The wait also covers the return button, so the asserts run only after the panel has
		// built that part.
		Assert.True(Until(() => result.visible && SocialScreen.UI(result, "SucceedPanel/ReturnBotton").activeInHierarchy));
		return result;
	}

	[Fact]
	public void DragonTower_MyFloorAndItsHolderShow_ChallengeEntersItsInstance()
	{
		using (SocialScreen screen = new SocialScreen("MagicDragonTowerPanel", 40))
		{
			Rows(RCD.m_DragonTower, "DragonTower", "id");
			Rows(RCD.m_InstanceEntry, "InstanceEntry", "Id");
			Items();
			// The player's record of the floor's instance (no score yet).
			TSingleton<InstanceAreaInfo>.Me.InstanceAreaItem[1] = new InstanceInfo { id = 1 };
			MagicDragonTowerPanel tower = MagicDragonTowerPanel.Me;
			// Level 40 opens the adventure's tower door.
			Adventure("TowerButton");
			// Opening the tower asks for the player's tower data first, then the hall of fame.
			screen.Sent(Id(ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.REQUEST_MY_DRAGON_TOWER_DATA_CLIENT_C));
			Assert.Equal(Id(ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.REQUEST_DRAGON_TOWER_HALL_OF_FAME_C), screen.Sent().GetMessageID());

			// cur_level 1 puts the player on floor 1, the row that gets MyFloorMask.
			SocialPeer.Reply(ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.RETURN_MY_DRAGON_TOWER_DATA_CLIENT_C, new ReturnMyDragonTowerDataClientCmd { cur_level = 1 });
			Message fame = new Message(ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.RET_DRAGON_TOWER_HALL_OF_FAME_C);
			// A holder count of one comes before Ann's record, whose value 990 shows as the
			// floor's top score.
			fame.Writer.Write(1u);
			RankingCache holder = new RankingCache { id = 77, value = 990 };
			Utf8Util.CopyStringToByteArray("Ann", ref holder.name);
			fame.WriteClass(holder);
			SocialPeer.Reply(fame);
			Assert.True(SocialScreen.Until(() => tower.visible));

			Transform row = SocialScreen.UI(tower, "BackGround/Tower/Panel/Table").transform.GetChild(0);
			Assert.Equal("1", row.Find("Floor").GetComponent<UILabel>().text);
			Assert.Equal("Ann", row.Find("TopName").GetComponent<UILabel>().text);
			Assert.True(row.Find("MyFloorMask").gameObject.activeSelf);
			Assert.Equal("990", SocialScreen.UI(tower, "BackGround/FloorInfo/TopScore").GetComponent<UILabel>().text);
			Assert.Equal(string.Format(Localization.Get("DragonTower_Challenge"), 1), SocialScreen.UI(tower, "ChangllengeTower").GetComponent<UILabel>().text);
			// The first-pass award is flagged, the auto-clear one is not, the rest are hidden.
			Assert.True(SocialScreen.UI(tower, "BackGround/FloorInfo/CanGetAward/Item_0/SpriteFirstPassFlag").activeSelf);
			Assert.False(SocialScreen.UI(tower, "BackGround/FloorInfo/CanGetAward/Item_1/SpriteFirstPassFlag").activeSelf);
			Assert.False(SocialScreen.UI(tower, "BackGround/FloorInfo/CanGetAward/Item_2").activeSelf);

			// Entering sends the request to go into the floor's instance, 1.
			SocialScreen.Click(tower, "EnterButton");
			RequestIntoClientInstance into = new RequestIntoClientInstance();
			screen.Sent(Id(ClientCmdFirstNumber.INSTANCE_CLIENTCMD, (byte)instance_command.REQUEST_INTO_CLIENT_INSTANCE_C)).ReadStruct(ref into);
			Assert.Equal(1u, into.instance_id);
		}
	}

	[Fact]
	public void WorldMap_MyGroupShowsItsOpenInstance_CentersOnIt_AndAsksForItsBoxes()
	{
		using (SocialScreen screen = new SocialScreen("WorldMapPanel", 30))
		{
			// Groups are read from the InstanceGroupEntry file and keyed by GroupID.
			Rows(RCD.m_InstanceGroup, "InstanceGroupEntry", "GroupID");
			Rows(RCD.m_InstanceEntry, "InstanceEntry", "Id");
			// The goblin den has no score yet: it is the next instance to play.
			TSingleton<InstanceAreaInfo>.Me.InstanceAreaItem[1] = new InstanceInfo { id = 1 };
			PanelBase map = PanelManager.GetPanel("WorldMapPanel");
			map.ShowPanel();
			// The test waits until instance 1's LockAnimation can be found, so the map has built
			// its instance nodes before the checks.
			Assert.True(SocialScreen.Until(() => map.visible && SocialScreen.UI(map, "WatchArea/WorldMapContent/DiTu_1/Instance_1/LockAnimation") != null));
			Assert.Equal("Goblin Hills", SocialScreen.UI(map, "WatchArea/WorldMapContent/DiTu_1/MapRegionTitle").GetComponent<UILabel>().text);
			GameObject den = SocialScreen.UI(map, "WatchArea/WorldMapContent/DiTu_1/Instance_1");
			// With no score, the den shows as playable (Background_Ok) and has no star.
			Assert.True(den.transform.Find("Background_Ok").gameObject.activeSelf);
			Assert.False(den.transform.Find("Background_Dis").gameObject.activeSelf);
			Assert.False(den.transform.Find("star_1").gameObject.activeSelf);
			// The only group: no arrows either way.
			Assert.False(SocialScreen.UI(map, "MoveArrowPanel/Sprite_LeftArrow").activeSelf);
			Assert.False(SocialScreen.UI(map, "MoveArrowPanel/Sprite_RightArrow").activeSelf);

			RequestInstanceBoxGetStatusClientCmd boxes = new RequestInstanceBoxGetStatusClientCmd();
			screen.Sent(Id(ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.REQUEST_INSTANCE_BOX_GETSTATUS_C)).ReadStruct(ref boxes);
			// The box status request names group 1, the group the map shows.
			Assert.Equal(1u, boxes.group_id);
		}
	}
}
