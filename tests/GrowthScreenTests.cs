/*
 * Runs the growth screens inside a bare UI and entity setup: the constructor rebuilds the panel
 * manager, its open and close curves and a level-30 warrior for each test, and Dispose tears the
 * entities down again. Tests bring panels in with Load or Open, push server frames through
 * ItemServer.Send and wait on their effect with Pump. What the client sent is read back through
 * the server: Next skips to one command, and SentNone drains everything and fails on a match.
 * Frames advances the player loop and the global timer together, which the 0.2-second panel tweens
 * and any timed steps need before their results can be checked.
 */
using System;
using System.IO;
using Network;
using UnityEngine;
using Xunit;

// Growth screens (skills, level-up, intensify guide, equipment picker, gifts, strength, payment):
// opened through the running game's panel manager and callers, a click sends what the panel filled
// in to the game server's side (ItemServer), and the server's replies go back through the client's
// dispatch.
[Collection("UnityPlayer")]
public class GrowthScreenTests : IDisposable
{
	readonly GameObject m_UICamera;
	readonly EntityBaseComponent m_Player;

	public GrowthScreenTests()
	{
		UnityPlayer.Reset();
		TSingletonX<UtilGlobalEvent>.CreateSingleton();
		TSingletonX<UtilGlobalTimer>.CreateSingleton();
		// The network manager is created only once, by the first test that finds none, and later
		// tests reuse it.
		if (NetworkManager.Me == null)
			NetworkManager.Create();
		// The item manager is a singleton that outlives each test, so its items are cleared here
		// before any test adds its own by server frame.
		TSingleton<ItemManager>.Me.ClearAllItem();
		// No gold or star stones left from another test.
		foreach (MoneyKind kind in new[] { MoneyKind.MoneyKind_Normal, MoneyKind.MoneyKind_Real })
		{
			// Only Kind is set, so each refresh carries the struct's default amount for its money
			// kind.
			MoneyData none = new MoneyData { Kind = kind };
			TSingleton<ItemManager>.Me.RefreshMoney(ref none);
		}
		string cwd = Directory.GetCurrentDirectory();
		// Text tables are loaded from the streaming assets folder as the working directory; the
		// finally puts the old directory back even if loading throws, so later relative paths
		// still resolve.
		Directory.SetCurrentDirectory(Application.streamingAssetsPath);
		try { RCD.LoadAllTextFile(); }
		finally { Directory.SetCurrentDirectory(cwd); }
		GameObject root = new GameObject("UIRootPanel");
		root.AddComponent<BackgroundWorker>();
		NGUIX_PanelAnimationCurve curves = root.AddComponent<NGUIX_PanelAnimationCurve>();
		// Both curves run linearly over 0.2 seconds: closing takes scale and alpha from 1 to 0,
		// opening from 0 to 1. Frames(0.5f) therefore outlasts any open or close, and Frames(0.1f)
		// stops halfway through one.
		curves.CloseCurve = curves.CloseAlpha = AnimationCurve.Linear(0f, 1f, 0.2f, 0f);
		curves.OpenCurve = curves.OpenAlpha = AnimationCurve.Linear(0f, 0f, 0.2f, 1f);
		// Load and Open put panels under this camera root, so every panel path in the tests is
		// relative to a panel object found here.
		m_UICamera = new GameObject("UICameraRoot");
		m_UICamera.transform.parent = root.transform;
		PanelManager panels = root.AddComponent<PanelManager>();
		panels.AddLoginPanels();
		panels.AddRunningPanels();

		// The main player as LoginHandler builds it: a warrior of level 30.
		BuildMainObject.BuildEntity();
		GameObject player = new GameObject("MainPlayer");
		player.transform.parent = Util.PlayerRoot.transform;
		EntityCreator.CreateMainPlayer(player, EntityUtil.MakeEntityID(SceneEntryType.SceneEntry_Player, 1));
		EntityUtil.PreInitEntity(player);
		m_Player = player.GetComponent<EntityBaseComponent>();
		// Level and Role are set after PreInitEntity and before InitEntity, so initialisation
		// already sees a level-30 warrior; tests later change Level directly to cross level gates.
		m_Player.SetAddProperty("Level", 30u);
		m_Player.SetAddProperty("Role", Role.Role_Warrior);
		EntityUtil.InitEntity(player);
	}

	public void Dispose()
	{
		// Entities go first, then the player is reset, leaving the next constructor the same
		// starting point as this one.
		EntityManager.Me.DestroyAllEntity(true);
		UnityPlayer.Reset();
	}

	GameObject Load(string panel) { return PanelLayout.Load(m_UICamera, panel); }

	GameObject Open(string panel) { return PanelLayout.Open(m_UICamera, panel); }

	/// <summary>
	/// Decodes a sent frame's body into a fresh T, for frames whose fields the test compares.
	/// </summary>
	static T Read<T>(Message msg) where T : new() { return PanelLayout.Read<T>(msg); }

	// The next frame of the given command, passing over the others.
	static Message Next(ItemServer server, ClientCmdFirstNumber first, byte second)
	{
		Message m = server.Read();
		// Frames of other commands are read and dropped, so they are gone for any later Next; if
		// the wanted command never comes, the exception Read throws once the client is silent (the
		// one SentNone relies on) ends the test.
		while ((byte)first != m.m_first || second != m.m_second)
			m = server.Read();
		return m;
	}

