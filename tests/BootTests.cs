/*
 * Each test builds the boot's first scene, points it at a server list, and then steps the player
 * in short ticks until a UI object appears or the game-loading label fills. A test confirms a
 * download by sending OnClick to the dialog's button, then checks the download folder, the saved
 * version list and the labels. UnityPlayer, the ResManager folders and the UNITY_DATA variable are
 * shared by every test, so the constructor and Dispose reset the player and clear the downloads on
 * both sides of each test.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

// The boot (001_part) as the program runs it: the first scene of the host example, the channel
// config and local version file under Assets/StreamingAssets (version 1001), and a resource server
// folder each test makes; the server list URL is set as the host may set it. No GameMain.dii is
// there (StartTests copy one, so these run in their collection): the boot hands over, but the game
// does not start in this domain.
[Collection("Network")]
public class BootTests : IDisposable
{
	/// <summary>
	/// Hierarchy path of the boot screen; UI prepends it, so "State" becomes this prefix followed
	/// by "State".
	/// </summary>
	const string Screen = "Main/UIRootPanel/UICameraRoot/ResourcePrepareUI/";
	/// <summary>
	/// A fresh folder for each test instance; the trailing slash lets paths be built by plain
	/// concatenation, and Dispose deletes it along with everything inside.
	/// </summary>
	readonly string m_Temp = Path.Combine(Path.GetTempPath(), "boot-test-" + Guid.NewGuid().ToString("N")) + "/";

	public BootTests()
	{
		// Set only when the host has not set it, and then to one fixed folder under the temp path
		// that every run shares.
		if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("UNITY_DATA")))
			Environment.SetEnvironmentVariable("UNITY_DATA", Path.Combine(Path.GetTempPath(), "boot-test-data"));
		UnityPlayer.Reset();
		// File.Delete does nothing when the file is absent, so this holds on the first run as
		// well.
		File.Delete(ResManager.RawPath + "GameMain.dii");
		Directory.CreateDirectory(m_Temp);
		// Downloads left by an earlier test would make the local version newer than the packaged
		// 1001 and change what the boot decides.
		CleanDownloads();
	}

	public void Dispose()
	{
		UnityPlayer.Reset();
		CleanDownloads();
		Directory.Delete(m_Temp, true);
	}

	static void CleanDownloads()
	{
		File.Delete(ResManager.AndroidResPathRoot + ResourcePrepare.VersionCheckFileName);
		if (Directory.Exists(ResManager.AndroidResPathRoot + "boot_test"))
			Directory.Delete(ResManager.AndroidResPathRoot + "boot_test", true);
	}

	// A resource server folder with its list, its version file listing the files (url, content
	// pairs) at version, and the files under <version>/; a null content is listed but left out.
	string Server(uint version, params string[] files)
	{
		string root = m_Temp + "server/";
		ResourceVersionFile list = new ResourceVersionFile { ResourcesVersion = version, ReleaseTimeCode = 1 };
		// Files come in url, content pairs; with an odd count, files[i + 1] is out of range and
		// throws.
		for (int i = 0; i < files.Length; i += 2)
		{
			// A null content is hashed and measured as empty, so it is listed with length 0 and
			// the MD5 of no bytes.
			byte[] bytes = Encoding.UTF8.GetBytes(files[i + 1] ?? "");
			list.Versions[files[i]] = new ResourceVersion { url = files[i], version = version, file_len = (uint)bytes.Length, md5_code = ResourceTools.BufferMD5(bytes) };
			// Version 1002 with "boot_test/a.txt" gives m_Temp + "server/1002/boot_test/a.txt".
			string path = root + version + "/" + files[i];
			ResourceTools.CheckAndCreateFolder(path);
			if (files[i + 1] != null)
				File.WriteAllBytes(path, bytes);
		}
		// Needed when no files are given, as in Server(1002), because the version file is saved
		// into this folder next.
		Directory.CreateDirectory(root);
		list.BinarySave(root + ResourcePrepare.VersionCheckFileName);
		// The list holds one line naming the server folder; the boot is handed the list's URL, not
		// the folder's.
		File.WriteAllText(m_Temp + "list.txt", "file://" + root + "\n");
		return "file://" + m_Temp + "list.txt";
	}

	static void Boot(string serverListUrl)
	{
		FirstScene.Create();
		ResourcePrepare.ResourceServerListURL = serverListUrl;
	}

	static bool Until(Func<bool> done)
	{
		// At most 2000 ticks of 0.05 s, so about 100 s of game time; the 1 ms sleep gives
		// background work time to advance between ticks.
		for (int i = 0; i < 2000 && !done(); i++)
		{
			UnityPlayer.Step(0.05f);
			Thread.Sleep(1);
		}
		// Returns the final check so the caller can assert on it instead of failing silently on
		// timeout.
		return done();
	}

	/// <summary>
	/// Find gives null when the object is absent, so Label on a missing path throws.
	/// </summary>
	static GameObject UI(string path) { return GameObject.Find(Screen + path); }

	static string Label(string path) { return UI(path).GetComponent<UILabel>().text; }

	// The boot has handed over to the game: it loads GameMain.dii.
	static bool LoadingGame() { return Label("State") != ""; }

	static string Downloaded(string url) { return ResManager.AndroidResPathRoot + url; }

	[Fact]
	public void NewerServerVersionIsDownloadedOnConfirm()
	{
		// 1002 is newer than the packaged 1001, so the boot asks before downloading.
		Boot(Server(1002, "boot_test/a.txt", "new"));
		Assert.True(Until(() => UI("ConfirmDownload")));
		UICamera.Notify(UI("ConfirmDownload/OkButton"), "OnClick", null);
		Assert.True(Until(LoadingGame));

		Assert.Equal("new", File.ReadAllText(Downloaded("boot_test/a.txt")));
		// The saved version list now carries the server's version.
		Assert.Equal(1002u, ResourceVersionFile.PeekResourceVersion(File.ReadAllBytes(Downloaded(ResourcePrepare.VersionCheckFileName))));
		// After the download, the resource path points at the downloaded copy rather than the
		// packaged one.
		Assert.Equal("file://" + Downloaded("boot_test/a.txt"), ResManager.WWW_Path("boot_test/a.txt"));
		Assert.Equal("1.002", Label("Version"));
	}

	[Fact]
	public void ServerNotNewerStartsTheGameWithoutDownload()
	{
		// The same version as the packaged one: there is no dialog and nothing is fetched.
		Boot(Server(1001, "boot_test/b.txt", "same"));
		Assert.True(Until(LoadingGame));
		Assert.Null(UI("ConfirmDownload"));
		Assert.False(File.Exists(Downloaded("boot_test/b.txt")));
	}

	[Fact]
	public void NoServerListStartsTheGame()
	{
		int loads = 0;
		// Counts how many times the packaged game assembly is loaded.
		Application.LogCallback count = (text, stack, type) => { if (text == "load dll from streamming path") loads++; };
		Application.logMessageReceived += count;
		Boot("file://" + m_Temp + "missing.txt");
		Assert.True(Until(LoadingGame));
		// Twenty more ticks after the handover show that the assembly is not loaded a second time.
		for (int i = 0; i < 20; i++)
			UnityPlayer.Step(0.05f);
		Application.logMessageReceived -= count;
		Assert.Null(UI("ConfirmDownload"));
		Assert.Null(ResourceDownloader.Me);
		Assert.Equal(1, loads);
	}

	[Fact]
	public void UnreadableServerVersionFileStopsTheBoot()
	{
		string list = Server(1002);
		// Two bytes replace the saved list, so it cannot be read as a version file.
		File.WriteAllBytes(m_Temp + "server/" + ResourcePrepare.VersionCheckFileName, new byte[] { 1, 2 });
		Boot(list);
		Assert.True(Until(() => UI("MessageBox")));
		Assert.Equal("游戏版本检查错误，无法继续！", Label("MessageBox/Content"));
		Assert.Null(ResourceDownloader.Me);
		// The State label is still empty, so the boot never handed over to the game.
		Assert.Equal("", Label("State"));
	}

	[Fact]
	public void FailedDownloadIsLeftOutAndTheRestKept()
	{
		// gone.txt is listed with a null content, so it has no file on the server and its download
		// fails.
		Boot(Server(1002, "boot_test/ok.txt", "ok", "boot_test/gone.txt", null));
		Assert.True(Until(() => UI("ConfirmDownload")));
		UICamera.Notify(UI("ConfirmDownload/OkButton"), "OnClick", null);
		Assert.True(Until(LoadingGame));

		Assert.True(ResManager.IsResOnSDCard("boot_test/ok.txt"));
		Assert.False(ResManager.IsResOnSDCard("boot_test/gone.txt"));
		ResourceVersionFile saved = new ResourceVersionFile();
		saved.BinaryLoad(File.ReadAllBytes(Downloaded(ResourcePrepare.VersionCheckFileName)));
		Assert.NotNull(saved.GetResourceVersion("boot_test/ok.txt"));
		// The saved list drops the failed file, so it stays out of date and can be fetched later.
		Assert.Null(saved.GetResourceVersion("boot_test/gone.txt"));
	}

	[Fact]
	public void FailedDownloadIsFetchedOnTheNextStart()
	{
		string list = Server(1002, "boot_test/ok.txt", "ok", "boot_test/late.txt", "late");
		string late = m_Temp + "server/1002/boot_test/late.txt";
		// Moved away so that the first run fails on this file.
		File.Move(late, late + ".away");
		Boot(list);
		Assert.True(Until(() => UI("ConfirmDownload")));
		UICamera.Notify(UI("ConfirmDownload/OkButton"), "OnClick", null);
		Assert.True(Until(LoadingGame));

		// Reset stands in for a restart; the saved list still lacks late.txt, so the second boot
		// offers the download again.
		UnityPlayer.Reset();
		File.Move(late + ".away", late);
		Boot(list);
		Assert.True(Until(() => UI("ConfirmDownload")));
		UICamera.Notify(UI("ConfirmDownload/OkButton"), "OnClick", null);
		Assert.True(Until(LoadingGame));
		Assert.Equal("late", File.ReadAllText(Downloaded("boot_test/late.txt")));
		Assert.True(ResManager.IsResOnSDCard("boot_test/late.txt"));
	}

	[Fact]
	public void DownloadShorterThanListedIsLeftOut()
	{
		string list = Server(1002, "boot_test/cut.txt", "whole");
		// Three bytes on the server against the five listed for "whole".
		File.WriteAllText(m_Temp + "server/1002/boot_test/cut.txt", "who");
		Boot(list);
		Assert.True(Until(() => UI("ConfirmDownload")));
		UICamera.Notify(UI("ConfirmDownload/OkButton"), "OnClick", null);
		Assert.True(Until(LoadingGame));

		Assert.False(ResManager.IsResOnSDCard("boot_test/cut.txt"));
	}

	// The game assembly the server updated is loaded from the download folder; once the file there
	// is not the one the version list holds, the packaged one is loaded instead.
	[Fact]
	public void DownloadedGameMainIsLoadedOnlyAsTheVersionListHoldsIt()
	{
		int sdcard = 0, packaged = 0;
		// "on sdcard" marks a load from the download folder; the other text marks a load of the
		// packaged assembly.
		Application.LogCallback count = (text, stack, type) => { if (text == "on sdcard") sdcard++; if (text == "load dll from streamming path") packaged++; };
		Application.logMessageReceived += count;
		try
		{
			string list = Server(1002, "GameMain.dii", "main");
			Boot(list);
			Assert.True(Until(() => UI("ConfirmDownload")));
			UICamera.Notify(UI("ConfirmDownload/OkButton"), "OnClick", null);
			Assert.True(Until(() => sdcard + packaged > 0));
			Assert.Equal(1, sdcard);

			UnityPlayer.Reset();
			// New content whose MD5 no longer matches the saved list, so the second boot loads the
			// packaged assembly.
			File.WriteAllText(Downloaded("GameMain.dii"), "other");
			Boot(list);
			Assert.True(Until(() => sdcard + packaged > 1));
			Assert.Equal(1, sdcard);
			Assert.Equal(1, packaged);
		}
		finally
		{
			Application.logMessageReceived -= count;
			File.Delete(Downloaded("GameMain.dii"));
			// Run in finally so the downloaded assembly and its entry do not leak into later tests
			// of the collection.
			ResManager.AddResInfo("GameMain.dii", false);
		}
	}
}
