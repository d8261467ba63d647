/*
 * Turns server player-data and map-entry messages into changes on the local main player's entity
 * components, into global events and into panel calls. RegParseFun must run first so the message
 * layer routes each command pair to its handler. Each handler then decodes its payload with
 * ReadStruct, ReadClass or ReadFromMessage and acts on it. A map entry goes through
 * DoAddMapMapScreenClientCmd, which either re-enters the current map or waits for the camera mask.
 * In the second case OnMapChange writes the new map and position and requests the run handler.
 * MainPlayerRolePosRecord keeps the last entry position for other code to read.
 */
using System.Collections.Generic;
using System.Collections.Generic;
using UnityEngine;

namespace Network.MsgDataHolder
{
    // player number Data ClientCmd
    public class MainPlayerMsg : TSingleton<MainPlayerMsg>
    {
        /// <summary>
        /// Last map-entry position of the main player. It is zeroed at the start of each map-entry
        /// command and then set from the command, so it stays zero when no main player component
        /// exists.
        /// </summary>
        public Vector3 MainPlayerRolePosRecord = Vector3.zero;
        /// <summary>
        /// Binds each handler to its command category and sub-command; none of the handlers below
        /// receive messages until this runs.
        /// </summary>
        public void RegParseFun()
        {
            Message.RegisterCommandHandler(OnUpdatePlayerMainDataClientCmd, ClientCmdFirstNumber.DATA_CLIENTCMD, player_data_command.UPDATE_PLAYER_MAIN_DATA_CLIENTCMD_S);
            Message.RegisterCommandHandler(OnAddMapMapScreenClientCmd, ClientCmdFirstNumber.MAPSCREEN_CLIENTCMD, map_screen_command.ADD_MAP_MAPSCREEN_CLIENTCMD_S);
            Message.RegisterCommandHandler(OnRefreshMoveSpeedDataClientCmd, ClientCmdFirstNumber.DATA_CLIENTCMD, player_data_command.REFRESH_MOVE_SPEED_DATA_CLIENTCMD_S);
            Message.RegisterCommandHandler(OnUpdateSkillHmMpDataClientCmd, ClientCmdFirstNumber.DATA_CLIENTCMD, player_data_command.UPDATE_SKILL_HM_MP_DATA_CLIENTCMD_S);
            Message.RegisterCommandHandler(OnUpdateLevelExpDataClientCmd, ClientCmdFirstNumber.DATA_CLIENTCMD, player_data_command.UPDATE_L_E_DATA_CLIENTCMD_S);
            Message.RegisterCommandHandler(OnBeWatchPlayerDataClientCmd, ClientCmdFirstNumber.DATA_CLIENTCMD, player_data_command.BEWATCH_PLAYER_DATA_CLIENTCMD_C);
            Message.RegisterCommandHandler(OnPlayerStateChangeClientCmd, ClientCmdFirstNumber.DATA_CLIENTCMD, player_data_command.PLAYER_STATE_CHANGE_CLIENTCMD_S);
            Message.RegisterCommandHandler(OnUpdateStrengthDataClientCmd, ClientCmdFirstNumber.DATA_CLIENTCMD, player_data_command.UPDATE_STRENGTH_DATA_CLIENTCMD_S);
            Message.RegisterCommandHandler(OnUpdatePlayerCounterDataCmd, ClientCmdFirstNumber.DATA_CLIENTCMD, player_data_command.UPDATE_PLAYER_COUNTER_DATA_CLIENTCMD_CS);
            Message.RegisterCommandHandler(OnUpdateVipClientCmd, ClientCmdFirstNumber.DATA_CLIENTCMD, player_data_command.UPDATE_VIP_CLIENTCMD_S);
            Message.RegisterCommandHandler(OnRetLevelUpTimeClientCmd, ClientCmdFirstNumber.DATA_CLIENTCMD, player_data_command.RET_LEVEL_UP_TIME_CLIENTCMD_S);
        }
        private void OnAddMapMapScreenClientCmd(Message msg)
        {
            AddMapMapScreenClientCmd cmd = new AddMapMapScreenClientCmd();
            msg.ReadStruct(ref cmd);
            DoAddMapMapScreenClientCmd(cmd);
        }
        /// <summary>
        /// Handles a map entry in one of three ways. With no main player, only the zeroed record
        /// remains. If the scene id equals the current MapID, the run handler restarts with ReEnter
        /// and nothing is loaded. For a different scene, the map change waits for the camera mask
        /// and happens in OnMapChange.
        /// </summary>
        public void DoAddMapMapScreenClientCmd(AddMapMapScreenClientCmd cmd)
        {
            MainPlayerRolePosRecord = Vector3.zero;
            // add map
            EntityBaseComponent main_player_com = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();

            if (null == main_player_com)
            {
                return;
            }

            // record position,for some special game play
            TSingleton<MainPlayerMsg>.Me.MainPlayerRolePosRecord = cmd.pos.XYZ;

            // Example: MapID 12 with scene_id 12 takes the ReEnter path, while scene_id 13 goes on
            // to the mask.
            if (cmd.scene_id == main_player_com.GetValueT<uint>("MapID", 0))
            {
                RunHandler.Me.ReEnter();
                return;
            }

            // Without a CameraMaskPanel instance no map change is started, and the player keeps
            // its old MapID.
            if (CameraMaskPanel.Me != null)
            {
                CameraMaskPanel.Me.SetCameraMaskAppear(delegate()
                {
                    OnMapChange(cmd);
                });

                // The knockback state holds the player while the mask comes in; the mask's callback
                // (OnMapChange) clears it.
                main_player_com.SetEntityState(EntityStateIndex.ES_STIFF, true);
            }
        }