	// Every frame the client sends until it falls silent; none may be the given command.
	static void SentNone(ItemServer server, ClientCmdFirstNumber first, byte second)
	{
		try
		{
			// The loop has no exit of its own: it ends only when Read throws a SystemException,
			// and a matching frame fails the assertion first.
			for (Message m = server.Read(); ; m = server.Read())
				Assert.False((byte)first == m.m_first && second == m.m_second);
		}
		catch (SystemException) { }
	}

	// Frames of the player loop with the global timers, as MainObject.Update runs them.
	static void Frames(float seconds)
	{
		// Steps of a fixed 0.05 seconds: Frames(0.1f) runs two, at t = 0 and t = 0.05, and
		// Frames(0.5f) about ten.
		for (float t = 0f; t < seconds; t += 0.05f)
		{
			UnityPlayer.Step(0.05f);
			// The global timer is ticked by hand after each step; without this call nothing
			// scheduled on UtilGlobalTimer would advance.
			TSingletonX<UtilGlobalTimer>.Me.Update();
		}
	}

	static void Label(string expected, GameObject root, string path)
	{
		// A wrong path makes Find return null, so the test stops with a null reference rather than
		// an unequal label.
		Assert.Equal(expected, root.transform.Find(path).GetComponent<UILabel>().text);
	}

	static void Click(GameObject root, string path)
	{
		// The click is delivered by notifying the object itself, so a button needs only its path,
		// not a camera or screen position.
		UICamera.Notify(root.transform.Find(path).gameObject, "OnClick", null);
	}

	static RefreshSkillSkillClientCmd Skills(byte flag, ushort id, ushort level)
	{
		SkillProperty skill = new SkillProperty();
		skill.skill_key.id = id;
		skill.skill_key.level = level;
		// num is 1 to match the single skill in the array; flag is passed through as the caller
		// gives it.
		return new RefreshSkillSkillClientCmd { num = 1, flag = flag, skill_pro = new[] { skill } };
	}

	[Fact]
	public void Skill_LevelUpNeedsItsPoints_SendsTheNextLevel_AndTheReplyRedrawsIt()
	{
		using (ItemServer server = new ItemServer())
		{
			server.Send(ClientCmdFirstNumber.SKILL_CLIENTCMD, skill_command.REFRSH_SKILL_SKILL_CLIENTCMD_S, Skills(2, 111, 1));
			// Pump runs the client until the refreshed skill 111 is known, before the skill panel
			// reads it.
			Assert.True(server.Pump(() => MainPlayerSkillComponent.GetSkillData(111) != null));
			GameObject fastGot = Load("ItemFastGotPanel");
			GameObject panel = Open("SkillPanel");
			// Opening the skill panel asks for the reset cost first; reading that frame here
			// leaves the study request as the next frame of its command.
			Next(server, ClientCmdFirstNumber.SKILL_CLIENTCMD, skill_command.GET_RESET_SKILL_LEVEL_COST_CLIENTCMD_C);
			Transform infos = panel.transform.Find("Role_EquipSkill/SkillInfos");
			Label("1", infos.gameObject, "Current/CurLevel");
			Label("2", infos.gameObject, "Next/SkillPointbg/CostText");
			// No skill point: the ways to get them show and nothing leaves.
			Click(infos.gameObject, "UpButton");
			Assert.True(fastGot.activeSelf);
			Assert.StartsWith("Skill points", fastGot.transform.Find("Title").GetComponent<UILabel>().text);
			// Three points cover the next level's cost of 2 shown above, so the second press of
			// UpButton sends its request.
			server.Send(ClientCmdFirstNumber.SKILL_CLIENTCMD, skill_command.UPDATE_SKILLPOINT_SKILL_CLIENTCMD_S, new UpdateSkillPointSkillClientCmd { skill_point = 3 });
			Assert.True(server.Pump(() => "3" == panel.transform.Find("SkillInfoPage/SkillInfos/TotalSkillPoint").GetComponent<UILabel>().text));
			Click(infos.gameObject, "UpButton");
			StudyNormalSkillClientCmd study = Read<StudyNormalSkillClientCmd>(Next(server, ClientCmdFirstNumber.SKILL_CLIENTCMD, skill_command.STUDY_NORMAL_SKILL_CLIENTCMD_C));
			// The request names the level to reach, 2, not the current level 1.
			Assert.Equal(new ushort[] { 111, 2 }, new[] { study.skill_id, study.level });
			server.Send(ClientCmdFirstNumber.SKILL_CLIENTCMD, skill_command.REFRSH_SKILL_SKILL_CLIENTCMD_S, Skills(1, 111, 2));
			Assert.True(server.Pump(() => "2" == infos.Find("Current/CurLevel").GetComponent<UILabel>().text));
			Assert.True(infos.Find("LevelFullBg").gameObject.activeSelf);
		}
	}

