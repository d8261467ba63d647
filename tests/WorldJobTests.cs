using System.Collections.Generic;
using Network;
using UnityEngine;
using Xunit;

// The world's jobs through the client's own dispatch: map-screen messages make entities, skill
// results lower HP and show damage digits, death, and a client-run single-player instance.
[Collection("UnityPlayer")]
public class WorldJobTests : System.IDisposable
{
	public WorldJobTests()
	{
		UnityPlayer.Reset();
		// What MainObject.Awake sets going before the map: the global events, timers and the
		// client's message dispatch, then the entity roots.
		TSingletonX<UtilGlobalEvent>.CreateSingleton();
		TSingletonX<UtilGlobalTimer>.CreateSingleton();
		NetworkManager.Create();
		Scene();
		BuildMainObject.BuildEntity();
		Table(RCD.m_NpcProperty, "NpcProperty", "id");
		Table(RCD.m_NewFontEffect, "NewFontEffect", "Id");
		Table(RCD.m_SkillEntry, "SkillEntry", "id", "Level");
		Table(RCD.m_SkillStatusEntry, "SkillStatusEntry", "id", "Level");
		Table(RCD.m_InstanceEntry, "InstanceEntry", "Id");
		AIStateTable.LoadFromXml(System.IO.File.ReadAllText(Application.dataPath + "/editordata/scene_npc_config/aitable.xml"));
	}

	// Frames as MainObject.Update runs them: the message dispatch, the player loop and the global
	// timers.
	static void Run(float seconds)
	{
		for (float t = 0f; t < seconds; t += 0.05f)
		{
			NetworkManager.Me.m_ServiceClient.Process();
			UnityPlayer.Step(0.05f);
			TSingletonX<UtilGlobalTimer>.Me.Update();
		}
	}

	// As the game leaves a map: every entity, the main player too, is shut down and dropped.
	public void Dispose()
	{
		EntityManager.Me.DestroyAllEntity(true);
		UnityPlayer.Reset();
	}

	// Rows of the shipped tables (Assets/editordata/csv, which tools/pack-data.sh packs into
	// data/csv_data.package) read with the record loader RCD uses; other tables keep their rows.
	// Tables keyed by id and level merge the two as RCD does (UnionTools.merge).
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

	// The parts of the main object the map needs, as BuildMainObject.Build attaches them (without
	// the state handlers, which would start the login).
	static void Scene()
	{
		GameObject main = new GameObject("Main");
		main.AddComponent<BackgroundWorker>();
		main.AddComponent<ResourceLoader>();
		main.AddComponent<SceneLoader>();
		GameObject uiRoot = Child(main, "UIRootPanel");
		uiRoot.AddComponent<UIRoot>();
		Child(uiRoot, "UICameraRoot").AddComponent<UICamera>();
		uiRoot.AddComponent<PanelManager>();
		GameObject cameraRoot = Child(main, "CameraRoot");
		SDCameraSystem cameras = cameraRoot.AddComponent<SDCameraSystem>();
		cameras.m_CameraRoot = cameraRoot.transform;
		cameras.m_RealCamera = Child(cameraRoot, "MainCamera").AddComponent<Camera>();
	}

