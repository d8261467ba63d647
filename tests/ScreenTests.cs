/*
 * Runs the client's item, equipment, dragon soul, shop, mall, VIP and charge screens under xUnit
 * against a loopback ItemServer. Each test uses the same steps: Send queues a server frame, Pump
 * dispatches frames until a condition holds, UICamera.Notify clicks a control, and Read returns
 * the next frame the client sent. A throw from Read counts as the client having sent nothing.
 * Money, Equip, Bag and Souls put the client into a known state first, and Next and SentNone
 * filter the frames when a panel sends more than the one checked. Tests in the "UnityPlayer"
 * collection run one at a time.
 */
using System;
using System.IO;
using Network;
using UnityEngine;
using Xunit;

// Screens of items, equipment, dragon souls and shops: the panel manager of the running game makes
// the panels, a panel takes its layout from Assets/StreamingAssets/ui, a click sends the request
// the panel filled in to the game server's side (a loopback peer, ItemServer), and the server's
// replies go back through the client's dispatch.
[Collection("UnityPlayer")]
public class ScreenTests : IDisposable
{
	/// <summary>
	/// Parent for every layout loaded here, reached through UIRootPanel. Open and Load pass it to
	/// PanelLayout, so every panel's GameObject hangs under this one object.
	/// </summary>
	readonly GameObject m_UICamera;

	/// <summary>
	/// xUnit makes a new instance for each test, so this setup runs before every test, and Dispose
	/// runs after it.
	/// </summary>
	public ScreenTests()
	{
		// Reset is also called in Dispose, so every test starts and ends with it, even after an
		// earlier test has failed partway.
		UnityPlayer.Reset();
		TSingletonX<UtilGlobalEvent>.CreateSingleton();
		// The network manager is created only once and is reused by later tests.
		if (NetworkManager.Me == null)
			NetworkManager.Create();
		// ItemManager is reached through a static singleton that outlives the test instance, so
		// any items an earlier test left behind are cleared here.
		TSingleton<ItemManager>.Me.ClearAllItem();
		// The tables as RCD reads them in the editor: ../editordata/csv/ from the streaming assets.
		string cwd = Directory.GetCurrentDirectory();
		// LoadAllTextFile reads its tables by relative path. The try/finally puts the working
		// directory back even if loading throws, so no later path lookup in the process runs from
		// the streaming assets folder.
		Directory.SetCurrentDirectory(Application.streamingAssetsPath);
		try { RCD.LoadAllTextFile(); }
		finally { Directory.SetCurrentDirectory(cwd); }
		// UIRootPanel carries the BackgroundWorker and is the parent of both the camera root and
		// the PanelManager, so a single root holds every panel.
		GameObject root = new GameObject("UIRootPanel");
		root.AddComponent<BackgroundWorker>();
		m_UICamera = new GameObject("UICameraRoot");
		m_UICamera.transform.parent = root.transform;
		// The login panels (BroadcastPanel among them) come first, as in the running program.
		PanelManager panels = root.AddComponent<PanelManager>();
		// AddRunningPanels follows the login panels, and GetPanel can then find any screen these
		// tests open by its name.
		panels.AddLoginPanels();
		panels.AddRunningPanels();

		// Removes any entity 1 left over from an earlier test, so the main player built below is
		// the only entity with that id.
		EntityManager.Me.RemoveEntity(1);
		GameObject player = new GameObject("MainPlayer");
		player.AddComponent<EntityPropertyContainer>();
		EntityBaseComponent entity = player.AddComponent<EntityBaseComponent>();
		player.AddComponent<MainPlayerBaseComponent>();
		// All three components are added before PreInitEntity, and the id and properties are set
		// after it.
		EntityUtil.PreInitEntity(player);
		entity.set_entityid(1);
		// Level 30 is relied on later. The equip test drops it to 0 and raises it back to 30, and
		// the dragon soul slot that opens at level 40 stays closed.
		entity.SetAddProperty("Level", 30u);
		// Makes entity 1 the main player, so GetPlayerComponent in Bag and in the equip test
		// returns this object's components.
		EntityManager.Me.SetMainPlayer(1);
	}

	/// <summary>
	/// Removes the main player, then resets the player. Each ItemServer is disposed by its own
	/// using block inside the test.
	/// </summary>
	public void Dispose()
	{
		EntityManager.Me.RemoveEntity(1);
		UnityPlayer.Reset();
	}

	/// <summary>
	/// Open shows the panel and steps the player by 0.05 seconds, so the panel has drawn its
	/// content before the test reads labels.
	/// </summary>
	GameObject Open(string panel) { return PanelLayout.Open(m_UICamera, panel); }

	/// <summary>
	/// Load attaches the layout but does not show it. It serves a panel that must exist but stay
	/// hidden (TokenMoneyPanel, VipPanel), or the HUD, whose GameObject the test activates itself.
	/// </summary>
	GameObject Load(string panel) { return PanelLayout.Load(m_UICamera, panel); }

	/// <summary>
	/// Sends a money refresh and pumps until ItemManager reports exactly num. Because it waits for
	/// equality, it can lower the amount as well as raise it: the mall test goes from 40 to 100 and
	/// then to 99.
	/// </summary>
	static void Money(ItemServer server, MoneyKind kind, ulong num)
	{
		server.Send(ClientCmdFirstNumber.ITEM_CLIENTCMD, item_command.REFRESH_MONEY_ITEM_CLIENTCMD_S, new RefreshMoneyItemClientCmd { num = num, money_kind = (byte)kind });
		Assert.True(server.Pump(() => TSingleton<ItemManager>.Me.GetMoney(kind) == num));
	}

	/// <summary>
	/// Reads a frame's body into a command struct, for example
	/// Read&lt;BuyClientCmd&gt;(server.Read()).
	/// </summary>
	static T Read<T>(Message msg) where T : new() { return PanelLayout.Read<T>(msg); }

	/// <summary>
	/// With 1000 held, goods 7, priced 300 on the first tab, can be bought, and the request carries
	/// shop 1, goods 7 and a count of 1.
	/// </summary>
	[Fact]
	public void Shop_BuyingAGood_SendsTheShopAndGoodsIds()
	{
		using (ItemServer server = new ItemServer())
		{
			Money(server, MoneyKind.MoneyKind_Normal, 1000);
			GameObject shop = Open("ShopPanel");
			Transform good = shop.transform.Find("ScrollView/SelectContent/ItemButton_7");
			Assert.Equal("300", good.Find("ItemPrice").GetComponent<UILabel>().text);
			// Clicks are passed straight to the button as an OnClick message, the way NGUI's
			// camera sends them, so no input system is involved.
			UICamera.Notify(good.Find("BuyButton").gameObject, "OnClick", null);
			BuyClientCmd cmd = Read<BuyClientCmd>(server.Read());
			Assert.Equal((ushort)1, cmd.shop_id);
			Assert.Equal(7u, cmd.goods_id);
			Assert.Equal(1u, cmd.item_num);
			// The layout's second tab lists its own goods.
			UICamera.Notify(shop.transform.Find("Button_2").gameObject, "OnClick", null);
			Assert.Equal("500", shop.transform.Find("ScrollView/SelectContent/ItemButton_9/ItemPrice").GetComponent<UILabel>().text);
		}
	}

	/// <summary>
	/// 299 is one short of the 300 price, so the click must not produce a frame.
	/// </summary>
	[Fact]
	public void Shop_TooLittleMoney_SendsNothing()
	{
		using (ItemServer server = new ItemServer())
		{
			Money(server, MoneyKind.MoneyKind_Normal, 299);
			GameObject shop = Open("ShopPanel");
			UICamera.Notify(shop.transform.Find("ScrollView/SelectContent/ItemButton_7/BuyButton").gameObject, "OnClick", null);
			// Read throwing means the client queued no frame at all.
			Assert.ThrowsAny<SystemException>(() => server.Read());
		}
	}
	// The client is given equipment 51 (a knife at strength level 0) and opens it on the strengthen tab.
	static OperateEquipPanel Equip(ItemServer server)
	{
		// Sends the equipment as a new item in the equip package.
		server.Send(ClientCmdFirstNumber.ITEM_CLIENTCMD, item_command.ADD_DATA_ITEM_CLIENTCMD_S,
			ItemServer.Item(51, 2101, 1, PackageSubType.PackageSubType_Equip, 1));
		// Waits until the add has been dispatched, so that OperateThisEquip can find item 51.
		// Callers open OperateEquipPanel before calling this.
		Assert.True(server.Pump(() => TSingleton<ItemManager>.Me.GetItem(51) != null));
		// Chooses item 51 on the panel already opened, and the panel then shows its strengthen
		// tab.
		OperateEquipPanel.Me.OperateThisEquip(51);
		return OperateEquipPanel.Me;
	}

