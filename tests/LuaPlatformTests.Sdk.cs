using System.IO;
using System.Reflection;
using Network;
using Platforms;
using UnityEngine;
using Xunit;

// The platform SDK wrappers as the login joins them: the channel config names the wrapper, the
// wrapper puts its callback component on MainObject, and showing the login panel asks the SDK to
// sign in (NullSdkWrapper: the game's own account login). The SDK stand-ins never sign anyone in
// by themselves.
public partial class LuaPlatformTests
{
	// wrapper named in the channel config, its callback component, the SDK's login call
	static readonly string[][] Wrappers =
	{
		new[] { "QuickSdkWrapper", "QuickSdkCallbackComponent", "QuickSDK.login()" },
		new[] { "GuoPanSdkWrapper", "GuoPanSdkCallbackComponent", "GuoPanSdk.doSdkLogin()" },
		new[] { "HuaWeiSdkWrapper", "HuaWeiSdkCallbackComponent", "HuaWeiSdk.doSdkLogin()" },
		new[] { "QiHooSdkWrapper", "QiHooSdkCallbackComponent", "QiHooSdk.doSdkLogin()" },
		new[] { "YiJieSdkWrapper", "YiJieSdkCallbackComponent", "YiJieSdk.login()" },
		new[] { "AnySdkWrapper", "AnySDKAgentComponent", "AnySDKUser.login()" },
	};

	// One program run per channel config: the config is read and the SDK chosen afresh.
	static IPlatformSdkWrapper RunWithChannelConfig(string config)
	{
		string path = ResManager.ResPath + ChannelConfig1.FileName;
		string shipped = File.ReadAllText(path);
		try
		{
			File.WriteAllText(path, shipped + "\nplatform_sdk=" + config + "\n");
			ChannelConfig1.ReadChannelConfig();
		}
		finally
		{
			File.WriteAllText(path, shipped);
		}
		ForgetSdk();
		return PlatformSdkMain.Sdk;
	}

	// The game keeps the wrapper it chose for the run: a new run chooses again.
	static void ForgetSdk()
	{
		typeof(PlatformSdkMain).GetField("ms_Sdk", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
	}

	// The login screen of the running program (Start/FirstScene.cs, LoginHandler): MainObject (left
	// inactive, so its Awake does not start the whole game), what its Awake sets going first, the
	// UI root with PanelManager and the login panels, and the SDK the channel config names, started.
	static IPlatformSdkWrapper LoginScreen(string wrapper)
	{
		UnityPlayer.Reset();
		SdkCalls.Log.Clear();
		var main = new GameObject("MainObject");
		main.SetActive(false);
		MainObject.Me = main.AddComponent<MainObject>();
		TSingletonX<UtilGlobalEvent>.CreateSingleton();
		TSingletonX<UtilGlobalTimer>.CreateSingleton();
		NetworkManager.Create();
		RCD.m_UILayoutLoadConfig["LoginPanel"] = new UILayoutLoadConfig { id = "LoginPanel" };
		GameObject uiRoot = new GameObject("UIRootPanel");
		uiRoot.AddComponent<BackgroundWorker>();
		new GameObject("UICameraRoot").transform.parent = uiRoot.transform;
		uiRoot.AddComponent<PanelManager>();
		PanelManager.Me.AddLoginPanels();
		IPlatformSdkWrapper sdk = RunWithChannelConfig(wrapper);
		sdk.initSdk();
		return sdk;
	}

	static bool ShowLoginPanel()
	{
		PanelManager.GetPanel("LoginPanel").ShowPanel();
		return UnityPlayer.RunUntil(() => PanelManager.GetPanel("LoginPanel").visible, 5f);
	}

	static bool LoginUIShown(string path)
	{
		return PanelManager.GetPanel("LoginPanel").gameObject.transform.Find(path).gameObject.activeInHierarchy;
	}

	[Fact]
	public void ChannelConfigNamesTheWrapper_TheLoginPanelAsksItToSignIn()
	{
		foreach (string[] w in Wrappers)
		{
			IPlatformSdkWrapper sdk = LoginScreen(w[0]);

			Assert.Equal(w[0], sdk.GetType().Name);
			Assert.NotNull(MainObject.Me.GetComponent(w[1]));
			Assert.True(ShowLoginPanel());
			Assert.Contains(w[2], SdkCalls.Log);
			Assert.False(sdk.logined);
			Assert.False(LoginUIShown("NonSdkLoginRegisterUI"));
		}

		Assert.IsType<Platforms.SdkWrapper.NullSdkWrapper>(LoginScreen(""));
		Assert.True(ShowLoginPanel());
		Assert.True(LoginUIShown("NonSdkLoginRegisterUI/StartLoginUI"));
		Assert.False(LoginUIShown("PlatformSdkLoginUI"));
	}

	// The server's order number reaches the wrapper through the client's dispatch: QuickSDK is asked
	// to pay for the star stone row as the main player; a product with no row never reaches it. (The
	// stand-in answers unpaid; the game's callback leaves crediting to the server.)
	[Fact]
	public void OrderNumberFromServer_AsksQuickSdkToPayForTheStone()
	{
		LoginScreen("QuickSdkWrapper");
		RCD.m_GamePlatformInfo[PlatformsID.QuickSdk] = new GamePlatformInfo { id = PlatformsID.QuickSdk, PayNotifyUri = "http://localhost/pay" };
		RCD.m_BuyStarStone[3] = new BuyStarStone { Id = 3, Name = "60 stones", Price = 6 };
		GameObject player = new GameObject("MainPlayer");
		EntityCreator.CreateMainPlayer(player, EntityUtil.MakeEntityID(SceneEntryType.SceneEntry_Player, 42));
		EntityUtil.PreInitEntity(player);
		EntityUtil.InitEntity(player);
		try
		{
			ServerOrderNumber(3, 900001);
			ServerOrderNumber(99, 900002);

			Assert.Equal(new[] { "QuickSDK.init()", "QuickSDK.pay(900001, 3, 6, 42)" }, SdkCalls.Log.ToArray());
		}
		finally
		{
			EntityManager.Me.DestroyAllEntity(true);
			RCD.m_BuyStarStone.Remove(3);
			RCD.m_GamePlatformInfo.Remove(PlatformsID.QuickSdk);
		}
	}

	static void ServerOrderNumber(uint productId, long orderNumber)
	{
		Message msg = new Message(ClientCmdFirstNumber.CHARGE_CLIENTCMD, charge_command.RET_CHARGE_ORDER_NUMBER_S);
		msg.WriteStruct(new RetChargeOrderNumber { product_id = productId, order_number = orderNumber });
		byte[] frame = ServiceClient.PackMessage(msg);
		NetworkManager.Me.m_ServiceClient.Receive(frame, frame.Length);
		NetworkManager.Me.Process();
	}
}
