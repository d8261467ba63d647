using System.Collections.Generic;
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
	// Every wrapper: the name in the channel config, its callback component, what showing the login panel
	// asks of the SDK and what the server's order number does (a call on the SDK stand-in, or the wrapper's
	// call into the SDK's Java class). MSdk asks nothing at the panel's login method and has no payment;
	// Vivo posts its order to the vendor's address before paying (not run here).
	static readonly string[][] Wrappers =
	{
		new[] { "AnySdkWrapper", "AnySDKAgentComponent", "[sdk] AnySDKUser.login()", "[sdk] AnySDKIAP.payForProduct(Product_Price=6;Product_Id=3;" },
		new[] { "GuoPanSdkWrapper", "GuoPanSdkCallbackComponent", "[sdk] GuoPanSdk.doSdkLogin()", "[sdk] GuoPanSdk.doSdkPay(6.00, 60 stones, , 900001, 3)" },
		new[] { "HuaWeiSdkWrapper", "HuaWeiSdkCallbackComponent", "[sdk] HuaWeiSdk.doSdkLogin()", "[sdk] HuaWeiSdk.doSdkPay(6.00, 60 stones, , 900001)" },
		new[] { "KuaiYongSdkWrapper", "KuaiYongSdkCallbackComponent", "callSdkApi( login )", "callSdkApi( payment )" },
		new[] { "LenovoSdkWrapper", "LenovoSdkCallbackComponent", "callSdkApi( login )", "callSdkApi( payment )" },
		new[] { "LieBaoPartySdkWrapper", "LieBaoPartySdkCallbackComponent", "callSdkApi( login )", "callSdkApi( payment )" },
		new[] { "M4399SdkWrapper", "M4399SdkCallbackComponent", "callSdkApi( login )", "callSdkApi( recharge )" },
		new[] { "MianShangDianSdkWrapper", "MianShangDianSdkCallbackComponent", "callSdkApi( login )", "callSdkApi( paymentAsync )" },
		new[] { "MSdkWrapper", null, null, null },
		new[] { "MuMaYiSdkWrapper", "MuMaYiSdkCallbackComponent", "callSdkApi( login )", "callSdkApi( payment )" },
		new[] { "OppoSdkWrapper", "OppoSdkCallbackComponent", "callSdkApi( login )", "callSdkApi( payment )" },
		new[] { "QiHooSdkWrapper", "QiHooSdkCallbackComponent", "[sdk] QiHooSdk.doSdkLogin()", "[sdk] QiHooSdk.doSdkPay(, 600, 60 stones, 3, http://localhost/pay, 42, " },
		new[] { "QuickSdkWrapper", "QuickSdkCallbackComponent", "[sdk] QuickSDK.login()", "[sdk] QuickSDK.pay(900001, 3, 6, 42)" },
		new[] { "ShunWangSdkWrapper", "ShunWangSdkCallbackComponent", "callSdkApi( login )", "callSdkApi( payment )" },
		new[] { "SoGoSdkWrapper", "SoGouSdkCallbackComponent", "callSdkApi( login )", "callSdkApi( payment )" },
		new[] { "UCSdkWrapper", "UCCallbackMessage", "[sdk] UCGameSdk.login(False, )", "[sdk] UCGameSdk.pay(False, 6, 0, 42, , 0, 900001, http://localhost/pay)" },
		new[] { "VivoSdkWrapper", "VivoSdkCallbackComponent", "callSdkApi( login )", null },
		new[] { "WanDouJiaSdkWrapper", "WanDouJiaSdkCallbackComponent", "callSdkApi( login )", "callSdkApi( pay )" },
		new[] { "XiaoMiSdkWarpper", "XiaoMiSdkCallbackComponent", "callSdkApi( login )", "callSdkApi( payOnline )" },
		new[] { "YiJieSdkWrapper", "YiJieSdkCallbackComponent", "[sdk] YiJieSdk.login()", "[sdk] YiJieSdk.pay(60 stones, 600, 1, 900001, http://localhost/pay)" },
		new[] { "YingYongHuiSdkWrapper", "YingYongHuiSdkCallbackComponent", "callSdkApi( login )", "callSdkApi( payment )" },
		new[] { "YuMiSdkWrapper", "YuMiSdkCallbackComponent", "callSdkApi( doLogin )", "callSdkApi( doPay )" },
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
	// inactive, so its Awake does not start the whole game) with its MainCamera, what its Awake sets going
	// first, the UI root with PanelManager and the login panels, and the SDK the channel config names with
	// its platform's row (SdkPlatfromsInfo), started.
	static IPlatformSdkWrapper LoginScreen(string wrapper)
	{
		UnityPlayer.Reset();
		SdkCalls.Log.Clear();
		var main = new GameObject("MainObject");
		main.SetActive(false);
		new GameObject("MainCamera").transform.parent = main.transform;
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
		RCD.m_GamePlatformInfo[sdk.PlatformID] = new GamePlatformInfo { id = sdk.PlatformID, OauthNotifyUri = "http://localhost/oauth", PayNotifyUri = "http://localhost/pay" };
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

	// In the game (its running panels, my player 42, the star stone row) the server sends order numbers
	// for the stone and for a product with no row.
	static void ServerOrdersTheStone()
	{
		PanelManager.Me.AddRunningPanels();
		RCD.m_BuyStarStone[3] = new BuyStarStone { Id = 3, Name = "60 stones", Price = 6 };
		GameObject player = new GameObject("MainPlayer");
		EntityCreator.CreateMainPlayer(player, EntityUtil.MakeEntityID(SceneEntryType.SceneEntry_Player, 42));
		EntityUtil.PreInitEntity(player);
		EntityUtil.InitEntity(player);
		try
		{
			ServerOrderNumber(3, 900001);
			ServerOrderNumber(99, 900002);
		}
		finally
		{
			EntityManager.Me.DestroyAllEntity(true);
			RCD.m_BuyStarStone.Remove(3);
		}
	}

	// Each wrapper in turn: the login panel asks its SDK to sign in and offers no account login; nothing
	// signs in by itself; the server's order number asks its SDK to pay, and nothing is paid.
	[Fact]
	public void ChannelConfigNamesTheWrapper_TheLoginPanelAsksItToSignIn_AndPaymentsStayUnpaid()
	{
		var log = new List<string>();
		Application.LogCallback logged = (text, trace, type) => log.Add(text);
		Application.logMessageReceived += logged;
		try
		{
			foreach (string[] w in Wrappers)
			{
				IPlatformSdkWrapper sdk = LoginScreen(w[0]);
				log.Clear();

				Assert.Equal(w[0], sdk.GetType().Name);
				Assert.True(w[1] == null || MainObject.Me.GetComponentInChildren(typeof(MainObject).Assembly.GetType(w[1]), true) != null, w[0]);
				Assert.True(ShowLoginPanel());
				Assert.True(w[2] == null || log.Contains(w[2]), w[0]);
				Assert.False(LoginUIShown("NonSdkLoginRegisterUI"));
				if (w[3] != null)
				{
					ServerOrdersTheStone();
					Assert.Single(log, line => line.StartsWith(w[3]));
				}
				Assert.False(sdk.logined);
			}
		}
		finally
		{
			Application.logMessageReceived -= logged;
		}

		Assert.IsType<Platforms.SdkWrapper.NullSdkWrapper>(LoginScreen("NullSdkWrapper"));
		Assert.True(ShowLoginPanel());
		Assert.True(LoginUIShown("NonSdkLoginRegisterUI/StartLoginUI"));
		Assert.False(LoginUIShown("PlatformSdkLoginUI"));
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