	/// <summary>
	/// With 1000 gold held, the strengthen tab shows a cost of 500 and the next level as Lv1, and
	/// the click sends item 51's id.
	/// </summary>
	[Fact]
	public void Strengthen_SendsTheItemsThisId()
	{
		using (ItemServer server = new ItemServer())
		{
			Money(server, MoneyKind.MoneyKind_Normal, 1000);
			GameObject panel = Open("OperateEquipPanel");
			Equip(server);
			Assert.Equal("500", panel.transform.Find("SubPanelStrength/GoldText").GetComponent<UILabel>().text);
			Assert.Equal("Lv1", panel.transform.Find("SubPanelStrength/EquipItemTips_strength/Intensify").GetComponent<UILabel>().text);
			UICamera.Notify(panel.transform.Find("SubPanelStrength/StrengthenButton").gameObject, "OnClick", null);
			Message sent = server.Read();
			// The second command byte is checked as a number, and the body is then read as
			// RequestStrengthenClientCmd.
			Assert.Equal((byte)37, sent.m_second);
			Assert.Equal(51u, Read<RequestStrengthenClientCmd>(sent).item_thisid);
		}
	}

	/// <summary>
	/// 499 is one short of the 500 the strengthen tab shows, so nothing is sent.
	/// </summary>
	[Fact]
	public void Strengthen_TooLittleGold_SendsNothing()
	{
		using (ItemServer server = new ItemServer())
		{
			Money(server, MoneyKind.MoneyKind_Normal, 499);
			GameObject panel = Open("OperateEquipPanel");
			Equip(server);
			UICamera.Notify(panel.transform.Find("SubPanelStrength/StrengthenButton").gameObject, "OnClick", null);
			Assert.ThrowsAny<SystemException>(() => server.Read());
		}
	}
	/// <summary>
	/// The dragon soul reply raises DragonSoulInfoChanged with the reply's type and the ids of the
	/// souls it carried, here just soul 9.
	/// </summary>
	[Fact]
	public void DragonSoulInfoReply_TellsTheScreensWhichSoulsChanged()
	{
		RetDragonSoulInfoClientCmd cmd = new RetDragonSoulInfoClientCmd { flag = (uint)DragonSoulInfoType.GetDragonSoulInfoType_All, num = 1 };
		cmd.info = new[] { new DragonSoulInfo { this_id = 9, base_id = 301, level = 5, quality = 2, attack = 70, hp = 600 } };
		EventArgument<DragonSoulInfoType, System.Collections.Generic.List<ushort>> changed = null;
		// The handler is registered before the frame is sent, so the event cannot fire before
		// anyone is listening. changed stays null until it fires, which is what the pump waits on.
		UtilGlobalEvent._RegisterEvent(GlobalEvent.DragonSoulInfoChanged, arg => changed = arg as EventArgument<DragonSoulInfoType, System.Collections.Generic.List<ushort>>);
		using (ItemServer server = new ItemServer())
		{
			server.Send(ClientCmdFirstNumber.DRAGON_SOUL_CLIENTCMD, dragon_soul_command.RET_INFO_DRAGON_SOUL_CLIENTCMD_S, cmd);
			Assert.True(server.Pump(() => changed != null));
		}
		// Checked after the using block has disposed the server, and changed holds what the
		// handler caught.
		Assert.Equal(DragonSoulInfoType.GetDragonSoulInfoType_All, changed.arg1);
		Assert.Equal(new ushort[] { 9 }, changed.arg2.ToArray());
	}
	/// <summary>
	/// Item 61, two of base 3001, is the material the DaMo tab counts. As the Fumo test shows, the
	/// label reads cost/held, so 2/2 in white means enough.
	/// </summary>
	[Fact]
	public void Damo_OnItsTab_SendsTheItemsThisId()
	{
		using (ItemServer server = new ItemServer())
		{
			server.Send(ClientCmdFirstNumber.ITEM_CLIENTCMD, item_command.ADD_DATA_ITEM_CLIENTCMD_S,
				ItemServer.Item(61, 3001, 2, PackageSubType.PackageSubType_Common, 0));
			GameObject panel = Open("OperateEquipPanel");
			Equip(server);
			// Button_2 switches to the DaMo tab, which must be active before its labels are read.
			UICamera.Notify(panel.transform.Find("Buttons/Button_2").gameObject, "OnClick", null);
			Assert.True(panel.transform.Find("SubPanelDaMo").gameObject.activeSelf);
			Assert.Equal("[FFFFFF]2/2", panel.transform.Find("SubPanelDaMo/ItemNum").GetComponent<UILabel>().text);
			UICamera.Notify(panel.transform.Find("SubPanelDaMo/DaMoButton").gameObject, "OnClick", null);
			Message sent = server.Read();
			// The frame is a DaMo request for the equipment chosen in Equip, not for the material.
			Assert.Equal(item_command.REQUST_DAMO_CLIENTCMD_C, sent.m_second);
			Assert.Equal(51u, Read<RequestDamoClientCmd>(sent).item_thisid);
		}
	}

	/// <summary>
	/// Item 52 shares base 2101 with the chosen knife and sits in the common bag. That makes it the
	/// only candidate AutoSet can place in the first material slot.
	/// </summary>
	[Fact]
	public void Jinjie_SendsTheMaterialsChosen_AndTheReplyRedrawsTheTab()
	{
		using (ItemServer server = new ItemServer())
		{
			server.Send(ClientCmdFirstNumber.ITEM_CLIENTCMD, item_command.ADD_DATA_ITEM_CLIENTCMD_S,
				ItemServer.Item(52, 2101, 1, PackageSubType.PackageSubType_Common, 0));
			GameObject panel = Open("OperateEquipPanel");
			Equip(server);
			// Button_1 switches to the quality tab.
			UICamera.Notify(panel.transform.Find("Buttons/Button_1").gameObject, "OnClick", null);
			Transform tab = panel.transform.Find("SubPanelUpQuality");
			Assert.True(tab.gameObject.activeSelf);
			// No material chosen: nothing leaves.
			UICamera.Notify(tab.Find("UpQualityButton").gameObject, "OnClick", null);
			Assert.ThrowsAny<SystemException>(() => server.Read());
			// AutoSet fills the slot, and the slot's grid turns active.
			UICamera.Notify(tab.Find("AutoSetButton").gameObject, "OnClick", null);
			Assert.True(tab.Find("Materials/Material_0/PackageBagGrid").gameObject.activeSelf);
			UICamera.Notify(tab.Find("UpQualityButton").gameObject, "OnClick", null);
			Message sent = server.Read();
			Assert.Equal(item_command.REQUST_JINJIE_CLIENTCMD_C, sent.m_second);
			// The body is read as raw uints: the item's id, then 1, then the chosen material's id
			// 52.
			Assert.Equal(new uint[] { 51, 1, 52 }, new[] { sent.Reader.ReadUInt32(), sent.Reader.ReadUInt32(), sent.Reader.ReadUInt32() });
			// The server puts 40 exp on the item, removes the material and reports success.
			server.Send(ClientCmdFirstNumber.ITEM_CLIENTCMD, item_command.REFRESH_DATA_ITEM_CLIENTCMD_S,
				new RefreshDataItemClientCmd { item_thisid = 51, data = Data(51, 2101, new ItemData { QualityExp = 40 }) });
			// Three replies are sent in order: new data with QualityExp 40, removal of the
			// material, then the success report. The pump waits until the tab reads 40/100.
			server.Send(ClientCmdFirstNumber.ITEM_CLIENTCMD, item_command.REMOVE_DATA_ITEM_CLIENTCMD_CS, new RemoveDataItemClientCmd { thisid = 52 });
			server.Send(ClientCmdFirstNumber.ITEM_CLIENTCMD, item_command.REPOND_JINJIE_CLIENTCMD_S, new RepondJinjieClientCmd { item_thisid = 51, result = true });
			Assert.True(server.Pump(() => "40/100" == tab.Find("Exp_Label").GetComponent<UILabel>().text));
			// Once material 52 has been removed, its slot's grid is hidden again.
			Assert.False(tab.Find("Materials/Material_0/PackageBagGrid").gameObject.activeSelf);
		}
	}

