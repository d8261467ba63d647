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
	readonly GameObject m_UICamera;

	public ScreenTests()
	{
		UnityPlayer.Reset();
		TSingletonX<UtilGlobalEvent>.CreateSingleton();
		if (NetworkManager.Me == null)
			NetworkManager.Create();
		TSingleton<ItemManager>.Me.ClearAllItem();
		// The tables as RCD reads them in the editor: ../editordata/csv/ from the streaming assets.
		string cwd = Directory.GetCurrentDirectory();
		Directory.SetCurrentDirectory(Application.streamingAssetsPath);
		try { RCD.LoadAllTextFile(); }
		finally { Directory.SetCurrentDirectory(cwd); }
		GameObject root = new GameObject("UIRootPanel");
		root.AddComponent<BackgroundWorker>();
		m_UICamera = new GameObject("UICameraRoot");
		m_UICamera.transform.parent = root.transform;
		root.AddComponent<PanelManager>().AddRunningPanels();

		EntityManager.Me.RemoveEntity(1);
		GameObject player = new GameObject("MainPlayer");
		player.AddComponent<EntityPropertyContainer>();
		EntityBaseComponent entity = player.AddComponent<EntityBaseComponent>();
		player.AddComponent<MainPlayerBaseComponent>();
		EntityUtil.PreInitEntity(player);
		entity.set_entityid(1);
		entity.SetAddProperty("Level", 30u);
		EntityManager.Me.SetMainPlayer(1);
	}

	public void Dispose()
	{
		EntityManager.Me.RemoveEntity(1);
		UnityPlayer.Reset();
	}

	// The layout the panel manager would load, put under the UI camera and handed to the panel.
	GameObject Open(string panel)
	{
		AssetBundle bundle = AssetBundle.LoadFromFile(Path.Combine(Application.streamingAssetsPath, "ui/layout_" + panel + ".unity3d"));
		GameObject go = (GameObject)UnityEngine.Object.Instantiate(bundle.mainAsset);
		go.transform.parent = m_UICamera.transform;
		PanelBase p = PanelManager.GetPanel(panel);
		p.gameObject = go;
		p.ShowPanel();
		UnityPlayer.Step(0.05f);
		return go;
	}

	static void Money(ItemServer server, MoneyKind kind, ulong num)
	{
		server.Send(ClientCmdFirstNumber.ITEM_CLIENTCMD, item_command.REFRESH_MONEY_ITEM_CLIENTCMD_S, new RefreshMoneyItemClientCmd { num = num, money_kind = (byte)kind });
		Assert.True(server.Pump(() => TSingleton<ItemManager>.Me.GetMoney(kind) == num));
	}

	static T Read<T>(Message msg) where T : new()
	{
		T cmd = new T();
		msg.ReadStruct(ref cmd);
		return cmd;
	}

	[Fact]
	public void Shop_BuyingAGood_SendsTheShopAndGoodsIds()
	{
		using (ItemServer server = new ItemServer())
		{
			Money(server, MoneyKind.MoneyKind_Normal, 1000);
			GameObject shop = Open("ShopPanel");
			Transform good = shop.transform.Find("ScrollView/SelectContent/ItemButton_7");
			Assert.Equal("300", good.Find("ItemPrice").GetComponent<UILabel>().text);
			UICamera.Notify(good.Find("BuyButton").gameObject, "OnClick", null);
			BuyClientCmd cmd = Read<BuyClientCmd>(server.Read());
			Assert.Equal((ushort)1, cmd.shop_id);
			Assert.Equal(7u, cmd.goods_id);
			Assert.Equal(1u, cmd.item_num);
		}
	}

	[Fact]
	public void Shop_TooLittleMoney_SendsNothing()
	{
		using (ItemServer server = new ItemServer())
		{
			Money(server, MoneyKind.MoneyKind_Normal, 299);
			GameObject shop = Open("ShopPanel");
			UICamera.Notify(shop.transform.Find("ScrollView/SelectContent/ItemButton_7/BuyButton").gameObject, "OnClick", null);
			Assert.ThrowsAny<SystemException>(() => server.Read());
		}
	}
	// The client is given equipment 51 (a knife at strength level 0) and opens it on the strengthen tab.
	static OperateEquipPanel Equip(ItemServer server)
	{
		server.Send(ClientCmdFirstNumber.ITEM_CLIENTCMD, item_command.ADD_DATA_ITEM_CLIENTCMD_S,
			ItemServer.Item(51, 2101, 1, PackageSubType.PackageSubType_Equip, 0));
		Assert.True(server.Pump(() => TSingleton<ItemManager>.Me.GetItem(51) != null));
		OperateEquipPanel.Me.OperateThisEquip(51);
		return OperateEquipPanel.Me;
	}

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
			Assert.Equal((byte)37, sent.m_second);
			Assert.Equal(51u, Read<RequestStrengthenClientCmd>(sent).item_thisid);
		}
	}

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
	[Fact]
	public void DragonSoulInfoReply_TellsTheScreensWhichSoulsChanged()
	{
		RetDragonSoulInfoClientCmd cmd = new RetDragonSoulInfoClientCmd { flag = (uint)DragonSoulInfoType.GetDragonSoulInfoType_All, num = 1 };
		cmd.info = new[] { new DragonSoulInfo { this_id = 9, base_id = 301, level = 5, quality = 2, attack = 70, hp = 600 } };
		EventArgument<DragonSoulInfoType, System.Collections.Generic.List<ushort>> changed = null;
		UtilGlobalEvent._RegisterEvent(GlobalEvent.DragonSoulInfoChanged, arg => changed = arg as EventArgument<DragonSoulInfoType, System.Collections.Generic.List<ushort>>);
		using (ItemServer server = new ItemServer())
		{
			server.Send(ClientCmdFirstNumber.DRAGON_SOUL_CLIENTCMD, 4, cmd);
			Assert.True(server.Pump(() => changed != null));
		}
		Assert.Equal(DragonSoulInfoType.GetDragonSoulInfoType_All, changed.arg1);
		Assert.Equal(new ushort[] { 9 }, changed.arg2.ToArray());
	}
	[Fact]
	public void Damo_OnItsTab_SendsTheItemsThisId()
	{
		using (ItemServer server = new ItemServer())
		{
			server.Send(ClientCmdFirstNumber.ITEM_CLIENTCMD, item_command.ADD_DATA_ITEM_CLIENTCMD_S,
				ItemServer.Item(61, 3001, 2, PackageSubType.PackageSubType_Common, 0));
			GameObject panel = Open("OperateEquipPanel");
			Equip(server);
			UICamera.Notify(panel.transform.Find("Buttons/Button_2").gameObject, "OnClick", null);
			Assert.True(panel.transform.Find("SubPanelDaMo").gameObject.activeSelf);
			Assert.Equal("[FFFFFF]2/2", panel.transform.Find("SubPanelDaMo/ItemNum").GetComponent<UILabel>().text);
			UICamera.Notify(panel.transform.Find("SubPanelDaMo/DaMoButton").gameObject, "OnClick", null);
			Message sent = server.Read();
			Assert.Equal(item_command.REQUST_DAMO_CLIENTCMD_C, sent.m_second);
			Assert.Equal(51u, Read<RequestDamoClientCmd>(sent).item_thisid);
		}
	}

	// The channel setting platform_sdk picks the billing SDK for this run.
	static void Platform(string sdk)
	{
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
		typeof(PlatformSdkMain).GetField("ms_Sdk", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
	}

	[Fact]
	public void Charge_OrderGoesToTheBillingSdk_WhichAnswersUnpaid()
	{
		GameObject main = new GameObject("MainObject");
		main.SetActive(false);
		MainObject.Me = main.AddComponent<MainObject>();
		Platform("QuickSdkWrapper");
		PlatformSdkMain.Sdk.initSdk();
		SdkCalls.Log.Clear();
		try
		{
			using (ItemServer server = new ItemServer())
			{
				Money(server, MoneyKind.MoneyKind_Real, 10);
				server.Send(ClientCmdFirstNumber.CHARGE_CLIENTCMD, charge_command.RET_CHARGE_ORDER_NUMBER_S, new RetChargeOrderNumber { product_id = 5, order_number = 77 });
				Assert.True(server.Pump(() => SdkCalls.Log.Exists(c => c.StartsWith("QuickSDK.pay(77, 5, 6"))));
				Assert.False(Platforms.SdkWrapper.QuickSdkWrapper.Me.logined);
				Assert.Equal(10ul, TSingleton<ItemManager>.Me.GetMoney(MoneyKind.MoneyKind_Real));
			}
		}
		finally
		{
			Platform("");
			MainObject.Me = null;
		}
	}
}
