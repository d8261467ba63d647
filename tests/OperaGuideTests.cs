using System;
using System.Collections;
using System.Collections.Generic;
using Network;
using UnityEngine;
using Xunit;

// Cutscenes and guides as the running game has them: a timeline played from its Lua file
// (script package) by the opera table, its subtitles in OperaSubtitlePanel, the new-player guide's
// Lua steps in NewPlayerGuidePanel, and the first battle with its guide panel. Layouts load from
// Assets/StreamingAssets/ui through the panel manager.
[Collection("Network")]
public class OperaGuideTests : IDisposable
{
	ulong m_PlayerId;

	public OperaGuideTests()
	{
		UnityPlayer.Reset();
		// What MainObject.Awake sets going: the global events and timers, the client's dispatch. The
		// events and timers start empty: panels of earlier tests, gone with their scene, must not answer.
		TSingletonX<UtilGlobalEvent>.DestroySingleton();
		TSingletonX<UtilGlobalEvent>.CreateSingleton();
		TSingletonX<UtilGlobalTimer>.DestroySingleton();
		TSingletonX<UtilGlobalTimer>.CreateSingleton();
		if (NetworkManager.Me == null)
			NetworkManager.Create();
		Table(RCD.m_OperaEntry, Application.dataPath + "/editordata/csv/OperaEntry.csv", "Id");
		Table(RCD.m_OperaSubtitleContent, Application.dataPath + "/editordata/csv/OperaSubtitleContent.csv", "Id");
		Table(RCD.m_NewPlayerGuide, Application.dataPath + "/editordata/csv/NewPlayerGuide.csv", "Id");
		Table(RCD.m_UILayoutLoadConfig, Application.dataPath + "/editordata/csv/UILayoutLoadConfig.csv", "id");
		SD_Action_SubTitle.TickingSubTitleCount = 0;
		TSingleton<NewPlayerGuideManager>.Me.SetGuideDoneList(new List<int>());

		// The scripts (timelines and guides) and the global Lua state with the game's libraries.
		UniLuaUtil.DestroyGlobalLua();
		IEnumerator load = UniLuaUtil.LoadAllScript();
		while (load.MoveNext())
		{
			WWW www = load.Current as WWW;
			if (www != null)
				UnityPlayer.RunUntil(() => www.isDone, 5f);
		}
		UniLuaUtil.CreateLuaStateAndOpenAllLib();

		// The first scene's objects: the worker, the UI root with the panels, the camera system.
		GameObject main = new GameObject("Main");
		main.AddComponent<BackgroundWorker>();
		GameObject uiRoot = Child(main, "UIRootPanel");
		uiRoot.AddComponent<UIRoot>();
		uiRoot.AddComponent<UIPanel>();
		Child(uiRoot, "UICameraRoot");
		// The scene's open and close curves of the panels (scale and alpha over 0.2 seconds).
		NGUIX_PanelAnimationCurve curves = uiRoot.AddComponent<NGUIX_PanelAnimationCurve>();
		curves.OpenCurve = curves.OpenAlpha = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.2f, 1f));
		curves.CloseCurve = curves.CloseAlpha = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(0.2f, 0f));
		uiRoot.AddComponent<PanelManager>();
		GameObject cameraRoot = Child(main, "CameraRoot");
		SDCameraSystem cameras = cameraRoot.AddComponent<SDCameraSystem>();
		cameras.m_CameraRoot = cameraRoot.transform;
		cameras.m_RealCamera = Child(cameraRoot, "MainCamera").AddComponent<Camera>();

		// The main player as LoginHandler makes it.
		SelectPlayerData data = new SelectPlayerData { charid = 5, level = 3, role = 1 };
		Utf8Util.CopyStringToByteArray("Hero", ref data.name);
		GameObject player = new GameObject("MainPlayer");
		m_PlayerId = EntityUtil.MakeEntityID(SceneEntryType.SceneEntry_Player, data.charid);
		EntityCreator.CreateMainPlayer(player, m_PlayerId);
		EntityUtil.PreInitEntity(player);
		MapScreenPlayerData_Util.Entity_Add_SelectPlayerData(player.GetComponent<EntityBaseComponent>(), data);
		EntityUtil.InitEntity(player);

		PanelManager.Me.AddLoginPanels();
		PanelManager.Me.AddRunningPanels();
		Run(0.5f);
	}

	public void Dispose()
	{
		EntityManager.Me.DestroyEntityNoCache(m_PlayerId);
		UnityPlayer.Reset();
	}

	static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}

	// Rows of a shipped table read with the record loader RCD uses.
	static void Table(IDictionary table, string path, string key)
	{
		Type type = table.GetType().GetGenericArguments()[1];
		var rows = new List<object>();
		Assert.Equal("", RecordCSV.ReadFromCsvFileList(path, rows, type, true, true));
		foreach (object row in rows)
			table[type.GetField(key).GetValue(row)] = row;
	}

	// Frames as MainObject.Update runs them: the player loop and the global timers.
	static void Run(float seconds)
	{
		for (float t = 0f; t < seconds; t += 0.05f)
		{
			UnityPlayer.Step(0.05f);
			TSingletonX<UtilGlobalTimer>.Me.Update();
		}
	}

	static void Click(GameObject panel, string path)
	{
		UICamera.Notify(panel.transform.Find(path).gameObject, "OnClick", null);
		Run(0.1f);
	}

	static string Label(GameObject panel, string path)
	{
		return panel.transform.Find(path).GetComponent<UILabel>().text;
	}

	// Plays the opera's timeline up to its subtitles and reads them with two clicks.
	static void ReadSubtitles()
	{
		Run(0.6f);
		GameObject subtitle = OperaSubtitlePanel.Me.gameObject;
		Click(subtitle, "ClickMask");
		Click(subtitle, "ClickMask");
	}

	[Fact]
	public void Opera_PlaysItsTimeline_SubtitlesAdvanceOnClick_AndItEndsWithItsEvent()
	{
		var ended = new List<object>();
		UtilGlobalEvent._RegisterEvent(GlobalEvent.OnOperaTimelineDestroy, ended.Add);
		SDOperaSystem operas = TSingleton<SDOperaSystem>.Me;

		operas.startOpera(1001);
		SD_Timeline timeline = operas.findTimeline("opera_intro");
		Assert.NotNull(timeline);
		Assert.Equal(1001, timeline.OperaId);
		Run(0.1f);
		Assert.NotEqual(SDCameraMode.CM_ResPreloader, SDCameraSystem.Me.TopCameraMode);
		// The opera takes input only while it stands still.
		Assert.False(operas.CanInput);

		// 0.2 s: the camera actor sets the opera camera up, and the elder appears.
		Run(0.2f);
		Assert.Equal(SDCameraMode.CM_ResPreloader, SDCameraSystem.Me.TopCameraMode);
		Assert.Equal(new Vector3(5f, 0f, 7f), SDCameraSystem.Me.CameraVehiclePosition);
		EntityBaseComponent elder = ((SD_Actor_Entity)timeline.getActorById(2)).getEntity();
		Assert.Equal(SceneEntryType.SceneOperaActorEntity, EntityUtil.GetEntityType(elder.EntityID));
		Assert.Equal(2002u, elder.GetValueT<uint>("LogicID", 0u));
		Assert.Equal(new Vector3(6f, 0f, 9f), elder.GetValueT<Vector3>("RolePos", Vector3.zero));

		// 0.5 s: the first subtitle line; the timeline stands still until it is read.
		Run(0.3f);
		Assert.True(timeline.IsFreezing);
		Assert.True(operas.CanInput);
		GameObject subtitle = OperaSubtitlePanel.Me.gameObject;
		Assert.True(OperaSubtitlePanel.Me.visible);
		Assert.Equal("Elder", Label(subtitle, "TalkContentBg/SubtitleName"));
		Assert.Equal("Hero! The dragons are waking.", Label(subtitle, "TalkContentBg/SubtitleContent"));
		float frozenAt = timeline.time;
		Run(1f);
		Assert.Equal(frozenAt, timeline.time);

		Click(subtitle, "ClickMask");
		Assert.Equal("", Label(subtitle, "TalkContentBg/SubtitleName"));
		Assert.Equal("Go to the ruins.\nTake the road east.", Label(subtitle, "TalkContentBg/SubtitleContent"));

		// The last click closes the subtitles and lets the timeline run on; at 1 s its actor leaves
		// and the empty timeline is destroyed with its event.
		Click(subtitle, "ClickMask");
		Run(0.3f);
		Assert.False(OperaSubtitlePanel.Me.visible);
		Assert.False(timeline.IsFreezing);
		Assert.Empty(ended);
		Run(0.6f);
		Assert.True(timeline == null);
		Assert.Null(EntityManager.Me.GetEntity(elder.EntityID));
		Assert.Equal(new object[] { 1001 }, ended.ToArray());
		Assert.False(operas.isOperaPlaying(1001));
		Assert.Equal(0, operas.playingTimelineCount);
	}

	[Fact]
	public void GuideAfterAnOpera_PointsAtItsControl_AndGoesOnWithTheClick()
	{
		NewPlayerGuidePanel guide = NewPlayerGuidePanel.Me;
		GameObject overlay = guide.gameObject;
		GameObject trigger = overlay.transform.Find("LockClickableTrigger").gameObject;
		GameObject cover = overlay.transform.Find("SpriteCollider").gameObject;

		// Opera 1002 hands on to guide 1 when its timeline ends.
		TSingleton<SDOperaSystem>.Me.startOpera(1002);
		ReadSubtitles();
		Run(1f);
		Assert.Equal(1u, guide.m_CurrGuideId);
		Assert.True(TSingleton<NewPlayerGuideManager>.Me.IsGuideDone(1));

		// The guide waits for the auto-fight settings, then points at their close button.
		Assert.False(trigger.activeSelf);
		AutoFightSetPanel.Me.ShowPanel();
		Run(0.5f);
		GameObject close = AutoFightSetPanel.Me.gameObject.transform.Find("CloseButton").gameObject;
		Assert.True(trigger.activeSelf);
		Assert.Equal(close.transform.position, trigger.transform.position);
		Assert.True(cover.activeSelf);
		Assert.False(guide.CanMove);

		// The click on the pointer goes on to the button, and the guide's script ends.
		UICamera.Notify(trigger, "OnClick", null);
		Run(0.5f);
		Assert.False(AutoFightSetPanel.Me.visible);
		Assert.Equal(0u, guide.m_CurrGuideId);
		Assert.False(trigger.activeSelf);
		Assert.False(cover.activeSelf);
		Assert.True(guide.CanMove);
	}

	[Fact]
	public void WeakGuide_MarksItsControl_HidesWhileAGuideLeads_AndGoesWithTheGuidePanel()
	{
		AutoFightSetPanel.Me.ShowPanel();
		Run(0.5f);
		GameObject hpFree = AutoFightSetPanel.Me.gameObject.transform.Find("HpFree").gameObject;

		NewPlayerGuidePanel.Me.StartGuide(9);
		WeakGuideAgent marker = hpFree.GetComponentInChildren<WeakGuideAgent>();
		Assert.NotNull(marker);
		Assert.True(marker.gameObject.activeSelf);
		Assert.Equal(Vector3.zero, marker.transform.localPosition);
		// A weak guide never leads: nothing waits for it, and it counts as done.
		Assert.Equal(0u, NewPlayerGuidePanel.Me.m_CurrGuideId);
		Assert.True(TSingleton<NewPlayerGuideManager>.Me.IsGuideDone(9));

		NewPlayerGuidePanel.Me.StartGuide(1);
		Run(0.2f);
		Assert.Equal(1u, NewPlayerGuidePanel.Me.m_CurrGuideId);
		Assert.False(marker.gameObject.activeSelf);
		UICamera.Notify(NewPlayerGuidePanel.Me.gameObject.transform.Find("LockClickableTrigger").gameObject, "OnClick", null);
		Run(0.8f);
		Assert.True(marker.gameObject.activeSelf);

		NewPlayerGuidePanel.Me.ClosePanel();
		Run(0.3f);
		Assert.True(marker == null);
		Assert.False(NewPlayerGuidePanel.Me.visible);
		// A panel closing with no stacked panel left runs the guide check again 0.4 s later, which
		// brings the guide panel back.
		Run(0.3f);
		Assert.True(NewPlayerGuidePanel.Me.visible);
	}

	// Walks the player to a point of the first battle's scene config (map 999), in its units.
	void WalkTo(int x, int y)
	{
		EntityManager.Me.GetEntity(m_PlayerId).transform.position = ConfigUtil.ConfigToUnity3DVector(x, y, 0);
		Run(0.2f);
	}

	// Living NPCs of a kind (the end of their name), as the battle's groups made them.
	static List<EntityClientDamageComponent> Npcs(string kind)
	{
		var found = new List<EntityClientDamageComponent>();
		foreach (Transform npc in Util.NpcRoot.transform)
			if (npc.gameObject.activeSelf && npc.name.EndsWith(kind) && !npc.GetComponent<EntityBaseComponent>().HasEntityState(EntityStateIndex.ES_DEAD))
				found.Add(npc.GetComponent<EntityClientDamageComponent>());
		return found;
	}

	static void ClickGuide()
	{
		UICamera.Notify(NewPlayerGuidePanel.Me.gameObject.transform.Find("LockClickableTrigger").gameObject, "OnClick", null);
		Run(0.3f);
	}

	// The first battle as the run handler starts it on map 999: its steps in turn (walk, opera,
	// attack guide, fight, walk, skill guide, fight, walk, boss opera, dragon soul, boss fight) to
	// its end, which asks the server for the soul and the city.
	[Fact]
	public void FirstBattle_FromItsFirstWalk_ToItsEnd()
	{
		// The entity roots and NPC rows the battle's NPC groups need.
		BuildMainObject.BuildEntity();
		Table(RCD.m_NpcProperty, Application.dataPath + "/editordata/csv/NpcProperty.csv", "id");
		Table(RCD.m_MapData, Application.dataPath + "/editordata/csv/MapData.csv", "id");
		Table(RCD.m_DragonSoulEntry, Application.dataPath + "/editordata/csv/DragonSoulEntry.csv", "id");
		var levels = new List<object>();
		RecordCSV.ReadFromCsvFileList(Application.dataPath + "/editordata/csv/NpcLevelProperty.csv", levels, typeof(NpcLevelProperty), true, true);
		foreach (NpcLevelProperty row in levels)
			RCD.m_NpcLevelProperty[UnionTools.merge(row.Level, row.NpcType)] = row;
		RCD.m_InitAttributeEntry.Clear();
		RecordCSV.ReadFromCsvFileList(Application.dataPath + "/editordata/csv/InitAttributeEntry.csv", RCD.m_InitAttributeEntry, typeof(InitAttributeEntry), true, true);
		NpcConfigManager configs = TSingleton<NpcConfigManager>.Me;
		if (configs.GetSceneConfig(FirstBattleSystem.FirstBattleMapId) == null)
		{
			IEnumerator load = configs.LoadSceneConfig();
			while (load.MoveNext())
			{
				WWW www = load.Current as WWW;
				if (www != null)
					UnityPlayer.RunUntil(() => www.isDone, 5f);
			}
		}
		// The run handler on a map of the FirstBattle field, as it is after entering map 999.
		Component run = new GameObject("Run").AddComponent(typeof(StateHandler).Assembly.GetType("RunHandler"));
		run.GetType().GetField("m_MapFieldType", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(run, MapFieldType.FirstBattle);
		FirstBattleSystem battle = TSingleton<FirstBattleSystem>.Me;
		UtilGlobalEvent._TriggerEvent(GlobalEvent.RunHandler_Enter, null);
		Run(0.5f);
		GameObject panel = FirstBattleGuidePanel.Me.gameObject;
		Assert.True(FirstBattleGuidePanel.Me.visible);
		Assert.True(battle.Valid);
		Assert.Single(Npcs("_2002"));
		Assert.False(panel.transform.Find("Char_OKBtn_0").gameObject.activeSelf);
		// The player's bubble tells where to walk.
		Assert.Equal("Walk to the glowing circle.", NpcTalkBubblePanel.Me.gameObject.GetComponentsInChildren<UILabel>()[0].text);

		// In area 1 the player is held still, and after 1 s the opera before the fight plays.
		WalkTo(1450, 800);
		Assert.False(battle.CanMove);
		Assert.False(battle.CanAttack);
		Run(1.2f);
		Assert.True(TSingleton<SDOperaSystem>.Me.isOperaPlaying(910));
		Assert.False(panel.transform.Find("ShowHideParent").gameObject.activeSelf);
		ReadSubtitles();
		Run(1f);
		Assert.True(panel.transform.Find("ShowHideParent").gameObject.activeSelf);

		// Guide 2 shows the attack button and points at it; the click goes on to the button.
		Run(2.2f);
		Assert.Equal(2u, NewPlayerGuidePanel.Me.m_CurrGuideId);
		GameObject attack = panel.transform.Find("Char_OKBtn_0").gameObject;
		Assert.True(attack.activeSelf);
		Assert.Equal(attack.transform.position, NewPlayerGuidePanel.Me.gameObject.transform.Find("LockClickableTrigger").position);
		ClickGuide();
		Assert.Equal(0u, NewPlayerGuidePanel.Me.m_CurrGuideId);

		// The goblin dies; 2.5 s later the boy's opera, then the walk to area 2.
		Npcs("_3001")[0].subHp(100000, 201);
		Run(2.7f);
		Assert.True(TSingleton<SDOperaSystem>.Me.isOperaPlaying(911));
		ReadSubtitles();
		Run(1.2f);
		Assert.True(battle.CanMove);
		WalkTo(2500, 800);
		Assert.Equal(2, Npcs("_3001").Count);
		Run(1f);
		Assert.Equal(3u, NewPlayerGuidePanel.Me.m_CurrGuideId);
		Assert.True(panel.transform.Find("Char_OKBtn_1").gameObject.activeSelf);
		ClickGuide();
		foreach (EntityClientDamageComponent goblin in Npcs("_3001"))
			goblin.subHp(100000, 201);
		Run(0.2f);

		// Area 3: the boss and the opera before its fight. The boss's HP is locked: no hit kills it.
		WalkTo(3500, 800);
		Assert.True(TSingleton<SDOperaSystem>.Me.isOperaPlaying(914));
		ReadSubtitles();
		Run(1f);
		Assert.True(battle.CanAttack);
		EntityClientDamageComponent boss = Assert.Single(Npcs("_3002"));
		boss.subHp(100000, 201);
		Assert.NotEqual(0u, boss.HpValue);

		// A blow that would kill the player takes 440 HP while it has 450 or more (the boss's own
		// blows may have landed already). Below 450 the fight stops; 2 s later the next opera,
		// then the dragon souls.
		EntityClientDamageComponent player = EntityManager.Me.GetPlayerComponent<EntityClientDamageComponent>();
		for (uint hp = player.HpValue; hp >= 450; hp = player.HpValue)
		{
			player.subHp(5000, 201);
			Assert.Equal(hp - 440, player.HpValue);
		}
		Run(2.2f);
		Assert.True(TSingleton<SDOperaSystem>.Me.isOperaPlaying(913));
		ReadSubtitles();
		Run(1f);
		Assert.True(DragonSoulFetchPanel.Me.visible);
		Click(DragonSoulFetchPanel.Me.gameObject, "DragonSoulTexture_1000");
		Run(0.5f);

		// Guide 4 points at the soul taken; its click changes the player, and the boss can die.
		Assert.Equal(4u, NewPlayerGuidePanel.Me.m_CurrGuideId);
		Assert.True(panel.transform.Find("DragonSoulView/DragonView_1000").gameObject.activeSelf);
		ClickGuide();
		Assert.Equal(1000u, player.GetValueT<uint>("DragsoulTransId", 0u));
		// The soul triples the max HP once and fills the HP to it, as the HP panel shows it.
		Assert.Equal(player.GetValueT<uint>("MaxHP", 0u), player.HpValue);
		Assert.False(battle.LockBossHp);
		boss.subHp(100000, 201);
		Assert.Empty(Npcs("_3002"));
		Run(2.2f);
		Assert.True(TSingleton<SDOperaSystem>.Me.isOperaPlaying(912));
		ReadSubtitles();
		Run(1.2f);
		Assert.False(battle.Valid);
		Assert.Equal(1012, run.GetType().GetField("InstanceEndToCityOpera").GetValue(run));
	}

	[Fact]
	public void Movie_TypesItsText_AClickGoesToTheNextPicture_AndTheEndCallsBack()
	{
		RCD.m_MovieInfo.Clear();
		Assert.Equal("", RecordCSV.ReadFromCsvFileList(Application.dataPath + "/editordata/csv/MovieInfo.csv", RCD.m_MovieInfo, typeof(MovieInfo), true, true));
		// The movie panel comes from Resources, made once as the panel manager's special panel.
		MoviePanel.Me = null;
		PanelManager.Me.LoadSpecialPanels();
		MoviePanel movie = MoviePanel.Me;
		GameObject go = movie.gameObject;
		// The start movie (data/start_movie_info.json) plays by itself once its pictures are loaded.
		for (int i = 0; i < 50 && !movie.visible; i++)
			Run(0.1f);
		Assert.True(movie.visible);
		bool ended = false;

		movie.StartMovie(1, () => ended = true);
		Assert.Equal("movie_1", go.transform.Find("Parent/Texture1").GetComponent<NGUIX_UITextureHolder>().TextureName);
		Assert.Equal("movie_2", go.transform.Find("Parent/Texture2").GetComponent<NGUIX_UITextureHolder>().TextureName);
		// After 1 s the text is typed out a letter every 0.1 s.
		Run(1.45f);
		string typed = Label(go, "Parent/Content");
		Assert.InRange(typed.Length, 2, 5);
		Assert.StartsWith(typed, "Long ago");
		Run(1f);
		Assert.Equal("Long ago", Label(go, "Parent/Content"));

		Click(go, "Parent/Mask");
		Run(3f);
		Assert.Equal("The dragons slept", Label(go, "Parent/Content"));
		Assert.False(ended);
		Click(go, "Parent/Mask");
		Run(0.3f);
		Assert.True(ended);
		Assert.False(movie.visible);
	}

	// An action lasts its Duration from its own start; freezes nest; splitting a timeline moves the
	// actions from the split time on into a new part that starts at 0.
	[Fact]
	public void Timeline_ActionsLastTheirDuration_FreezesNest_AndSplitMovesLaterActions()
	{
		SD_Timeline timeline = new GameObject("intro").AddComponent<SD_Timeline>();
		var actor = new SD_Actor { ActorId = 3 };
		actor.ActionList.Add(new SD_Action_DestroyActor { StartTime = 1f, Duration = 0.5f });
		timeline.ActorList.Add(actor);
		var copy = new SD_Actor { ActorId = 4 };
		copy.ActionList.Add(new SD_Action_FreezeTimeline { StartTime = 1f });
		copy.ActionList.Add(new SD_Action_DestroyTimeline { StartTime = 1.5f });
		copy.ActionList.Add(new SD_Action_DestroyTimeline { StartTime = 2f });
		timeline.ActorList.Add(copy);

		SDTimelineProto rest = timeline.SplitAfterTime(1.5f);
		Assert.Equal("intro1500", rest.Name);
		Assert.Single(copy.ActionList);
		SD_Actor moved = Assert.Single(rest.ActorList);
		Assert.Equal(4, moved.ActorId);
		Assert.Equal(new[] { 0f, 0.5f }, moved.ActionList.ConvertAll(a => a.StartTime).ToArray());
		timeline.ActorList.Remove(copy);

		timeline.Freeze();
		timeline.Freeze();
		timeline.UnFreeze();
		Run(0.5f);
		Assert.True(timeline.IsFreezing);
		Assert.Equal(0f, timeline.time);
		timeline.UnFreeze();
		timeline.UnFreeze();
		Assert.Equal(0, timeline.FreezeCount);

		Run(1.4f);
		Assert.Same(actor, timeline.getActorById(3));
		Run(0.2f);
		Assert.True(timeline == null);
	}

	// Lua starts an opera after a delay; while the player's opera runs its subtitles offer a skip
	// button, which ends the opera at once.
	[Fact]
	public void OperaStartedFromLua_TheSkipButtonEndsIt()
	{
		EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>().SetAddProperty("OperaId", 1001u);
		SDOperaSystem operas = TSingleton<SDOperaSystem>.Me;

		new UniLuaCSharpCoroutine().Start1("opera.StartOperaDelay(1001, 0.5)");
		Run(0.3f);
		Assert.False(operas.isOperaPlaying(1001));
		Run(0.3f);
		Assert.True(operas.isOperaPlaying(1001));

		Run(0.6f);
		GameObject subtitle = OperaSubtitlePanel.Me.gameObject;
		Assert.True(OperaSubtitlePanel.Me.visible);
		Assert.True(subtitle.transform.Find("SkipTimelineBtn").gameObject.activeSelf);
		Click(subtitle, "SkipTimelineBtn");
		Run(0.3f);
		Assert.False(operas.isOperaPlaying(1001));
		Assert.False(OperaSubtitlePanel.Me.visible);
		Assert.Equal(0u, SD_Action_SubTitle.TickingSubTitleCount);
	}

	// A guide counts as done once it begins: the server keeps the done flags as 32-bit words,
	// guide N being bit N % 32 of counter 1000 + N / 32, and the whole word is sent again.
	[Fact]
	public void GuideBegin_SendsTheWordOfDoneFlagsItBelongsTo()
	{
		using (NetworkPeer server = new NetworkPeer())
		{
			Assert.True(NetworkManager.Me.ConnectPlatform("127.0.0.1", server.Port));
			server.Accept();
			server.ReadFrame();
			NewPlayerGuideManager guides = TSingleton<NewPlayerGuideManager>.Me;
			guides.SetGuideDoneList(new List<int> { 3, 64, 95 });

			guides.SendGuideBeginToServer(70);
			Message msg = new ServiceClient().UnpackMessage(server.ReadFrame());
			var cmd = new UpdatePlayerCounterDataClientCmd();
			msg.ReadClass(cmd);
			PlayerCounterData word = Assert.Single(cmd.data);
			Assert.Equal(1002, word.key);
			Assert.Equal(unchecked((int)0x80000041), word.value);
			Assert.True(guides.IsGuideDone(70));
			NetworkManager.Me.Disconnect();
		}
	}
}