	// An item of the server's form holding the given data, worn.
	static ItemSerialize Data(uint thisId, uint baseId, ItemData data)
	{
		// The item's base data is copied from ItemServer.Item, so that the serialized item carries
		// the same ids, count and package as an added item. The given ItemData is changed in
		// place.
		data.item_base = ItemServer.Item(thisId, baseId, 1, PackageSubType.PackageSubType_Equip, 1).base_data;
		ItemSerialize wire = new ItemSerialize();
		data.Serialize(wire);
		return wire;
	}

	/// <summary>
	/// Stone 62 (base 3002, one held) pays for enchanting. The attribute values are in tenths of a
	/// percent: 57 shows as +5.7% and 30 as +3.0%.
	/// </summary>
	[Fact]
	public void Fumo_SendsTheLockedAttribute_WhenTheStonesSuffice_AndTheReplyRedrawsTheRest()
	{
		using (ItemServer server = new ItemServer())
		{
			server.Send(ClientCmdFirstNumber.ITEM_CLIENTCMD, item_command.ADD_DATA_ITEM_CLIENTCMD_S,
				ItemServer.Item(62, 3002, 1, PackageSubType.PackageSubType_Common, 0));
			// A sword of quality 2 (two attribute slots) with one attribute, attack +5.7%.
			server.Send(ClientCmdFirstNumber.ITEM_CLIENTCMD, item_command.ADD_DATA_ITEM_CLIENTCMD_S, Data(53, 2102, new ItemData { AttackPer = 57 }));
			// Both items must have arrived before OperateThisEquip(53) is called on the panel
			// opened next.
			Assert.True(server.Pump(() => TSingleton<ItemManager>.Me.GetItem(53) != null && TSingleton<ItemManager>.Me.GetItem(62) != null));
			GameObject panel = Open("OperateEquipPanel");
			OperateEquipPanel.Me.OperateThisEquip(53);
			// Button_3 switches to the FuMo tab.
			UICamera.Notify(panel.transform.Find("Buttons/Button_3").gameObject, "OnClick", null);
			Transform tab = panel.transform.Find("SubPanelFuMo");
			Assert.EndsWith("+5.7%", tab.Find("FuMoEquipProperty/PropertyValue_0").GetComponent<UILabel>().text);
			Assert.Equal("[FFFFFF]1/1", tab.Find("ItemNum").GetComponent<UILabel>().text);
			// Locking the attack costs two stones more: one stone does not do.
			UICamera.Notify(tab.Find("FuMoEquipProperty/RandomProperty_0/PropertyState_0").gameObject, "OnClick", null);
			Assert.Equal("[C32900]3/1", tab.Find("ItemNum").GetComponent<UILabel>().text);
			UICamera.Notify(tab.Find("FuMoButton").gameObject, "OnClick", null);
			Assert.ThrowsAny<SystemException>(() => server.Read());
			// Raising the stone count to 3 makes the cost of 3 payable, and GetItemCount confirms
			// it before the click.
			server.Send(ClientCmdFirstNumber.ITEM_CLIENTCMD, item_command.REFRESH_COUNT_ITEM_CLIENTCMD_S, new RefreshCountItemClientCmd { thisid = 62, num = 3 });
			Assert.True(server.Pump(() => 3 == TSingleton<ItemManager>.Me.GetItemCount(3002, PackageSubType.PackageSubType_Common)));
			UICamera.Notify(tab.Find("FuMoButton").gameObject, "OnClick", null);
			Message sent = server.Read();
			Assert.Equal(item_command.REQUST_FUMO_CLIENTCMD_C, sent.m_second);
			// The body is the item's id, then 1, then the index of the locked attribute, which is
			// looked up by name with GetAttributeIdx.
			Assert.Equal(new uint[] { 53, 1, (uint)item_attribute.GetAttributeIdx("AttackPer") }, new[] { sent.Reader.ReadUInt32(), sent.Reader.ReadUInt32(), sent.Reader.ReadUInt32() });
			// The server keeps the locked attack and rolls hp +3.0% into the other slot.
			server.Send(ClientCmdFirstNumber.ITEM_CLIENTCMD, item_command.REFRESH_DATA_ITEM_CLIENTCMD_S,
				new RefreshDataItemClientCmd { item_thisid = 53, data = Data(53, 2102, new ItemData { AttackPer = 57, HpMaxPer = 30 }) });
			server.Send(ClientCmdFirstNumber.ITEM_CLIENTCMD, item_command.REPOND_FUMO_CLIENTCMD_S, new RepondFumoClientCmd { item_thisid = 53, result = true });
			// The pump waits until the second attribute row shows +3.0%, taken from HpMaxPer 30.
			Assert.True(server.Pump(() => tab.Find("FuMoEquipProperty/PropertyValue_1").GetComponent<UILabel>().text.EndsWith("+3.0%")));
			// After the redraw, the lock toggle on the first attribute shows the button_04 sprite.
			Assert.Equal("button_04", tab.Find("FuMoEquipProperty/RandomProperty_0/PropertyState_0").GetComponent<UISprite>().spriteName);
		}
	}

	// The bag of ten grids holding item 71 (by default three potions), shown on the character panel's
	// package tab; the tips panel is loaded. Returns the item's grid.
	Transform Bag(ItemServer server, uint baseId = 1001, uint num = 3)
	{
		// The player's CurrentExp is set to 0 before the character panel opens.
		EntityManager.Me.GetPlayerComponent<EntityBaseComponent>().SetAddProperty("CurrentExp", 0u);
		// Opens 10 grids of a possible 40. With item 71 as the only item, the package label reads
		// 1/10.
		server.Send(ClientCmdFirstNumber.PACKAGE_CLIENTCMD, package_command.SET_PACKAGE_GRID_PACKAGE_CLIENTCMD_S, new SetPackageGridPackageClientCmd { pack_type = 3, num = 10, max_num = 40 });
		server.Send(ClientCmdFirstNumber.ITEM_CLIENTCMD, item_command.ADD_DATA_ITEM_CLIENTCMD_S, ItemServer.Item(71, baseId, num, PackageSubType.PackageSubType_Common, 0));
		Assert.True(server.Pump(() => TSingleton<ItemManager>.Me.GetItem(71) != null));
		// The tips panel is opened first, so a click on a grid has a tips layout to show.
		Open("ToolTipPanel");
		GameObject character = Open("CharacterPanel");
		// Switches the character panel to its package tab, where the grid count and the bag
		// content are drawn.
		CharacterPanel.Me.ShowRolePackage();
		Assert.Equal("1/10", character.transform.Find("RoleSubPanel/Role_Package/UseNumber").GetComponent<UILabel>().text);
		// Item 71 is the only item in the bag, so the first child of the bag content is its grid.
		return character.transform.Find("RoleSubPanel/ItemPackageContainer/PackageBag/PackageBagContent").GetChild(0);
	}

	/// <summary>
	/// Using one potion sends item 71 with a count of 1. A count reply of 2 then redraws the grid's
	/// Count label.
	/// </summary>
	[Fact]
	public void Bag_UsingAPotionFromItsTips_SendsOne_AndTheCountReplyRedrawsTheGrid()
	{
		using (ItemServer server = new ItemServer())
		{
			Transform potion = Bag(server);
			UICamera.Notify(potion.gameObject, "OnClick", null);
			// Clicking a common item shows the CommonItem variant of the tips, so the test looks
			// under that path.
			Transform tips = ToolTipPanel.Me.gameObject.transform.Find("ShowTipsRoot/ShowTipsType_CommonItem");
			Assert.True(tips.gameObject.activeInHierarchy);
			Assert.EndsWith("Potion", tips.Find("ItemName").GetComponent<UILabel>().text);
			UICamera.Notify(tips.Find("OpUseOneButton").gameObject, "OnClick", null);
			Message sent = server.Read();
			Assert.Equal(item_command.USE_ITEM_CLIENTCMD_C, sent.m_second);
			UseItemClientCmd use = Read<UseItemClientCmd>(sent);
			Assert.Equal(new uint[] { 71, 1 }, new[] { use.thisid, use.num });
			server.Send(ClientCmdFirstNumber.ITEM_CLIENTCMD, item_command.REFRESH_COUNT_ITEM_CLIENTCMD_S, new RefreshCountItemClientCmd { thisid = 71, num = 2 });
			// Only the count reply changes the label, so the check passes only once the reply has
			// been dispatched.
			Assert.True(server.Pump(() => "2" == potion.Find("Count").GetComponent<UILabel>().text));
		}
	}

