using System.Collections.Generic;
using System.Reflection;
using Network;
using UnityEngine;
using Xunit;

// Movement in the world through the client's own dispatch: server moves of NPCs and other players,
// other players entering and leaving with their dragon baby, the camera, auto-fight, death and relive.
[Collection("UnityPlayer")]
public class WorldMoveTests : System.IDisposable
{
	public WorldMoveTests()
	{
		UnityPlayer.Reset();
		// Models loaded by an earlier test went with its objects, and no client-run instance is left.
		typeof(ResourceDatabase).GetField("ms_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		typeof(ServerSingleInstance.GameInstance).GetField("_Me", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		// As MainObject.Awake: the global events, timers and the client's message dispatch, then
		// the parts of the main object the map needs and the entity roots.
		TSingletonX<UtilGlobalEvent>.CreateSingleton();
		TSingletonX<UtilGlobalTimer>.CreateSingleton();
		NetworkManager.Create();
		GameObject main = new GameObject("Main");
		main.AddComponent<ResourceLoader>();
		GameObject uiRoot = Child(main, "UIRootPanel");
		uiRoot.AddComponent<UIRoot>();
		Child(uiRoot, "UICameraRoot").AddComponent<UICamera>();
		uiRoot.AddComponent<PanelManager>();
		GameObject cameraRoot = Child(main, "CameraRoot");
		SDCameraSystem cameras = cameraRoot.AddComponent<SDCameraSystem>();
		cameras.m_CameraRoot = cameraRoot.transform;
		cameras.m_RealCamera = Child(cameraRoot, "MainCamera").AddComponent<Camera>();
		BuildMainObject.BuildEntity();
		Table(RCD.m_NpcProperty, "NpcProperty", "id");
		Table(RCD.m_MapData, "MapData", "id");
		Table(RCD.m_DragonSoulEntry, "DragonSoulEntry", "id");
	}

	public void Dispose()
	{
		EntityManager.Me.DestroyAllEntity(true);
		UnityPlayer.Reset();
	}

	static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}

	// Rows of the shipped tables as RCD reads them; tables keyed by id and level merge the two.
	static void Table(System.Collections.IDictionary table, string file, string key, string level = null)
	{
		System.Type type = table.GetType().GetGenericArguments()[1];
		var rows = new List<object>();
		Assert.Equal("", RecordCSV.ReadFromCsvFileList(Application.dataPath + "/editordata/csv/" + file + ".csv", rows, type, true, true));
		foreach (object row in rows)
		{
			object id = type.GetField(key).GetValue(row);
			table[level == null ? id : UnionTools.merge((ushort)id, (ushort)type.GetField(level).GetValue(row))] = row;
		}
	}

	// Frames as MainObject.Update runs them.
	static void Run(float seconds)
	{
		for (float t = 0f; t < seconds; t += 0.05f)
		{
			NetworkManager.Me.m_ServiceClient.Process();
			UnityPlayer.Step(0.05f);
			TSingletonX<UtilGlobalTimer>.Me.Update();
		}
	}

	// Seconds of frames until done() (or the limit).
	static float Until(System.Func<bool> done, float limit)
	{
		float t = 0f;
		for (; t < limit && !done(); t += 0.05f)
			Run(0.05f);
		return t;
	}

	static void Deliver(ClientCmdFirstNumber first, byte second, System.Action<Message> write)
	{
		Message msg = new Message(first, second);
		write(msg);
		byte[] frame = ServiceClient.PackMessage(msg);
		NetworkManager.Me.m_ServiceClient.Receive(frame, frame.Length);
		NetworkManager.Me.m_ServiceClient.Process();
	}

	static void Deliver(ClientCmdFirstNumber first, byte second, object cmd)
	{
		Deliver(first, second, msg => { if (cmd.GetType().IsClass) msg.WriteClass(cmd); else msg.WriteStruct(cmd); });
	}

