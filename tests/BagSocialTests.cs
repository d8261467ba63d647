/*
 * Drives the bag, character, social, chat, broadcast, placard, item-gain and soul-stone screens
 * through their panels, checking what they show and which frames they send. The constructor builds
 * a fresh world for each case: a reset player loop, the global event and timer singletons, emptied
 * items, loaded text tables, a UI root holding the login and running panels, and a level 30
 * warrior as the main player. Server frames are pushed with Reply, which sends a command through
 * ItemServer and pumps until a condition on the client holds. Frames the client sends are pulled
 * with Next or proven absent with SentNone. Dispose tears the world down in reverse.
 */
using System;
using System.IO;
using Network;
using UnityEngine;
using Xunit;

// The bag, the character panel and the social screens (friends, titles, chat links, broadcasts,
// placards): opened through the running game's panel manager, clicks send what the panel filled
// in to the game server's side (ItemServer), and replies of the server's form go back through the
// client's dispatch.
[Collection("UnityPlayer")]
public class BagSocialTests : IDisposable
{
	/// <summary>
	/// Parent under which Load and Open put panels; it is a child of the UIRootPanel object that
	/// carries PanelManager.
	/// </summary>
	readonly GameObject m_UICamera;
	/// <summary>
	/// The main player's component; cases raise its stats with SetAddProperty before the panels
	/// read them.
	/// </summary>
	readonly EntityBaseComponent m_Player;
	/// <summary>
	/// Server end of the connection. Send pushes a frame to the client, Read returns the next frame
	/// the client sent, and Pump runs until a given condition holds.
	/// </summary>
	readonly ItemServer m_Server;

	public BagSocialTests()
	{
		UnityPlayer.Reset();
		TSingletonX<UtilGlobalEvent>.CreateSingleton();
		TSingletonX<UtilGlobalTimer>.CreateSingleton();
		// Only created when none exists, so a later case reuses the one made earlier.
		if (NetworkManager.Me == null)
			NetworkManager.Create();
		// Items are cleared and real money is refreshed from a MoneyData with only its kind set,
		// so no case inherits another's bag or purse.
		TSingleton<ItemManager>.Me.ClearAllItem();
		MoneyData none = new MoneyData { Kind = MoneyKind.MoneyKind_Real };
		TSingleton<ItemManager>.Me.RefreshMoney(ref none);
		// The working directory is pointed at the streaming assets for the table load, and the
		// finally block restores it even when loading throws.
		string cwd = Directory.GetCurrentDirectory();
		Directory.SetCurrentDirectory(Application.streamingAssetsPath);
		try { RCD.LoadAllTextFile(); }
		finally { Directory.SetCurrentDirectory(cwd); }
		// Panels are placed under the camera root, which sits under this root next to the
		// PanelManager.
		GameObject root = new GameObject("UIRootPanel");
		root.AddComponent<BackgroundWorker>();
		m_UICamera = new GameObject("UICameraRoot");
		m_UICamera.transform.parent = root.transform;
		PanelManager panels = root.AddComponent<PanelManager>();
		panels.AddLoginPanels();
		panels.AddRunningPanels();

		// The main player as LoginHandler builds it: a warrior of level 30.
		BuildMainObject.BuildEntity();
		GameObject player = new GameObject("MainPlayer");
		player.transform.parent = Util.PlayerRoot.transform;
		// The component is fetched after PreInitEntity, and the level, role and name are set
		// before InitEntity runs.
		EntityCreator.CreateMainPlayer(player, EntityUtil.MakeEntityID(SceneEntryType.SceneEntry_Player, 1));
		EntityUtil.PreInitEntity(player);
		m_Player = player.GetComponent<EntityBaseComponent>();
		m_Player.SetAddProperty("Level", 30u);
		m_Player.SetAddProperty("Role", Role.Role_Warrior);
		m_Player.SetAddProperty("EntityName", "Hero");
		EntityUtil.InitEntity(player);
		m_Server = new ItemServer();
	}

	public void Dispose()
	{
		// Teardown runs in reverse: the server first, then all entities including the main player,
		// then the player loop.
		m_Server.Dispose();
		EntityManager.Me.DestroyAllEntity(true);
		UnityPlayer.Reset();
	}

	/// <summary>
	/// Load is used for panels that another panel brings up (tips, notices, broadcasts); Open is
	/// used for the screen under test.
	/// </summary>
	GameObject Load(string panel) { return PanelLayout.Load(m_UICamera, panel); }

	GameObject Open(string panel) { return PanelLayout.Open(m_UICamera, panel); }

	/// <summary>
	/// Pushes one server frame and asserts that Pump saw done become true, so every wait in the
	/// cases is also a check.
	/// </summary>
	void Reply(ClientCmdFirstNumber first, byte second, object cmd, Func<bool> done)
	{
		m_Server.Send(first, second, cmd);
		Assert.True(m_Server.Pump(done));
	}

	/// <summary>
	/// Adds one item of count 1 through the add-item frame and waits until the item manager knows
	/// its thisId. An id that is already known would pass the wait at once.
	/// </summary>
	void Give(uint thisId, uint baseId, PackageSubType package, ushort cell)
	{
		Reply(ClientCmdFirstNumber.ITEM_CLIENTCMD, item_command.ADD_DATA_ITEM_CLIENTCMD_S, ItemServer.Item(thisId, baseId, 1, package, cell),
			() => TSingleton<ItemManager>.Me.GetItem(thisId) != null);
	}