	/// <summary>
	/// Knife 51 is worn and sword 71 (base 2102) sits in the bag. The tips show both names side by
	/// side.
	/// </summary>
	[Fact]
	public void Bag_EquippingFromTheTips_NeedsTheItemsLevel_SwapsWithTheWornOne_AndTheReplyMovesBoth()
	{
		using (ItemServer server = new ItemServer())
		{
			server.Send(ClientCmdFirstNumber.ITEM_CLIENTCMD, item_command.ADD_DATA_ITEM_CLIENTCMD_S, ItemServer.Item(51, 2101, 1, PackageSubType.PackageSubType_Equip, 1));
			Transform sword = Bag(server, 2102, 1);
			UICamera.Notify(sword.gameObject, "OnClick", null);
			Transform tips = ToolTipPanel.Me.gameObject.transform.Find("ShowTipsRoot/ShowTipsType_Equip");
			Assert.EndsWith("Sword", tips.Find("LayoutTable/EquipItemTips_select/ItemName").GetComponent<UILabel>().text);
			Assert.EndsWith("Knife", tips.Find("LayoutTable/EquipItemTips_equiped/ItemName").GetComponent<UILabel>().text);
			EntityBaseComponent player = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
			// At level 0 the sword cannot be equipped, so the click sends nothing. At level 30 it
			// is allowed.
			player.SetAddProperty("Level", 0u);
			UICamera.Notify(tips.Find("OperateButtonLayoutTable/OperateBtn").gameObject, "OnClick", null);
			Assert.ThrowsAny<SystemException>(() => server.Read());
			player.SetAddProperty("Level", 30u);
			UICamera.Notify(tips.Find("OperateButtonLayoutTable/OperateBtn").gameObject, "OnClick", null);
			Message sent = server.Read();
			Assert.Equal(item_command.SWAP_ITEM_CLIENTCMD_CS, sent.m_second);
			SwapItemClientCmd swap = Read<SwapItemClientCmd>(sent);
			// The swap names the bag item as source and the worn knife as destination, and the
			// destination position lies in the equip package.
			Assert.Equal(new uint[] { 71, 51 }, new[] { swap.src_thisid, swap.dest_thisid });
			Assert.Equal((byte)PackageSubType.PackageSubType_Equip, swap.dest_pos.z);
			// The server puts the sword on and the knife in the bag.
			SwapItemClientCmd done = new SwapItemClientCmd { src_thisid = 71, dest_thisid = 51, src_pos = swap.dest_pos, dest_pos = swap.src_pos };
			server.Send(ClientCmdFirstNumber.ITEM_CLIENTCMD, item_command.SWAP_ITEM_CLIENTCMD_CS, done);
			Assert.True(server.Pump(() => PackageSubType.PackageSubType_Equip == TSingleton<ItemManager>.Me.GetItem(71).GetPackageSubType()));
			Assert.Equal(PackageSubType.PackageSubType_Common, TSingleton<ItemManager>.Me.GetItem(51).GetPackageSubType());
		}
	}

	/// <summary>
	/// Selling sends the whole stack of 3, not 1, and it goes out under the shop command group, not
	/// the item group.
	/// </summary>
	[Fact]
	public void Bag_SellingFromTheTips_SendsTheWholeStack_AndTheRemoveReplyEmptiesTheGrid()
	{
		using (ItemServer server = new ItemServer())
		{
			Transform potion = Bag(server);
			UICamera.Notify(potion.gameObject, "OnClick", null);
			UICamera.Notify(ToolTipPanel.Me.gameObject.transform.Find("ShowTipsRoot/ShowTipsType_CommonItem/SaleButton").gameObject, "OnClick", null);
			Message sent = server.Read();
			Assert.Equal(ClientCmdFirstNumber.SHOP_CLIENTCMD, (ClientCmdFirstNumber)sent.m_first);
			SellClientCmd sell = Read<SellClientCmd>(sent);
			Assert.Equal(new uint[] { 71, 3 }, new[] { sell.thisid, sell.num });
			server.Send(ClientCmdFirstNumber.ITEM_CLIENTCMD, item_command.REMOVE_DATA_ITEM_CLIENTCMD_CS, new RemoveDataItemClientCmd { thisid = 71 });
			// Removing 71 leaves no item in the 10 grids, so the package label falls to 0/10.
			Assert.True(server.Pump(() => "0/10" == CharacterPanel.Me.gameObject.transform.Find("RoleSubPanel/Role_Package/UseNumber").GetComponent<UILabel>().text));
		}
	}

	// The client holds dragon soul 9 (Azure, level 5), none worn, and shows the soul list.
	GameObject Souls(ItemServer server)
	{
		// The same single soul, 9, that the dragon soul reply test uses.
		RetDragonSoulInfoClientCmd all = new RetDragonSoulInfoClientCmd { flag = (uint)DragonSoulInfoType.GetDragonSoulInfoType_All, num = 1 };
		all.info = new[] { new DragonSoulInfo { this_id = 9, base_id = 301, level = 5, quality = 2, attack = 70, hp = 600 } };
		bool told = false;
		// Waits for the event rather than for a label, because the list panel is opened only after
		// the souls are known.
		UtilGlobalEvent._RegisterEvent(GlobalEvent.DragonSoulInfoChanged, arg => told = true);
		server.Send(ClientCmdFirstNumber.DRAGON_SOUL_CLIENTCMD, dragon_soul_command.RET_INFO_DRAGON_SOUL_CLIENTCMD_S, all);
		Assert.True(server.Pump(() => told));
		// ItemCursorPanel is opened before the list, so it is present when souls are dragged.
		Open("ItemCursorPanel");
		return Open("DragonSoulListPanel");
	}

	// A drag of one object onto another, as NGUI's camera reports it.
	static void Drag(GameObject what, GameObject onto)
	{
		// The order matches what NGUI's camera reports: the drag starts, the drop names target
		// then dragged object, and the drag ends.
		UICamera.onDragStart(what);
		UICamera.onDrop(onto, what);
		UICamera.onDragEnd(what);
	}

	/// <summary>
	/// The soul shown at level 5 can be dropped on the open first slot but not on the third.
	/// </summary>
	[Fact]
	public void DragonSouls_DroppingASoulOnAnOpenSlot_SendsEquip_AndTheSlotReplyShowsIt()
	{
		using (ItemServer server = new ItemServer())
		{
			GameObject list = Souls(server);
			GameObject soul = list.transform.Find("ListPanelRoot/DragonSoulListClipPanel/TableParent/DragonSoulGrid_0").gameObject;
			Assert.Equal("Lv5", soul.transform.Find("Level").GetComponent<UILabel>().text);
			Transform slots = list.transform.Find("ListPanelRoot/DragonEquipPackage");
			// The third slot opens at level 40: the level 30 player's drop there sends nothing.
			Drag(soul, slots.Find("Position_2").gameObject);
			Assert.ThrowsAny<SystemException>(() => server.Read());
			Drag(soul, slots.Find("Position_0").gameObject);
			Message sent = server.Read();
			// The second command byte is checked as a number, and the body then gives slot index 0
			// and soul id 9.
			Assert.Equal((byte)5, sent.m_second);
			EquipDragonSoulInfoClientCmd equip = Read<EquipDragonSoulInfoClientCmd>(sent);
			Assert.Equal(0, equip.index);
			Assert.Equal((ushort)9, equip.id);
			// An UpdateSlot reply with cur_dragon_sourl_1 set to 9 fills Position_0, where the
			// soul's name then appears.
			server.Send(ClientCmdFirstNumber.DRAGON_SOUL_CLIENTCMD, dragon_soul_command.RET_INFO_DRAGON_SOUL_CLIENTCMD_S, new RetDragonSoulInfoClientCmd { flag = (uint)DragonSoulInfoType.GetDragonSoulInfoType_UpdateSlot, cur_dragon_sourl_1 = 9 });
			Assert.True(server.Pump(() => "Azure" == slots.Find("Position_0/StarNum/Name").GetComponent<UILabel>().text));
		}
	}