	// The run state on a map, as HandlerManager and RunHandler.OnEnter leave it.
	internal static void InMap(uint mapId, MapFieldType field)
	{
		GameObject go = new GameObject("Handlers");
		HandlerManager handlers = go.AddComponent<HandlerManager>();
		handlers.enabled = false;
		BindingFlags own = BindingFlags.NonPublic | BindingFlags.Instance;
		typeof(HandlerManager).GetField("m_CurrentHandler", own).SetValue(handlers, HandlerType.RUNHANDLER);
		Component run = go.GetComponent(typeof(StateHandler).Assembly.GetType("RunHandler"));
		run.GetType().GetField("m_MapId", own).SetValue(run, mapId);
		run.GetType().GetField("m_MapFieldType", own).SetValue(run, field);
	}

	static MapPlayer Player(uint id, float x, float z, ushort babyId = 0)
	{
		MapPlayer p = new MapPlayer { sceneid = 101, level = 12, hp = 300, hp_max = 300, speed = 30 };
		p.map_entry_base.id = id;
		p.map_entry_base.pos.XYZ = new Vector3(x, 0f, z);
		p.data.role = (byte)Role.Role_Warrior;
		p.data.hold_dragon_soul_base_id = babyId;
		p.data.hold_dragon_soul_quality = 3;
		p.status = new uint[0];
		return p;
	}

	static void MovePlayer(uint pid, float x, float z)
	{
		var move = new PlayerMoveMentClientCmd { pid = pid };
		move.pos.XYZ = new Vector3(x, 0f, z);
		Deliver(ClientCmdFirstNumber.MOVE_CLIENTCMD, move_command.PLAYER_MOVEMENT_CLIENTCMD_CS, move);
	}

	// Another player comes into sight with its model, walks where the server moves it (a move
	// over 10 m away puts it there at once) with its shadow under it, and goes when it leaves the
	// screen.
	[Fact]
	public void AnotherPlayer_EntersTheScreen_WalksWhereTheServerSays_AndLeaves()
	{
		GameObject shadowPlane = new GameObject("ShadowPlane");
		shadowPlane.AddComponent<EntityShadowManager>();
		InMap(101, MapFieldType.Normal);
		Deliver(ClientCmdFirstNumber.MAPSCREEN_CLIENTCMD, map_screen_command.ADD_PLAYER_MAPSCREEN_CLIENTCMD_S, msg => msg.WriteClass(Player(42, 10f, 8f)));
		ulong id = EntityUtil.MakeEntityID(SceneEntryType.SceneEntry_Player, 42);
		EntityBaseComponent other = EntityManager.Me.GetEntityComponent<EntityBaseComponent>(id);
		Assert.Equal("Player 42", other.name);
		Assert.Equal(new Vector3(10f, 0f, 8f), other.transform.position);
		Run(0.2f);
		Assert.Same(other.transform, other.GetAvatar().transform.parent);
		Assert.Equal("jianshinan", other.GetAvatar().name);
		Assert.Equal(PlayerWeaponState.FightState, other.GetValueT("WeaponState", PlayerWeaponState.RestState));

		MovePlayer(42, 13f, 8f);
		Run(0.2f);
		Assert.InRange(other.transform.position.x, 10.2f, 12.5f);
		Run(1f);
		Assert.Equal(13f, other.transform.position.x, 2);
		Mesh shadows = shadowPlane.GetComponent<MeshFilter>().sharedMesh;
		Assert.Equal(new Vector3(13f, 0.01f, 8f), shadows.bounds.center);
		MovePlayer(42, 30f, 8f);
		Assert.Equal(30f, other.transform.position.x, 2);

		Deliver(ClientCmdFirstNumber.MAPSCREEN_CLIENTCMD, map_screen_command.REMOVE_PLAYER_MAPSCREEN_PLAYERCMD_S, new RemovePlayerMapScreenClientCmd { pid = 42 });
		Assert.Null(EntityManager.Me.GetEntity(id));
		UnityPlayer.Step();
		Assert.Empty(shadows.vertices);
	}

	static EntityBaseComponent Npc(uint id, float x, float z)
	{
		var batch = new BatchAddNpcMapScreenClientCmd();
		MapNpc npc = new MapNpc { table_id = 3001, hp = 100, hp_max = 100, level = 3, speed = 40, camp = (byte)Country.Country_DefaultMonster };
		npc.map_entry_base.id = id;
		npc.map_entry_base.pos.XYZ = new Vector3(x, 0f, z);
		batch.Data.Add(npc);
		Deliver(ClientCmdFirstNumber.MAPSCREEN_CLIENTCMD, map_screen_command.BATCH_ADD_NPC_MAPSCREEN_CLIENTCMD_S, batch.WriteToMessage);
		return EntityManager.Me.GetEntityComponent<EntityBaseComponent>(EntityUtil.MakeEntityID(SceneEntryType.SceneEntry_NPC, id));
	}