	/// <summary>
	/// Sets pack type 3's open grid count (max 40) and waits for PackageGridInfo to report it.
	/// Grids(20), for example, gives a bag of 20 open grids plus a shut row of five, 25 in all.
	/// </summary>
	void Grids(ushort num)
	{
		Reply(ClientCmdFirstNumber.PACKAGE_CLIENTCMD, package_command.SET_PACKAGE_GRID_PACKAGE_CLIENTCMD_S, new SetPackageGridPackageClientCmd { pack_type = 3, num = num, max_num = 40 },
			() => num == TSingleton<ItemManager>.Me.PackageGridInfo.OpenedGridNum);
	}

	/// <summary>
	/// Unpacks a frame's body into a new T through PanelLayout.
	/// </summary>
	static T Read<T>(Message msg) where T : new() { return PanelLayout.Read<T>(msg); }

	// The next frame of the given command, passing over the others.
	Message Next(ClientCmdFirstNumber first, byte second)
	{
		// Frames of other commands read on the way are dropped, so a case must ask for commands in
		// the order the client sends them.
		Message m = m_Server.Read();
		while ((byte)first != m.m_first || second != m.m_second)
			m = m_Server.Read();
		return m;
	}

	// Every frame the client sends until it falls silent; none may be the given command.
	void SentNone(ClientCmdFirstNumber first, byte second)
	{
		try
		{
			// The loop's only exit is an exception: it ends when Read throws a SystemException,
			// which is taken as the client having nothing more to send. Every frame sent up to
			// then is consumed.
			for (Message m = m_Server.Read(); ; m = m_Server.Read())
				Assert.False((byte)first == m.m_first && second == m.m_second);
		}
		catch (SystemException) { }
	}

	// Frames of the player loop with the global timers, as MainObject.Update runs them.
	static void Frames(float seconds)
	{
		// Steps 0.05 s at a time while t is below seconds. Frames(0.1f) runs two steps (t = 0 and
		// t = 0.05), because 0.05f + 0.05f equals 0.1f and ends the loop.
		for (float t = 0f; t < seconds; t += 0.05f)
		{
			UnityPlayer.Step(0.05f);
			TSingletonX<UtilGlobalTimer>.Me.Update();
		}
	}

	static string Text(GameObject root, string path)
	{
		// Transform.Find returns null for a wrong path, so a misspelled path fails as a
		// NullReferenceException rather than as an assertion.
		return root.transform.Find(path).GetComponent<UILabel>().text;
	}

	static void Click(GameObject root, string path)
	{
		UICamera.Notify(root.transform.Find(path).gameObject, "OnClick", null);
	}

	// The icons of the bag's grids, in grid order, up to the first empty one.
	static string[] Bag(GameObject character)
	{
		System.Collections.Generic.List<string> icons = new System.Collections.Generic.List<string>();
		// Reading stops at the first grid whose sprite is off or unnamed, so items behind an empty
		// grid are not listed. The result follows grid order, not the cells the items were given.
		foreach (Transform grid in character.transform.Find("RoleSubPanel/ItemPackageContainer/PackageBag/PackageBagContent"))
		{
			UISprite icon = grid.Find("Sprite").GetComponent<UISprite>();
			if (!icon.enabled || string.IsNullOrEmpty(icon.spriteName)) break;
			icons.Add(icon.spriteName);
		}
		return icons.ToArray();
	}

	[Fact]
	public void Bag_ListsOnlyTheBagsItems_WeaponsFirst_TheBetterFirst_ANewOneTakesTheFirstFreeGrid()
	{
		// Ten open grids, items in common cells 0 to 3, and item 75 in the equip package, which
		// the bag must leave out.
		Grids(10);
		Give(71, 1001, PackageSubType.PackageSubType_Common, 0);
		Give(72, 2101, PackageSubType.PackageSubType_Common, 1);
		Give(73, 1002, PackageSubType.PackageSubType_Common, 2);
		Give(74, 2102, PackageSubType.PackageSubType_Common, 3);
		Give(75, 2102, PackageSubType.PackageSubType_Equip, 1);
		Load("ToolTipPanel");
		GameObject character = Open("CharacterPanel");
		Click(character, "PackageTab");
		// The display order differs from the cells: cell 3's item shows first and cell 0's shows
		// last.
		Assert.Equal(new[] { "sword_01", "knife_01", "elixir_01", "potion_01" }, Bag(character));
		Assert.Equal("4/10", Text(character, "RoleSubPanel/Role_Package/UseNumber"));
		// A potion sold, then a knife got: the others keep their grids, the knife takes the freed one.
		Reply(ClientCmdFirstNumber.ITEM_CLIENTCMD, item_command.REMOVE_DATA_ITEM_CLIENTCMD_CS, new RemoveDataItemClientCmd { thisid = 73 },
			() => "3/10" == Text(character, "RoleSubPanel/Role_Package/UseNumber"));
		// Removing item 73 from cell 2 drops the count from 4/10 to 3/10. The new item given cell
		// 2 brings it back to 4/10 and shows beside the item of the same base.
		Give(76, 2101, PackageSubType.PackageSubType_Common, 2);
		Assert.Equal(new[] { "sword_01", "knife_01", "knife_01", "potion_01" }, Bag(character));
		Assert.Equal("4/10", Text(character, "RoleSubPanel/Role_Package/UseNumber"));
	}

	static bool Shut(Transform grid)
	{
		UISprite icon = grid.Find("Sprite").GetComponent<UISprite>();
		// A grid counts as shut only when its sprite is enabled and shows the lock icon.
		return icon.enabled && "lock_01" == icon.spriteName;
	}

