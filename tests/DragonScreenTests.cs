/*
 * Each test starts the player afresh, loads the game's text tables and builds a UI root with the
 * running game's panels and a main player (id 1, level 30, warrior). A test then sets up state by
 * sending replies from an ItemServer and pumping until the client shows it, clicks through the UI
 * with UICamera.Notify, and checks what the client sent with server.Read. server.Read throws a
 * SystemException when nothing was queued, so Assert.ThrowsAny on it means the click sent nothing.
 * Layouts the test must reach are handed over with Load before the click that shows them.
 */
using System;
using System.IO;
using Network;
using UnityEngine;
using Xunit;

// The dragon soul screens that open beside the soul list: exchange, fetch, inherit, recycle, the
// compare before equipping, the stone tips and the dragon skill operation. The running game's panel
// manager makes the panels from their layouts, the requests leave for a loopback game server
// (ItemServer) and its replies come back through the client's dispatch.
[Collection("UnityPlayer")]
public class DragonScreenTests : IDisposable
{
	readonly GameObject m_UICamera;

	public DragonScreenTests()
	{
		UnityPlayer.Reset();
		// Tell registers on this global event, so it must exist before any reply is sent.
		TSingletonX<UtilGlobalEvent>.CreateSingleton();
		// Kept across tests; a new one is made only when none exists.
		if (NetworkManager.Me == null)
			NetworkManager.Create();
		// Clears items that an earlier test left in the item manager.
		TSingleton<ItemManager>.Me.ClearAllItem();
		string cwd = Directory.GetCurrentDirectory();
		// The tables are loaded from the current directory, so it is switched to streaming assets
		// and restored in finally even if loading throws.
		Directory.SetCurrentDirectory(Application.streamingAssetsPath);
		try { RCD.LoadAllTextFile(); }
		finally { Directory.SetCurrentDirectory(cwd); }
		GameObject root = new GameObject("UIRootPanel");
		root.AddComponent<BackgroundWorker>();
		// Panels are opened under this object, giving them the hierarchy UIRootPanel/UICameraRoot
		// that the panel manager sits beside.
		m_UICamera = new GameObject("UICameraRoot");
		m_UICamera.transform.parent = root.transform;
		PanelManager panels = root.AddComponent<PanelManager>();
		panels.AddLoginPanels();
		panels.AddRunningPanels();

		// An entity 1 from an earlier test is removed before a new player takes the same id.
		EntityManager.Me.RemoveEntity(1);
		GameObject player = new GameObject("MainPlayer");
		player.AddComponent<EntityPropertyContainer>();
		EntityBaseComponent entity = player.AddComponent<EntityBaseComponent>();
		player.AddComponent<MainPlayerBaseComponent>();
		EntityUtil.PreInitEntity(player);
		entity.set_entityid(1);
		// Level 30 is above the 25 that inheriting needs; the inherit test lowers it to 20 to
		// check the refusal.
		entity.SetAddProperty("Level", 30u);
		entity.SetAddProperty("Role", Role.Role_Warrior);
		EntityManager.Me.SetMainPlayer(1);
	}

	public void Dispose()
	{
		EntityManager.Me.RemoveEntity(1);
		UnityPlayer.Reset();
	}

	GameObject Open(string panel) { return PanelLayout.Open(m_UICamera, panel); }

	static T Read<T>(Message msg) where T : new() { return PanelLayout.Read<T>(msg); }

	static void Click(GameObject panel, string path)
	{
		// A path that is not under the panel gives null from Find and throws here.
		UICamera.Notify(panel.transform.Find(path).gameObject, "OnClick", null);
	}

	static void Label(string text, GameObject panel, string path)
	{
		Assert.Equal(text, panel.transform.Find(path).GetComponent<UILabel>().text);
	}

	static void Give(ItemServer server, uint thisId, uint baseId, uint num)
	{
		// The item goes into the common package; Pump steps the client until the item manager
		// knows it, and the assert fails if it never does.
		server.Send(ClientCmdFirstNumber.ITEM_CLIENTCMD, item_command.ADD_DATA_ITEM_CLIENTCMD_S, ItemServer.Item(thisId, baseId, num, PackageSubType.PackageSubType_Common, 0));
		Assert.True(server.Pump(() => TSingleton<ItemManager>.Me.GetItem(thisId) != null));
	}