	// A server move of the NPC's form: its id, the flag, where it starts and its way points.
	static void MoveNpc(uint id, uint flag, Vector3 from, params Vector3[] path)
	{
		Deliver(ClientCmdFirstNumber.MOVE_CLIENTCMD, move_command.NPC_MOVEMENT_CLIENTCMD_S, msg =>
		{
			msg.Writer.Write(id);
			msg.Writer.Write(flag);
			var src = new Coordinate3D { XYZ = from };
			msg.WriteStruct(src);
			msg.Writer.Write((ushort)path.Length);
			foreach (Vector3 p in path)
				msg.WriteStruct(new Coordinate3D { XYZ = p });
		});
	}

	// An NPC walks the server's path point by point to its end; a knock-back waits half a second
	// or more before it pushes the NPC.
	[Fact]
	public void NpcServerMove_WalksThePathToItsEnd_AndAKnockBackComesLater()
	{
		EntityBaseComponent npc = Npc(601, 10f, 8f);
		UnityPlayer.Step();
		MoveNpc(601, (uint)MoveFlag.MF_MovePath, new Vector3(10f, 0f, 8f), new Vector3(12f, 0f, 8f), new Vector3(12f, 0f, 11f));
		Run(0.4f);
		Assert.True(npc.transform.position.x > 10.5f && npc.transform.position.z == 8f);
		Run(1.5f);
		Assert.Equal(new Vector3(12f, 0f, 11f), npc.transform.position);

		MoveNpc(601, (uint)PostRunState.Sync_Beat_Back, new Vector3(12f, 0f, 11f), new Vector3(12f, 0f, 13f));
		Run(0.45f);
		Assert.Equal(11f, npc.transform.position.z);
		Run(1.5f);
		Assert.Equal(13f, npc.transform.position.z, 2);
	}

	// A player holding a dragon soul brings its baby: it runs after its master, jumps to it from
	// more than 8 m away, and goes with it.
	[Fact]
	public void DragonBaby_FollowsItsMaster_JumpsWhenFarBehind_AndGoesWithIt()
	{
		InMap(101, MapFieldType.Normal);
		Deliver(ClientCmdFirstNumber.MAPSCREEN_CLIENTCMD, map_screen_command.ADD_PLAYER_MAPSCREEN_CLIENTCMD_S, msg => msg.WriteClass(Player(43, 10f, 8f, 301)));
		ulong master = EntityUtil.MakeEntityID(SceneEntryType.SceneEntry_Player, 43);
		DragonBabyBaseComponent baby = Assert.Single(DragonBabyBaseComponent.FindByMaster(master));
		Assert.Same(Util.DragonBabyRoot.transform, baby.transform.parent);
		Assert.Equal(301u, baby.m_BabyBaseId);
		Run(0.5f);
		Vector3 masterPos = new Vector3(10f, 0f, 8f);
		Assert.InRange(Vector3.Distance(baby.transform.position, masterPos), 0.85f, 1.15f);

		MovePlayer(43, 15f, 8f);
		Run(3f);
		Assert.InRange(Vector3.Distance(baby.transform.position, new Vector3(15f, 0f, 8f)), 0f, 4f);
		MovePlayer(43, 40f, 8f);
		Run(0.3f);
		Assert.InRange(Vector3.Distance(baby.transform.position, new Vector3(40f, 0f, 8f)), 0.85f, 1.15f);

		Deliver(ClientCmdFirstNumber.MAPSCREEN_CLIENTCMD, map_screen_command.REMOVE_PLAYER_MAPSCREEN_PLAYERCMD_S, new RemovePlayerMapScreenClientCmd { pid = 43 });
		Assert.Empty(DragonBabyBaseComponent.FindByMaster(master));
		Assert.False(baby.gameObject.activeSelf);
	}