	/// <summary>
	/// Selecting the soul shows its quality block at 0/20. Feeding needs a crystal (base 3003) in
	/// the bag.
	/// </summary>
	[Fact]
	public void DragonSoulQuality_FeedingACrystal_SendsIt_WhenOneIsHeld_AndTheReplyRedrawsTheExp()
	{
		using (ItemServer server = new ItemServer())
		{
			GameObject list = Souls(server);
			UICamera.Notify(list.transform.Find("ListPanelRoot/DragonSoulListClipPanel/TableParent/DragonSoulGrid_0").gameObject, "OnClick", null);
			Transform quality = list.transform.Find("CurrDragonSoulRoot/DragonBaseInfoRoot/DragonSoulQuality");
			Assert.True(quality.gameObject.activeInHierarchy);
			Assert.Equal("0/20", quality.Find("DragonSoulQualityExp").GetComponent<UILabel>().text);
			// No crystal held: nothing leaves.
			UICamera.Notify(quality.Find("FeedButton").gameObject, "OnClick", null);
			Assert.ThrowsAny<SystemException>(() => server.Read());
			server.Send(ClientCmdFirstNumber.ITEM_CLIENTCMD, item_command.ADD_DATA_ITEM_CLIENTCMD_S, ItemServer.Item(63, 3003, 1, PackageSubType.PackageSubType_Common, 0));
			Assert.True(server.Pump(() => TSingleton<ItemManager>.Me.GetItem(63) != null));
			UICamera.Notify(quality.Find("FeedButton").gameObject, "OnClick", null);
			Message sent = server.Read();
			Assert.Equal((byte)26, sent.m_second);
			AddQualityDragonSoulClientCmd feed = Read<AddQualityDragonSoulClientCmd>(sent);
			// this_id is cast to uint so that both fields fit one array. The request feeds one
			// crystal to soul 9.
			Assert.Equal(new uint[] { 9, 1 }, new[] { (uint)feed.this_id, feed.num });
			RetDragonSoulInfoClientCmd fed = new RetDragonSoulInfoClientCmd { flag = (uint)DragonSoulInfoType.GetDragonSoulInfoType_AddQualityExp, num = 1 };
			// Only cur_quality_exp changes in the reply, from 0 to 1, so the label moves to 1/20.
			fed.info = new[] { new DragonSoulInfo { this_id = 9, base_id = 301, level = 5, quality = 2, cur_quality_exp = 1, attack = 70, hp = 600 } };
			server.Send(ClientCmdFirstNumber.DRAGON_SOUL_CLIENTCMD, dragon_soul_command.RET_INFO_DRAGON_SOUL_CLIENTCMD_S, fed);
			Assert.True(server.Pump(() => "1/20" == quality.Find("DragonSoulQualityExp").GetComponent<UILabel>().text));
		}
	}

	// Every frame the client sends until it falls silent; none may be the given command.
	static void SentNone(ItemServer server, ClientCmdFirstNumber first, byte second)
	{
		// Read is called until it throws, which ends the loop. Every frame read on the way is
		// checked, so the helper passes only when no frame matched before the client had nothing
		// more to send.
		try
		{
			for (Message m = server.Read(); ; m = server.Read())
				Assert.False((byte)first == m.m_first && second == m.m_second);
		}
		catch (SystemException) { }
	}

	// The next frame of the given command, passing over the others.
	static Message Next(ItemServer server, ClientCmdFirstNumber first, byte second)
	{
		// Frames that do not match are read and dropped. If no frame matches, Read eventually
		// throws and the test fails there. This serves panels that send other requests as they
		// open, such as the VIP panel's first charge query.
		Message m = server.Read();
		while ((byte)first != m.m_first || second != m.m_second)
			m = server.Read();
		return m;
	}

	/// <summary>
	/// Potion pack, mall good 1, costs 50 stars and may be bought 3 times a day. Good 2 has no day
	/// limit.
	/// </summary>
	[Fact]
	public void Mall_BuyingAGood_NeedsItsStars_AndStopsAtTheDaysLimit()
	{
		using (ItemServer server = new ItemServer())
		{
			Money(server, MoneyKind.MoneyKind_Real, 40);
			GameObject mall = Open("MallNewPanel");
			Transform good = mall.transform.Find("BuyItemRoot/LayoutTable").GetChild(0);
			Assert.Equal("Potion pack", good.Find("Name").GetComponent<UILabel>().text);
			Assert.Equal("50", good.Find("Stone").GetComponent<UILabel>().text);
			// 40 stars for a good of 50: nothing leaves.
			UICamera.Notify(good.Find("BuyButton").gameObject, "OnClick", null);
			// SentNone is used here because the mall may send frames other than a purchase, and
			// only purchases must be absent.
			SentNone(server, ClientCmdFirstNumber.MALL_CLIENTCMD, mall_command.BUY_MALL_ITEM_CLIENTCMD_C);
			Money(server, MoneyKind.MoneyKind_Real, 100);
			UICamera.Notify(good.Find("BuyButton").gameObject, "OnClick", null);
			Assert.Equal(1u, Read<BuyMallItemClientCmd>(Next(server, ClientCmdFirstNumber.MALL_CLIENTCMD, mall_command.BUY_MALL_ITEM_CLIENTCMD_C)).id);
			// The server tells the client it bought 3 of the 3 a day allowed.
			RetMallItemInfoClientCmd bought = new RetMallItemInfoClientCmd { num = 1, record = new[] { new RetMallItemInfoClientCmd.Record { id = 1, times = 3 } } };
			// The record is sent before the money frame, and Money pumps until the later one has
			// landed. By the time of the click, 3 of 3 have been bought, and 99 stars, though
			// enough, buy nothing.
			server.Send(ClientCmdFirstNumber.MALL_CLIENTCMD, mall_command.RET_MALL_ITEM_INFO_CLIENTCMD_C, bought);
			Money(server, MoneyKind.MoneyKind_Real, 99);
			UICamera.Notify(good.Find("BuyButton").gameObject, "OnClick", null);
			SentNone(server, ClientCmdFirstNumber.MALL_CLIENTCMD, mall_command.BUY_MALL_ITEM_CLIENTCMD_C);
			// Another good, with no day limit, is still bought.
			UICamera.Notify(mall.transform.Find("BuyItemRoot/LayoutTable").GetChild(1).Find("BuyButton").gameObject, "OnClick", null);
			Assert.Equal(2u, Read<BuyMallItemClientCmd>(Next(server, ClientCmdFirstNumber.MALL_CLIENTCMD, mall_command.BUY_MALL_ITEM_CLIENTCMD_C)).id);
		}
	}

	/// <summary>
	/// The award and buy switches each show their own root and hide the other.
	/// </summary>
	[Fact]
	public void Mall_TheAwardSwitch_ShowsTheSumTiers_AndTheBuySwitchGoesBack()
	{
		using (ItemServer server = new ItemServer())
		{
			GameObject mall = Open("MallNewPanel");
			Transform award = mall.transform.Find("AwardItemRoot"), buy = mall.transform.Find("BuyItemRoot");
			UICamera.Notify(mall.transform.Find("AwardItemButton").gameObject, "OnClick", null);
			Assert.True(award.gameObject.activeInHierarchy);
			Assert.False(buy.gameObject.activeSelf);
			// The spending tier of 100 stars, from the SumConsume rows.
			Assert.Equal("100", award.Find("AwardSale/ClipPanel1/LayoutTable").GetChild(0).Find("Cost").GetComponent<UILabel>().text);
			UICamera.Notify(mall.transform.Find("BuyItemButton").gameObject, "OnClick", null);
			Assert.True(buy.gameObject.activeInHierarchy);
			Assert.False(award.gameObject.activeSelf);
		}
	}