	[Fact]
	public void Exchange_NeedsTheChipsOfItsRow_AndSendsTheChipAndItsBall()
	{
		using (ItemServer server = new ItemServer())
		{
			// Five of chip 4301, while the row needs ten.
			Give(server, 71, 4301, 5);
			// The growth screen's exchange way opens it.
			GameObject ways = Open("IntensifyPanel");
			Load("DragonSoulExchangePanel");
			Click(ways, "IntensifyWay/Way_8");
			GameObject panel = DragonSoulExchangePanel.Me.gameObject;
			Assert.True(DragonSoulExchangePanel.Me.visible);
			// The first row of the first group, whose star count, count and button are checked
			// next.
			GameObject row = panel.transform.Find("ChipClipPanel/Group_1_Table").GetChild(0).gameObject;
			Label("30", row, "StarNum");
			Label("5/10", row, "Count");
			Assert.False(row.transform.Find("ExchangeButton").gameObject.activeSelf);
			// Five of ten chips: the click sends nothing.
			Click(row, "ExchangeButton");
			Assert.ThrowsAny<SystemException>(() => server.Read());
			// The server raises the count to ten, which shows the exchange button.
			server.Send(ClientCmdFirstNumber.ITEM_CLIENTCMD, item_command.REFRESH_COUNT_ITEM_CLIENTCMD_S, new RefreshCountItemClientCmd { thisid = 71, num = 10 });
			Assert.True(server.Pump(() => "10/10" == row.transform.Find("Count").GetComponent<UILabel>().text));
			Assert.True(row.transform.Find("ExchangeButton").gameObject.activeSelf);
			Click(row, "ExchangeButton");
			Message sent = server.Read();
			Assert.Equal(dragon_soul_command.USE_DRAGON_SOUL_CHIP_CLIENTCMD_C, sent.m_second);
			UseDragonSoulGiftClientCmd use = Read<UseDragonSoulGiftClientCmd>(sent);
			// The chip's row id and the ball it yields are both sent.
			Assert.Equal(new uint[] { 1, 5301 }, new[] { use.id, use.dragon_ball_id });
		}
	}

	[Fact]
	public void Fetch_PickingASoulOfTheFirstBattle_AsksForIt_AndCloses()
	{
		using (ItemServer server = new ItemServer())
		{
			GameObject panel = Open("DragonSoulFetchPanel");
			// The fetch panel shows the icon for soul 2000 before anything is picked.
			Assert.Equal("DragonSoul_Icon2_1", panel.transform.Find("DragonSoulTexture_2000/DragonSoulIcon_2000").GetComponent<UISprite>().spriteName);
			Click(panel, "DragonSoulTexture_2000");
			Message sent = server.Read();
			Assert.Equal(dragon_soul_command.REQUEST_DRAGON_SOUL_GIFT_CLIENTCMD_C, sent.m_second);
			Assert.Equal((ushort)2000, Read<RequestDragonSoulGiftClientCmd>(sent).base_id);
			// One second of game time lets the panel close after the request.
			UnityPlayer.Step(1f);
			Assert.False(DragonSoulFetchPanel.Me.logicVisible);
		}
	}

	// The layout handed to the panel, which is not shown yet.
	void Load(string panel)
	{
		AssetBundle bundle = AssetBundle.LoadFromFile(Path.Combine(Application.streamingAssetsPath, "ui/layout_" + panel + ".unity3d"));
		// A copy of the layout's main object, placed under the UI camera root and then given to
		// the panel entry so the panel uses it when shown.
		GameObject go = (GameObject)UnityEngine.Object.Instantiate(bundle.mainAsset);
		go.transform.parent = m_UICamera.transform;
		PanelManager.GetPanel(panel).gameObject = go;
	}

	// Azure souls of level 5 and quality 2 (two stone slots open); the first is 9.
	static DragonSoulInfo Soul(ushort thisId)
	{
		// attack_bean_num is the count the star labels show: 3 here, 4 for the starred soul in the
		// inherit test.
		return new DragonSoulInfo { this_id = thisId, base_id = 301, level = 5, quality = 2, attack = 70, hp = 600, attack_bean_num = 3 };
	}

	static void SoulInfo(ItemServer server, DragonSoulInfoType type, params DragonSoulInfo[] souls)
	{
		// num is set from the array so the two always agree.
		Tell(server, new RetDragonSoulInfoClientCmd { flag = (uint)type, num = (uint)souls.Length, info = souls });
	}

