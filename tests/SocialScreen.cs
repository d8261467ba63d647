using System;
using System.Collections;
using System.Reflection;
using Network;
using UnityEngine;
using Xunit;

/// <summary>
/// The game's screen for the social tests, as the running program has it: the UI root with
/// PanelManager and the game's panels (layouts load from Assets/StreamingAssets/ui), a main player
/// made as LoginHandler makes it, and a loopback game server the client is connected to.
/// </summary>
public class SocialScreen : IDisposable
{
	public NetworkPeer Server = new NetworkPeer();
	ulong m_PlayerId;
	System.Collections.Generic.List<ulong> m_Others = new System.Collections.Generic.List<ulong>();

	public SocialScreen(string panel, uint level)
	{
		UnityPlayer.Reset();
		Assert.NotNull(SocialPeer.Client);
		RCD.m_UILayoutLoadConfig[panel] = new UILayoutLoadConfig { id = panel };
		RCD.m_UILayoutLoadConfig["BroadcastPanel"] = new UILayoutLoadConfig { id = "BroadcastPanel" };
		RCD.m_GuildParam[1] = new GuildParam { Id = 1, MinLevel = 20 };

		// The first scene's objects the panels use (Start/FirstScene.cs): the worker and the UI root.
		GameObject main = new GameObject("Main");
		main.AddComponent<BackgroundWorker>();
		GameObject uiRoot = new GameObject("UIRootPanel");
		uiRoot.transform.parent = main.transform;
		new GameObject("UICameraRoot").transform.parent = uiRoot.transform;
		// The scene's open and close curves of the panels (scale and alpha over 0.2 seconds).
		NGUIX_PanelAnimationCurve curves = uiRoot.AddComponent<NGUIX_PanelAnimationCurve>();
		curves.OpenCurve = curves.OpenAlpha = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.2f, 1f));
		curves.CloseCurve = curves.CloseAlpha = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(0.2f, 0f));
		uiRoot.AddComponent<PanelManager>();
		PanelManager.Me.AddLoginPanels();
		PanelManager.Me.AddRunningPanels();

		SelectPlayerData data = new SelectPlayerData { charid = 5, level = level };
		Utf8Util.CopyStringToByteArray("Hero", ref data.name);
		GameObject player = new GameObject("MainPlayer");
		m_PlayerId = EntityUtil.MakeEntityID(SceneEntryType.SceneEntry_Player, data.charid);
		EntityCreator.CreateMainPlayer(player, m_PlayerId);
		EntityUtil.PreInitEntity(player);
		MapScreenPlayerData_Util.Entity_Add_SelectPlayerData(player.GetComponent<EntityBaseComponent>(), data);
		EntityUtil.InitEntity(player);

		Assert.True(NetworkManager.Me.ConnectPlatform("127.0.0.1", Server.Port));
		Server.Accept();
		Server.ReadFrame();
	}

	/// <summary>Another player in sight, made as the main player is.</summary>
	public void Nearby(uint pid, string name)
	{
		SelectPlayerData data = new SelectPlayerData { charid = pid, level = 20 };
		Utf8Util.CopyStringToByteArray(name, ref data.name);
		GameObject other = new GameObject(name);
		ulong id = EntityUtil.MakeEntityID(SceneEntryType.SceneEntry_Player, pid);
		EntityCreator.CreatePlayer(other, id);
		EntityUtil.PreInitEntity(other);
		MapScreenPlayerData_Util.Entity_Add_SelectPlayerData(other.GetComponent<EntityBaseComponent>(), data);
		EntityUtil.InitEntity(other);
		m_Others.Add(id);
	}

	public void Dispose()
	{
		NetworkManager.Me.Disconnect();
		Server.Dispose();
		EntityManager.Me.DestroyEntityNoCache(m_PlayerId);
		foreach (ulong id in m_Others)
			EntityManager.Me.DestroyEntityNoCache(id);
		UnityPlayer.Reset();
		// The game makes its panels once and they never let go of the global events or of the
		// network's commands; the next screen makes new ones, so these panels and the destroyed
		// player's components let go here.
		LetGo((IDictionary)typeof(UtilGlobalEvent).GetField("m_Events", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(UtilGlobalEvent.Me));
		LetGo((IDictionary)typeof(ServiceClient).GetField("m_MessageParser", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(NetworkManager.Me.m_ServiceClient));
		// The player's bag and purse go with him.
		TSingleton<ItemManager>.Me.ClearAllItem();
		foreach (MoneyKind kind in Enum.GetValues(typeof(MoneyKind)))
		{
			MoneyData none = new MoneyData { Kind = kind };
			TSingleton<ItemManager>.Me.RefreshMoney(ref none);
		}
	}

	static void LetGo(IDictionary handlers)
	{
		foreach (object id in new ArrayList(handlers.Keys))
		{
			Delegate all = (Delegate)handlers[id];
			foreach (Delegate d in all != null ? all.GetInvocationList() : new Delegate[0])
				if (d.Target is PanelBase || (d.Target is UnityEngine.Object && (UnityEngine.Object)d.Target == null))
					all = Delegate.Remove(all, d);
			if (all == null) handlers.Remove(id);
			else handlers[id] = all;
		}
	}

	/// <summary>Steps frames until done() or about 20 seconds of game time.</summary>
	public static bool Until(Func<bool> done)
	{
		return UnityPlayer.RunUntil(done, 20f, 0.05f);
	}

	public static GameObject UI(PanelBase panel, string path)
	{
		Transform t = panel.gameObject ? panel.gameObject.transform.Find(path) : null;
		return t ? t.gameObject : null;
	}

	public static void Click(PanelBase panel, string path)
	{
		GameObject go = UI(panel, path);
		Assert.True(go && go.activeInHierarchy, path);
		UICamera.Notify(go, "OnClick", null);
	}

	/// <summary>The next command the client sent to the server.</summary>
	public Message Sent()
	{
		return new ServiceClient().UnpackMessage(Server.ReadFrame());
	}

	/// <summary>The next command of this id the client sent, passing over others before it.</summary>
	public Message Sent(ushort id)
	{
		Message msg;
		while ((msg = Sent()).GetMessageID() != id) { }
		return msg;
	}

	public static string Broadcast()
	{
		GameObject content = BroadcastPanel.Me != null ? UI(BroadcastPanel.Me, "Content") : null;
		return content ? content.GetComponent<UILabel>().text : null;
	}
}