        /// <summary>
        /// Runs as the camera mask callback, so the player component is fetched again here instead
        /// of being captured, and a missing one ends the change.
        /// </summary>
        private void OnMapChange(AddMapMapScreenClientCmd cmd)
        {
            EntityBaseComponent main_player_com = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();

            if (null == main_player_com)
            {
                return;
            }

            // Clears the stiff state that was set when the mask was requested. MapID and RolePos
            // are written before the run handler is requested.
            main_player_com.SetEntityState(EntityStateIndex.ES_STIFF, false);
            main_player_com.SetValueT<uint>("MapID", cmd.scene_id);
            main_player_com.SetValueT<Vector3>("RolePos", cmd.pos.XYZ);
            MainPlayerRolePosRecord = cmd.pos.XYZ;
            LoadHandler.Me.WantTo(HandlerType.RUNHANDLER);

            // 地图加载之前,播放主角的特效,一段时间后消失
            // 位置要放进来
            TSingletonX<UtilGlobalEvent>.Me.TriggerEvent((int)GlobalEvent.OnMainPlayerEnter, cmd);

            // 重置动画
            main_player_com.CrossFadeAnimation(EntityUtil.GetEntityIdleClipName(main_player_com));
        }

        /// <summary>
        /// more player detail data
        /// </summary>
        /// <param name="msg"></param>
        private void OnUpdatePlayerMainDataClientCmd(Message msg)
        {
            // Fills the main player from a full data packet and reports experience gained as a
            // global event. Events fire only once IsDataFilled is true, so the first packet only
            // fills data and sets the flag.
            UpdatePlayerMainDataClientCmd cmd = new UpdatePlayerMainDataClientCmd();
            msg.ReadStruct(ref cmd);

            // A zero player id means no main player exists yet, so the packet is dropped.
            if (0 == EntityManager.Me.GetPlayerId())
                return;

            MainPlayerBaseComponent player = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();

            if (null == player)
            {
                return;
            }

            // The old exp and level are read before the fill overwrites them.
            uint before_exp = (uint)player.GetPropertyValue("CurrentExp");
            uint before_level = (uint)player.GetPropertyValue("Level");

            MapScreenPlayerData_Util._FillPlayerMainData(player, cmd.data);

            bool is_level_up_flag = false;

            if (before_level != cmd.data.level && player.IsDataFilled)
            {
                is_level_up_flag = true;
            }

            // Level-up gain is the rest of the old level's ExpMax, plus the full ExpMax of each
            // level strictly between the old and new levels, plus the new exp. Example: level 5
            // with 300 exp, ExpMax(5)=1000 and ExpMax(6)=1500, moving to level 7 with 200 exp,
            // gives 700+1500+200=2400. A missing table row adds nothing.
            if (is_level_up_flag && player.IsDataFilled)
            {
                uint exp_delta = 0;
                //后面升级可能需要增加经验
                Role role = player.GetValueT<Role>("Role", Role.Role_Num);
                Sex sex = player.GetValueT<Sex>("Sex", Sex.Sex_Num);
                InitAttributeEntry init_attribute = RCD.InitAttributeEntry((uint)role, (uint)sex, before_level);
                if (null != init_attribute)
                {
                    exp_delta += init_attribute.ExpMax - before_exp;
                }

                for (uint cur_lvl = before_level + 1; cur_lvl < cmd.data.level; ++cur_lvl)
                {
                    init_attribute = RCD.InitAttributeEntry((uint)role, (uint)sex, cur_lvl);
                    if (null != init_attribute)
                    {
                        exp_delta += init_attribute.ExpMax;
                    }
                }

                exp_delta += cmd.data.exp;

                TSingletonX<UtilGlobalEvent>.Me.TriggerEvent((int)GlobalEvent.OnMainPlayerExpChange, exp_delta);
             
            }
            else if (before_exp != cmd.data.exp && player.IsDataFilled)
            {
                // When the level is unchanged, the event carries only the difference between the
                // new and old exp.
                TSingletonX<UtilGlobalEvent>.Me.TriggerEvent((int)GlobalEvent.OnMainPlayerExpChange, cmd.data.exp - before_exp);
            }
            
            // The flag is set after the checks, so the first packet for a fresh player never fires
            // an exp event.
            player.IsDataFilled = true;
        }