	static void Tell(ItemServer server, RetDragonSoulInfoClientCmd all)
	{
		// The handler is registered before sending so a quick reply cannot be missed; if the event
		// never comes, the assert throws and the handler stays registered.
		bool told = false;
		UtilEventHandler handler = arg => told = true;
		UtilGlobalEvent._RegisterEvent(GlobalEvent.DragonSoulInfoChanged, handler);
		server.Send(ClientCmdFirstNumber.DRAGON_SOUL_CLIENTCMD, dragon_soul_command.RET_INFO_DRAGON_SOUL_CLIENTCMD_S, all);
		Assert.True(server.Pump(() => told));
		UtilGlobalEvent._UnregisterEvent(GlobalEvent.DragonSoulInfoChanged, handler);
	}

	// A crit stone of level 1 with 30 exp, in the given package.
	static void Stone(ItemServer server, uint thisId, PackageSubType package)
	{
		ItemData data = new ItemData { Level = 1, Exp = 30 };
		// Level and Exp are set on the item data and serialized whole, unlike Give, so the tips
		// can show 30/100 exp and Lv 1.
		data.item_base = ItemServer.Item(thisId, 6001, 1, package, 0).base_data;
		ItemSerialize wire = new ItemSerialize();
		data.Serialize(wire);
		server.Send(ClientCmdFirstNumber.ITEM_CLIENTCMD, item_command.ADD_DATA_ITEM_CLIENTCMD_S, wire);
		Assert.True(server.Pump(() => TSingleton<ItemManager>.Me.GetItem(thisId) != null));
	}

	[Fact]
	public void Stone_OfAKindTheSoulHolds_IsRefused_TheSetOneComesOff_AndTheFreeSlotTakesTheNew()
	{
		using (ItemServer server = new ItemServer())
		{
			Stone(server, 81, PackageSubType.PackageSubType_DragonSoulStone);
			// Stone 81 sits in the stone bag; 82 is in the bag of stones set on souls.
			Stone(server, 82, PackageSubType.PackageSubType_DragonSoulStoneEquip);
			DragonSoulInfo soul = Soul(9);
			// Stone 82 is set in slot 0 of soul 9, so the soul already holds a crit stone.
			soul.m_equip_dragon_stone_this_id[0] = 82;
			SoulInfo(server, DragonSoulInfoType.GetDragonSoulInfoType_All, soul);
			Load("DragonStoneToolTipPanel");
			Open("ItemCursorPanel");
			GameObject list = Open("DragonSoulListPanel");
			Click(list, "ListPanelRoot/DragonSoulListClipPanel/TableParent/DragonSoulGrid_0");
			Click(list, "CurrDragonSoulRoot/DragonStoneGroup/Slot_1");
			// Slot 1 is free and stone 81 is picked from the package for it.
			Click(list, "CurrDragonSoulRoot/DragonLianHunRoot/DragonStonePackage/Grid_0");
			GameObject tips = DragonStoneToolTipPanel.Me.gameObject;
			Label("30/100", tips, "ShowTipsRoot/DragonStoneSelect/TelantExp");
			Label("Lv 1", tips, "ShowTipsRoot/DragonStoneSelect/Icon/Property");
			// A crit stone is set already: this one is refused.
			Click(tips, "ShowTipsRoot/DragonStoneSelect/OperatorButton");
			Assert.ThrowsAny<SystemException>(() => server.Read());
			// Slot 0 holds stone 82, so the same button now takes that stone off.
			Click(list, "CurrDragonSoulRoot/DragonStoneGroup/Slot_0");
			Click(tips, "ShowTipsRoot/DragonStoneSelect/OperatorButton");
			Message sent = server.Read();
			Assert.Equal(dragon_soul_command.DRAGON_STONE_UNEQUIP_CLIENTCMD_S, sent.m_second);
			DragonStoneUnequipClientCmd off = Read<DragonStoneUnequipClientCmd>(sent);
			// Soul 9, stone 82, slot 0.
			Assert.Equal(new uint[] { 9, 82, 0 }, new[] { (uint)off.dragon_soul_id, off.stone_this_id, (uint)off.SlotIndex });
			// A fresh Soul(9) has no stone set, so slot 0 is free after this reply.
			SoulInfo(server, DragonSoulInfoType.GetDragonSoulInfoType_All, Soul(9));
			Click(list, "CurrDragonSoulRoot/DragonLianHunRoot/DragonStonePackage/Grid_0");
			Click(tips, "ShowTipsRoot/DragonStoneSelect/OperatorButton");
			DragonStoneEquipClientCmd on = Read<DragonStoneEquipClientCmd>(server.Read());
			Assert.Equal(new uint[] { 9, 81, 0 }, new[] { (uint)on.dragon_soul_id, on.stone_this_id, (uint)on.SlotIndex });
		}
	}

