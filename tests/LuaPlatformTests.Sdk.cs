using System.IO;
using System.Reflection;
using Platforms;
using UnityEngine;
using Xunit;

// The platform SDK wrappers as the login joins them: the channel config names the wrapper, the
// wrapper puts its callback component on MainObject, and the login panel's login button asks the
// SDK to sign in. The SDK stand-ins never sign anyone in by themselves.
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
		typeof(PlatformSdkMain).GetField("ms_Sdk", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		return PlatformSdkMain.Sdk;
	}

	[Fact]
	public void ChannelConfigNamesTheWrapper_TheLoginPanelOffersItsLogin()
	{
		foreach (string[] w in Wrappers)
		{
			UnityPlayer.Reset();
			SdkCalls.Log.Clear();
			var main = new GameObject("MainObject");
			main.SetActive(false);
			MainObject.Me = main.AddComponent<MainObject>();
			var panel = new GameObject("PlatformSdkLoginUI");
			new GameObject("EnterGameBtn").transform.parent = panel.transform;
			GameObject loginBtn = new GameObject("LoginGameBtn");
			loginBtn.transform.parent = panel.transform;
			LoginSubPanel_PlatformSdkLoginUI ui = panel.AddComponent<LoginSubPanel_PlatformSdkLoginUI>();

			IPlatformSdkWrapper sdk = RunWithChannelConfig(w[0]);
			sdk.initSdk();
			ui.EnableLoginGameButton();

			Assert.Equal(w[0], sdk.GetType().Name);
			Assert.NotNull(main.GetComponent(w[1]));
			Assert.True(loginBtn.activeSelf);

			panel.SendMessage("OnLoginGameSdk");

			Assert.Contains(w[2], SdkCalls.Log);
			Assert.False(sdk.logined);
			Assert.False(loginBtn.activeSelf);
		}
		Assert.IsType<Platforms.SdkWrapper.NullSdkWrapper>(RunWithChannelConfig(""));
	}
}