        /// <summary>
        ///  刷新主角移动速度
        /// </summary>
        /// <param name="msg"></param>
        private void OnRefreshMoveSpeedDataClientCmd(Message msg)
        {
            RefreshMoveSpeedDataClientCmd cmd = new RefreshMoveSpeedDataClientCmd();
            msg.ReadStruct(ref cmd);

            // Speed updates can target any scene entity, not only the main player, so the id is
            // built from the target type and the target id.
            ulong entity_id = EntityUtil.MakeEntityID((SceneEntryType)cmd.entity.target_type, cmd.entity.target_id);

            EntityBaseComponent base_com = EntityManager.Me.GetEntityComponent<EntityBaseComponent>(entity_id);
            // This is Unity's object truth test, which is false for a missing or destroyed
            // component, so unknown entities are ignored.
            if (base_com)
            {
                // The server speed is in config units and is converted to scene speed before being
                // stored.
                base_com.SetValueT<float>("MoveSpeed",ConfigUtil.ConfigToUnity3DSpeed((int)cmd.move_speed));
            }
        }


        /// <summary>
        /// refresh main player hp mp
        /// </summary>
        /// <param name="msg"></param>
        private void OnUpdateSkillHmMpDataClientCmd(Message msg)
        {
            if (null == msg)
                return;

            UpdateSkillHpMpDataClientCmd cmd = new UpdateSkillHpMpDataClientCmd();
            msg.ReadStruct(ref cmd);

            //require hp and mp data,pass them
            EntityBaseComponent main_player_com = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
            if (null != main_player_com)
            {
                main_player_com.SetProperty("HP", cmd.hp);
                // The mp field is stored as the Rage property.
                main_player_com.SetProperty("Rage", cmd.mp);
            }
        }