	[Fact]
	public void LevelReply_ShowsTheLevelUpPanelWithItsGains_UntilItsTweenEnds()
	{
		using (ItemServer server = new ItemServer())
		{
			GameObject panel = Load("LeveUpPanel");
			server.Send(ClientCmdFirstNumber.DATA_CLIENTCMD, player_data_command.UPDATE_L_E_DATA_CLIENTCMD_S, new UpdateLevelExpDataClientCmd { level = 31, add_hp = 50, add_attack = 12 });
			Assert.True(server.Pump(() => panel.activeSelf));
			// Each gain is a localised name, a plus sign and the value, followed by a space, in
			// the order hp then attack.
			Assert.Equal(Localization.Get("Soul_FightPoint") + "+50 " + Localization.Get("Text_AttackPer") + "+12 ", panel.transform.Find("PropertyAdd").GetComponent<UILabel>().text);
			// At most 30 steps of 0.05 seconds, 1.5 seconds, for the panel's tween to hide it; the
			// loop stops as soon as it does.
			for (int i = 0; i < 30 && panel.activeSelf; i++)
				UnityPlayer.Step(0.05f);
			Assert.False(panel.activeSelf);
		}
	}

	[Fact]
	public void GoldFetch_ShortOfGoldTheShopShowsTheWaysOfMyLevel_AndTheFetchLeadsToTheWorldMap()
	{
		GameObject fastGot = Load("ItemFastGotPanel");
		GameObject fetch = Load("GoldFetchPanel");
		GameObject map = Load("WorldMapPanel");
		GameObject shop = Open("ShopPanel");
		// The constructor left no gold, so buying item 7 opens the ways of getting gold instead of
		// buying.
		Click(shop, "ScrollView/SelectContent/ItemButton_7/BuyButton");
		Assert.True(fastGot.activeSelf);
		Label("Gold " + Localization.Get("Text_FetchWay"), fastGot, "Title");
		Label("Gold buys strengthening\nand goods", fastGot, "Desc");
		// The third way opens at level 40: a player of level 30 sees two.
		Transform ways = fastGot.transform.Find("ClipPanel/Table");
		Assert.Equal(2, ways.childCount);
		Label("Fetch gold in the field", ways.GetChild(0).gameObject, "GetTextDesc");
		UICamera.Notify(ways.GetChild(0).Find("GotoButton").gameObject, "OnClick", null);
		// Half a second lets the fast-got panel finish closing and the fetch panel finish opening.
		Frames(0.5f);
		Assert.False(fastGot.activeSelf);
		Assert.True(fetch.activeSelf);
		Click(fetch, "GoButton");
		Frames(0.5f);
		Assert.True(map.activeSelf);
		Assert.False(fetch.activeSelf);
		// The second way, selling, opens the character screen on its bag.
		GameObject character = Load("CharacterPanel");
		// The shop is shown again before its buy button is reused, and two steps of Frames(0.1f)
		// let it start opening.
		PanelManager.GetPanel("ShopPanel").ShowPanel();
		Frames(0.1f);
		Click(shop, "ScrollView/SelectContent/ItemButton_7/BuyButton");
		// ways still refers to the same table, which the second buy has filled again; its second
		// entry is the way of selling.
		UICamera.Notify(ways.GetChild(1).Find("GotoButton").gameObject, "OnClick", null);
		Frames(0.5f);
		Assert.True(character.transform.Find("RoleSubPanel/Role_Package").gameObject.activeInHierarchy);
	}

	// An item of the server's form holding the given data, at the given cell of the given package.
	static ItemSerialize Data(uint thisId, uint baseId, PackageSubType package, ushort cell, ItemData data)
	{
		// Only item_base is taken from ItemServer.Item; the caller's other fields, such as Power
		// and StrengLevel, are serialised unchanged.
		data.item_base = ItemServer.Item(thisId, baseId, 1, package, cell).base_data;
		ItemSerialize wire = new ItemSerialize();
		data.Serialize(wire);
		return wire;
	}

	static void Money(ItemServer server, MoneyKind kind, ulong num)
	{
		server.Send(ClientCmdFirstNumber.ITEM_CLIENTCMD, item_command.REFRESH_MONEY_ITEM_CLIENTCMD_S, new RefreshMoneyItemClientCmd { num = num, money_kind = (byte)kind });
		// Pump waits until the item manager holds exactly the amount sent, so the money is in
		// place before any panel reads it.
		Assert.True(server.Pump(() => TSingleton<ItemManager>.Me.GetMoney(kind) == num));
	}