	[Fact]
	public void Quality_HoldingFeedPastTenSeconds_EndsWithTheStonesStillNeeded()
	{
		using (ItemServer server = new ItemServer())
		{
			// The timer is updated by hand after each step, since the held button repeats on it.
			TSingletonX<UtilGlobalTimer>.CreateSingleton();
			Give(server, 91, 3003, 50);
			DragonSoulInfo soul = Soul(9);
			soul.cur_quality_exp = 15;
			SoulInfo(server, DragonSoulInfoType.GetDragonSoulInfoType_All, soul);
			GameObject list = Open("DragonSoulListPanel");
			Click(list, "ListPanelRoot/DragonSoulListClipPanel/TableParent/DragonSoulGrid_0");
			// Quality 2 needs 20 stones and 15 are fed: held past ten seconds, the last batch is 5.
			UICamera.Notify(list.transform.Find("CurrDragonSoulRoot/DragonBaseInfoRoot/DragonSoulQuality/FeedButton").gameObject, "OnPress", true);
			for (int i = 0; i < 80; i++)
			{
				UnityPlayer.Step(0.15f);
				TSingletonX<UtilGlobalTimer>.Me.Update();
			}
			AddQualityDragonSoulClientCmd last = new AddQualityDragonSoulClientCmd();
			try
			{
				// Reads until the queue is empty and Read throws, keeping only the last message
				// with command number 26.
				for (Message m = server.Read(); ; m = server.Read())
					if (26 == m.m_second)
						last = Read<AddQualityDragonSoulClientCmd>(m);
			}
			catch (SystemException) { }
			// 20 needed minus 15 fed leaves 5.
			Assert.Equal(5u, last.num);
		}
	}

	[Fact]
	public void Upgrade_HoldingAPill_FeedsTheSoul_UntilItsPageCloses()
	{
		using (ItemServer server = new ItemServer())
		{
			TSingletonX<UtilGlobalTimer>.CreateSingleton();
			Give(server, 91, 20301, 50);
			SoulInfo(server, DragonSoulInfoType.GetDragonSoulInfoType_All, Soul(9));
			GameObject list = Open("DragonSoulListPanel");
			Click(list, "ListPanelRoot/DragonSoulListClipPanel/TableParent/DragonSoulGrid_0");
			string levels = "CurrDragonSoulRoot/DragonBaseInfoRoot/PropertyBG/LevelValGroup/";
			GameObject pill = list.transform.Find(levels + "DragonSoulUpgradePage/expPill_0").gameObject;
			// Opens the upgrade page so the pill is active before it is pressed.
			Click(list, levels + "UpLevelButton");
			UICamera.Notify(pill, "OnPress", true);
			for (int i = 0; i < 3; i++)
			{
				UnityPlayer.Step(0.15f);
				TSingletonX<UtilGlobalTimer>.Me.Update();
			}
			// The first message sent while the pill is held is the grade request.
			Assert.Equal(dragon_soul_command.ADD_GRADE_DRAGON_SOUL_CLIENTCMD_S, server.Read().m_second);
			// Drains any repeats already queued, so only messages sent after the close are checked
			// below.
			try { for (; ; ) server.Read(); }
			catch (SystemException) { }
			// Closed with the pill still held (the close button first closes the soul and its page):
			// the hidden page sends no more.
			Click(list, "CloseButton");
			// The close hides the page, and with it the pill that is still held down.
			Assert.False(pill.activeInHierarchy);
			for (int i = 0; i < 3; i++)
			{
				UnityPlayer.Step(0.15f);
				TSingletonX<UtilGlobalTimer>.Me.Update();
			}
			Assert.ThrowsAny<SystemException>(() => server.Read());
		}
	}