	// The main player as LoginHandler builds it when the select server places it on a map.
	static EntityBaseComponent MainPlayer(uint charId, Vector3 pos)
	{
		GameObject root = new GameObject("MainPlayer");
		root.transform.parent = Util.PlayerRoot.transform;
		EntityCreator.CreateMainPlayer(root, EntityUtil.MakeEntityID(SceneEntryType.SceneEntry_Player, charId));
		EntityUtil.PreInitEntity(root);
		EntityBaseComponent player = root.GetComponent<EntityBaseComponent>();
		MapScreenPlayerData_Util.Entity_Add_SelectPlayerData(player, new SelectPlayerData { charid = charId, role = (byte)Role.Role_Warrior, level = 30, sceneid = 101 });
		player.SetAddProperty("MapID", 101u);
		player.SetAddProperty("RolePos", pos);
		player.SetAddProperty("Direction", 0f);
		EntityUtil.InitEntity(root);
		var speed = new RefreshMoveSpeedDataClientCmd { move_speed = 50 };
		speed.entity.FromEntityID(player.EntityID);
		Deliver(ClientCmdFirstNumber.DATA_CLIENTCMD, player_data_command.REFRESH_MOVE_SPEED_DATA_CLIENTCMD_S, speed);
		return player;
	}

	// The third-person camera hangs 8 m out at 45 degrees above the main player and follows it; a
	// pinch brings it in.
	[Fact]
	public void Camera_FollowsTheMainPlayer_AndAPinchBringsItIn()
	{
		GameObject touch = new GameObject("EasyTouch");
		touch.AddComponent<EasyTouch>();
		touch.AddComponent<EasyTouchEventListener>();
		InMap(101, MapFieldType.Normal);
		EntityBaseComponent player = MainPlayer(7, new Vector3(10f, 0f, 8f));
		Run(0.1f);
		Transform cam = SDCameraSystem.Me.m_CameraRoot;
		Assert.Equal(SDCameraMode.ThirdPerson, SDCameraSystem.Me.TopCameraMode);
		Assert.Equal(10f + 5.657f, cam.position.x, 2);
		Assert.Equal(1.3f + 5.657f, cam.position.y, 2);
		Assert.Equal(8f, cam.position.z, 2);

		EntityUtil.ForceSetPosition(player, new Vector3(20f, 0f, 8f));
		Run(0.1f);
		Assert.Equal(20f + 5.657f, cam.position.x, 2);

		EasyTouch.Feed(EasyTouch.GestureType.PinchIn, new Gesture { deltaPinch = 100f });
		Run(0.1f);
		Assert.Equal(20f + 3.536f, cam.position.x, 2);
		Assert.Equal(1.3f + 3.536f, cam.position.y, 2);
	}

	// The main player's death hides its body and stops the fight; the server's relive brings it
	// back where the reply says. A death of another player leaves the main player as it is.
	[Fact]
	public void MainPlayer_DiesAndIsRelivedWhereTheServerSays()
	{
		InMap(101, MapFieldType.Normal);
		EntityBaseComponent player = MainPlayer(7, new Vector3(10f, 0f, 8f));
		var heard = new List<object>();
		UtilGlobalEvent._RegisterEvent(GlobalEvent.OnMainPlayerDeath, heard.Add);
		Run(0.2f);
		GameObject body = player.GetAvatar();
		Assert.True(body.activeSelf);

		Deliver(ClientCmdFirstNumber.DEATH_RELIVE_CLIENTCMD, death_relive_command.DIE_PLAYER_DEATHRELIVE_CLIENTCMD_S, new DiePlayerDeathReliveClientCmd { tempid = 8 });
		Assert.False(player.HasEntityState(EntityStateIndex.ES_DEAD));
		Assert.Empty(heard);
		Deliver(ClientCmdFirstNumber.DEATH_RELIVE_CLIENTCMD, death_relive_command.DIE_PLAYER_DEATHRELIVE_CLIENTCMD_S, new DiePlayerDeathReliveClientCmd { tempid = 7 });
		Assert.True(player.HasEntityState(EntityStateIndex.ES_DEAD));
		Assert.False(body.activeSelf);
		Assert.Single(heard);

		var relive = new RelivePlayerDeathReliveClientCmd { tempid = 7 };
		relive.pos.XYZ = new Vector3(3f, 0f, 4f);
		Deliver(ClientCmdFirstNumber.DEATH_RELIVE_CLIENTCMD, death_relive_command.RELIVE_PLAYER_DEATHRELIVE_CLIENTCMD_S, relive);
		Run(0.1f);
		Assert.False(player.HasEntityState(EntityStateIndex.ES_DEAD));
		Assert.True(body.activeSelf);
		Assert.Equal(new Vector3(3f, 0f, 4f), player.transform.position);
	}