	[Fact]
	public void Intensify_SplitsMyPower_FlagsStrengthWhenTheGoldSuffices_AndItsWayOpensTheStrengthenTab()
	{
		using (ItemServer server = new ItemServer())
		{
			// A knife of power 300 in my hand; my power is 1000.
			server.Send(ClientCmdFirstNumber.ITEM_CLIENTCMD, item_command.ADD_DATA_ITEM_CLIENTCMD_S, Data(51, 2101, PackageSubType.PackageSubType_Equip, 1, new ItemData { Power = 300 }));
			Assert.True(server.Pump(() => TSingleton<ItemManager>.Me.GetItem(51) != null));
			m_Player.SetAddProperty("Power", 1000u);
			GameObject equip = Load("OperateEquipPanel");
			GameObject panel = Load("IntensifyPanel");
			IntensifyPanel.Me.ShowPanel();
			Label("300", panel, "EquipPower/FForceValLab");
			// Character power is the player's power less the equipment's: 1000 - 300 = 700.
			Label("700", panel, "CharactorPower/Char_Power");
			Assert.False(panel.transform.Find("DragonSoulPower/LvBg").gameObject.activeSelf);
			// Strengthening level 0 costs 500 gold: with none the way is not flagged.
			Assert.False(panel.transform.Find("IntensifyWay/Way_1/Sprite").gameObject.activeSelf);
			// The flag is checked again only after the panel closes, the 500 gold arrives and the
			// panel shows again, which is when the test sees it change.
			IntensifyPanel.Me.ClosePanel();
			Frames(0.5f);
			Money(server, MoneyKind.MoneyKind_Normal, 500);
			IntensifyPanel.Me.ShowPanel();
			Assert.True(panel.transform.Find("IntensifyWay/Way_1/Sprite").gameObject.activeSelf);
			// Fumo opens at level 25: at level 20 its way leads nowhere.
			m_Player.SetAddProperty("Level", 20u);
			Click(panel, "IntensifyWay/Way_4");
			Assert.False(equip.activeSelf);
			Assert.True(panel.activeSelf);
			// Level goes back to 30 before Way_1 is clicked, so only Way_4's check ran at level
			// 20.
			m_Player.SetAddProperty("Level", 30u);
			Click(panel, "IntensifyWay/Way_1");
			Frames(0.5f);
			Assert.True(equip.transform.Find("SubPanelStrength").gameObject.activeSelf);
			// The strengthen tab opens on the worn knife 51, the equipment the panel counted
			// above.
			Assert.Equal(51u, OperateEquipPanel.Me.CurOperaItemThisId);
			Assert.False(panel.activeSelf);
		}
	}

	[Fact]
	public void Intensify_ShownAgainWhileItsCloseAnimationRuns_StaysOpen()
	{
		GameObject panel = Load("IntensifyPanel");
		IntensifyPanel.Me.ShowPanel();
		Frames(0.5f);
		IntensifyPanel.Me.ClosePanel();
		// Two steps into the 0.2-second close, halfway, the panel is shown again; after half a
		// second more it must be fully open at scale one, not closed or left part-way.
		Frames(0.1f);
		IntensifyPanel.Me.ShowPanel();
		Frames(0.5f);
		Assert.True(panel.activeSelf);
		Assert.Equal(Vector3.one, panel.transform.localScale);
	}

	[Fact]
	public void SelectPackage_OffersOnlyBagEquipmentAsJinjieMaterial_AndHandsTheChoiceBack()
	{
		using (ItemServer server = new ItemServer())
		{
			// Knife 51 worn (the one to raise), sword 55 worn too, a potion in the bag.
			server.Send(ClientCmdFirstNumber.ITEM_CLIENTCMD, item_command.ADD_DATA_ITEM_CLIENTCMD_S, ItemServer.Item(51, 2101, 1, PackageSubType.PackageSubType_Equip, 1));
			server.Send(ClientCmdFirstNumber.ITEM_CLIENTCMD, item_command.ADD_DATA_ITEM_CLIENTCMD_S, ItemServer.Item(55, 2102, 1, PackageSubType.PackageSubType_Equip, 2));
			server.Send(ClientCmdFirstNumber.ITEM_CLIENTCMD, item_command.ADD_DATA_ITEM_CLIENTCMD_S, ItemServer.Item(56, 1001, 3, PackageSubType.PackageSubType_Common, 0));
			Assert.True(server.Pump(() => TSingleton<ItemManager>.Me.GetItem(56) != null));
			GameObject select = Load("SelectPackagePanel");
			GameObject equip = Load("OperateEquipPanel");
			// Opens the up-quality tab for the weapon directly; the worn knife 51 is the item to
			// be raised.
			OperateEquipPanel.Me.StrengthWeaponDirectly(OperateType.OperateType_UpQuality);
			Frames(0.3f);
			Transform slot = equip.transform.Find("SubPanelUpQuality/Materials/Material_0");
			// Nothing in the bag fits: the picker stays shut.
			UICamera.Notify(slot.Find("SelectMaterialBtn").gameObject, "OnClick", null);
			Assert.False(select.activeSelf);
			// Knife 52, of the same base as knife 51, lies in the common bag and is the only item
			// there that fits.
			server.Send(ClientCmdFirstNumber.ITEM_CLIENTCMD, item_command.ADD_DATA_ITEM_CLIENTCMD_S, ItemServer.Item(52, 2101, 1, PackageSubType.PackageSubType_Common, 1));
			Assert.True(server.Pump(() => TSingleton<ItemManager>.Me.GetItem(52) != null));
			UICamera.Notify(slot.Find("SelectMaterialBtn").gameObject, "OnClick", null);
			Assert.True(select.activeSelf);
			Transform list = select.transform.Find("PackageBag/PackageBagContent");
			// One entry only: the worn sword and the potion are not offered.
			Assert.Equal(1, list.childCount);
			Label("0/100", select, "Experience/ExpValue");
			UICamera.Notify(list.GetChild(0).gameObject, "OnClick", null);
			// Choosing knife 52 adds 40 of the 100 experience the raise needs.
			Label("40/100", select, "Experience/ExpValue");
			Click(select, "OperateButton");
			Frames(0.3f);
			Assert.False(select.activeSelf);
			Assert.True(slot.Find("PackageBagGrid").gameObject.activeSelf);
			Click(equip, "SubPanelUpQuality/UpQualityButton");
			Message sent = Next(server, ClientCmdFirstNumber.ITEM_CLIENTCMD, item_command.REQUST_JINJIE_CLIENTCMD_C);
			// The request carries three uint32 values in order: 51, the knife being raised, then
			// 1, then 52, the material chosen.
			Assert.Equal(new uint[] { 51, 1, 52 }, new[] { sent.Reader.ReadUInt32(), sent.Reader.ReadUInt32(), sent.Reader.ReadUInt32() });
		}
	}