	[Fact]
	public void Recycle_NeedsSomethingChosen_SacrificesTheSoulsPicked_AndTheReplyEmptiesTheChoice()
	{
		using (ItemServer server = new ItemServer())
		{
			DragonSoulInfo higher = Soul(10);
			higher.level = 6;
			SoulInfo(server, DragonSoulInfoType.GetDragonSoulInfoType_All, Soul(9), higher);
			GameObject panel = Open("DragonSoulRecyclePanel");
			// Opening asks for the shop first; reading it here leaves the queue empty for the
			// checks that follow.
			Assert.Equal(dragon_soul_command.GET_DRAGON_FRAGMENT_SHOP_INFO_CLIENTCMD_C, server.Read().m_second);
			// Nothing chosen: nothing leaves.
			Click(panel, "ChooseMaterial/SacrificeButton");
			Assert.ThrowsAny<SystemException>(() => server.Read());
			Click(panel, "ChooseMaterial/SoulAddSpr");
			GameObject picker = panel.transform.Find("SoulRecycleSubPanel_DragonSoul").gameObject;
			// The picker lists the lower level first.
			Click(picker, "Panel/Content/DragonSoul_1");
			Click(picker, "ChooseEndButton");
			Label("X1", panel, "ChooseMaterial/SoulNum");
			// A soul of three stars gives five gold tokens.
			Label("5", panel, "ChooseMaterial/GetNum");
			Click(panel, "ChooseMaterial/SacrificeButton");
			Message sent = server.Read();
			Assert.Equal(dragon_soul_command.SACRIFICE_DRAGON_THINGS_CLIENTCMD_C, sent.m_second);
			Assert.Equal(new uint[] { 1, 1, 10 }, new[] { sent.Reader.ReadUInt32(), sent.Reader.ReadUInt32(), sent.Reader.ReadUInt32() });
			server.Send(ClientCmdFirstNumber.DRAGON_SOUL_CLIENTCMD, dragon_soul_command.RET_SACRIFICE_DRAGON_THINGS_CLIENTCMD_S, new RetSacrificeDragonThings { total_stone_num = 5, stone_num = 5 });
			// Pump until the reply resets the chosen count to X0.
			Assert.True(server.Pump(() => "X0" == panel.transform.Find("ChooseMaterial/SoulNum").GetComponent<UILabel>().text));
		}
	}

	[Fact]
	public void FragmentShop_ShowsTheServersGoods_BuysOnlyOneNotSold_AndRefreshesWithAScroll()
	{
		using (ItemServer server = new ItemServer())
		{
			GameObject panel = Open("DragonSoulRecyclePanel");
			// Drops the shop request that opening sends.
			server.Read();
			// Six goods; the second one's item id is 2, which the purchase below sends.
			RetDragonFragmentShopInfo shop = new RetDragonFragmentShopInfo { item_id = new uint[] { 1, 2, 1, 1, 1, 1 }, flag = 1, total_fresh_times = 3, next_fresh_seconds = 600 };
			server.Send(ClientCmdFirstNumber.DRAGON_SOUL_CLIENTCMD, dragon_soul_command.RET_DRAGON_FRAGMENT_SHOP_INFO_CLIENTCMD_S, shop);
			// Pump until the goods are drawn, with 8 as the cost of the second.
			Assert.True(server.Pump(() => "8" == panel.transform.Find("Exchange/ExchangeItem_1/CostNum").GetComponent<UILabel>().text));
			Assert.EndsWith("Azure ball", panel.transform.Find("Exchange/ExchangeItem_1/Name").GetComponent<UILabel>().text);
			// No free refresh left and no refresh scroll held: the refresh sends nothing.
			Label("0", panel, "Exchange/ScrollTimes");
			Click(panel, "Exchange/RefreshButton");
			// The first good is sold: its click sends nothing.
			Assert.True(panel.transform.Find("Exchange/ExchangeItem_0/IsSold").gameObject.activeSelf);
			Click(panel, "Exchange/ExchangeItem_0/PackageBagGrid");
			// This empty Read covers both the refresh click and the click on the sold good.
			Assert.ThrowsAny<SystemException>(() => server.Read());
			Click(panel, "Exchange/ExchangeItem_1/PackageBagGrid");
			Message sent = server.Read();
			Assert.Equal(dragon_soul_command.BUY_DRAGON_FRAGMENT_CLIENTCMD_C, sent.m_second);
			Assert.Equal(2u, sent.Reader.ReadUInt32());
			// Gives item 1016, after which the refresh is sent.
			Give(server, 72, 1016, 1);
			Click(panel, "Exchange/RefreshButton");
			Assert.Equal(dragon_soul_command.FRESH_DRAGON_FRAGMENT_CLIENTCMD_C, server.Read().m_second);
		}
	}