	[Fact]
	public void TokenShop_TheHudsVipShopButton_AsksForTheVipShop_AndTheReplyShowsIt()
	{
		using (ItemServer server = new ItemServer())
		{
			// VIP 1 may open the VIP shop: the town's HUD shows its button.
			server.Send(ClientCmdFirstNumber.DATA_CLIENTCMD, player_data_command.UPDATE_VIP_CLIENTCMD_S, new UpdateVipClientCmd { vip_level = 1 });
			Assert.True(server.Pump(() => 1 == VipPanel.Me.m_VipLevel));
			// TokenMoneyPanel is loaded but stays hidden. It becomes visible only on the shop
			// reply, which is the condition the pump waits for.
			Load("TokenMoneyPanel");
			GameObject hud = Load("HUDPanel");
			// Load does not show the panel, so the HUD's GameObject is activated here.
			hud.SetActive(true);
			Transform button = hud.transform.Find("HUD_Rest/TopLeftButtonLayoutTable/VIPShop");
			Assert.True(button.gameObject.activeInHierarchy);
			UICamera.Notify(button.gameObject, "OnClick", null);
			Assert.Equal((uint)ShopType.ShopType_Vip, Read<GetShopInfoByTypeClientCmd>(Next(server, ClientCmdFirstNumber.SHOP_CLIENTCMD, shop_command.GET_SHOP_INFO_BY_TYPE_CLIENTCMD_C)).type);
			RetShopInfoByTypeClientCmd goods = new RetShopInfoByTypeClientCmd { type = (uint)ShopType.ShopType_Vip, time = 3600 };
			// The reply's three arrays run in parallel, one entry for each of the six goods.
			goods.item_id = new uint[] { 1001, 1002, 1001, 1001, 1001, 1001 };
			goods.item_num = new uint[] { 1, 1, 1, 1, 1, 1 };
			goods.price = new uint[] { 10, 10, 10, 10, 10, 10 };
			server.Send(ClientCmdFirstNumber.SHOP_CLIENTCMD, shop_command.RET_SHOP_INFO_BY_TYPE_CLIENTCMD_S, goods);
			Assert.True(server.Pump(() => TokenMoneyPanel.Me.visible));
			// The refresh cost of 20 does not come from the reply, whose prices are all 10.
			Assert.Equal("20", TokenMoneyPanel.Me.gameObject.transform.Find("RefreshBar/RefreshCostValueBg/RefreshCostValue").GetComponent<UILabel>().text);
		}
	}

	[Fact]
	public void Layouts_AnAtlasThatFailedToLoad_HoldsUpNoLaterLayoutListingIt()
	{
		// A downloaded atlas with nothing in it: its load fails.
		Directory.CreateDirectory(ResManager.AndroidResPathRoot + "ui");
		File.WriteAllText(ResManager.AndroidResPathRoot + "ui/atlas_Blank.unity3d", "");
		ResManager.AddResInfo("ui/atlas_Blank.unity3d", true);
		string[] panels = { "WaitingPanel", "BroadcastPanel" };
		try
		{
			foreach (string panel in panels)
			{
				// Both panels list the blank atlas. The second must still load after the first has
				// hit the failed atlas.
				RCD.m_UILayoutLoadConfig[panel] = new UILayoutLoadConfig { id = panel, AtlasList = "Blank" };
				PanelManager.GetPanel(panel).ShowPanel();
				// Waits up to 20 seconds in steps of 0.05 for each panel's GameObject to appear.
				// The panel's name is the failure message.
				Assert.True(UnityPlayer.RunUntil(() => PanelManager.GetPanel(panel).gameObject != null, 20f, 0.05f), panel);
			}
		}
		finally
		{
			// Unregisters and deletes the atlas, and gives each panel a config with no atlas list,
			// even if an assertion failed.
			ResManager.AddResInfo("ui/atlas_Blank.unity3d", false);
			File.Delete(ResManager.AndroidResPathRoot + "ui/atlas_Blank.unity3d");
			foreach (string panel in panels)
				RCD.m_UILayoutLoadConfig[panel] = new UILayoutLoadConfig { id = panel };
		}
	}

	[Fact]
	public void Hud_AnActivityOn_ShowsTheActivityButtonWithItsEffect()
	{
		using (ItemServer server = new ItemServer())
		{
			// The charge gifts (3) run through 2026 and 2027: on 1 June 2026 the HUD's activity button shows.
			server.Send(ClientCmdFirstNumber.TIME_CLIENTCMD, time_command.GAMETIME_TIMER_CLIENTCMD_PARA, new GameTimeTimerClientCmd { game_time = (ulong)(new DateTime(2026, 6, 1) - new DateTime(1970, 1, 1)).TotalSeconds });
			Assert.True(server.Pump(() => TSingleton<Network.MsgDataHolder.TimeMsg>.Me.GetServerTime().Year == 2026));
			GameObject hud = Load("HUDPanel");
			hud.SetActive(true);
			// The HUD is activated by hand after Load, and both the activity button and its effect
			// must then be active.
			Assert.True(hud.transform.Find("HUD_Rest/LeftButtonLayoutTable/ActivityButton").gameObject.activeSelf);
			Assert.True(hud.transform.Find("HUD_Rest/ActivityButtonEffect").gameObject.activeSelf);
		}
	}

	[Fact]
	public void TokenShop_ExchangeNeedsTheTokensAndABagGrid_AndTheReplyMarksItBought()
	{
		using (ItemServer server = new ItemServer())
		{
			// 100 tokens are held and no bag grid is open, so PackageLastEmptyNum is 0 before the
			// panel opens.
			Money(server, MoneyKind.MoneyKind_1v1, 100);
			server.Send(ClientCmdFirstNumber.PACKAGE_CLIENTCMD, package_command.SET_PACKAGE_GRID_PACKAGE_CLIENTCMD_S, new SetPackageGridPackageClientCmd { pack_type = 3, num = 0, max_num = 40 });
			Assert.True(server.Pump(() => 0 == TSingleton<ItemManager>.Me.PackageLastEmptyNum));
			GameObject shop = Open("TokenMoneyPanel");
			TokenMoneyPanel.Me.ShowTokenMoneyPanel_1vs1();
			// Showing the 1v1 page asks straight away for the 1v1 goods. That is the first frame,
			// so a plain Read is enough.
			Assert.Equal((uint)ShopType.ShopType_1v1, Read<GetShopInfoByTypeClientCmd>(server.Read()).type);
			RetShopInfoByTypeClientCmd goods = new RetShopInfoByTypeClientCmd { type = (uint)ShopType.ShopType_1v1, time = 3600 };
			goods.item_id = new uint[] { 1001, 1002, 1001, 1001, 1001, 1001 };
			goods.item_num = new uint[] { 2, 1, 1, 1, 1, 1 };
			// The first good costs 80 and gives 2 of base 1001. The second costs 150, more than
			// the 100 held.
			goods.price = new uint[] { 80, 150, 10, 10, 10, 10 };
			server.Send(ClientCmdFirstNumber.SHOP_CLIENTCMD, shop_command.RET_SHOP_INFO_BY_TYPE_CLIENTCMD_S, goods);
			Transform table = shop.transform.Find("ExchangeItemTable");
			Assert.True(server.Pump(() => "80" == table.Find("ExchangeItemGrid_0/TokenMoneyExchangeValue").GetComponent<UILabel>().text));
			Assert.Equal("100", shop.transform.Find("RefreshBar/TokenMoneyValueBg/TokenMoneyValue").GetComponent<UILabel>().text);
			// 150 tokens are more than the 100 held; and with no bag grid open the potions do not fit.
			UICamera.Notify(table.Find("ExchangeItemGrid_1/ExchangeButton").gameObject, "OnClick", null);
			UICamera.Notify(table.Find("ExchangeItemGrid_0/ExchangeButton").gameObject, "OnClick", null);
			// Neither click sends anything: the second good is too dear, and the first has no
			// empty grid to go into.
			Assert.ThrowsAny<SystemException>(() => server.Read());
			server.Send(ClientCmdFirstNumber.PACKAGE_CLIENTCMD, package_command.SET_PACKAGE_GRID_PACKAGE_CLIENTCMD_S, new SetPackageGridPackageClientCmd { pack_type = 3, num = 10, max_num = 40 });
			Assert.True(server.Pump(() => 10 == TSingleton<ItemManager>.Me.PackageLastEmptyNum));
			UICamera.Notify(table.Find("ExchangeItemGrid_0/ExchangeButton").gameObject, "OnClick", null);
			BuyItemByTypeClientCmd buy = Read<BuyItemByTypeClientCmd>(server.Read());
			Assert.Equal((byte)ShopType.ShopType_1v1, buy.type);
			// The request for the first grid carries type 1v1 and index 1.
			Assert.Equal(1u, buy.index);
			// The same goods are sent again with got_flag 1. The first grid then swaps its
			// exchange button for the greyed one.
			goods.got_flag = 1;
			server.Send(ClientCmdFirstNumber.SHOP_CLIENTCMD, shop_command.RET_SHOP_INFO_BY_TYPE_CLIENTCMD_S, goods);
			Assert.True(server.Pump(() => table.Find("ExchangeItemGrid_0/CanNotExchangeButton").gameObject.activeSelf));
			Assert.False(table.Find("ExchangeItemGrid_0/ExchangeButton").gameObject.activeSelf);
		}
	}