	[Fact]
	public void Bag_AClosedGridOffersTheNextRow_TooFewStarStonesBuyNothing_TheGridReplyOpensIt()
	{
		Grids(20);
		Load("BroadcastPanel");
		GameObject notice = Load("NoticeDialogPanel");
		GameObject character = Open("CharacterPanel");
		Click(character, "PackageTab");
		// The first row bought costs 50 star stones; its five grids show shut.
		Transform bag = character.transform.Find("RoleSubPanel/ItemPackageContainer/PackageBag/PackageBagContent");
		// The 20 open grids plus the five shut ones of the next row.
		Assert.Equal(25, bag.childCount);
		Assert.True(Shut(bag.GetChild(20)));
		UICamera.Notify(bag.GetChild(20).gameObject, "OnClick", null);
		UnityPlayer.Step(0.05f);
		// The notice's colour tag is stripped before the text is compared with the localized tip
		// formatted with the cost 50.
		Assert.Equal(string.Format(Localization.Get("Package_ExpandTips"), 50), Text(notice, "Content").Replace("[4C4C4C]", ""));
		// Money is set to 49, one short of the cost, before the confirm.
		Reply(ClientCmdFirstNumber.ITEM_CLIENTCMD, item_command.REFRESH_MONEY_ITEM_CLIENTCMD_S, new RefreshMoneyItemClientCmd { num = 49, money_kind = (byte)MoneyKind.MoneyKind_Real },
			() => 49 == TSingleton<ItemManager>.Me.GetMoney(MoneyKind.MoneyKind_Real));
		Click(notice, "OnlyConfirmButton");
		Assert.Contains(Localization.Get("Wish_RealMoneyNotEnough"), Text(BroadcastPanel.Me.gameObject, "Content"));
		// With too little money the confirm only broadcasts the shortage. SentNone then drains
		// every pending frame, so nothing sent earlier can satisfy the Next below.
		SentNone(ClientCmdFirstNumber.SHOP_CLIENTCMD, shop_command.REQUEST_BUY_SOME_PACKAGES_CLIENTCMD_C);
		Reply(ClientCmdFirstNumber.ITEM_CLIENTCMD, item_command.REFRESH_MONEY_ITEM_CLIENTCMD_S, new RefreshMoneyItemClientCmd { num = 50, money_kind = (byte)MoneyKind.MoneyKind_Real },
			() => 50 == TSingleton<ItemManager>.Me.GetMoney(MoneyKind.MoneyKind_Real));
		// With exactly 50, the same click and confirm send the buy request.
		UICamera.Notify(bag.GetChild(20).gameObject, "OnClick", null);
		UnityPlayer.Step(0.05f);
		Click(notice, "OnlyConfirmButton");
		Next(ClientCmdFirstNumber.SHOP_CLIENTCMD, shop_command.REQUEST_BUY_SOME_PACKAGES_CLIENTCMD_C);
		// The server opens the row: the next one (80 stones) shows shut after it.
		Grids(25);
		// Opening five more grids gives 30 children: the 25 open ones and the next shut row, which
		// starts at index 25. The used count reads 0 of 25.
		Assert.Equal(30, bag.childCount);
		Assert.False(Shut(bag.GetChild(20)));
		Assert.True(Shut(bag.GetChild(25)));
		Assert.Equal("0/25", Text(character, "RoleSubPanel/Role_Package/UseNumber"));
	}

	[Fact]
	public void Character_ARobeWornIntoTheEmptyClothesSlot_MovesThere_AndItsSlotOpensItsTips()
	{
		Grids(10);
		// Item 74, of base 2201, sits in bag cell 0 while the clothes slot starts empty.
		Give(74, 2201, PackageSubType.PackageSubType_Common, 0);
		GameObject tips = Load("ToolTipPanel");
		GameObject character = Open("CharacterPanel");
		Click(character, "PackageTab");
		UICamera.Notify(character.transform.Find("RoleSubPanel/ItemPackageContainer/PackageBag/PackageBagContent").GetChild(0).gameObject, "OnClick", null);
		Click(tips, "ShowTipsRoot/ShowTipsType_Equip/OperateButtonLayoutTable/OperateBtn");
		// The tips' operate button only sends a move; nothing moves until the server answers.
		MoveItemClientCmd move = Read<MoveItemClientCmd>(Next(ClientCmdFirstNumber.ITEM_CLIENTCMD, item_command.MOVE_ITEM_CLIENTCMD_C));
		Assert.Equal(74u, move.thisid);
		// Into the worn equipment (package 1), its clothes slot (cell 0).
		Assert.Equal(new[] { 1, 0 }, new int[] { move.dst.z, move.dst.x });
		Transform clothes = character.transform.Find("RoleSubPanel/Role_Model/Equip_Bag/ClothsGrid/PackageBagGrid");
		// Before the answer, the slot's sprite is still off.
		Assert.False(clothes.Find("Sprite").GetComponent<UISprite>().enabled);
		// The move is echoed back under the same command number as the server's answer, which
		// empties the bag to 0 of 10.
		Reply(ClientCmdFirstNumber.ITEM_CLIENTCMD, item_command.MOVE_ITEM_CLIENTCMD_C, move,
			() => "0/10" == Text(character, "RoleSubPanel/Role_Package/UseNumber"));
		Assert.Equal("robe_01", clothes.Find("Sprite").GetComponent<UISprite>().spriteName);
		Assert.True(clothes.Find("Sprite").GetComponent<UISprite>().enabled);
		// A click on the filled slot opens the equip tips of the item now worn.
		UICamera.Notify(clothes.gameObject, "OnClick", null);
		Assert.EndsWith("Robe", Text(tips, "ShowTipsRoot/ShowTipsType_Equip/LayoutTable/EquipItemTips_select/ItemName"));
	}

