using System.Collections.Generic;
using System.Reflection;
using Network;
using UnityEngine;
using Xunit;

// NPCs of a client-run instance moved by their own server logic: a server-controlled move (a knock-back)
// that ends.
[Collection("UnityPlayer")]
public class NpcLogicTests : System.IDisposable
{
	public NpcLogicTests()
	{
		UnityPlayer.Reset();
		// No entity of an earlier test (a town player on the route) is left for the NPC to fight.
		typeof(EntityManager).GetField("ms_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		typeof(TSingleton<ServerSingleInstance.GameNpcManager>).GetField("ms_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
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
		BuildMainObject.BuildEntity();
		Table(RCD.m_NpcProperty, "NpcProperty", "id");
		Table(RCD.m_SkillEntry, "SkillEntry", "id", "Level");
		Table(RCD.m_InstanceEntry, "InstanceEntry", "Id");
		AIStateTable.LoadFromXml(System.IO.File.ReadAllText(Application.dataPath + "/editordata/scene_npc_config/aitable.xml"));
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

	// Seconds of frames as MainObject.Update runs them, until done() (or the limit).
	static float Until(System.Func<bool> done, float limit)
	{
		float t = 0f;
		for (; t < limit && !done(); t += 0.05f)
		{
			NetworkManager.Me.m_ServiceClient.Process();
			UnityPlayer.Step(0.05f);
			TSingletonX<UtilGlobalTimer>.Me.Update();
		}
		return t;
	}

	// The main player far off, in client-run instance 1 as the server's reply starts it, and an NPC
	// of the instance as GameInstance spawns it.
	static EntityComponent InstanceNpc(NpcDef def)
	{
		GameObject root = new GameObject("MainPlayer");
		root.transform.parent = Util.PlayerRoot.transform;
		EntityCreator.CreateMainPlayer(root, EntityUtil.MakeEntityID(SceneEntryType.SceneEntry_Player, 7));
		EntityUtil.PreInitEntity(root);
		EntityBaseComponent player = root.GetComponent<EntityBaseComponent>();
		MapScreenPlayerData_Util.Entity_Add_SelectPlayerData(player, new SelectPlayerData { charid = 7, level = 10, sceneid = 101 });
		player.SetAddProperty("MapID", 101u);
		player.SetAddProperty("RolePos", new Vector3(50f, 0f, 50f));
		player.SetAddProperty("Direction", 0f);
		EntityUtil.InitEntity(root);
		Message msg = new Message(ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.INTO_CLIENT_INSTANCE_S);
		msg.WriteStruct(new IntoClientInstance { instance_id = 1, instance_level = 0, enter_time = 1000 });
		byte[] frame = ServiceClient.PackMessage(msg);
		NetworkManager.Me.m_ServiceClient.Receive(frame, frame.Length);
		NetworkManager.Me.m_ServiceClient.Process();
		return TSingleton<ServerSingleInstance.GameNpcManager>.Me.CreateNpc1(ServerSingleInstance.GameInstance.Me, def, 0, 0);
	}

	// A move the server logic drives (as a skill's dash: speed 100, 10 m/s) moves it at that speed; once there the
	// server control ends and the NPC has its own speed (20: 2 m/s) again.
	[Fact]
	public void ServerControlledMove_EndsWhereItArrives_AndTheNpcGetsItsSpeedBack()
	{
		EntityComponent npc = InstanceNpc(new NpcDef { id = 3010, groupid = 1, x = 1000, y = 800 });
		var move = npc.GetComponent<EntityNpcServerLogicComponent>().GetNpcLogic<NpcLogic.ServerNpcLogic_Move>();
		Until(() => false, 0.2f);
		move.serverCtrlMove(new List<Vector3> { new Vector3(12f, 0f, 8f) }, 0, 100);
		Assert.Equal(10f, npc.GetValueT<float>("MoveSpeed", 0f));
		Assert.InRange(Until(() => npc.transform.position == new Vector3(12f, 0f, 8f), 1f), 0.1f, 0.35f);
		Assert.Equal(NpcLogic.ServerCtrlStep.ServerCtrlStep_None, move.m_ServerCtrl);
		Assert.Equal(2f, npc.GetValueT<float>("MoveSpeed", 0f));
	}

	// A legend task's logic taken off the player (as each instance activation does) no longer
	// answers the instance's finish: only a living one reports its stars.
	[Fact]
	public void ARemovedLegendTask_DoesNotReportOnTheNextFinish()
	{
		InstanceNpc(new NpcDef { id = 3010, groupid = 1, x = 1000, y = 800 });
		EntityPlayerServerLogicComponent player = EntityManager.Me.GetPlayerComponent<EntityPlayerServerLogicComponent>();
		player.AddPlayerLogic(new PlayerLogic.ServerPlayerLogic_LegendTask(player, new QuestLegend { id = 77, StarTargetData = "10=0=0;10=0=0;10=0=0;10=0=0" }));
		player.RemovePlayerLogic<PlayerLogic.ServerPlayerLogic_LegendTask>();
		TSingleton<Network.MsgDataHolder.TaskMsg>.Me.m_Result = null;
		UtilGlobalEvent._TriggerEvent(GlobalEvent.OnServerGameInstanceConfirmFinish, new ConfirmFinishClientInstance { instance_id = 1, result = 1 });
		Assert.Null(TSingleton<Network.MsgDataHolder.TaskMsg>.Me.m_Result);
	}
}
