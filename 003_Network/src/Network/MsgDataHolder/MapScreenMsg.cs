/*
 * Keeps the scene's other players, NPCs, dart-like entities and lost packages in step with server
 * visibility messages. RegParseFun binds the handlers. Each handler builds an entity id from a
 * scene entry type and the server id with EntityUtil.MakeEntityID, then creates, refills or
 * destroys the entity for it. An add reuses an existing entity first, then a pooled one from
 * EntityComponentCache, and only then creates a new GameObject. A newly obtained NPC or player is
 * PreInit, filled and positioned, then Init, while an existing one is only refilled. Players that
 * arrive outside the run handler or for another scene go to MapScreenCache, and DoAddMapPlayer
 * removes them from it; the player removal handlers skip the main player.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
namespace Network.MsgDataHolder
{
    // npc and other player data Client CMD
    public class MapScreenMsg : TSingleton<MapScreenMsg>
    {
        /// <summary>
        /// Binds each handler to its map screen sub-command; the handlers receive nothing until
        /// this runs.
        /// </summary>
        public void RegParseFun()
        {
            Message.RegisterCommandHandler(OnBatchRemovePlayerMapScreenClientCmd, ClientCmdFirstNumber.MAPSCREEN_CLIENTCMD, map_screen_command.BATCH_REMOVE_PLAYER_SCREEN_PLAYERCMD_S);
            Message.RegisterCommandHandler(OnRemovePlayerMapScreenClientCmd, ClientCmdFirstNumber.MAPSCREEN_CLIENTCMD, map_screen_command.REMOVE_PLAYER_MAPSCREEN_PLAYERCMD_S);
            Message.RegisterCommandHandler(OnAddNpcMapScreenClientCmd, ClientCmdFirstNumber.MAPSCREEN_CLIENTCMD, map_screen_command.ADD_NPC_MAPSCREEN_CLIENTCMD_S);
            Message.RegisterCommandHandler(OnBatchAddNpcMapScreenClientCmd, ClientCmdFirstNumber.MAPSCREEN_CLIENTCMD, map_screen_command.BATCH_ADD_NPC_MAPSCREEN_CLIENTCMD_S);
            Message.RegisterCommandHandler(OnAddPlayerMapScreenClientCmd, ClientCmdFirstNumber.MAPSCREEN_CLIENTCMD, map_screen_command.ADD_PLAYER_MAPSCREEN_CLIENTCMD_S);
            Message.RegisterCommandHandler(OnBatchAddPlayerMapScreenClientCmd, ClientCmdFirstNumber.MAPSCREEN_CLIENTCMD, map_screen_command.BATCH_ADD_PLAYER_MAPSCREEN_CLIENTCMD_S);
            Message.RegisterCommandHandler(OnRemoveNpcMapScreenClientCmd, ClientCmdFirstNumber.MAPSCREEN_CLIENTCMD, map_screen_command.REMOVE_NPC_MAPSCREEN_CLIENTCMD_S);
            Message.RegisterCommandHandler(OnBatchRemoveNpcMapScreenClientCmd, ClientCmdFirstNumber.MAPSCREEN_CLIENTCMD, map_screen_command.BATCH_REMOVE_NPC_MAPSCRREN_CLIENTCMD_S);
            Message.RegisterCommandHandler(OnAddDartMapScreenClientCmd, ClientCmdFirstNumber.MAPSCREEN_CLIENTCMD, map_screen_command.ADD_DART_MAPSCREEN_CLIENTCMD_S);
            Message.RegisterCommandHandler(OnRemoveDartMapScreenClientCmd, ClientCmdFirstNumber.MAPSCREEN_CLIENTCMD, map_screen_command.REMOVE_DART_MAPSCREEN_CLIENTCMD_S);
            Message.RegisterCommandHandler(OnAddLostMapScreenClientCmd, ClientCmdFirstNumber.MAPSCREEN_CLIENTCMD, map_screen_command.ADD_LOST_MAPSCREEN_CLIENTCMD_S);
            Message.RegisterCommandHandler(OnRemoveLostMapScreenClientCmd, ClientCmdFirstNumber.MAPSCREEN_CLIENTCMD, map_screen_command.REMOVE_LOST_MAPSCREEN_CLIENTCMD_S);
            Message.RegisterCommandHandler(OnBatchAddLostMapScreenClientCmd, ClientCmdFirstNumber.MAPSCREEN_CLIENTCMD, map_screen_command.BATCH_ADD_LOST_MAPSCREEN_CLIENTCMD_S);
            Message.RegisterCommandHandler(OnBatchRemoveLostMapScreenClientCmd, ClientCmdFirstNumber.MAPSCREEN_CLIENTCMD, map_screen_command.BATCH_REMOVE_LOST_MAPSCRREN_CLIENTCMD_S);
        }

        //同层玩家优化，有玩家被清除...
        private void OnBatchRemovePlayerMapScreenClientCmd(Message msg)
        {
            BatchRemovePlayerMapScreenClientCmd cmd = new BatchRemovePlayerMapScreenClientCmd();
            cmd.ReadFromMessage(msg);

            // An empty batch returns before the id list is touched.
            if (cmd.num <= 0)
            {
                return;
            }
            foreach (UInt32 id in cmd.id)
            {
                // Batch ids are player ids, so each one becomes a player entity id. As in the
                // single remove, the main player is never destroyed.
                ulong e_id = EntityUtil.MakeEntityID(SceneEntryType.SceneEntry_Player, id);
                if (e_id != EntityManager.Me.GetPlayerId())//不能把自己清除掉
                    EntityManager.Me.DestroyEntityCache(e_id);
            }
        }

        //玩家消失于地图
        private void OnRemovePlayerMapScreenClientCmd(Message msg)
        {
            RemovePlayerMapScreenClientCmd cmd = new RemovePlayerMapScreenClientCmd();
            msg.ReadStruct(ref cmd);

            //id==0的包是有问题数据包
            if (0 == cmd.pid)
                return;
            ulong e_id = EntityUtil.MakeEntityID(SceneEntryType.SceneEntry_Player, cmd.pid);
            // The main player is kept even when the server names it in a removal.
            if (e_id == EntityManager.Me.GetPlayerId())
                return;
            EntityManager.Me.DestroyEntityCache(e_id);
        }

        //增加怪物
        private void OnAddNpcMapScreenClientCmd(Message msg)
        {
            AddNpcMapScreenClientCmd cmd = new AddNpcMapScreenClientCmd();
            cmd.ReadFromMessage(msg);

            // An id of zero is dropped.
            if (0 == cmd.data.map_entry_base.id)
                return;

            DoAddNpcMapScreen(cmd.data);
        }

        /// <summary>
        /// Shared by single and batch NPC adds. skipPreInit stays true when the entity already
        /// exists, and then only the fill and the position run. Otherwise the object comes from the
        /// pool or is created, then it is named, parented and PreInit before the fill, and Init
        /// after it.
        /// </summary>
        private void DoAddNpcMapScreen(MapNpc map_npc)
        {
            ulong e_id = EntityUtil.MakeEntityID(SceneEntryType.SceneEntry_NPC, map_npc.map_entry_base.id);
            GameObject gameObject = EntityManager.Me.GetEntity(e_id);

            bool skipPreInit = true;
            if (null == gameObject)
            {
                skipPreInit = false;
                // The pool is asked for an NPC object that carries these two component types.
                gameObject = EntityComponentCache.FetchEntity(SceneEntryType.SceneEntry_NPC, typeof(NpcMoveComponent), typeof(EntityNpcServerLogicComponent));
                if(null == gameObject)
                {
                    gameObject = new GameObject();
                    EntityCreator.CreateNpc(gameObject, e_id);
                }
                else
                {
                    EntityBaseComponent entityBase = gameObject.GetComponent<EntityBaseComponent>();
                    // A pooled object still carries its previous id, so the new id is set on it.
                    entityBase.set_entityid(e_id);
                }

                // Example: id 40 with table id 7 is named Npc_40_7.
                gameObject.name = "Npc_" + map_npc.map_entry_base.id.ToString() + "_" + map_npc.table_id.ToString();
                gameObject.transform.parent = Util.NpcRoot.transform;

                EntityUtil.PreInitEntity(gameObject);
            }
            EntityBaseComponent entity_base = gameObject.GetComponent<EntityBaseComponent>();
            MapScreenPlayerData_Util._FillMapNpc(entity_base, map_npc);
            EntityUtil.ForceSetPosition(entity_base, map_npc.map_entry_base.pos.XYZ);
            // Init runs last, after the data and the position are in place.
            if (!skipPreInit)
                EntityUtil.InitEntity(gameObject);
        }

        //增加多个怪物
        private void OnBatchAddNpcMapScreenClientCmd(Message msg)
        {
            BatchAddNpcMapScreenClientCmd cmd = new BatchAddNpcMapScreenClientCmd();
            cmd.ReadFromMessage(msg);
            foreach (MapNpc d in cmd.Data)
            {
                DoAddNpcMapScreen(d);
            }
        }

        //npc从地图消失
        private void OnRemoveNpcMapScreenClientCmd(Message msg)
        {
            RemoveNpcMapScreenClientCmd cmd = new RemoveNpcMapScreenClientCmd();
            msg.ReadStruct(ref cmd);

            //id==0是有问题数据包
            if (0 == cmd.npc_id)
                return;
            EntityManager.Me.DestroyEntityCache(EntityUtil.MakeEntityID(SceneEntryType.SceneEntry_NPC, cmd.npc_id));
        }

        //npc从地图批量消失
        private void OnBatchRemoveNpcMapScreenClientCmd(Message msg)
        {
            BatchRemoveNpcMapScreenClientCmd cmd = new BatchRemoveNpcMapScreenClientCmd();
            cmd.ReadFromMessage(msg);

            // A zero count ends the batch before the ids are read.
            if (0 == cmd.num)
                return;
                
            foreach (UInt32 id in cmd.id)
            {
                EntityManager.Me.DestroyEntityCache(EntityUtil.MakeEntityID(SceneEntryType.SceneEntry_NPC, id));
            }
        }

        //////////////////////////////////////////////////////////////////////////////////////////一个地方增加玩家

        static void RequestLoadPlayerFightResource(EntityComponent player)
        {
            // The dragon souls come from the local DragonSoulManager's equipped list; only the
            // role is taken from the given player.
            ushort[] dragonsouls = TSingleton<DragonSoulManager>.Me.EquipDragonSoulBaseId;
            Role role = player.GetValueT<Role>("Role", Role.Role_Num);
            EntityUtil.RequestLoadDragonSoulResource(dragonsouls, role);
        }

        /// <summary>
        /// Public and static, so callers outside these handlers can add a player directly. An id of
        /// zero is ignored.
        /// </summary>
        public static void DoAddMapPlayer(MapPlayer mapPlayer)
        {
            if (mapPlayer.map_entry_base.id == 0)
            {
                return;
            }

            //---地图广播创建缓存玩家时清除缓存玩家
            TSingleton<MapScreenCache>.Me.removeCachePlayer(mapPlayer.map_entry_base.id);

            ulong e_id = EntityUtil.MakeEntityID(SceneEntryType.SceneEntry_Player, mapPlayer.map_entry_base.id);

            {
                //本方角色速度加成只受自身相关属性影响，所以为避免发过来的数据覆盖跳过主角更新
                //因为服务器发过来时已经把主角去掉了抑制加产
                GameObject pGameObject = EntityManager.Me.GetEntity(e_id);
                // For the main player, only the map fields are filled. Pooling, components,
                // positioning and init below are all skipped.
                if (pGameObject != null && pGameObject.GetComponent<EntityBaseComponent>().IsMainPlayer)
                {
                    MapScreenPlayerData_Util._FillMapPlayer(pGameObject.GetComponent<EntityBaseComponent>(), mapPlayer);
                    return;
                }
            }

            // skipPreInit is true when the entity already exists. It decides whether imitate
            // movement starts here and whether InitEntity runs.
            bool skipPreInit = true;
            GameObject player = EntityManager.Me.GetEntity(e_id);
            if (null == player)
            {
                skipPreInit = false;
                // Robot players use a pooled object with RobotPlayerBaseComponent and are created
                // with CreateRobotPlayer; all other players use PlayerBaseComponent and
                // CreatePlayer.
                if (mapPlayer.LogicType == ClientPlayerLogicType.ClientPlayerLogicType_Robot)
                {
                    player = EntityComponentCache.FetchEntity(SceneEntryType.SceneEntry_Player, typeof(RobotPlayerBaseComponent));
                }
                else
                {
                    player = EntityComponentCache.FetchEntity(SceneEntryType.SceneEntry_Player, typeof(PlayerBaseComponent));
                }

                if (null == player)
                {
                    player = new GameObject();
                    if (mapPlayer.LogicType == ClientPlayerLogicType.ClientPlayerLogicType_Robot)
                    {
                        EntityCreator.CreateRobotPlayer(player, e_id);
                    }
                    else
                    {
                        EntityCreator.CreatePlayer(player, e_id);
                    }
                }
                else
                {
                    EntityBaseComponent entityBase = player.GetComponent<EntityBaseComponent>();
                    entityBase.set_entityid(e_id);
                }

                // Example: id 88 is named Player 88.
                player.name = "Player " + mapPlayer.map_entry_base.id.ToString();
                player.transform.parent = Util.PlayerRoot.transform;
                EntityUtil.PreInitEntity(player);
            }

            //add player imitate move component
            if (RunHandler.CurrentMapFieldType == MapFieldType.Rest)
            {
                if (null == player.GetComponent<PlayerImitateMoveComponent>())
                {
                    player.AddComponent<PlayerImitateMoveComponent>();
                }
            }
            else
            {
                if( null != player.GetComponent<PlayerImitateMoveComponent>())
                {
                    // DestroyImmediate removes the component at once, so the GetComponent below
                    // returns null. Destroy would keep it until the end of the frame.
                    GameObject.DestroyImmediate(player.GetComponent<PlayerImitateMoveComponent>());
                }
            }

            EntityBaseComponent entity = player.GetComponent<EntityBaseComponent>();
            // Fill, weapon state and position run for both new and existing players.
            MapScreenPlayerData_Util._FillMapPlayer(entity, mapPlayer);
            EntityUtil.SetEntityWeaponState(entity);
            EntityUtil.ForceSetPosition(entity, mapPlayer.map_entry_base.pos.XYZ);

            PlayerImitateMoveComponent impCom = player.GetComponent<PlayerImitateMoveComponent>();
            if (impCom)
            {
                // With an imitate component, the server position is replaced by a random birth
                // point from the current map's scene config. A zero point keeps the server
                // position.
                SceneConfig SceneCon = TSingleton<NpcConfigManager>.Me.GetSceneConfig((int)RunHandler.CurrentMapId);
                if (null != SceneCon)
                {
                    Vector3 birthPoint = SceneCon.GetRandomBirthPoint();
                    if (Vector3.zero != birthPoint)
                    {
                        impCom.SetValueT<Vector3>("RolePos", birthPoint);
                        EntityUtil.ForceSetPosition(impCom, birthPoint);
                    }
                }
                // Only an existing entity starts imitate movement here; a new one is initialized
                // with InitEntity instead.
                if (skipPreInit)//开始模拟游走
                    impCom.StartImitateMove();
            }
            if (!skipPreInit)
                EntityUtil.InitEntity(player);

            // Compares enum values, so only map field types ordered after Normal load fight
            // resources.
            if (MapFieldType.Normal < RunHandler.CurrentMapFieldType)
            {
                RequestLoadPlayerFightResource(entity);
            }
            
            //附加显示龙魂
            if (mapPlayer.data.hold_dragon_soul_base_id != 0)
            {
                // need_add stays true unless a baby with the held base id already belongs to this
                // player; babies with any other base id are destroyed. Example: held id 3 with
                // babies 2 and 3 destroys baby 2, keeps baby 3 and adds none. A held id of 0 skips
                // this block and leaves existing babies alone.
                bool need_add = true;
                List<DragonBabyBaseComponent> comlist = DragonBabyBaseComponent.FindByMaster(e_id);
                comlist.ForEach((baby)=>
                {
                    if (baby.m_BabyBaseId != mapPlayer.data.hold_dragon_soul_base_id)
                    {
                        EntityManager.Me.DestroyEntityCache(baby.EntityID);
                    }
                    else
                    {
                        need_add = false;
                    }
                });

                if (need_add)
                {
                    // A new baby id is taken, and the baby then goes through the same pool,
                    // create, name, parent, PreInit and Init order as players.
                    ulong e_baby_id = DragonBabyBaseComponent.GetNewBabyId();
                    GameObject baby = EntityComponentCache.FetchEntity(SceneEntryType.SceneEntry_DragonBaby, typeof(DragonBabyBaseComponent));
                    if (null == baby)
                    {
                        baby = new GameObject();
                        EntityCreator.CreateDragonBaby(baby, e_baby_id);
                    }
                    else
                    {
                        EntityBaseComponent entityBase = baby.GetComponent<EntityBaseComponent>();
                        entityBase.set_entityid(e_baby_id);
                    }

                    baby.name = "DragonBaby_" + EntityUtil.GetEntityId(e_baby_id) + "_" + mapPlayer.data.hold_dragon_soul_base_id.ToString();
                    baby.transform.parent = Util.DragonBabyRoot.transform;
                    EntityUtil.PreInitEntity(baby);
                    DragonBabyBaseComponent DCom = baby.GetComponent<DragonBabyBaseComponent>();
                    // The player's entity id is passed as master, which is the same id
                    // FindByMaster is searched with above.
                    DCom.SetBabyInfo(mapPlayer.data.hold_dragon_soul_base_id, 0, (byte)mapPlayer.data.hold_dragon_soul_quality, e_id, (Role)mapPlayer.data.role);
                    EntityUtil.InitEntity(baby);
                }
            }
            
        }

        //增加实体
        private void OnAddPlayerMapScreenClientCmd(Message msg)
        {
            // While no handler is active, the message is dropped rather than cached.
            if (HandlerManager.CurrentHandlerType == HandlerType.INVALIDHANDLERTYPE)
                return;
            AddPlayerMapScreenClientCmd cmd = new AddPlayerMapScreenClientCmd();
            cmd.ReadFromMessage(msg);
            //增加跳转的处理，记录此跳转的相关信息

            if (HandlerManager.CurrentHandlerType != HandlerType.RUNHANDLER || cmd.data.sceneid != RunHandler.CurrentMapId)
            {
                // Outside the run handler, or for another scene, the player is cached in
                // MapScreenCache instead of being created.
                TSingleton<MapScreenCache>.Me.cacheMapPlayer(cmd.data);
            }
            else
            {
                DoAddMapPlayer(cmd.data);
            }
        }

        //增加批量实体
        private void OnBatchAddPlayerMapScreenClientCmd(Message msg)
        {
            BatchAddPlayerMapScreenClientCmd cmd = new BatchAddPlayerMapScreenClientCmd();
            cmd.ReadFromMessage(msg);
            foreach (MapPlayer m in cmd.Data)
            {
                // Each player is routed by the same rule as single adds, but without the
                // invalid-handler check.
                if (HandlerManager.CurrentHandlerType != HandlerType.RUNHANDLER || m.sceneid != RunHandler.CurrentMapId)
                {
                    TSingleton<MapScreenCache>.Me.cacheMapPlayer(m);
                }
                else
                {
                    DoAddMapPlayer(m);
                }
            }
        }
        /////////////////////////////////////////////////////////////////////////////

        #region 镖车暂时调用npc接口

        //增加新镖车显示
        private void OnAddDartMapScreenClientCmd(Message msg)
        {
            AddDartMapScreenClientCmd cmd = new AddDartMapScreenClientCmd();
            cmd.ReadFromMessage(msg);

            //镖车配置也是以npc的cid为id进行配置
            if (cmd.data.map_entry_base.id == 0)
                return;

            // Dart-like entities use their own entry type and are not taken from the pool. New
            // ones are created with the config id, and later adds only refill them.
            ulong e_id = EntityUtil.MakeEntityID(SceneEntryType.SceneEntry_dart, cmd.data.map_entry_base.id);
            GameObject gameObject = EntityManager.Me.GetEntity(e_id);
            if (null == gameObject)
            {
                // Example: id 15 is named DartLike_15.
                gameObject = new GameObject("DartLike_" + cmd.data.map_entry_base.id.ToString());
                gameObject.transform.parent = Util.NpcRoot.transform;
                EntityCreator.CreateDartLikeEntity(gameObject, e_id, cmd.data.config_id);
            }

            EntityBaseComponent entity_base = gameObject.GetComponent<EntityBaseComponent>();
            MapScreenPlayerData_Util._FillMapDartLike(entity_base, cmd.data);
        }

        //删除镖车
        private void OnRemoveDartMapScreenClientCmd(Message msg)
        {
            RemoveDartMapScreenClientCmd cmd = new RemoveDartMapScreenClientCmd();
            msg.ReadStruct(ref cmd);

            EntityBaseComponent entity_com = EntityManager.Me.GetEntityComponent<EntityBaseComponent>(
                EntityUtil.MakeEntityID(SceneEntryType.SceneEntry_dart, cmd.dart_id));

            //抹消掉血条
            entity_com.TriggerEvent((int)EntityEvent.OnDartLikeRemoved, null);
        }
        #endregion

        /////////////////////////////////////////////////////丢失包//////////////////////////////////////////////////////////////
        //增加丢失包显示
        private void OnAddLostMapScreenClientCmd(Message msg)
        {
        }

        
        //删除丢失包
        private void OnRemoveLostMapScreenClientCmd(Message msg)
        {
            
            //捡包，在本地表现为消失，服务器通知此消息，此处执行表现，然后发下去
            RemoveLostMapScreenClientCmd cmd = new RemoveLostMapScreenClientCmd();
            msg.ReadStruct(ref cmd);

            // The server id is turned into a lost package entity id before the entity is
            // destroyed.
            ulong e_id = EntityUtil.MakeEntityID(SceneEntryType.SceneEntry_LostPackage, cmd.id);
            EntityManager.Me.DestroyEntityCache(e_id);
        }

        //删除一批丢失包
        private void OnBatchRemoveLostMapScreenClientCmd(Message msg)
        {
            BatchRemoveLostMapScreenClientCmd cmd = new BatchRemoveLostMapScreenClientCmd();
            cmd.ReadFromMessage(msg);

            foreach (UInt32 id in cmd.id)
            {
                // Each id in the batch is turned into a lost package entity id and destroyed.
                ulong e_id = EntityUtil.MakeEntityID(SceneEntryType.SceneEntry_LostPackage, id);
                EntityManager.Me.DestroyEntityCache(e_id);
            }

        }
        
        //增加一批丢失包显示
        private void OnBatchAddLostMapScreenClientCmd(Message msg)
        {
            //此接口暂时未启用
        }
    }
}