	[Fact]
	public void Vip_BuyingAStarStonePack_AsksForAnOrder_AndTheFirstChargeReplyMarksItDoubled()
	{
		using (ItemServer server = new ItemServer())
		{
			GameObject vip = Open("VipPanel");
			// VIP progress starts at 0/100. Opening the panel also sends a first charge query,
			// which Next skips.
			Assert.Equal("0/100", vip.transform.Find("BackGround/RmbBg/ProgressValue").GetComponent<UILabel>().text);
			Next(server, ClientCmdFirstNumber.CHARGE_CLIENTCMD, charge_command.GET_FIRST_CHARGE_INFO_C);
			Transform pack = vip.transform.Find("BuyStarStone/Panel/Parent").GetChild(0);
			// The first star stone pack reads 60+6, and buying it asks for an order for product 5.
			Assert.Equal("60+6", pack.Find("StarStoneNum").GetComponent<UILabel>().text);
			UICamera.Notify(pack.Find("BuyButton").gameObject, "OnClick", null);
			Message sent = Next(server, ClientCmdFirstNumber.CHARGE_CLIENTCMD, charge_command.GET_CHARGE_ORDER_NUMBER_C);
			Assert.Equal(5u, Read<GetChargeOrderNumber>(sent).product_id);
			// With only bit 4 set in first_charge_double_bits, the first pack's DoubleSprite is
			// shown.
			server.Send(ClientCmdFirstNumber.CHARGE_CLIENTCMD, charge_command.FIRST_CHARGE_FLAG_CHARGECMD_S, new FirstChargeFlagCommand { first_charge_double_bits = 1 << 4 });
			Assert.True(server.Pump(() => pack.Find("DoubleSprite").gameObject.activeSelf));
		}
	}

	[Fact]
	public void VipRights_TheGiftOfTheLevelReached_IsAskedForOnce()
	{
		using (ItemServer server = new ItemServer())
		{
			GameObject vip = Open("VipPanel");
			UICamera.Notify(vip.transform.Find("RightsButton").gameObject, "OnClick", null);
			// The rights button asks for the VIP info, and the rights panel appears only after the
			// server's update.
			Next(server, ClientCmdFirstNumber.DATA_CLIENTCMD, player_data_command.GET_VIP_INFO_CLIENTCMD_C);
			server.Send(ClientCmdFirstNumber.DATA_CLIENTCMD, player_data_command.UPDATE_VIP_CLIENTCMD_S, new UpdateVipClientCmd { vip_level = 1, vip_exp = 12 });
			Transform rights = vip.transform.Find("VipRights/VipDesPanel");
			Assert.True(server.Pump(() => rights.gameObject.activeInHierarchy));
			Assert.Equal("[4C4C4C]Gift of VIP 1", rights.Find("VipDes").GetComponent<UILabel>().text);
			Transform get = rights.Find("VipRightButtons/BuyButton");
			// button_01 is the sprite while the level 1 gift can still be taken. button_04 follows
			// once gift_flag marks it taken.
			Assert.Equal("button_01", get.GetComponent<UISprite>().spriteName);
			UICamera.Notify(get.gameObject, "OnClick", null);
			Assert.Equal(1u, Read<GetVipGiftClientCmd>(Next(server, ClientCmdFirstNumber.DATA_CLIENTCMD, player_data_command.GET_VIP_GIFT_CLIENTCMD_C)).vip_level);
			// The server marks the gift of level 1 as got: the button greys and asks no more.
			server.Send(ClientCmdFirstNumber.DATA_CLIENTCMD, player_data_command.UPDATE_VIP_CLIENTCMD_S, new UpdateVipClientCmd { vip_level = 1, vip_exp = 12, gift_flag = 1 });
			Assert.True(server.Pump(() => "button_04" == get.GetComponent<UISprite>().spriteName));
			UICamera.Notify(get.gameObject, "OnClick", null);
			// After the gift is marked taken, a click must send no gift request.
			SentNone(server, ClientCmdFirstNumber.DATA_CLIENTCMD, player_data_command.GET_VIP_GIFT_CLIENTCMD_C);
		}
	}

	[Fact]
	public void FirstCharge_ShowsItsGifts_LeadsToTheChargePage_AndTakesTheServersFlag()
	{
		using (ItemServer server = new ItemServer())
		{
			// VipPanel is loaded but not shown, so the charge button has a page to open.
			GameObject vip = Load("VipPanel");
			GameObject first = Open("FirstChargePanel");
			Assert.Equal("5", first.transform.Find("Item/Item_0/Grid/Count").GetComponent<UILabel>().text);
			UICamera.Notify(first.transform.Find("ToChargeButton").gameObject, "OnClick", null);
			// The charge button shows the VIP panel's star stone page, and that page's first
			// charge query is skipped by Next.
			Assert.True(vip.transform.Find("BuyStarStone").gameObject.activeInHierarchy);
			Next(server, ClientCmdFirstNumber.CHARGE_CLIENTCMD, charge_command.GET_FIRST_CHARGE_INFO_C);
			// isFirstCharge stays false until the server's flag arrives, and the pump then waits
			// for it to turn true.
			Assert.False(FirstChargePanel.Me.isFirstCharge);
			server.Send(ClientCmdFirstNumber.CHARGE_CLIENTCMD, charge_command.FIRST_CHARGE_FLAG_CHARGECMD_S, new FirstChargeFlagCommand { had_first_charge = 1, first_charge_dragon_soul_id = 5301 });
			Assert.True(server.Pump(() => FirstChargePanel.Me.isFirstCharge));
			// Shown again, the soul of the server's group is the gift: its stars and name.
			FirstChargePanel.Me.ShowPanel();
			Assert.Equal("30", first.transform.Find("SoulSelect/Soul_0/StarNum").GetComponent<UILabel>().text);
			Assert.Equal(Localization.Get("First_Quality3") + Localization.Get("First_Soul1"), first.transform.Find("SoulSelect/Soul_0/Name").GetComponent<UILabel>().text);
		}
	}

	/// <summary>
	/// The offer shows Azure at 30 stars and a cost starting with RMB 6. Its buy button asks for an
	/// order for product 5.
	/// </summary>
	[Fact]
	public void FirstChargeOffer_ShowsTheSoulGiven_AndTheCommonBuyAsksForItsOrder()
	{
		using (ItemServer server = new ItemServer())
		{
			GameObject offer = Open("FirstCharge1Panel");
			Assert.EndsWith("Azure", offer.transform.Find("Background/GiveDragonSoul/Name").GetComponent<UILabel>().text);
			Assert.EndsWith("30", offer.transform.Find("Background/GiveDragonSoul/StarCount").GetComponent<UILabel>().text);
			Assert.StartsWith("RMB 6", offer.transform.Find("CommonBuy/Cost").GetComponent<UILabel>().text);
			UICamera.Notify(offer.transform.Find("CommonBuy/BuyButton").gameObject, "OnClick", null);
			Assert.Equal(5u, Read<GetChargeOrderNumber>(Next(server, ClientCmdFirstNumber.CHARGE_CLIENTCMD, charge_command.GET_CHARGE_ORDER_NUMBER_C)).product_id);
		}
	}