	[Fact]
	public void Character_TheStatsShowWithTheirGrades_AndAnEquipSwapReplyShowsWhatRose()
	{
		m_Player.SetAddProperty("Attack", 150u);
		m_Player.SetAddProperty("MaxHP", 900u);
		// Crit 125 shows as 12.5%, a value in tenths of a percent.
		m_Player.SetAddProperty("Crit", (ushort)125);
		// Item 51 is worn in equip cell 1 and item 74 waits in bag cell 0.
		Give(51, 2101, PackageSubType.PackageSubType_Equip, 1);
		Give(74, 2102, PackageSubType.PackageSubType_Common, 0);
		GameObject character = Open("CharacterPanel");
		// Two frame steps run before the stats are read.
		Frames(0.1f);
		Transform stats = character.transform.Find("RoleSubPanel/Role_Property");
		Assert.Equal(new[] { "Hero", "30", "150", "900", "12.5%" }, Array.ConvertAll(new[] { "EntityName", "Level", "Attack", "MaxHP", "Crit" }, n => Text(stats.gameObject, n + "_text")));
		// Scores of a level 30 warrior: attack 100, hp 1000; 1.5 times the score is grade A.
		Assert.Equal("grade_a", stats.Find("Attack_Level").GetComponent<UISprite>().spriteName);
		Assert.Equal("grade_c", stats.Find("MaxHP_Level").GetComponent<UISprite>().spriteName);
		// The sword put on in place of the knife raises the attack.
		m_Player.SetAddProperty("Attack", 250u);
		SwapItemClientCmd swap = new SwapItemClientCmd { src_thisid = 74, dest_thisid = 51 };
		// Each position is where that item ends up: 74 into the equip package and 51 into the
		// common one. The wait checks 74's package.
		swap.src_pos.z = (byte)PackageSubType.PackageSubType_Equip;
		swap.dest_pos.z = (byte)PackageSubType.PackageSubType_Common;
		Reply(ClientCmdFirstNumber.ITEM_CLIENTCMD, item_command.SWAP_ITEM_CLIENTCMD_CS, swap,
			() => PackageSubType.PackageSubType_Equip == TSingleton<ItemManager>.Me.GetItem(74).GetPackageSubType());
		Transform change = character.transform.Find("RoleSubPanel/Role_Model/PropertyChange");
		// The change display shows an up arrow for attack and an empty sprite for life, which did
		// not change.
		Assert.Equal("arrows_up_02", change.Find("AttackUpOrDown").GetComponent<UISprite>().spriteName);
		Assert.Equal("", change.Find("LifeUpOrDown").GetComponent<UISprite>().spriteName);
		// The change figure starts at the old 150 and has reached 250 after two seconds of frames.
		// The stat then reads 250 with grade S.
		Assert.Equal("150", Text(change.gameObject, "AttackChange_text"));
		Frames(2f);
		Assert.Equal("250", Text(change.gameObject, "AttackChange_text"));
		Assert.Equal("250", Text(stats.gameObject, "Attack_text"));
		Assert.Equal("grade_s", stats.Find("Attack_Level").GetComponent<UISprite>().spriteName);
	}

	[Fact]
	public void BagButtons_SortAsksTheServer_SellWhiteSendsOnlyTheWhiteEquipment()
	{
		Grids(10);
		Give(71, 2101, PackageSubType.PackageSubType_Common, 0);
		Give(72, 2102, PackageSubType.PackageSubType_Common, 1);
		GameObject character = Open("CharacterPanel");
		Click(character, "PackageTab");
		Click(character, "RoleSubPanel/Role_Package/PackageOperate/SortButton");
		// Sort only sends a request to sort the player's own package.
		Assert.Equal((byte)SortPackage.SortPackage_Self, Read<SortPackageClientCmd>(Next(ClientCmdFirstNumber.PACKAGE_CLIENTCMD, package_command.SORT_PACKAGE_CLIENTCMD_CS)).type);
		Click(character, "RoleSubPanel/Role_Package/PackageOperate/SellWhiteButton");
		// The id array is sized for the one id expected before ReadClass fills it. Only item 71
		// (base 2101) is sent, not item 72 (base 2102).
		RequestSellSomeItemClientCmd sell = new RequestSellSomeItemClientCmd { item_thisid = new uint[1] };
		Next(ClientCmdFirstNumber.SHOP_CLIENTCMD, shop_command.REQUEST_SELL_SOME_ITEM_CLIENTCMD_C).ReadClass(sell);
		Assert.Equal(new uint[] { 71 }, sell.item_thisid);
	}

	[Fact]
	public void Tips_TheStrengthenButtonOpensTheStrengthenScreenOnTheItem()
	{
		Grids(10);
		Give(72, 2102, PackageSubType.PackageSubType_Common, 0);
		GameObject tips = Load("ToolTipPanel");
		Load("OperateEquipPanel");
		GameObject character = Open("CharacterPanel");
		Click(character, "PackageTab");
		UICamera.Notify(character.transform.Find("RoleSubPanel/ItemPackageContainer/PackageBag/PackageBagContent").GetChild(0).gameObject, "OnClick", null);
		// ToStrength opens OperateEquipPanel on item 72 and hides the tips logically; two frame
		// steps run before the checks.
		Click(tips, "ShowTipsRoot/ShowTipsType_Equip/LayoutTable/EquipItemTips_select/ToStrength");
		Frames(0.1f);
		Assert.True(OperateEquipPanel.Me.visible);
		Assert.Equal(72u, OperateEquipPanel.Me.CurOperaItemThisId);
		Assert.False(ToolTipPanel.Me.logicVisible);
	}