	[Fact]
	public void Gift_AChestNeedsItsKey_OpeningSendsItsId_AndTheResultShowsWhatItGave()
	{
		using (ItemServer server = new ItemServer())
		{
			// Chest 60 of base 4145, a stack of two, in the common bag with no key beside it.
			server.Send(ClientCmdFirstNumber.ITEM_CLIENTCMD, item_command.ADD_DATA_ITEM_CLIENTCMD_S, ItemServer.Item(60, 4145, 2, PackageSubType.PackageSubType_Common, 0));
			Assert.True(server.Pump(() => TSingleton<ItemManager>.Me.GetItem(60) != null));
			GameObject fastGot = Load("ItemFastGotPanel");
			GameObject result = Load("GiftResultPanel");
			GameObject tips = Load("ToolTipPanel");
			ToolTipPanel.Me.ShowItemTipsPanel(TSingleton<ItemManager>.Me.GetItem(60), NeedTipsSourceType.NeedTipsSourceType_CharacterPackage, ItemToolTipsLayout.Middle);
			// No bronze key: the ways to get one show and nothing leaves.
			Click(tips, "ShowTipsRoot/ShowTipsType_Gift/OpUseOneButton");
			Assert.True(fastGot.activeSelf);
			Label("Bronze key " + Localization.Get("Text_FetchWay"), fastGot, "Title");
			// Draining every frame here also means no open request is left for the Next below to
			// find.
			SentNone(server, ClientCmdFirstNumber.ITEM_CLIENTCMD, item_command.REQUEST_OPEN_MULTI_GIFT_CLIENTCMD_C);
			// Key 61 of base 4148 lets one chest open.
			server.Send(ClientCmdFirstNumber.ITEM_CLIENTCMD, item_command.ADD_DATA_ITEM_CLIENTCMD_S, ItemServer.Item(61, 4148, 1, PackageSubType.PackageSubType_Common, 1));
			Assert.True(server.Pump(() => TSingleton<ItemManager>.Me.GetItem(61) != null));
			// Half a second lets the fast-got panel from the first try finish closing before the
			// tooltip is shown again.
			Frames(0.5f);
			ToolTipPanel.Me.ShowItemTipsPanel(TSingleton<ItemManager>.Me.GetItem(60), NeedTipsSourceType.NeedTipsSourceType_CharacterPackage, ItemToolTipsLayout.Middle);
			Click(tips, "ShowTipsRoot/ShowTipsType_Gift/OpUseOneButton");
			// The box plays for a second of real time before the gift is opened.
			System.Threading.Thread.Sleep(1100);
			Frames(0.1f);
			RequestOpenMultiGiftCmd open = Read<RequestOpenMultiGiftCmd>(Next(server, ClientCmdFirstNumber.ITEM_CLIENTCMD, item_command.REQUEST_OPEN_MULTI_GIFT_CLIENTCMD_C));
			// One chest is asked for, as the single key allows.
			Assert.Equal(new uint[] { 60, 1 }, new[] { open.this_id, open.num });
			OpenGiftResultClientCmd gave = new OpenGiftResultClientCmd { count = 2 };
			gave.item = new[] { new OpenGiftResultItem { item_base_id = 1001, item_num = 3 }, new OpenGiftResultItem { item_base_id = 1002, item_num = 5 } };
			server.Send(ClientCmdFirstNumber.ITEM_CLIENTCMD, item_command.OPEN_GIFT_RESULT_CLIENTCMD_S, gave);
			Transform few = result.transform.Find("GiftFewPanel");
			// With two rewards the few-items panel shows, not the many-items one; Item_1 holds the
			// second reward, 5 of base 1002.
			Assert.True(server.Pump(() => few.gameObject.activeInHierarchy));
			Label("5", few.gameObject, "Table/Item_1/Count");
			Assert.False(result.transform.Find("GiftMulPanel").gameObject.activeSelf);
			// A second key: two chests could open now. A single open asked while the result shows
			// (as the first-charge gift asks) waits for its close, then opens one.
			server.Send(ClientCmdFirstNumber.ITEM_CLIENTCMD, item_command.ADD_DATA_ITEM_CLIENTCMD_S, ItemServer.Item(62, 4148, 1, PackageSubType.PackageSubType_Common, 2));
			Assert.True(server.Pump(() => TSingleton<ItemManager>.Me.GetItem(62) != null));
			// Two keys and two chests give 2 as the most that could open at once.
			Assert.Equal(2u, ToolTipPanel.Me.GiftMaxOpenNum(60));
			GiftResultPanel.Me.ToDelayOpenGift(60, false);
			// While the result panel is up the delayed open holds, so nothing is sent until its
			// button closes it.
			SentNone(server, ClientCmdFirstNumber.ITEM_CLIENTCMD, item_command.REQUEST_OPEN_MULTI_GIFT_CLIENTCMD_C);
			Click(few.gameObject, "Background/Sprite/Button/Button");
			Frames(0.5f);
			open = Read<RequestOpenMultiGiftCmd>(Next(server, ClientCmdFirstNumber.ITEM_CLIENTCMD, item_command.REQUEST_OPEN_MULTI_GIFT_CLIENTCMD_C));
			// The delayed open still asks for one chest, not the two that could open.
			Assert.Equal(new uint[] { 60, 1 }, new[] { open.this_id, open.num });
		}
	}