	[Fact]
	public void Inherit_NeedsItsLevelAndBothSouls_SendsBaseToHeir_AndTheReplyRedrawsTheHeir()
	{
		using (ItemServer server = new ItemServer())
		{
			DragonSoulInfo starred = Soul(10);
			starred.attack_bean_num = 4;
			SoulInfo(server, DragonSoulInfoType.GetDragonSoulInfoType_All, Soul(9), starred);
			// Inheriting opens at level 25.
			EntityManager.Me.GetPlayerComponent<EntityBaseComponent>().SetAddProperty("Level", 20u);
			DragonSoulInheritPanel.Me.ShowPanel();
			Assert.False(DragonSoulInheritPanel.Me.logicVisible);
			EntityManager.Me.GetPlayerComponent<EntityBaseComponent>().SetAddProperty("Level", 30u);
			GameObject panel = Open("DragonSoulInheritPanel");
			Click(panel, "SubPanelInherit/InheritButton");
			// No soul is picked yet, so the button sends nothing.
			Assert.ThrowsAny<SystemException>(() => server.Read());
			// The picker lists the most stars first.
			Click(panel, "SubPanelInherit/BaseDragonSoulRoot/SelectButton");
			// With the most stars listed first, DragonSoulGrid_0 is soul 10, which has 4 stars.
			Click(panel, "SelectSubPanel/ClipPanel/TableContent/DragonSoulGrid_0");
			Assert.EndsWith("4", panel.transform.Find("SubPanelInherit/BaseDragonSoulRoot/DragonSoulData/StarCount").GetComponent<UILabel>().text);
			Click(panel, "SubPanelInherit/InheritDragonSoulRoot/SelectButton");
			// The heir picker lists only the soul not already taken as the base.
			Assert.Equal(1, panel.transform.Find("SelectSubPanel/ClipPanel/TableContent").childCount);
			Click(panel, "SelectSubPanel/ClipPanel/TableContent/DragonSoulGrid_0");
			Label("Lv5", panel, "SubPanelInherit/InheritDragonSoulRoot/DragonSoulData/Level");
			Click(panel, "SubPanelInherit/InheritButton");
			Message sent = server.Read();
			Assert.Equal(dragon_soul_command.DRAGON_SOUL_INHERIT_CLIENTCMD_S, sent.m_second);
			DragonSoulInheritClientCmd cmd = Read<DragonSoulInheritClientCmd>(sent);
			// src is the base soul, 10, and dest is the heir, 9.
			Assert.Equal(new[] { 10, 9 }, new int[] { cmd.src_id, cmd.dest_id });
			DragonSoulInfo heir = Soul(9);
			heir.level = 6;
			// The server's reply names the base soul, which is gone, then the heir.
			SoulInfo(server, DragonSoulInfoType.GetDragonSoulInfoType_DragonSoulInherit, starred, heir);
			Label("Lv6", panel, "SubPanelInherit/InheritDragonSoulRoot/DragonSoulData/Level");
			// The base soul is gone, so its slot offers a choice again.
			Assert.True(panel.transform.Find("SubPanelInherit/BaseDragonSoulRoot/SelectButton").gameObject.activeSelf);
		}
	}

	[Fact]
	public void SkillBook_FromItsTips_FeedsTheBooksPickedToReachItsExp_AndTheReplyShowsTheNewBook()
	{
		using (ItemServer server = new ItemServer())
		{
			DragonSoulInfo grown = Soul(9);
			grown.level = 10;
			SoulInfo(server, DragonSoulInfoType.GetDragonSoulInfoType_All, grown);
			// Three books of the same kind: 91 opens the panel and 92 and 93 are left to feed it.
			Give(server, 91, 7001, 1);
			Give(server, 92, 7001, 1);
			Give(server, 93, 7001, 1);
			GameObject tips = Open("ToolTipPanel");
			Load("OperateDragonSkillPanel");
			GameObject panel = OperateDragonSkillPanel.Me.gameObject;
			ToolTipPanel.Me.ShowItemTipsPanel(TSingleton<ItemManager>.Me.GetItem(91), NeedTipsSourceType.NeedTipsSourceType_CharacterPackage);
			// A soul of level 10 may learn from a book.
			Click(tips, "ShowTipsRoot/ShowTipsType_CommonItem/DragonSkillLinWuButton");
			Label("Lv1Combo strike", panel, "SkillInfo/SkillNameDesLab");
			Label("Lv2Combo strike", panel, "SkillInfo/NextSkillNameDesLab");
			Label("500", panel, "CostMoney");
			// No book chosen: nothing leaves.
			Click(panel, "SureButton");
			Assert.ThrowsAny<SystemException>(() => server.Read());
			// Two books of 50 give the 100 exp of the next level.
			Click(panel, "AutoSelectButton");
			Label("100%", panel, "Percent");
			Click(panel, "SureButton");
			Message sent = server.Read();
			Assert.Equal(dragon_soul_command.DRAGON_BOOK_EAT_BOOK_CLIENTCMD_C, sent.m_second);
			// The book being fed, the count of books eaten, then each of them.
			Assert.Equal(new uint[] { 91, 2, 92, 93 }, new[] { sent.Reader.ReadUInt32(), sent.Reader.ReadUInt32(), sent.Reader.ReadUInt32(), sent.Reader.ReadUInt32() });
			// The eaten books are removed and book 94 is given before the reply names 94 as the
			// new book.
			foreach (uint eaten in new uint[] { 91, 92, 93 })
				server.Send(ClientCmdFirstNumber.ITEM_CLIENTCMD, item_command.REMOVE_DATA_ITEM_CLIENTCMD_CS, new RemoveDataItemClientCmd { thisid = eaten });
			Give(server, 94, 7002, 1);
			server.Send(ClientCmdFirstNumber.DRAGON_SOUL_CLIENTCMD, dragon_soul_command.RET_DRAGON_BOOK_EAT_BOOK_CLIENTCMD_S, new RetDragonBookEatBook { book_this_id = 91, new_book_this_id = 94 });
			Assert.True(server.Pump(() => "Lv2Combo strike" == panel.transform.Find("SkillInfo/SkillNameDesLab").GetComponent<UILabel>().text));
			// The cost shown moves on to the next level's.
			Label("800", panel, "CostMoney");
		}
	}