	static FriendInfo Friend(uint pid, string name, bool online, uint power)
	{
		// Every friend built here has level 30 and role 1; the name goes into the fixed byte field
		// as UTF-8.
		FriendInfo friend = new FriendInfo();
		friend.info = new PlayerRoleInfo { pid = pid, online = online, power = power, level = 30, role = 1 };
		Utf8Util.CopyStringToByteArray(name, ref friend.info.fname);
		return friend;
	}

	// The social panel on its friend tab, with the server's list of the given friends.
	GameObject Friends(params FriendInfo[] list)
	{
		// Button_1 is the friend tab. The wait compares SocialPanel's list count with the number
		// given, which holds at once for an empty list.
		GameObject social = Open("SocialPanel");
		Click(social, "Buttons/Button_1");
		Reply(ClientCmdFirstNumber.FRIEND_CLIENTCMD, friend_command.RES_FRIEND_LIST_CLIENTCMD_S, new ResFriendListClientCmd { num = (uint)list.Length, data = list },
			() => SocialPanel.Me.m_FriendList.Count == list.Length);
		return social;
	}

	[Fact]
	public void Friends_TheListShowsTheOnlineFirst_AFriendIsRemovedFromHisInfo_AndTheReplyDropsHisRow()
	{
		Load("PlayerInfoPanel");
		// Ann is offline with the higher power 900, and Bob is online with 100. Bob still takes
		// the first row.
		GameObject social = Friends(Friend(8, "Ann", false, 900), Friend(9, "Bob", true, 100));
		Transform rows = social.transform.Find("FriendSubPanel/ClipPanel/FriendContent");
		Assert.Equal(new[] { "Bob", "Ann" }, new[] { Text(rows.gameObject, "FriendGrid_0/CharName"), Text(rows.gameObject, "FriendGrid_1/CharName") });
		// Visit shows only for the online friend, and add-friend is hidden for someone already a
		// friend.
		Assert.True(rows.Find("FriendGrid_0/ButtonLayoutTable/ButtonVisit").gameObject.activeSelf);
		Assert.False(rows.Find("FriendGrid_1/ButtonLayoutTable/ButtonVisit").gameObject.activeSelf);
		Assert.False(rows.Find("FriendGrid_1/ButtonLayoutTable/ButtonAddFriend").gameObject.activeSelf);
		// Ann's face asks for her info; the server's answer says she is my friend.
		Click(rows.gameObject, "FriendGrid_1/HeadIcon");
		// The watch request's body begins with the target's id as a uint32.
		Assert.Equal(8u, Next(ClientCmdFirstNumber.DATA_CLIENTCMD, player_data_command.WATCH_OTHER_CROSS_DATA_CLIENTCMD_C).Reader.ReadUInt32());
		BeWatchPlayerDataClientCmd ann = new BeWatchPlayerDataClientCmd { player_attr_state = 8 };
		ann.info = new PlayerInfo { id = 8, role = 1, level = 30 };
		Utf8Util.CopyStringToByteArray("Ann", ref ann.info.name);
		ann.map_player_data.status = new uint[0];
		ann.m_dragon_soul_info = new[] { new DragonSoulInfo(), new DragonSoulInfo(), new DragonSoulInfo() };
		GameObject info = PlayerInfoPanel.Me.gameObject;
		// The reply uses the same command number, and the wait is for the info panel to turn
		// active.
		Reply(ClientCmdFirstNumber.DATA_CLIENTCMD, player_data_command.BEWATCH_PLAYER_DATA_CLIENTCMD_C, ann, () => info.activeSelf);
		// RightBtn on a friend's info sends remove-friend with her id. Her row goes only when the
		// server's result arrives, which leaves one row.
		Click(info, "Button/RightBtn");
		Assert.Equal(8u, Read<RemoveFriendClientCmd>(Next(ClientCmdFirstNumber.FRIEND_CLIENTCMD, friend_command.REMOVE_FRIEND_CLIENTCMD_C)).fid);
		Reply(ClientCmdFirstNumber.FRIEND_CLIENTCMD, friend_command.RES_REMOVE_FRIEND_CLIENTCMD_S, new ResRemoveFriendClientCmd { fid = 8 },
			() => 1 == rows.childCount);
		Assert.Null(SocialPanel.Me.GetFriendInfo(8));
	}

