using UnityEngine;

/// <summary>
/// The game's entry component, added by ResourcePrepare once GameMain is loaded: it builds the
/// main object and sets the game going. The channel setting single_simulate=port serves the game
/// from the program's own simulation of the game server on localhost:port.
/// </summary>
public class MainObject : MonoBehaviour
{
	public static MainObject Me = null;

	bool m_SingleSimulate = false;

	void Awake()
	{
		Me = this;
		TSingletonX<UtilGlobalEvent>.CreateSingleton();
		TSingletonX<UtilGlobalTimer>.CreateSingleton();
		NetworkManager.Create();

		ushort port;
		m_SingleSimulate = ushort.TryParse(ChannelConfig1.GetValue("single_simulate"), out port);
		if (m_SingleSimulate)
		{
			TSingleton<GameServerSimulator>.Me.Start();
			TSingleton<GameServerSimulator>.Me.Listen(port);
			StartCoroutine(TSingleton<SingleSimulateLogin>.Me.LoadConfig());
		}

		// The panels' open and close curves, which the first scene's UIRootPanel held.
		NGUIX_PanelAnimationCurve curves = CoreUtility.AttachUniqueComponent<NGUIX_PanelAnimationCurve>(CoreUtility.findGameObject(gameObject, "UIRootPanel"));
		curves.OpenCurve = AnimationCurve.EaseInOut(0f, 0f, 0.2f, 1f);
		curves.OpenAlpha = AnimationCurve.Linear(0f, 0f, 0.2f, 1f);
		curves.CloseCurve = AnimationCurve.EaseInOut(0f, 1f, 0.2f, 0f);
		curves.CloseAlpha = AnimationCurve.Linear(0f, 1f, 0.2f, 0f);

		BuildMainObject.BuildSafe(gameObject);
		// The scripts of guides, operas and NPCs (script/all_scrpt_in_one.package) and the game's
		// libraries in the global Lua state.
		StartCoroutine(UniLuaUtil.LoadAllScript());
		UniLuaUtil.CreateLuaStateAndOpenAllLib();
		StartCoroutine(TSingleton<NpcConfigManager>.Me.LoadSceneConfig());
		StartCoroutine(RCD.LoadAllBinaryFile_www());
	}

	void Update()
	{
		NetworkManager.Me.Process();
		if (m_SingleSimulate)
		{
			TSingleton<GameServerSimulator>.Me.Process();
		}
		TSingletonX<UtilGlobalTimer>.Me.Update();
	}

	void OnDestroy()
	{
		NetworkManager.Me.Disconnect();
		if (m_SingleSimulate)
		{
			TSingleton<GameServerSimulator>.Me.Close();
		}
	}
}
