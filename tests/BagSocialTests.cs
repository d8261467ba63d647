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
	readonly GameObject m_UICamera;
	readonly EntityBaseComponent m_Player;
	readonly ItemServer m_Server;

	public BagSocialTests()
	{
		UnityPlayer.Reset();
		TSingletonX<UtilGlobalEvent>.CreateSingleton();
		TSingletonX<UtilGlobalTimer>.CreateSingleton();
		if (NetworkManager.Me == null)
			NetworkManager.Create();
		TSingleton<ItemManager>.Me.ClearAllItem();
		MoneyData none = new MoneyData { Kind = MoneyKind.MoneyKind_Real };
		TSingleton<ItemManager>.Me.RefreshMoney(ref none);
		string cwd = Directory.GetCurrentDirectory();
		Directory.SetCurrentDirectory(Application.streamingAssetsPath);
		try { RCD.LoadAllTextFile(); }
		finally { Directory.SetCurrentDirectory(cwd); }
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
		m_Server.Dispose();
		EntityManager.Me.DestroyAllEntity(true);
		UnityPlayer.Reset();
	}

	// The layout the panel manager would load, put under the UI camera and handed to the panel.
	GameObject Load(string panel)
	{
		AssetBundle bundle = AssetBundle.LoadFromFile(Path.Combine(Application.streamingAssetsPath, "ui/layout_" + panel + ".unity3d"));
		GameObject go = (GameObject)UnityEngine.Object.Instantiate(bundle.mainAsset);
		go.transform.parent = m_UICamera.transform;
		PanelManager.GetPanel(panel).gameObject = go;
		return go;
	}

	GameObject Open(string panel)
	{
		GameObject go = Load(panel);
		PanelManager.GetPanel(panel).ShowPanel();
		UnityPlayer.Step(0.05f);
		return go;
	}

	void Reply(ClientCmdFirstNumber first, byte second, object cmd, Func<bool> done)
	{
		m_Server.Send(first, second, cmd);
		Assert.True(m_Server.Pump(done));
	}

	void Give(uint thisId, uint baseId, PackageSubType package, ushort cell)
	{
		Reply(ClientCmdFirstNumber.ITEM_CLIENTCMD, item_command.ADD_DATA_ITEM_CLIENTCMD_S, ItemServer.Item(thisId, baseId, 1, package, cell),
			() => TSingleton<ItemManager>.Me.GetItem(thisId) != null);
	}

	void Grids(ushort num)
	{
		Reply(ClientCmdFirstNumber.PACKAGE_CLIENTCMD, 2, new SetPackageGridPackageClientCmd { pack_type = 3, num = num, max_num = 40 },
			() => num == TSingleton<ItemManager>.Me.PackageGridInfo.OpenedGridNum);
	}

	static T Read<T>(Message msg) where T : new()
	{
		T cmd = new T();
		msg.ReadStruct(ref cmd);
		return cmd;
	}

	// The next frame of the given command, passing over the others.
	Message Next(ClientCmdFirstNumber first, byte second)
	{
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
			for (Message m = m_Server.Read(); ; m = m_Server.Read())
				Assert.False((byte)first == m.m_first && second == m.m_second);
		}
		catch (SystemException) { }
	}

	// Frames of the player loop with the global timers, as MainObject.Update runs them.
	static void Frames(float seconds)
	{
		for (float t = 0f; t < seconds; t += 0.05f)
		{
			UnityPlayer.Step(0.05f);
			TSingletonX<UtilGlobalTimer>.Me.Update();
		}
	}

	static string Text(GameObject root, string path)
	{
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
		Grids(10);
		Give(71, 1001, PackageSubType.PackageSubType_Common, 0);
		Give(72, 2101, PackageSubType.PackageSubType_Common, 1);
		Give(73, 1002, PackageSubType.PackageSubType_Common, 2);
		Give(74, 2102, PackageSubType.PackageSubType_Common, 3);
		Give(75, 2102, PackageSubType.PackageSubType_Equip, 0);
		Load("ToolTipPanel");
		GameObject character = Open("CharacterPanel");
		CharacterPanel.Me.ShowRolePackage();
		Assert.Equal(new[] { "sword_01", "knife_01", "elixir_01", "potion_01" }, Bag(character));
		Assert.Equal("4/10", Text(character, "RoleSubPanel/Role_Package/UseNumber"));
		// A potion sold, then a knife got: the others keep their grids, the knife takes the freed one.
		Reply(ClientCmdFirstNumber.ITEM_CLIENTCMD, item_command.REMOVE_DATA_ITEM_CLIENTCMD_CS, new RemoveDataItemClientCmd { thisid = 73 },
			() => "3/10" == Text(character, "RoleSubPanel/Role_Package/UseNumber"));
		Give(76, 2101, PackageSubType.PackageSubType_Common, 2);
		Assert.Equal(new[] { "sword_01", "knife_01", "knife_01", "potion_01" }, Bag(character));
		Assert.Equal("4/10", Text(character, "RoleSubPanel/Role_Package/UseNumber"));
	}

	static bool Shut(Transform grid)
	{
		UISprite icon = grid.Find("Sprite").GetComponent<UISprite>();
		return icon.enabled && "lock_01" == icon.spriteName;
	}

	[Fact]
	public void Bag_AClosedGridOffersTheNextRow_TooFewStarStonesBuyNothing_TheGridReplyOpensIt()
	{
		Grids(20);
		Load("BroadcastPanel");
		GameObject notice = Load("NoticeDialogPanel");
		GameObject character = Open("CharacterPanel");
		CharacterPanel.Me.ShowRolePackage();
		// The first row bought costs 50 star stones; its five grids show shut.
		Transform bag = character.transform.Find("RoleSubPanel/ItemPackageContainer/PackageBag/PackageBagContent");
		Assert.Equal(25, bag.childCount);
		Assert.True(Shut(bag.GetChild(20)));
		UICamera.Notify(bag.GetChild(20).gameObject, "OnClick", null);
		UnityPlayer.Step(0.05f);
		Assert.Equal(string.Format(Localization.Get("Package_ExpandTips"), 50), Text(notice, "Content").Replace("[4C4C4C]", ""));
		Reply(ClientCmdFirstNumber.ITEM_CLIENTCMD, item_command.REFRESH_MONEY_ITEM_CLIENTCMD_S, new RefreshMoneyItemClientCmd { num = 49, money_kind = (byte)MoneyKind.MoneyKind_Real },
			() => 49 == TSingleton<ItemManager>.Me.GetMoney(MoneyKind.MoneyKind_Real));
		Click(notice, "OnlyConfirmButton");
		Assert.Contains(Localization.Get("Wish_RealMoneyNotEnough"), Text(BroadcastPanel.Me.gameObject, "Content"));
		SentNone(ClientCmdFirstNumber.SHOP_CLIENTCMD, shop_command.REQUEST_BUY_SOME_PACKAGES_CLIENTCMD_C);
		Reply(ClientCmdFirstNumber.ITEM_CLIENTCMD, item_command.REFRESH_MONEY_ITEM_CLIENTCMD_S, new RefreshMoneyItemClientCmd { num = 50, money_kind = (byte)MoneyKind.MoneyKind_Real },
			() => 50 == TSingleton<ItemManager>.Me.GetMoney(MoneyKind.MoneyKind_Real));
		UICamera.Notify(bag.GetChild(20).gameObject, "OnClick", null);
		UnityPlayer.Step(0.05f);
		Click(notice, "OnlyConfirmButton");
		Next(ClientCmdFirstNumber.SHOP_CLIENTCMD, shop_command.REQUEST_BUY_SOME_PACKAGES_CLIENTCMD_C);
		// The server opens the row: the next one (80 stones) shows shut after it.
		Grids(25);
		Assert.Equal(30, bag.childCount);
		Assert.False(Shut(bag.GetChild(20)));
		Assert.True(Shut(bag.GetChild(25)));
		Assert.Equal("0/25", Text(character, "RoleSubPanel/Role_Package/UseNumber"));
	}
}