	[Fact]
	public void Strength_AsksTodaysCount_ShowsItOverTheVipLimit_AndEatingOrARefillNeedsWhatItCosts()
	{
		using (ItemServer server = new ItemServer())
		{
			// 40 stones, short of the 50 a refill costs.
			Money(server, MoneyKind.MoneyKind_Real, 40);
			server.Send(ClientCmdFirstNumber.ITEM_CLIENTCMD, item_command.ADD_DATA_ITEM_CLIENTCMD_S, ItemServer.Item(70, 1205, 2, PackageSubType.PackageSubType_Common, 0));
			Assert.True(server.Pump(() => TSingleton<ItemManager>.Me.GetItem(70) != null));
			GameObject panel = Load("AddStrenghPanel");
			// The currency bar's strength button.
			AddStrenghPanel.Me.WantToShowPanel();
			Next(server, ClientCmdFirstNumber.ITEM_CLIENTCMD, item_command.GET_LEFT_STONE_BUY_STRENGTH_COUNT_CLIENTCMD_C);
			Assert.False(panel.activeSelf);
			// One refill left today against the limit of 2 shows as "1/2".
			server.Send(ClientCmdFirstNumber.ITEM_CLIENTCMD, item_command.RET_LEFT_STONE_BUY_STRENGTH_COUNT_CLIENTCMD_S, new RetLeftBuyStrengthCountClientCmd { count = 1 });
			Assert.True(server.Pump(() => panel.activeSelf));
			Label("1/2", panel, "StrengthItem_2/PackageBagGrid/Count");
			Label("50", panel, "NeedRealMoney");
			Label("Dried meat", panel, "StrengthItem_0/Name");
			Label("2", panel, "StrengthItem_0/Count");
			// StrengthItem_1 has no stock in the bag, and its button carries this sprite.
			Assert.Equal("button_03", panel.transform.Find("StrengthItem_1/Button").GetComponent<UISprite>().spriteName);
			// No beef tendon to eat, 40 stones for a refill of 50: nothing leaves.
			Click(panel, "StrengthItem_1/Button");
			Click(panel, "StrengthItem_2/Button");
			// Two clicks, on the missing food and on the refill at 40 stones of 50, and no stone
			// purchase goes out.
			SentNone(server, ClientCmdFirstNumber.ITEM_CLIENTCMD, item_command.USE_STONE_BUY_STRENGTH_CLIENTCMD_C);
			Click(panel, "StrengthItem_0/Button");
			UseItemClientCmd eat = Read<UseItemClientCmd>(Next(server, ClientCmdFirstNumber.ITEM_CLIENTCMD, item_command.USE_ITEM_CLIENTCMD_C));
			// The dried meat 70 is eaten one at a time.
			Assert.Equal(new uint[] { 70, 1 }, new[] { eat.thisid, (uint)eat.num });
			server.Send(ClientCmdFirstNumber.ITEM_CLIENTCMD, item_command.REFRESH_COUNT_ITEM_CLIENTCMD_S, new RefreshCountItemClientCmd { thisid = 70, num = 1 });
			// The count refresh from 2 to 1 redraws the label without reopening the panel.
			Assert.True(server.Pump(() => "1" == panel.transform.Find("StrengthItem_0/Count").GetComponent<UILabel>().text));
			// 50 stones now equal the refill's cost, so the next click sends the purchase.
			Money(server, MoneyKind.MoneyKind_Real, 50);
			Click(panel, "StrengthItem_2/Button");
			Next(server, ClientCmdFirstNumber.ITEM_CLIENTCMD, item_command.USE_STONE_BUY_STRENGTH_CLIENTCMD_C);
		}
	}