        /// <summary>
        /// refresh main player exp and level
        /// </summary>
        /// <param name="msg"></param>
        private void OnUpdateLevelExpDataClientCmd(Message msg)
        {
            UpdateLevelExpDataClientCmd cmd = new UpdateLevelExpDataClientCmd();
            msg.ReadStruct(ref cmd);
            // Only forwards the command as an event; level and exp are not written to the player
            // here.
            UtilGlobalEvent._TriggerEvent((int)GlobalEvent.OnMainPlayerLevelUp, cmd);
        }

        //显示被观察者面板详细信息
        private void OnBeWatchPlayerDataClientCmd(Message msg)
        {
            BeWatchPlayerDataClientCmd cmd = new BeWatchPlayerDataClientCmd();
            cmd.ReadFromMessage(msg);
            //显示被观察玩家数据
            if (null != PlayerInfoPanel.Me)
            {
                PlayerInfoPanel.Me.OnBeWatchPlayerData(cmd);
            }
        }

        //玩家状态改变
        private void OnPlayerStateChangeClientCmd(Message msg)
        {
            PlayerStateChangeClientCmd cmd = new PlayerStateChangeClientCmd();
            msg.ReadStruct(ref cmd);
            //玩家状态改变
            if (null != MulInstancePanel.Me)
            {
                MulInstancePanel.Me.OnPlayerStateChange(cmd);
                
            }
        }

        /// <summary>
        /// 更新玩家体力
        /// </summary>
        /// <param name="msg"></param>
        private void OnUpdateStrengthDataClientCmd(Message msg)
        {
            UpdateStrengthDataClientCmd cmd = new UpdateStrengthDataClientCmd();
            msg.ReadStruct(ref cmd);
            MainPlayerBaseComponent player = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();

            if (null != player)
            {
                player.SetValueT<uint>("Strength", cmd.strength);
            }
        }

        private void OnUpdatePlayerCounterDataCmd(Message msg)
        {
            // The player is checked before the message is read, so with no main player the payload
            // is left unread.
            MainPlayerBaseComponent player = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();

            if (null == player)
            {
                return;
            }

            UpdatePlayerCounterDataClientCmd cmd = new UpdatePlayerCounterDataClientCmd();
            msg.ReadClass(cmd);

            // Keys 1000 to 1009 each carry 32 guide flags as a bit mask. Every set bit becomes
            // guide index (key - 1000) * 32 + bit, which gives indices from 0 to 319. Example: key
            // 1002 with bit 5 set gives 64 + 5 = 69. Other keys are ignored.
            List<int> guideDoneList = new List<int>();
            for (int idx = 0; idx < cmd.num; idx++)
            {
                int key = cmd.data[idx].key;
                uint value = (uint)cmd.data[idx].value;
                if (1000 <= key && key <= 1009)
                {
                    int offset = (key - 1000) * 32;
                    for (int bit = 0; bit < 32; bit++)
                    {
                        if (CoreUtility.MaskTst(value, bit))
                        {
                            guideDoneList.Add(offset+bit);
                        }
                    }
                }
            }

            // The list holds only the indices found in this message.
            TSingleton<NewPlayerGuideManager>.Me.SetGuideDoneList(guideDoneList);
        }

        /// <summary>
        /// vip 基本信息
        /// </summary>
        /// <param name="msg"></param>
        private void OnUpdateVipClientCmd(Message msg)
        {
            UpdateVipClientCmd cmd = new UpdateVipClientCmd();
            msg.ReadStruct(ref cmd);
            if (null != VipPanel.Me)
                VipPanel.Me.OnUpdateVipClient(cmd);
        }

        /// <summary>
        /// 接手升级的时间
        /// </summary>
        /// <param name="msg"></param>
        private void OnRetLevelUpTimeClientCmd(Message msg)
        {
            
            // As in the counter handler, the component is checked first and the payload is read
            // only after that.
            MainPlayerLogicDataSetComponent player = EntityManager.Me.GetPlayerComponent<MainPlayerLogicDataSetComponent>();
            if (null == player)
                return;
            RetLevelUpTimeClientCmd cmd = new RetLevelUpTimeClientCmd();
            msg.ReadClass(cmd);

            player.FillLevelUpTime(cmd.time);

        }

    }
}