	[Fact]
	public void Friends_AnEmptySearchAsksNothing_TheFoundPlayerIsInvited_AndTheNoticeAddsHisRow()
	{
		GameObject social = Friends();
		// An empty friend list shows the no-friend notice.
		Assert.True(social.transform.Find("FriendSubPanel/NoFriendNotice").gameObject.activeSelf);
		Load("BroadcastPanel");
		Click(social, "FriendSubPanel/FindButton");
		// Searching with an empty input broadcasts PleaseEnterID and sends no query.
		Click(social, "FriendSubPanel/FindFriendPanel/SearchButton");
		Assert.Contains(Localization.Get("PleaseEnterID"), Text(BroadcastPanel.Me.gameObject, "Content"));
		SentNone(ClientCmdFirstNumber.FRIEND_CLIENTCMD, friend_command.QUERY_PLAYER_CLIENTCMD_C);
		social.transform.Find("FriendSubPanel/FindFriendPanel/FindInput").GetComponent<UIInput>().value = "Cid";
		Click(social, "FriendSubPanel/FindFriendPanel/SearchButton");
		QueryPlayerClientCmd query = new QueryPlayerClientCmd();
		// A search by name sends that name with pid 0.
		Next(ClientCmdFirstNumber.FRIEND_CLIENTCMD, friend_command.QUERY_PLAYER_CLIENTCMD_C).ReadClass(query);
		Assert.Equal("Cid", Utf8Util.String(query.name));
		Assert.Equal(0u, query.pid);
		Transform found = social.transform.Find("FriendSubPanel/FindFriendPanel/FriendResult");
		// The found player's power 500 is shown in the result.
		Reply(ClientCmdFirstNumber.FRIEND_CLIENTCMD, friend_command.RET_QUERY_FRIEND_CLIENTCMD_S, new RetQueryFriendClientCmd { player = Friend(12, "Cid", true, 500).info },
			() => found.gameObject.activeSelf);
		Assert.Equal("500", Text(found.gameObject, "CombatPower"));
		Click(found.gameObject, "ButtonLayoutTable/ButtonAddFriend");
		InviteAddFriendClientCmd invite = new InviteAddFriendClientCmd();
		// The invite carries the found player's id and name.
		Next(ClientCmdFirstNumber.FRIEND_CLIENTCMD, friend_command.INVITE_ADD_FRIEND_CLIENTCMD_C).ReadClass(invite);
		Assert.Equal(12u, invite.fid);
		Assert.Equal("Cid", Utf8Util.String(invite.fname));
		// Cid accepts: the server tells of the new friend.
		Reply(ClientCmdFirstNumber.FRIEND_CLIENTCMD, friend_command.NOTIFY_FRIEND_CLIENTCMD_S, new NotifyFriendClientCmd { info = Friend(12, "Cid", true, 500) },
			() => null != social.transform.Find("FriendSubPanel/ClipPanel/FriendContent/FriendGrid_0"));
		// The notify adds the row at grid 0 and hides the no-friend notice.
		Assert.Equal("Cid", Text(social, "FriendSubPanel/ClipPanel/FriendContent/FriendGrid_0/CharName"));
		Assert.False(social.transform.Find("FriendSubPanel/NoFriendNotice").gameObject.activeSelf);
	}

	[Fact]
	public void Titles_TheTabAsksForMine_AnOwnedOneIsChosen_AndTheStateReplyShowsItWorn()
	{
		GameObject social = Open("SocialPanel");
		Click(social, "Buttons/Button_2");
		// Opening the title tab requests the owned titles, and its rows exist before any answer.
		Next(ClientCmdFirstNumber.TITLE_CLIENTCMD, title_command.GET_ALL_TITLE_CLIENTCMD_C);
		// The VIP titles show first, none owned yet.
		Transform rows = social.transform.Find("RoleTitlePanel/ClipPanel/Table");
		Assert.Equal(2, rows.childCount);
		// The first row's property text carries a colour prefix.
		Assert.Equal("[4C4C4C]Attack +10", Text(rows.GetChild(0).gameObject, "PropertyGroup/Property_0"));
		Assert.False(rows.GetChild(0).Find("EquipButton").gameObject.activeSelf);
		RetAllTitleClientCmd mine = new RetAllTitleClientCmd { num = 1, titles = new ushort[] { 1 } };
		// Owning title 1 turns on its equip button, while row 2's button stays hidden.
		Reply(ClientCmdFirstNumber.TITLE_CLIENTCMD, title_command.RET_ALL_TITLE_CLIENTCMD_S, mine, () => rows.GetChild(0).Find("EquipButton").gameObject.activeSelf);
		Assert.False(rows.GetChild(1).Find("EquipButton").gameObject.activeSelf);
		Click(rows.GetChild(0).gameObject, "EquipButton");
		Assert.Equal(1, Read<SelectTitleClientCmd>(Next(ClientCmdFirstNumber.TITLE_CLIENTCMD, title_command.SELECT_TITLE_CLIENTCMD_C)).select_id);
		// The state reply's player_id 1 is the same number passed to MakeEntityID for the main
		// player; the wait is for the worn flag.
		Reply(ClientCmdFirstNumber.TITLE_CLIENTCMD, title_command.STATE_TITLE_CLIENT_S, new StateTitleClientCmd { select_id = 1, player_id = 1 },
			() => rows.GetChild(0).Find("EquipedFlag").gameObject.activeSelf);
		Assert.False(rows.GetChild(0).Find("EquipButton").gameObject.activeSelf);
		Click(rows.GetChild(0).gameObject, "UnEquipButton");
		// Unequipping sends select_id 0.
		Assert.Equal(0, Read<SelectTitleClientCmd>(Next(ClientCmdFirstNumber.TITLE_CLIENTCMD, title_command.SELECT_TITLE_CLIENTCMD_C)).select_id);
	}