	[Fact]
	public void DragonStones_MakingOne_NeedsMoreGoldThanItCosts_AndTheReplyLightsTheNextKind()
	{
		using (ItemServer server = new ItemServer())
		{
			// Holds exactly 100 gold, the cost of a white stone.
			Money(server, MoneyKind.MoneyKind_Normal, 100);
			GameObject list = Souls(server);
			UICamera.Notify(list.transform.Find("ListPanelRoot/DragonSoulListClipPanel/TableParent/DragonSoulGrid_0").gameObject, "OnClick", null);
			// An open stone slot leads to the lianhun page.
			UICamera.Notify(list.transform.Find("CurrDragonSoulRoot/DragonStoneGroup/Slot_0").gameObject, "OnClick", null);
			Transform make = list.transform.Find("CurrDragonSoulRoot/DragonLianHunRoot/StoneProducet");
			Assert.True(make.gameObject.activeInHierarchy);
			// The green stone's icon is at half alpha before the reply, and at full alpha once the
			// reply sets the next kind to green.
			Assert.Equal(0.5f, make.Find("MergeButtonGreen/EventRect/Icon").GetComponent<UISprite>().alpha);
			// A white stone costs 100 gold: holding just 100 is not enough.
			UICamera.Notify(make.Find("MergeButtonWhite/EventRect").gameObject, "OnClick", null);
			Assert.ThrowsAny<SystemException>(() => server.Read());
			// 101 is the least that is more than the 100 cost, so this click sends.
			Money(server, MoneyKind.MoneyKind_Normal, 101);
			UICamera.Notify(make.Find("MergeButtonWhite/EventRect").gameObject, "OnClick", null);
			Message sent = server.Read();
			// The second command byte is checked as a number, and the body names the white stone
			// type.
			Assert.Equal((byte)15, sent.m_second);
			Assert.Equal((uint)DragonSoulProceduStoneType.DragonSoulProceduStoneType_White, Read<ProceduDragonSoulStoneClientCmd>(sent).type);
			// The reply's flag selects the stone type update, and dragon_soul_stone_procedu_type
			// names green as the next kind.
			RetDragonSoulInfoClientCmd next = new RetDragonSoulInfoClientCmd { flag = (uint)DragonSoulInfoType.GetDragonSoulInfoType_DragonSoulStoneProcedutype, num = 1 };
			next.dragon_soul_stone_procedu_type = (uint)DragonSoulProceduStoneType.DragonSoulProceduStoneType_Green;
			next.info = new[] { new DragonSoulInfo { this_id = 9, base_id = 301, level = 5, quality = 2, attack = 70, hp = 600 } };
			server.Send(ClientCmdFirstNumber.DRAGON_SOUL_CLIENTCMD, dragon_soul_command.RET_INFO_DRAGON_SOUL_CLIENTCMD_S, next);
			Assert.True(server.Pump(() => 1f == make.Find("MergeButtonGreen/EventRect/Icon").GetComponent<UISprite>().alpha));
		}
	}

	[Fact]
	public void DragonSoulLevel_FeedingAPill_NeedsOne_AndTheLevelReplyRedrawsTheExp()
	{
		using (ItemServer server = new ItemServer())
		{
			GameObject list = Souls(server);
			UICamera.Notify(list.transform.Find("ListPanelRoot/DragonSoulListClipPanel/TableParent/DragonSoulGrid_0").gameObject, "OnClick", null);
			Transform levels = list.transform.Find("CurrDragonSoulRoot/DragonBaseInfoRoot/PropertyBG/LevelValGroup");
			UICamera.Notify(levels.Find("UpLevelButton").gameObject, "OnClick", null);
			Transform page = levels.Find("DragonSoulUpgradePage");
			Assert.True(page.gameObject.activeInHierarchy);
			// The level page shows 0/98 at level 5. After the reply at level 6 with 10 exp it
			// shows 10/151, so each level has its own total.
			Assert.Equal("0/98", page.Find("DragonSoulExp").GetComponent<UILabel>().text);
			// No small pill held: nothing leaves.
			UICamera.Notify(page.Find("expPill_0").gameObject, "OnClick", null);
			Assert.ThrowsAny<SystemException>(() => server.Read());
			server.Send(ClientCmdFirstNumber.ITEM_CLIENTCMD, item_command.ADD_DATA_ITEM_CLIENTCMD_S, ItemServer.Item(64, 20301, 2, PackageSubType.PackageSubType_Common, 0));
			// Adding two pills redraws the slot's count to 2 without reopening the page.
			Assert.True(server.Pump(() => "2" == page.Find("expPill_0/expPill_Val").GetComponent<UILabel>().text));
			UICamera.Notify(page.Find("expPill_0").gameObject, "OnClick", null);
			AddGradeDragonSoulClientCmd feed = Read<AddGradeDragonSoulClientCmd>(server.Read());
			// The request names soul 9 and the pill's base id, not the item's id 64.
			Assert.Equal(new uint[] { 9, 20301 }, new[] { (uint)feed.this_id, feed.item_id });
			RetDragonSoulInfoClientCmd grown = new RetDragonSoulInfoClientCmd { flag = (uint)DragonSoulInfoType.GetDragonSoulInfoType_AddLevel, num = 1 };
			grown.info = new[] { new DragonSoulInfo { this_id = 9, base_id = 301, level = 6, quality = 2, cur_exp = 10, attack = 70, hp = 600 } };
			server.Send(ClientCmdFirstNumber.DRAGON_SOUL_CLIENTCMD, dragon_soul_command.RET_INFO_DRAGON_SOUL_CLIENTCMD_S, grown);
			Assert.True(server.Pump(() => "10/151" == page.Find("DragonSoulExp").GetComponent<UILabel>().text));
		}
	}

	// The channel setting platform_sdk picks the billing SDK for this run.
	internal static void Platform(string sdk)
	{
		// Saves the shipped channel file, appends a platform_sdk line, and has ChannelConfig1 read
		// it. The finally block writes the saved text back, so the file on disk is left as it was.
		string path = ResManager.ResPath + ChannelConfig1.FileName;
		string shipped = File.ReadAllText(path);
		try
		{
			File.WriteAllText(path, shipped + "\nplatform_sdk=" + sdk + "\n");
			ChannelConfig1.ReadChannelConfig();
		}
		finally
		{
			File.WriteAllText(path, shipped);
		}
		// Sets PlatformSdkMain's private static ms_Sdk to null after the setting has been read.
		// The charge test then reads PlatformSdkMain.Sdk.
		typeof(PlatformSdkMain).GetField("ms_Sdk", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
	}

	[Fact]
	public void Charge_OrderGoesToTheBillingSdk_WhichAnswersUnpaid()
	{
		// An inactive GameObject carries the MainObject component, which is set as MainObject.Me
		// before the SDK is picked and is cleared in the finally block.
		GameObject main = new GameObject("MainObject");
		main.SetActive(false);
		MainObject.Me = main.AddComponent<MainObject>();
		Platform("QuickSdkWrapper");
		PlatformSdkMain.Sdk.initSdk();
		// The call log is cleared after initSdk, so the check below sees only calls made after the
		// order reply.
		SdkCalls.Log.Clear();
		try
		{
			using (ItemServer server = new ItemServer())
			{
				Money(server, MoneyKind.MoneyKind_Real, 10);
				server.Send(ClientCmdFirstNumber.CHARGE_CLIENTCMD, charge_command.RET_CHARGE_ORDER_NUMBER_S, new RetChargeOrderNumber { product_id = 5, order_number = 77 });
				// The order reply for product 5 with order number 77 must reach the SDK's pay
				// call, which the log records with those arguments first.
				Assert.True(server.Pump(() => SdkCalls.Log.Exists(c => c.StartsWith("QuickSDK.pay(77, 5, 6"))));
				Assert.False(Platforms.SdkWrapper.QuickSdkWrapper.Me.logined);
				// The player stays logged out and the 10 stars are unchanged, since the order was
				// never paid.
				Assert.Equal(10ul, TSingleton<ItemManager>.Me.GetMoney(MoneyKind.MoneyKind_Real));
			}
		}
		finally
		{
			// Platform("") appends an empty platform_sdk setting and clears the SDK again, so
			// later tests do not get this test's SDK.
			Platform("");
			MainObject.Me = null;
		}
	}
}