	[Fact]
	public void PlayerInfo_AsksForThePlayer_ShowsTheReply_AndInvitesHimAsAFriend()
	{
		using (ItemServer server = new ItemServer())
		{
			GameObject panel = Load("PlayerInfoPanel");
			// A name clicked in the rank list.
			PlayerInfoPanel.Me.CheckPlayerInfo(77, CheckInfoFrom.CkeckInfo_FromNormal, null);
			Message ask = Next(server, ClientCmdFirstNumber.DATA_CLIENTCMD, player_data_command.WATCH_OTHER_CROSS_DATA_CLIENTCMD_C);
			// The request begins with the id of the player to view, 77.
			Assert.Equal(77u, ask.Reader.ReadUInt32());
			// The server's answer: an offline mage of level 42 in no guild, not my friend.
			ShowMira(server, panel, new BeWatchPlayerDataClientCmd { online = false });
			Label("Mira", panel, "Name");
			Label(Localization.Get("Guild_NoGuild"), panel, "Guild");
			Assert.Equal("head_mage_03", panel.transform.Find("RoleIcon").GetComponent<UISprite>().spriteName);
			Assert.True(panel.transform.Find("OfflineTips").gameObject.activeSelf);
			// For this reply the left button stays hidden, and the right button adds a friend.
			Assert.False(panel.transform.Find("Button/LeftBtn").gameObject.activeSelf);
			Label(Localization.Get("ChatWhisper_AddFriend"), panel, "Button/RightBtn/RightLabel");
			Click(panel, "Button/RightBtn");
			InviteAddFriendClientCmd invite = new InviteAddFriendClientCmd();
			Next(server, ClientCmdFirstNumber.FRIEND_CLIENTCMD, friend_command.INVITE_ADD_FRIEND_CLIENTCMD_C).ReadClass(invite);
			Assert.Equal(77u, invite.fid);
			// The invite carries both the id and the name the reply gave.
			Assert.Equal("Mira", Utf8Util.String(invite.fname));
		}
	}

	[Fact]
	public void PlayerInfo_AGuildedPlayerOffersGuildInvite_AndItsButtonInvitesHim()
	{
		using (ItemServer server = new ItemServer())
		{
			GameObject panel = Load("PlayerInfoPanel");
			PlayerInfoPanel.Me.CheckPlayerInfo(77, CheckInfoFrom.CkeckInfo_FromNormal, null);
			Next(server, ClientCmdFirstNumber.DATA_CLIENTCMD, player_data_command.WATCH_OTHER_CROSS_DATA_CLIENTCMD_C);
			// My guild 5; the state has both the have-guild (2) and the let-out (4) bits.
			ShowMira(server, panel, new BeWatchPlayerDataClientCmd { online = false, guild_id = 5, player_attr_state = 2 | 4 });
			Assert.False(panel.transform.Find("Button/MiddleBtn_0").gameObject.activeSelf);
			Label(Localization.Get("PlayerInfoName_InviteGuild"), panel, "Button/MiddleBtn_1/MiddleRLabel");
			Click(panel, "Button/MiddleBtn_1");
			InviteOrRequestGuildClientCmd invite = new InviteOrRequestGuildClientCmd();
			Next(server, ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.INVITE_OR_REQUEST_PLAYER_GUILD_CLIENTCMD_C).ReadStruct(ref invite);
			// The invite names my guild 5 and the viewed player 77.
			Assert.Equal(new uint[] { 5, 77 }, new[] { invite.des_guild_id, invite.des_player_id });
			// The middle button only invites; no kick-out frame is sent.
			SentNone(server, ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.KICK_OUT_GUILD_CLIENTCMD_C);
		}
	}

	// The server's answer for player 77: Mira, a level 42 mage, shown once the panel opens.
	static void ShowMira(ItemServer server, GameObject panel, BeWatchPlayerDataClientCmd cmd)
	{
		// Role 2 with level 42 is what the panel draws as the mage head icon and level shown in
		// the tests.
		cmd.info = new PlayerInfo { id = 77, role = 2, level = 42, power = 900 };
		Utf8Util.CopyStringToByteArray("Mira", ref cmd.info.name);
		// The status list and three dragon-soul entries are given so that none is null when the
		// frame is sent.
		cmd.map_player_data.status = new uint[0];
		cmd.m_dragon_soul_info = new[] { new DragonSoulInfo(), new DragonSoulInfo(), new DragonSoulInfo() };
		// Pump waits for the reply to show the panel, so callers can read its labels straight
		// away.
		server.Send(ClientCmdFirstNumber.DATA_CLIENTCMD, player_data_command.BEWATCH_PLAYER_DATA_CLIENTCMD_C, cmd);
		Assert.True(server.Pump(() => panel.activeSelf));
	}

	[Fact]
	public void ForgeEffect_TheStrengthenReplyPlaysTheEffect_ThenTheGain()
	{
		using (ItemServer server = new ItemServer())
		{
			server.Send(ClientCmdFirstNumber.ITEM_CLIENTCMD, item_command.ADD_DATA_ITEM_CLIENTCMD_S, Data(51, 2101, PackageSubType.PackageSubType_Equip, 1, new ItemData { Power = 100 }));
			Assert.True(server.Pump(() => TSingleton<ItemManager>.Me.GetItem(51) != null));
			GameObject effect = Load("OperateEquipEffectPanel");
			Open("OperateEquipPanel");
			OperateEquipPanel.Me.OperateThisEquip(51);
			Assert.False(effect.activeSelf);
			// The server raises the knife to level 1, power 150, and reports success.
			server.Send(ClientCmdFirstNumber.ITEM_CLIENTCMD, item_command.REFRESH_DATA_ITEM_CLIENTCMD_S,
				new RefreshDataItemClientCmd { item_thisid = 51, data = Data(51, 2101, PackageSubType.PackageSubType_Equip, 1, new ItemData { Power = 150, StrengLevel = 1 }) });
			server.Send(ClientCmdFirstNumber.ITEM_CLIENTCMD, item_command.REPOND_STRENGTHEN_CLIENTCMD_S, new RepondStrengthenClientCmd { item_thisid = 51, result = true });
			Assert.True(server.Pump(() => effect.activeSelf));
			Assert.True(effect.transform.Find("StrengthEffectRoot").gameObject.activeSelf);
			// The effect plays first; the success text is still hidden until about a second of
			// frames has run.
			Assert.False(effect.transform.Find("SucceedTextEffectMiddle").gameObject.activeSelf);
			// Frames(1.1f) runs about 22 steps, past the point where the success text shows and
			// the failure text stays hidden.
			Frames(1.1f);
			Assert.True(effect.transform.Find("SucceedTextEffectMiddle").gameObject.activeSelf);
			Assert.False(effect.transform.Find("FailedTextEffectMiddle").gameObject.activeSelf);
		}
	}

