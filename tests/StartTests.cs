using System;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

// The start as a player goes through it: the first scene of the host example, the boot hands over
// to GameMain's MainObject, and the channel setting single_simulate serves the game from the
// program's own simulation of the game server on localhost (Assets/StreamingAssets).
public class StartTests : IDisposable
{
	const string UIRoot = "Main/UIRootPanel/UICameraRoot/";

	public StartTests()
	{
		if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("UNITY_DATA")))
			Environment.SetEnvironmentVariable("UNITY_DATA", Path.Combine(Path.GetTempPath(), "start-test-data"));
		UnityPlayer.Reset();
		PlayerPrefs.DeleteAll();
		File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GameMain.dll"), ResManager.RawPath + "GameMain.dii", true);
		FirstScene.Create();
		ResourcePrepare.ResourceServerListURL = "file:///nonexistent";
	}

	public void Dispose()
	{
		UnityPlayer.Reset();
	}

	static bool Until(Func<bool> done)
	{
		for (int i = 0; i < 2000 && !done(); i++)
		{
			UnityPlayer.Step(0.05f);
			Thread.Sleep(1);
		}
		return done();
	}

	static GameObject Panel(string name)
	{
		GameObject go = GameObject.Find(UIRoot + name + "(Clone)") ?? GameObject.Find(UIRoot + name);
		return go && go.activeInHierarchy ? go : null;
	}

	static GameObject UI(string panel, string path) { return Panel(panel) ? Panel(panel).transform.Find(path)?.gameObject : null; }

	static void Click(string panel, string path) { UICamera.Notify(UI(panel, path), "OnClick", null); }

	static void Login()
	{
		Assert.True(Until(() => UI("LoginPanel", "NonSdkLoginRegisterUI/StartLoginUI")));
		UI("LoginPanel", "NonSdkLoginRegisterUI/StartLoginUI/Login_AccountInput").GetComponent<UIInput>().value = "player";
		UI("LoginPanel", "NonSdkLoginRegisterUI/StartLoginUI/Login_PasswordInput").GetComponent<UIInput>().value = "secret";
		Click("LoginPanel", "NonSdkLoginRegisterUI/StartLoginUI/LoginButton");
		Click("LoginPanel", "SelectServerSubPanel/ServerButton");
		Assert.True(Until(() => UI("LoginPanel", "SelectServerSubPanel/SelectServerUI/ServerTable/ServerGrid_0")));
		Click("LoginPanel", "SelectServerSubPanel/SelectServerUI/ServerTable/ServerGrid_0");
		Assert.True(Until(() => Panel("CreateSelectPanel")));
	}

	[Fact]
	public void BootShowsTheLoginPanel()
	{
		Assert.True(Until(() => GameObject.Find("Main").GetComponent(nameof(MainObject)) != null));
		Assert.True(Until(() => UI("LoginPanel", "NonSdkLoginRegisterUI/StartLoginUI")));
		Assert.Equal("Local", UI("LoginPanel", "SelectServerSubPanel/SelectServerUI/LastServerGrid/ServerName").GetComponent<UILabel>().text);
	}

	[Fact]
	public void OfflineLoginListsBothCharacters()
	{
		Login();
		Assert.Equal("Lv12", UI("CreateSelectPanel", "SelectCharactorUI/SelChar_Char_1/Level").GetComponent<UILabel>().text);
		Assert.Equal("Lv8", UI("CreateSelectPanel", "SelectCharactorUI/SelChar_Char_2/Level").GetComponent<UILabel>().text);
		Assert.True(UI("CreateSelectPanel", "SelectCharactorUI/SelChar_Char_3/LabelCreatePlayer").activeSelf);
	}

	[Fact]
	public void SelectingACharacterEntersItsMap()
	{
		Login();
		Click("CreateSelectPanel", "SelectCharactorUI/EnterButton");
		GameObject player = null;
		Assert.True(Until(() => (player = GameObject.Find("Entity/Player/MainPlayer")) != null));
		Assert.True(Until(() => GameObject.Find("Entity/Npc").transform.childCount == 2));
		Assert.Equal(new Vector3(12f, 0f, 8f), player.transform.position);
	}

	[Fact]
	public void CreatingACharacterWithAnEmptyNameIsRefused()
	{
		Login();
		Click("CreateSelectPanel", "SelectCharactorUI/SelChar_Char_3");
		Assert.True(Until(() => UI("CreateSelectPanel", "CreateCharactorUI")));
		Click("CreateSelectPanel", "CreateCharactorUI/CreateButton");
		Assert.True(Until(() => Panel("BroadcastPanel")));
		Assert.Contains(Localization.Get("CreatePlayerNameEmpty"), UI("BroadcastPanel", "Content").GetComponent<UILabel>().text);
		Assert.True(UI("CreateSelectPanel", "CreateCharactorUI").activeInHierarchy);
	}
}