	// The skills the server gives the main player, on its shortcuts in that order.
	static void Skills(params ushort[] ids)
	{
		var skills = new RefreshSkillSkillClientCmd { num = (ushort)ids.Length, skill_pro = new SkillProperty[ids.Length] };
		for (int i = 0; i < ids.Length; i++)
		{
			skills.skill_pro[i] = new SkillProperty();
			skills.skill_pro[i].skill_key.id = ids[i];
			skills.skill_pro[i].skill_key.level = 1;
		}
		Deliver(ClientCmdFirstNumber.SKILL_CLIENTCMD, skill_command.REFRSH_SKILL_SKILL_CLIENTCMD_S, skills);
		Deliver(ClientCmdFirstNumber.SKILL_CLIENTCMD, skill_command.REFRESH_SKILL_SLOT_CS, new ResfeshSkillSlotClientCmd { skillidArr = new ushort[] { ids[0], ids.Length > 1 ? ids[1] : (ushort)0, 0, 0 } });
	}

	// The main player on a fight map of a personal instance (where auto-fight looks for monsters)
	// with these skills on its shortcuts.
	static EntityBaseComponent AutoFighter(params ushort[] skills)
	{
		Table(RCD.m_SkillEntry, "SkillEntry", "id", "Level");
		Table(RCD.m_InstanceEntry, "InstanceEntry", "Id");
		Table(RCD.m_AutoFightSkill, "AutoFightSkill", "Id");
		RCD.m_Some.Clear();
		RecordCSV.ReadFromCsvFileList(Application.dataPath + "/editordata/csv/Some.csv", RCD.m_Some, typeof(Some), true, true);
		InMap(201, MapFieldType.Fight);
		EntityBaseComponent player = MainPlayer(7, new Vector3(10f, 0f, 8f));
		Skills(skills);
		Deliver(ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.SYNC_INSTANCE_STATUS_CLIENT_S, new SyncInstanceStatusClientCmd { fb_id = 1, fb_type = 1 });
		return player;
	}

	// Five idle seconds on a fight map start the auto-fight: it takes the nearest monster, not the
	// one further off, runs until its slash reaches it and strikes.
	[Fact]
	public void AutoFight_StartsWhenIdle_RunsToTheNearestMonster_AndStrikes()
	{
		EntityBaseComponent player = AutoFighter(101);
		EntityBaseComponent near = Npc(611, 16f, 8f), far = Npc(612, 10f, 20f);
		var fight = player.GetComponent<MainPlayerAutoFightComponent>();

		Run(3.5f);
		Assert.False(fight.IsOn);
		Assert.Equal(new Vector3(10f, 0f, 8f), player.transform.position);
		Run(3f);
		Assert.True(fight.IsOn);
		Run(2f);
		Assert.InRange(Vector3.Distance(player.transform.position, near.transform.position), 0f, 3f);
		Assert.True(MainPlayerSkillComponent.GetSkillData(101).LastUseTime > 3.5f);
		Assert.True(Vector3.Distance(player.transform.position, far.transform.position) > 10f);
	}