	[Fact]
	public void MonthCardOffer_ShowsItsGiftsAndGold_AndPayingAsksForItsOrder()
	{
		using (ItemServer server = new ItemServer())
		{
			GameObject offer = Open("FirstCharge2Panel");
			// The three counts are the offer's fixed gifts and gold, read before any server frame.
			Label("3", offer, "Background/Item/Item_0/Count");
			Label("5", offer, "Background/Item/Item_1/Count");
			Label("2000", offer, "Background/Item/Item_2/Count");
			Click(offer, "PayButton");
			GetChargeOrderNumber order = Read<GetChargeOrderNumber>(Next(server, ClientCmdFirstNumber.CHARGE_CLIENTCMD, charge_command.GET_CHARGE_ORDER_NUMBER_C));
			// The order is asked for the offer's own product id.
			Assert.Equal((uint)FirstCharge2.FIRST_CHARGE2_GIFT, order.product_id);
		}
	}

	[Fact]
	public void SkillReset_NeedsTheScrollsItCosts_AndTheReplyRedrawsTheLevels()
	{
		using (ItemServer server = new ItemServer())
		{
			server.Send(ClientCmdFirstNumber.SKILL_CLIENTCMD, skill_command.REFRSH_SKILL_SKILL_CLIENTCMD_S, Skills(2, 111, 2));
			Assert.True(server.Pump(() => MainPlayerSkillComponent.GetSkillData(111) != null));
			GameObject fastGot = Load("ItemFastGotPanel");
			GameObject panel = Open("SkillPanel");
			Next(server, ClientCmdFirstNumber.SKILL_CLIENTCMD, skill_command.GET_RESET_SKILL_LEVEL_COST_CLIENTCMD_C);
			// The reset costs two of item 30001; the bag receives only one of them.
			server.Send(ClientCmdFirstNumber.SKILL_CLIENTCMD, skill_command.RET_RESET_SKILL_LEVEL_COST_CLIENTCMD_S, new RetResetSkillLevelCost { item_id = 30001, item_num = 2 });
			server.Send(ClientCmdFirstNumber.ITEM_CLIENTCMD, item_command.ADD_DATA_ITEM_CLIENTCMD_S, ItemServer.Item(80, 30001, 1, PackageSubType.PackageSubType_Common, 0));
			Assert.True(server.Pump(() => TSingleton<ItemManager>.Me.GetItem(80) != null));
			Click(panel, "Role_EquipSkill/SkillInfoPage/ResetButton");
			Transform reset = panel.transform.Find("Role_ResetSkill");
			Assert.True(reset.gameObject.activeSelf);
			// The use count starts with the [C32900] colour tag while one scroll is held against
			// the two it costs.
			Assert.StartsWith("[C32900]", reset.Find("UseNum").GetComponent<UILabel>().text);
			// One scroll of the two it costs: the ways to get them show and nothing leaves.
			Click(panel, "Role_ResetSkill/SureButton");
			Label("Forget scroll " + Localization.Get("Text_FetchWay"), fastGot, "Title");
			SentNone(server, ClientCmdFirstNumber.SKILL_CLIENTCMD, skill_command.RESET_SKILL_LEVEL_CLIENTCMD_C);
			// The stack grows to two, meeting the cost, so the next Sure click sends the reset.
			server.Send(ClientCmdFirstNumber.ITEM_CLIENTCMD, item_command.REFRESH_COUNT_ITEM_CLIENTCMD_S, new RefreshCountItemClientCmd { thisid = 80, num = 2 });
			Assert.True(server.Pump(() => 2 == TSingleton<ItemManager>.Me.GetItemCount(30001, PackageSubType.PackageSubType_Common)));
			Click(panel, "Role_ResetSkill/SureButton");
			Next(server, ClientCmdFirstNumber.SKILL_CLIENTCMD, skill_command.RESET_SKILL_LEVEL_CLIENTCMD_C);
			// The reset reply brings skill 111 back from level 2 to level 1, which the panel
			// redraws.
			server.Send(ClientCmdFirstNumber.SKILL_CLIENTCMD, skill_command.REFRSH_SKILL_SKILL_CLIENTCMD_S, Skills(2, 111, 1));
			Assert.True(server.Pump(() => "1" == panel.transform.Find("Role_EquipSkill/SkillInfos/Current/CurLevel").GetComponent<UILabel>().text));
		}
	}
}