	static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}

	// A message of the server's form into the client's dispatch, as if it came off the socket.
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

	// The main player as LoginHandler builds it when the select server places it on a map.
	static EntityBaseComponent MainPlayer(uint charId, Vector3 pos)
	{
		GameObject root = new GameObject("MainPlayer");
		root.transform.parent = Util.PlayerRoot.transform;
		EntityCreator.CreateMainPlayer(root, EntityUtil.MakeEntityID(SceneEntryType.SceneEntry_Player, charId));
		EntityUtil.PreInitEntity(root);
		EntityBaseComponent player = root.GetComponent<EntityBaseComponent>();
		MapScreenPlayerData_Util.Entity_Add_SelectPlayerData(player, new SelectPlayerData { charid = charId, level = 10, sceneid = 101 });
		player.SetAddProperty("MapID", 101u);
		player.SetAddProperty("RolePos", pos);
		player.SetAddProperty("Direction", 0f);
		EntityUtil.InitEntity(root);
		return player;
	}

	static SkillTarget Target(ulong entityId)
	{
		SkillTarget t = new SkillTarget();
		t.FromEntityID(entityId);
		return t;
	}

	static MapNpc Npc(uint id, ushort tableId, float x, float z, uint hp)
	{
		MapNpc npc = new MapNpc { table_id = tableId, hp = hp, hp_max = hp, level = 3, speed = 50, camp = (byte)Country.Country_DefaultMonster };
		npc.map_entry_base.id = id;
		npc.map_entry_base.pos.XYZ = new Vector3(x, 0f, z);
		return npc;
	}

	[Fact]
	public void MapScreenMessages_AddAndRemoveNpcEntities()
	{
		var batch = new BatchAddNpcMapScreenClientCmd();
		batch.Data.Add(Npc(501, 2001, 13f, 9f, 80));
		Deliver(ClientCmdFirstNumber.MAPSCREEN_CLIENTCMD, map_screen_command.BATCH_ADD_NPC_MAPSCREEN_CLIENTCMD_S, batch.WriteToMessage);
		UnityPlayer.Step();

		ulong id = EntityUtil.MakeEntityID(SceneEntryType.SceneEntry_NPC, 501);
		GameObject npc = EntityManager.Me.GetEntity(id);
		Assert.NotNull(npc);
		Assert.Equal("Npc_501_2001", npc.name);
		Assert.Same(Util.NpcRoot.transform, npc.transform.parent);
		EntityBaseComponent entity = npc.GetComponent<EntityBaseComponent>();
		Assert.Equal(80u, entity.GetValueT<uint>("HP", 0u));
		Assert.Equal(NpcType.NpcType_Monster, entity.GetValueT<NpcType>("NpcType", NpcType.NpcType_MAX));
		Assert.Equal(new Vector3(13f, 0f, 9f), npc.transform.position);

		Deliver(ClientCmdFirstNumber.MAPSCREEN_CLIENTCMD, map_screen_command.BATCH_REMOVE_NPC_MAPSCRREN_CLIENTCMD_S, msg => { msg.Writer.Write((ushort)1); msg.Writer.Write(501u); });
		UnityPlayer.Step();
		Assert.Null(EntityManager.Me.GetEntity(id));
		Assert.False(npc.activeSelf);
	}

	[Fact]
	public void SkillResultOnNpc_LowersItsHp_ShowsTheDigits_AndItDies()
	{
		EntityBaseComponent player = MainPlayer(7, new Vector3(10f, 0f, 8f));
		var add = new AddNpcMapScreenClientCmd();
		add.data = Npc(502, 2001, 12f, 8f, 100);
		Deliver(ClientCmdFirstNumber.MAPSCREEN_CLIENTCMD, map_screen_command.ADD_NPC_MAPSCREEN_CLIENTCMD_S, add.data.WriteToMessage);
		ulong npcId = EntityUtil.MakeEntityID(SceneEntryType.SceneEntry_NPC, 502);
		EntityBaseComponent npc = EntityManager.Me.GetEntityComponent<EntityBaseComponent>(npcId);
		var digits = new List<object>();
		UtilGlobalEvent._RegisterEvent(GlobalEvent.ShowDamageDisplayInfo, digits.Add);
		UnityPlayer.Step();

		Deliver(ClientCmdFirstNumber.SKILL_CLIENTCMD, skill_command.EFFECT_STATE_SKILL_CLIENTCMD_S, new EffectStateSkillClientCmd
		{
			caster = Target(player.EntityID), target = Target(npcId), skill_id = 101, skill_level = 1,
			value = 35, flag = HurtTypeProperty.miss | HurtTypeProperty.hurt,
		});
		Deliver(ClientCmdFirstNumber.SKILL_CLIENTCMD, skill_command.UPDATE_NINEHP_SKILL_CLIENTCMD_S,
			new UpdateHpSkillClientCmd { target = Target(npcId), hp = 65, hp_max = 100 });

		Assert.Equal(65u, npc.GetValueT<uint>("HP", 0u));
		// DamageDisplayInfo is internal to the game: read the shown number and its anchor by name.
		object shown = Assert.Single(digits);
		Assert.Equal(35u, shown.GetType().GetField("val").GetValue(shown));
		Assert.Same(npc.transform, shown.GetType().GetField("entityTrans").GetValue(shown));

		Deliver(ClientCmdFirstNumber.DEATH_RELIVE_CLIENTCMD, death_relive_command.DIE_NPC_DEATHRELIVE_CLIENTCMD_S,
			new DieNpcDeathReliveClientCmd { tempid = 502, skill_id = 101, killer = Target(player.EntityID) });
		Assert.True(npc.HasEntityState(EntityStateIndex.ES_DEAD));
		Run(6f);
		Assert.Null(EntityManager.Me.GetEntity(npcId));
	}

	[Fact]
	public void SkillCast_IsRefusedOutOfItsDistance()
	{
		EntityBaseComponent player = MainPlayer(7, new Vector3(10f, 0f, 8f));
		var add = new BatchAddNpcMapScreenClientCmd();
		add.Data.Add(Npc(511, 2001, 12f, 8f, 100));
		add.Data.Add(Npc(512, 2001, 16f, 8f, 100));
		Deliver(ClientCmdFirstNumber.MAPSCREEN_CLIENTCMD, map_screen_command.BATCH_ADD_NPC_MAPSCREEN_CLIENTCMD_S, add.WriteToMessage);
		UnityPlayer.Step();
		var caster = player.GetComponent<EntityClientSkillController>();
		var slash = new EntitySkillData(new SkillKey { id = 101, level = 1 }, caster);
		ulong near = EntityUtil.MakeEntityID(SceneEntryType.SceneEntry_NPC, 511), far = EntityUtil.MakeEntityID(SceneEntryType.SceneEntry_NPC, 512);

		// Slash reaches 300 (3 m, edge to edge): the NPC 2 m away is in reach, the one 6 m away not.
		Assert.Equal(300, slash.m_Entry.DistanceFar);
		Assert.True(caster.checkCastSkill(near, new Vector3(12f, 0f, 8f), slash));
		Assert.False(caster.checkCastSkill(far, new Vector3(16f, 0f, 8f), slash));
	}

	[Fact]
	public void Buff_StacksToItsMaximum_AndExpires()
	{
		EntityBaseComponent player = MainPlayer(7, new Vector3(10f, 0f, 8f));
		var buffs = player.GetComponent<EntityClientBuffStatusContainer>();
		UnityPlayer.Step();

		// Battle fury: stacks by number (at most 3) and each stack renews its 2 s.
		for (int i = 0; i < 4; i++)
			Assert.NotNull(buffs.addStatus(501, 1));
		Assert.Single(buffs.m_StatusList);
		Assert.Equal(3, buffs.m_StatusList[0].m_StatusRun.num);
		Assert.True(buffs.hasStatus(501, 3));

		Run(1f);
		Assert.True(buffs.hasStatus(501));
		Run(1.5f);
		Assert.False(buffs.hasStatus(501));
		Assert.Empty(buffs.m_StatusList);
	}

	// A status given what is left of its time, not its table's 2 s, ends when that runs out.
	[Fact]
	public void Buff_GivenItsRemainingTime_EndsWhenThatRunsOut()
	{
		EntityBaseComponent player = MainPlayer(7, new Vector3(10f, 0f, 8f));
		var buffs = player.GetComponent<EntityClientBuffStatusContainer>();
		UnityPlayer.Step();

		Assert.NotNull(buffs.addStatus(501, 1, null, 1000, 1, Vector3.zero));
		Run(0.5f);
		Assert.True(buffs.hasStatus(501));
		Run(1f);
		Assert.False(buffs.hasStatus(501));
	}

	// An entity given both weapon names before its init loads both.
	[Fact]
	public void Avatar_WeaponsNamedBeforeInit_BothLoad()
	{
		// Models loaded by an earlier test went with its objects.
		typeof(ResourceDatabase).GetField("ms_instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
		GameObject slot = new GameObject("Npc");
		EntityCreator.CreateNpc(slot, EntityUtil.MakeEntityID(SceneEntryType.SceneEntry_NPC, 521));
		EntityUtil.PreInitEntity(slot);
		EntityBaseComponent npc = slot.GetComponent<EntityBaseComponent>();
		npc.SetValueT<string>("ModelName", "jianshinan");
		npc.SetValueT<string>("MainWeaponName", "jian40");
		npc.SetValueT<string>("ViceWeaponName", "fazhang50");
		EntityUtil.InitEntity(slot);
		Run(1f);

		var avatar = slot.GetComponent<EntityAvatarComponent>();
		Assert.NotNull(avatar._GetAvatar());
		Assert.Equal("jian40", avatar.get_part(AvatarBodyPart.MainWeapon).obj.name);
		Assert.Equal("fazhang50", avatar.get_part(AvatarBodyPart.ViceWeapon).obj.name);
	}

	// A drop the player walks to before its stay time ends is destroyed once: the drop that later
	// takes its freed temp id stays.
	[Fact]
	public void LostItem_PickedUpByWalkingNear_DoesNotDestroyTheNextDropOnItsId()
	{
		EntityBaseComponent player = MainPlayer(7, new Vector3(10f, 0f, 8f));
		var drops = TSingleton<Network.MsgDataHolder.InstanceMsg>.Me;
		System.Func<InstanceNpcLostClientCmd> drop = () => new InstanceNpcLostClientCmd { num = 1, lost = new[] { new ItemLost { XYZ = new Vector3(20f, 0f, 8f), item_baseid = 1001, item_num = 1 } } };
		uint tempId = InstanceLostItemBaseComponent.GetNewTempId();
		InstanceLostItemBaseComponent.ReleaseTempId(tempId);
		ulong firstId = EntityUtil.MakeEntityID(SceneEntryType.SceneEntry_InstanceLostItem, tempId);
		drops.DoInstanceNpcLostClientCmd(drop());
		GameObject first = EntityManager.Me.GetEntity(firstId);
		Assert.NotNull(first);

		// Near it at 3 s, so it is picked up before its 5 s stay ends, and gone 3 s after.
		Run(3f);
		EntityUtil.ForceSetPosition(player, new Vector3(19.5f, 0f, 8f));
		Run(3.5f);
		Assert.Null(EntityManager.Me.GetEntity(firstId));

		// The next drop takes the freed temp id and lives its own 5 + 3 s.
		EntityUtil.ForceSetPosition(player, new Vector3(10f, 0f, 8f));
		drops.DoInstanceNpcLostClientCmd(drop());
		GameObject second = EntityManager.Me.GetEntity(firstId);
		Assert.NotNull(second);
		Assert.NotSame(first, second);
		Run(3f);
		Assert.Same(second, EntityManager.Me.GetEntity(firstId));
	}

	[Fact]
	public void ClientInstance_NpcAiChasesAndBites_AndThePlayersDeathEndsIt()
	{
		EntityBaseComponent player = MainPlayer(7, new Vector3(10f, 0f, 8f));
		player.SetAddProperty("MaxHP", 30u);
		player.SetAddProperty("HP", 30u);
		Deliver(ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.INTO_CLIENT_INSTANCE_S, new IntoClientInstance { instance_id = 1, instance_level = 0, enter_time = 1000 });
		ServerSingleInstance.GameInstance instance = ServerSingleInstance.GameInstance.Me;
		Assert.NotNull(instance);
		Assert.Equal(FBStatusStep.WAIT_BATTLE_STEP, instance.Step);

		// A wave monster of the instance, as GameInstance spawns it, 3 m from the player.
		EntityComponent goblin = TSingleton<ServerSingleInstance.GameNpcManager>.Me.CreateNpc1(instance, new NpcDef { id = 3001, x = 1300, y = 800 }, 0, 0);
		var ai = goblin.GetComponent<EntityNpcServerLogicComponent>().GetNpcLogic<NpcLogic.ServerNpcLogic_AIStateMachine>();
		Assert.Equal(AIStateEnum.AS_WAIT_FIGHT, ai.CurrentState.GetStateType());
		Run(3f);
		Assert.NotEqual(AIStateEnum.AS_WAIT_FIGHT, ai.CurrentState.GetStateType());
		Assert.True(player.GetValueT<uint>("HP", 0u) < 30u);

		// The player's death (the event the damage component raises at 0 HP) ends the client-run
		// instance once: the result goes to the server and the step closes.
		player.TriggerEvent((int)EntityEvent.ServerPkEntry_Die, (ushort)201);
		Assert.Equal(FBStatusStep.DELAY_CLOSE_FB_STEP, instance.Step);
		Assert.Same(instance, ServerSingleInstance.GameInstance.Me);
		Assert.True(ai.CurrentState.GetStateType() != AIStateEnum.AS_WAIT_FIGHT);
	}
}