	// A second press of the twin cut's button after its combo window (0.3 to 0.6 s) casts the twin
	// cut again; one inside the window casts the rising cut 0.5 s after the twin cut.
	[Fact]
	public void ComboSkill_APressAfterTheWindowCastsItAgain_OneInsideCastsTheNextStep()
	{
		Table(RCD.m_SkillEntry, "SkillEntry", "id", "Level");
		Table(RCD.m_ComboSkillInSameShortcut, "ComboSkillInSameShortcut", "Id");
		RCD.m_SkillCombo.Clear();
		RecordCSV.ReadFromCsvFileList(Application.dataPath + "/editordata/csv/SkillCombo.csv", RCD.m_SkillCombo, typeof(SkillCombo), true, true);
		InMap(201, MapFieldType.Fight);
		MainPlayer(7, new Vector3(10f, 0f, 8f));
		Skills(121, 122);
		Npc(621, 12f, 8f);
		ClientSkillData twin = MainPlayerSkillComponent.GetSkillData(121), rising = MainPlayerSkillComponent.GetSkillData(122);
		Run(0.3f);

		UtilGlobalEvent._TriggerEvent(GlobalEvent.ShortCutKeyClicked, 0);
		float first = twin.LastUseTime;
		Assert.True(first > 0f);
		Run(0.7f);
		UtilGlobalEvent._TriggerEvent(GlobalEvent.ShortCutKeyClicked, 0);
		Assert.Equal(first + 0.7f, twin.LastUseTime, 2);

		Run(0.35f);
		UtilGlobalEvent._TriggerEvent(GlobalEvent.ShortCutKeyClicked, 0);
		Assert.True(rising.LastUseTime < 0f);
		Run(0.3f);
		Assert.Equal(first + 1.2f, rising.LastUseTime, 1);
		Assert.Equal(first + 0.7f, twin.LastUseTime, 2);
	}

	// In town other players walk the town's routes (scene 1000's patrols) on their own: from the
	// route's start point by point to its end, where they stay 10 to 50 s, then back to its start.
	[Fact]
	public void InTown_AnotherPlayerWalksTheTownRoute_StaysAtItsEnd_AndWalksItAgain()
	{
		NpcConfigManager configs = TSingleton<NpcConfigManager>.Me;
		if (configs.GetSceneConfig(1000) == null)
		{
			System.Collections.IEnumerator load = configs.LoadSceneConfig();
			while (load.MoveNext())
			{
				WWW www = load.Current as WWW;
				if (www != null)
					UnityPlayer.RunUntil(() => www.isDone, 5f);
			}
		}
		InMap(101, MapFieldType.Rest);
		Deliver(ClientCmdFirstNumber.MAPSCREEN_CLIENTCMD, map_screen_command.ADD_PLAYER_MAPSCREEN_CLIENTCMD_S, msg => msg.WriteClass(Player(44, 20f, 20f)));
		EntityBaseComponent other = EntityManager.Me.GetEntityComponent<EntityBaseComponent>(EntityUtil.MakeEntityID(SceneEntryType.SceneEntry_Player, 44));
		Assert.NotNull(other.GetComponent<PlayerImitateMoveComponent>());
		Assert.Equal(PlayerWeaponState.RestState, other.GetValueT("WeaponState", PlayerWeaponState.FightState));
		Assert.Equal(new Vector3(10f, 0f, 8f), other.transform.position);
		Vector3 end = new Vector3(14f, 0f, 12f);
		Assert.InRange(Until(() => other.transform.position == new Vector3(14f, 0f, 8f), 2f), 1.2f, 1.5f);
		Assert.InRange(Until(() => other.transform.position == end, 17f), 1.2f, 17f);
		Assert.InRange(Until(() => other.transform.position != end, 51f), 9.9f, 50.1f);
		Assert.InRange(Until(() => other.transform.position == new Vector3(10f, 0f, 8f), 3f), 1.6f, 2.1f);
	}

	// Auto-fight takes the leap strike when it is ready and slashes meanwhile: after a leap it
	// waits the leap's 3 s of auto-fight cooldown, longer than its 0.8 s cooldown, to leap again.
	[Fact]
	public void AutoFight_LeapsAgainOnlyAfterItsAutoFightCooldown_AndSlashesMeanwhile()
	{
		EntityBaseComponent player = AutoFighter(101, 131);
		Npc(613, 12f, 8f);
		Run(3f);
		player.GetComponent<MainPlayerAutoFightComponent>().StartAutoFight();
		ClientSkillData slash = MainPlayerSkillComponent.GetSkillData(101), leap = MainPlayerSkillComponent.GetSkillData(131);
		Run(0.2f);
		float first = leap.LastUseTime;
		Assert.True(first > 0f);
		Run(2.5f);
		Assert.Equal(first, leap.LastUseTime);
		Assert.True(slash.LastUseTime > first);
		Run(1f);
		Assert.InRange(leap.LastUseTime, first + 3f, first + 3.5f);
	}
}
