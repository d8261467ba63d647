/*
 * Answers the client's enter-scene message for offline play. OnClientIntoScene reads the player's
 * map, role and level from its entity properties. It starts a coroutine that sends one batch of
 * NPCs from that map's scene config. It then sends the move speed from the attribute table, the
 * profession's default skills and shortcut slots, and the current time. Each reply goes out
 * through GameServerSimulator.SendCommand.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using Network;

/// <summary>
/// 单机模拟--场景、Npc、进出场景等模块
/// </summary>
public class SingleSimulateScene : TSingleton<SingleSimulateScene>
{
    /// <summary>
    /// 模拟消息注册
    /// </summary>
    public void MsgReceiverRegister()
    {
        TSingleton<GameServerSimulator>.Me.RegisterSimulationHandler(OnClientIntoScene, ClientCmdFirstNumber.DATA_CLIENTCMD, player_data_command.CLIENT_INTOSCNEE_PLAYERDATA_CLIENTCMD_C);
    }

    /// <summary>
    /// 添加/刷新Npc信息
    /// </summary>
    /// <param name="mapId">地图ID</param>
    private IEnumerator SceneConfigLoaded(int mapId)
    {
        SceneConfig config = TSingleton<NpcConfigManager>.Me.GetSceneConfig(mapId);

        // A missing config, or one whose id is 0, sends no batch at all.
        if (config != null && config.id != 0)
        {
            BatchAddNpcMapScreenClientCmd msg = new BatchAddNpcMapScreenClientCmd();
            //取场景中添加一批npc
            uint id = 0x73883;
            foreach(NpcDef e in config.NpcSet)
            {
                // A group's NPCs are spawned by the client's own logic (the first battle's steps,
                // an instance's teams), and story NPCs are the client's (GameScene.isServerNpc).
                NpcProperty prop = RCD.NpcProperty(e.id);
                // An NPC with no property row is still sent unless it belongs to a group.
                if (0 != e.groupid || (null != prop && !ServerSingleInstance.GameScene.isServerNpc((NpcType)prop.Type)))
                    continue;
                MapNpc npc = new MapNpc();
                npc.map_entry_base.id = id;
                npc.table_id = (ushort)e.id;
                npc.map_entry_base.pos.@set(e.x, e.y, e.z);
                npc.dir = (ushort)e.dir;
                // Every NPC gets this same speed; its other fields are left as constructed.
                npc.speed = 50;
                msg.Data.Add(npc);
                id++;
            }

            Network.Message addNpc = new Network.Message(ClientCmdFirstNumber.MAPSCREEN_CLIENTCMD, map_screen_command.BATCH_ADD_NPC_MAPSCREEN_CLIENTCMD_S);
            msg.WriteToMessage(addNpc);
            TSingleton<GameServerSimulator>.Me.SendCommand(addNpc);
        }

        yield break;
    }

    /// <summary>
    /// 模拟进入场景
    /// </summary>
    /// <param name="msg"></param>
    private void OnClientIntoScene(Network.Message msg)
    {
        EntityBaseComponent entity = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
        if (null == entity)
            return;

        // Missing properties read as map 0, level 0 and role warrior.
        int mapId = (int)entity.GetValueT<uint>("MapID", 0);
        BackgroundWorker.Me.StartCoroutine(SceneConfigLoaded(mapId));

        // The entering player's speed, from the row of its role and level.
        InitAttributeEntry attr = RCD.InitAttributeEntry((uint)entity.GetValueT<Role>("Role", Role.Role_Warrior), 0, entity.GetValueT<uint>("Level", 0));
        if (null != attr)
        {
            RefreshMoveSpeedDataClientCmd speed = new RefreshMoveSpeedDataClientCmd();
            // The entity's id is converted into the message's entity form, so the speed applies to
            // this player.
            speed.entity.FromEntityID(entity.EntityID);
            speed.move_speed = attr.Speed;
            TSingleton<GameServerSimulator>.Me.SendCommand(ClientCmdFirstNumber.DATA_CLIENTCMD, player_data_command.REFRESH_MOVE_SPEED_DATA_CLIENTCMD_S, speed);
        }

        // The entering player's skills: its profession's default skills at level 1, on the
        // shortcuts it is born with.
        ProfessionDefaultSkill skills = RCD.ProfessionDefaultSkill((int)entity.GetValueT<Role>("Role", Role.Role_Warrior));
        if (null != skills)
        {
            Network.Message list = new Network.Message(ClientCmdFirstNumber.SKILL_CLIENTCMD, skill_command.REFRSH_SKILL_SKILL_CLIENTCMD_S);
            // The skill list starts with a ushort count and a zero byte, followed by one
            // SkillProperty per id at level 1, each id narrowed to ushort.
            list.Writer.Write((ushort)skills.DefaultSkillIds.Length);
            list.Writer.Write((byte)0);
            foreach (uint id in skills.DefaultSkillIds)
                list.WriteClass(new SkillProperty { skill_key = new SkillKey { id = (ushort)id, level = 1 } });
            TSingleton<GameServerSimulator>.Me.SendCommand(list);
            ResfeshSkillSlotClientCmd slots = new ResfeshSkillSlotClientCmd();
            // Copying stops at the shorter array: for example, 3 shortcuts in 8 slots fill slots 0
            // to 2, and the rest stay as constructed.
            for (int i = 0; i < skills.BirthShortcuts.Length && i < slots.skillidArr.Length; i++)
                slots.skillidArr[i] = (ushort)skills.BirthShortcuts[i];
            TSingleton<GameServerSimulator>.Me.SendCommand(ClientCmdFirstNumber.SKILL_CLIENTCMD, skill_command.REFRESH_SKILL_SLOT_CS, slots);
        }

        // The server's clock (seconds since 1970, UTC), as the game server syncs it on entry.
        GameTimeTimerClientCmd time = new GameTimeTimerClientCmd();
        // The cast drops the fractional part of the seconds.
        time.game_time = (ulong)(System.DateTime.UtcNow - new System.DateTime(1970, 1, 1)).TotalSeconds;
        TSingleton<GameServerSimulator>.Me.SendCommand(ClientCmdFirstNumber.TIME_CLIENTCMD, time_command.GAMETIME_TIMER_CLIENTCMD_PARA, time);
    }
}