	// The compare handler of the panel: no code of the game calls it, so the test does.
	static void Compare(ushort soulId, byte slot)
	{
		// Reached through reflection as a non-public instance method, so a rename breaks it only
		// when the test runs.
		typeof(EquipDragonsoulPanel).GetMethod("OnCompareDragonsoulItemClicked", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(EquipDragonsoulPanel.Me, new object[] { soulId, slot });
	}

	[Fact]
	public void EquipCompare_ShowsTheWornSoulBesideTheNew_OrNoneForAnEmptySlot_AndEquipsIntoTheSlot()
	{
		using (ItemServer server = new ItemServer())
		{
			DragonSoulInfo other = Soul(10);
			other.level = 7;
			// cur_dragon_sourl_1 = 9 puts soul 9 in slot 0; slot 1 is empty.
			RetDragonSoulInfoClientCmd all = new RetDragonSoulInfoClientCmd { flag = (uint)DragonSoulInfoType.GetDragonSoulInfoType_All, cur_dragon_sourl_1 = 9, num = 2, info = new[] { Soul(9), other } };
			Tell(server, all);
			Load("EquipDragonsoulPanel");
			GameObject panel = EquipDragonsoulPanel.Me.gameObject;
			// Slot 1 is empty, so only the new soul (level 7) is shown and there is no mark.
			Compare(10, 1);
			Label("7", panel, "CompareTable/DragonSoul_0/DragonSoulLevel");
			Assert.False(panel.transform.Find("CompareTable/DragonSoul_1").gameObject.activeSelf);
			Assert.False(panel.transform.Find("Mark").gameObject.activeSelf);
			// Slot 0 holds soul 9, so it is shown at level 5 beside the new one, with the mark.
			Compare(10, 0);
			Assert.True(panel.transform.Find("CompareTable/DragonSoul_1").gameObject.activeSelf);
			Label("5", panel, "CompareTable/DragonSoul_1/DragonSoulLevel");
			Assert.True(panel.transform.Find("Mark").gameObject.activeSelf);
			Click(panel, "EquipButton");
			Message sent = server.Read();
			Assert.Equal(dragon_soul_command.EQUIP_DRAGON_SOUL_CLIENTCMD_S, sent.m_second);
			EquipDragonSoulInfoClientCmd equip = Read<EquipDragonSoulInfoClientCmd>(sent);
			// Slot 0, soul 10.
			Assert.Equal(new[] { 0, 10 }, new int[] { equip.index, equip.id });
		}
	}

	// Soul 9 as given, shown on the soul list's page of the soul.
	GameObject SoulPage(ItemServer server, DragonSoulInfo soul)
	{
		SoulInfo(server, DragonSoulInfoType.GetDragonSoulInfoType_All, soul);
		Open("ItemCursorPanel");
		GameObject list = Open("DragonSoulListPanel");
		Click(list, "ListPanelRoot/DragonSoulListClipPanel/TableParent/DragonSoulGrid_0");
		return list.transform.Find("CurrDragonSoulRoot").gameObject;
	}

	[Fact]
	public void SoulSkill_AnOpenSlotLearnsABookOfItsKind_AndTheReplyShowsTheSkill()
	{
		using (ItemServer server = new ItemServer())
		{
			DragonSoulInfo soul = Soul(9);
			soul.level = 10;
			GameObject page = SoulPage(server, soul);
			// No combo book held: the slot offers none.
			Click(page, "DragonBaseInfoRoot/SkillGroup/BirthSkill");
			// With no book of its kind held, the slot's picker stays hidden.
			Assert.False(page.transform.Find("DragonSoulSkill/SelectSkillPanel").gameObject.activeInHierarchy);
			Give(server, 91, 7001, 1);
			Click(page, "DragonBaseInfoRoot/SkillGroup/BirthSkill");
			Transform books = page.transform.Find("DragonSoulSkill/SelectSkillPanel/Panel/PackageBagContent");
			// The one book just given is the only one listed.
			Assert.Equal(1, books.childCount);
			UICamera.Notify(books.GetChild(0).gameObject, "OnClick", null);
			Label("Lv1Combo strike", page, "DragonSoulSkill/PackageSkillClickInfo/SkillNameDesLab");
			Click(page, "DragonSoulSkill/PackageSkillClickInfo/EquipButton");
			Message sent = server.Read();
			Assert.Equal(dragon_soul_command.EQUIP_DRAGON_SKILL_BOOK_CLIENTCMD_C, sent.m_second);
			EquipDragonSkillBook learn = Read<EquipDragonSkillBook>(sent);
			// Soul 9, skill type 1, book 91.
			Assert.Equal(new uint[] { 9, 1, 91 }, new[] { learn.dragon_soul_this_id, learn.skill_type, learn.book_this_id });
			soul.translate_skill = new SkillKey { id = 1, level = 1 };
			// The reply sets skill 1 on the soul, which its icon then shows.
			SoulInfo(server, DragonSoulInfoType.GetDragonSoulInfoType_UpdateSkill, soul);
			Assert.Equal("dskill_1", page.transform.Find("DragonBaseInfoRoot/SkillGroup/BirthSkill/DsSkillIcon").GetComponent<UISprite>().spriteName);
		}
	}

	[Fact]
	public void SoulSkill_FeedingItTheBooksPicked_SendsThemForTheSoulsSlot_AndTheReplyShowsTheNextLevel()
	{
		using (ItemServer server = new ItemServer())
		{
			DragonSoulInfo soul = Soul(9);
			soul.level = 10;
			soul.translate_skill = new SkillKey { id = 1, level = 1 };
			Give(server, 92, 7001, 1);
			// Given beforehand, since OperaButton shows this panel.
			Load("OperateDragonSkillPanel");
			GameObject page = SoulPage(server, soul);
			Click(page, "DragonBaseInfoRoot/SkillGroup/BirthSkill");
			Label("Lv1Combo strike", page, "DragonSoulSkill/EquipSkillClickInfo/SkillNameDesLab");
			Click(page, "DragonSoulSkill/EquipSkillClickInfo/OperaButton");
			GameObject panel = OperateDragonSkillPanel.Me.gameObject;
			Label("Lv1Combo strike", panel, "SkillInfo/SkillNameDesLab");
			// The first material grid opens the picker of books.
			Click(panel, "SelectItmes/PackageBagGrid_0");
			UICamera.Notify(panel.transform.Find("SelectSkillPanel/Panel/PackageBagContent").GetChild(0).gameObject, "OnClick", null);
			Click(panel, "SelectSkillPanel/CloseButton");
			// One book of 50 against the 100 needed gives 50%.
			Label("50%", panel, "Percent");
			Click(panel, "SureButton");
			Message sent = server.Read();
			Assert.Equal(dragon_soul_command.DRAGON_BOOK_ON_DRAGON_EAT_BOOK_CLIENTCMD_C, sent.m_second);
			// The soul id is read as 16 bits, then the skill type, a 1, and book 92.
			Assert.Equal(new uint[] { 9, 1, 1, 92 }, new uint[] { sent.Reader.ReadUInt16(), sent.Reader.ReadUInt32(), sent.Reader.ReadUInt32(), sent.Reader.ReadUInt32() });
			soul.translate_skill = new SkillKey { id = 1, level = 2 };
			SoulInfo(server, DragonSoulInfoType.GetDragonSoulInfoType_UpdateSkill, soul);
			server.Send(ClientCmdFirstNumber.DRAGON_SOUL_CLIENTCMD, dragon_soul_command.RET_DRAGON_BOOK_ON_DRAGON_EAT_BOOK_CLIENTCMD_C, new RetDragonBookOnDragonEatBook { dragon_soul_this_id = 9, new_dragon_skill_book_this_id = 1 });
			Assert.True(server.Pump(() => "Lv2Combo strike" == panel.transform.Find("SkillInfo/SkillNameDesLab").GetComponent<UILabel>().text));
		}
	}
}