	[Fact]
	public void ChatLink_MyItemSaidOnTheWorldChannel_ShowsAsALink_ThatOpensItsTips()
	{
		GameObject tips = Load("ToolTipPanel");
		// The game makes its chat panel once and the chat manager keeps the first; here it is this test's.
		typeof(ChatManager).GetField("m_ChattingPanel", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(TSingleton<ChatManager>.Me, ChatPanel.Me);
		GameObject chat = Open("ChatPanel");
		// The server says my line back: "Look " and the potion's link after it.
		MemoryStream data = new MemoryStream();
		// BinaryWriter writes each int as four little-endian bytes and a byte array raw, with no
		// length of its own. The 5 before the text is therefore its byte count.
		BinaryWriter w = new BinaryWriter(data);
		w.Write(5);
		w.Write(Utf8Util.Bytes("Look "));
		w.Write(1);
		w.Write(5);
		Message.WriteClass(w, ItemServer.Item(91, 1001, 3, PackageSubType.PackageSubType_Common, 0));
		RetCommonChatClientCmd said = new RetCommonChatClientCmd { type = (ushort)CHAT_CHANNEL.CC_WORLD, pos = 1, flag = 1, pid = 1, data = data.ToArray() };
		// num is taken from the finished buffer's length.
		said.num = (ushort)said.data.Length;
		Utf8Util.CopyStringToByteArray("Hero", ref said.name);
		Transform lines = chat.transform.Find("MessageList");
		// Lines are counted before the reply, so the new line is the child at that index.
		int shown = lines.childCount;
		Reply(ClientCmdFirstNumber.CHAT_CLIENTCMD, chat_command.RET_COMMON_CHAT_CLIENTCMD_S, said, () => shown + 1 == lines.childCount);
		GameObject line = lines.GetChild(shown).Find("Content").gameObject;
		Assert.Contains("Look [u]", line.GetComponent<UILabel>().text);
		Assert.Contains("[url=ChatItem:", line.GetComponent<UILabel>().text);
		// A click on the line opens the common item tips of item 91 (base 1001).
		UICamera.Notify(line, "OnClick", null);
		Transform common = tips.transform.Find("ShowTipsRoot/ShowTipsType_CommonItem");
		Assert.True(common.gameObject.activeInHierarchy);
		Assert.EndsWith("Potion", Text(common.gameObject, "ItemName"));
	}

	[Fact]
	public void Broadcast_TheServersSystemLineShowsAtTheTop_ForThreeSeconds()
	{
		GameObject top = Load("BroadcastPanel");
		Load("ChatPanel");
		// A system-channel line whose pos is the broadcast section mask.
		CommonChatClientCmd news = new CommonChatClientCmd { type = (ushort)CHAT_CHANNEL.CC_SYSTEM, pos = (byte)CHANNEL_SECTION_MASK.broadcast };
		news.Message = "The castle siege begins";
		Reply(ClientCmdFirstNumber.CHAT_CLIENTCMD, chat_command.COMMON_CHAT_CLIENTCMD_CS, news, () => BroadcastPanel.Me.visible);
		Assert.Equal("[C9AC80]The castle siege begins", Text(top, "Content"));
		// The line is still up after 2.5 s and gone after 3.5 s, so it lasts between the two.
		Frames(2.5f);
		Assert.True(BroadcastPanel.Me.visible);
		Frames(1f);
		Assert.False(BroadcastPanel.Me.visible);
	}

	[Fact]
	public void Placards_OnlyThoseOfTheServersTimeAreListed_TheFirstShows_AChosenOneShowsItsText()
	{
		// Server time is given as whole seconds since the Unix epoch, and the wait checks the day
		// of month the time holder derives from it.
		GameTimeTimerClientCmd time = new GameTimeTimerClientCmd { game_time = (ulong)(new DateTime(2026, 6, 3, 12, 0, 0) - new DateTime(1970, 1, 1)).TotalSeconds };
		Reply(ClientCmdFirstNumber.TIME_CLIENTCMD, time_command.GAMETIME_TIMER_CLIENTCMD_PARA, time,
			() => 3 == TSingleton<Network.MsgDataHolder.TimeMsg>.Me.GetServerTime().Day);
		// A Wednesday of June: the version's dates and the siege's days hold it, spring's do not.
		GameObject cards = Open("SysPlaCardPanel");
		Transform tabs = cards.transform.Find("ChooseTab");
		Assert.Equal(new[] { "Version 2", "Castle siege" }, new[] { Text(tabs.gameObject, "ChooseItem_0/ItemNameLab"), Text(tabs.gameObject, "ChooseItem_1/ItemNameLab") });
		Assert.Equal(2, tabs.childCount);
		// The first tab's text shows without any click.
		Assert.Equal("The new version brings the tower.", Text(cards, "ContPanel_1/ContLab"));
		Click(tabs.gameObject, "ChooseItem_1");
		Assert.Equal("Bid for a castle before Saturday.", Text(cards, "ContPanel_1/ContLab"));
		// The chosen tab takes middle_01 and the other takes middle_03.
		Assert.Equal("button_middle_01", tabs.Find("ChooseItem_1").GetComponent<UISprite>().spriteName);
		Assert.Equal("button_middle_03", tabs.Find("ChooseItem_0").GetComponent<UISprite>().spriteName);
	}

	[Fact]
	public void ItemGain_TheGiftsReplyShowsWhatItGave_AndAClickShowsItsTips()
	{
		Give(91, 1001, PackageSubType.PackageSubType_Common, 0);
		Give(92, 2102, PackageSubType.PackageSubType_Common, 1);
		GameObject tips = Load("ToolTipPanel");
		GameObject gain = Load("ItemGainPanel");
		// The gift reply names ids the client already holds. They show in the order given, and the
		// third row stays hidden.
		Reply(ClientCmdFirstNumber.ITEM_CLIENTCMD, item_command.REPOND_GIFT_ITEM_CLIENTCMD_S, new RepondGiftItemClientCmd { num = 2, data = new uint[] { 91, 92 } },
			() => ItemGainPanel.Me.visible);
		Transform table = gain.transform.Find("ItemTable");
		Assert.EndsWith("Potion", Text(table.gameObject, "Item_0/ItemName"));
		Assert.EndsWith("Sword", Text(table.gameObject, "Item_1/ItemName"));
		Assert.False(table.Find("Item_2").gameObject.activeSelf);
		Click(table.gameObject, "Item_1");
		Assert.EndsWith("Sword", Text(tips, "ShowTipsRoot/ShowTipsType_Equip/LayoutTable/EquipItemTips_select/ItemName"));
	}

	// A crit stone of level 1 in the given package.
	void Stone(uint thisId, PackageSubType package)
	{
		// Builds a level 1 item of base 6001 at cell 0 and sends it serialized through
		// ItemSerialize rather than as the record Give sends.
		ItemData data = new ItemData { Level = 1 };
		data.item_base = ItemServer.Item(thisId, 6001, 1, package, 0).base_data;
		ItemSerialize wire = new ItemSerialize();
		data.Serialize(wire);
		Reply(ClientCmdFirstNumber.ITEM_CLIENTCMD, item_command.ADD_DATA_ITEM_CLIENTCMD_S, wire, () => TSingleton<ItemManager>.Me.GetItem(thisId) != null);
	}

	[Fact]
	public void StoneDrag_TheCursorCarriesIt_AKindHeldIsRefused_ItsOwnSlotSwapsIt_AnotherStoneIsComposedWithIt()
	{
		Stone(81, PackageSubType.PackageSubType_DragonSoulStone);
		Stone(82, PackageSubType.PackageSubType_DragonSoulStoneEquip);
		// Soul 9 (two stone slots open) holds crit stone 82 in its first slot.
		DragonSoulInfo soul = new DragonSoulInfo { this_id = 9, base_id = 301, level = 5, quality = 2, attack = 70, hp = 600 };
		soul.m_equip_dragon_stone_this_id[0] = 82;
		RetDragonSoulInfoClientCmd all = new RetDragonSoulInfoClientCmd { flag = (uint)DragonSoulInfoType.GetDragonSoulInfoType_All, num = 1, info = new[] { soul } };
		bool told = false;
		// With no item to look up, the soul reply is awaited through this global event, registered
		// before the reply is sent.
		UtilGlobalEvent._RegisterEvent(GlobalEvent.DragonSoulInfoChanged, arg => told = true);
		Reply(ClientCmdFirstNumber.DRAGON_SOUL_CLIENTCMD, dragon_soul_command.RET_INFO_DRAGON_SOUL_CLIENTCMD_S, all, () => told);
		Load("DragonStoneToolTipPanel");
		Load("BroadcastPanel");
		GameObject cursor = Open("ItemCursorPanel").transform.Find("DragDropUI").gameObject;
		GameObject list = Open("DragonSoulListPanel");
		// Selects soul grid 0, then its slot 1.
		Click(list, "ListPanelRoot/DragonSoulListClipPanel/TableParent/DragonSoulGrid_0");
		Click(list, "CurrDragonSoulRoot/DragonStoneGroup/Slot_1");
		GameObject stone = list.transform.Find("CurrDragonSoulRoot/DragonLianHunRoot/DragonStonePackage/Grid_0").gameObject;
		// Drag start puts one copy of the stone on the cursor.
		UICamera.onDragStart(stone);
		Assert.True(cursor.activeSelf);
		Assert.Equal(1, cursor.transform.childCount);
		// The free slot: the soul holds a crit stone already.
		UICamera.onDrop(list.transform.Find("CurrDragonSoulRoot/DragonStoneGroup/Slot_1").gameObject, stone);
		UICamera.onDragEnd(stone);
		Assert.False(cursor.activeSelf);
		Assert.Equal(0, cursor.transform.childCount);
		Assert.Contains(Localization.Get("Soul_Tips2"), Text(BroadcastPanel.Me.gameObject, "Content"));
		// SentNone drains the queue and proves no equip went out.
		SentNone(ClientCmdFirstNumber.DRAGON_SOUL_CLIENTCMD, dragon_soul_command.DRAGON_STONE_EQUIP_CLIENTCMD_S);
		// The crit stone's own slot: the set one comes off and the new one goes on.
		UICamera.onDragStart(stone);
		UICamera.onDrop(list.transform.Find("CurrDragonSoulRoot/DragonStoneGroup/Slot_0").gameObject, stone);
		UICamera.onDragEnd(stone);
		// The unequip has to be read before the equip: Next drops the frames it passes, so an
		// equip sent first would be lost while looking for the unequip.
		DragonStoneUnequipClientCmd off = Read<DragonStoneUnequipClientCmd>(Next(ClientCmdFirstNumber.DRAGON_SOUL_CLIENTCMD, dragon_soul_command.DRAGON_STONE_UNEQUIP_CLIENTCMD_S));
		Assert.Equal(new uint[] { 9, 82, 0 }, new[] { (uint)off.dragon_soul_id, off.stone_this_id, (uint)off.SlotIndex });
		DragonStoneEquipClientCmd on = Read<DragonStoneEquipClientCmd>(Next(ClientCmdFirstNumber.DRAGON_SOUL_CLIENTCMD, dragon_soul_command.DRAGON_STONE_EQUIP_CLIENTCMD_S));
		Assert.Equal(new uint[] { 9, 81, 0 }, new[] { (uint)on.dragon_soul_id, on.stone_this_id, (uint)on.SlotIndex });
		// A stone dropped on another in the bag is composed with it.
		Stone(83, PackageSubType.PackageSubType_DragonSoulStone);
		GameObject other = list.transform.Find("CurrDragonSoulRoot/DragonLianHunRoot/DragonStonePackage/Grid_1").gameObject;
		UICamera.onDragStart(stone);
		UICamera.onDrop(other, stone);
		UICamera.onDragEnd(stone);
		// The drag still starts from Grid_0 and drops on Grid_1. The ids are sorted before
		// comparing, so the check accepts either stone as the main one.
		ComposeDragonSoulStoneClientCmd compose = new ComposeDragonSoulStoneClientCmd { material_this_id = new uint[1] };
		Next(ClientCmdFirstNumber.DRAGON_SOUL_CLIENTCMD, dragon_soul_command.COMPOSE_DRAGON_SOUL_STONE_CLIENTCMD_S).ReadClass(compose);
		uint[] both = new[] { compose.this_id, compose.material_this_id[0] };
		Array.Sort(both);
		Assert.Equal(new uint[] { 81, 83 }, both);
	}
}
