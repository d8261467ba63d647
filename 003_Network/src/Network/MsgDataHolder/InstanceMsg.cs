/*
 * Decodes every server message in the instance command family and routes each result to the
 * client: UI panels, global events, player properties, entity spawning, the local single-player
 * instance, or analytics calls. RegParseFun binds each handler to a pair made of
 * INSTANCE_CLIENTCMD and an instance_command value. Each handler builds an empty command object,
 * fills it from the Message, then acts on it. Most handlers only forward to a panel's static Me
 * instance, and only when that instance is non-null. The InstanceId player property ties the
 * handlers together: DoSyncInstanceStatusClientCmd writes it, and the result handlers read it back
 * to find table entries for analytics.
 */
using UnityEngine;
using Network;
using Protocol;
using System;
using System.Collections.Generic;

namespace Network.MsgDataHolder
{
    /// <summary>
    /// Single shared instance through TSingleton, so the registration in RegParseFun and every
    /// handler delegate refer to one object.
    /// </summary>
    public class InstanceMsg : TSingleton<InstanceMsg>
    {
        /// <summary>
        /// Every registration wraps an instance method in a NetworkMessageParseCommand delegate and
        /// keys it by INSTANCE_CLIENTCMD plus one instance_command member. The grouping comments
        /// below mark which feature each block of commands serves.
        /// </summary>
        public void RegParseFun()
        {
            // Result messages for personal, bounty and legend instances. These handlers fire
            // OnInstanceEnd and report to analytics.
            Message.RegisterCommandHandler(new NetworkMessageParseCommand(OnInstanceScoreCmd), ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.INSTANCE_SCORE_CLIENT_S);
            Message.RegisterCommandHandler(new NetworkMessageParseCommand(OnSyncInstanceStatusCmd), ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.SYNC_INSTANCE_STATUS_CLIENT_S);
            Message.RegisterCommandHandler(new NetworkMessageParseCommand(OnInstanceTimeoutClientCmd),  ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.INSTANCE_TIMEOUT_CLIENT_S);
                        // NPC drop notifications spawn one lost-item entity per entry through
                        // DoInstanceNpcLostClientCmd.
                        Message.RegisterCommandHandler(new NetworkMessageParseCommand(OnInstanceNpcLostClientCmd), ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.INSTANCE_NPC_LOST_CLIENT_C);
            Message.RegisterCommandHandler(new NetworkMessageParseCommand(OnAwardTaskInstanceResult), ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.AWARD_TASK_INSTANCE_RESULT_CLIENT_S);
            Message.RegisterCommandHandler(new NetworkMessageParseCommand(OnLegendTaskInstanceResult), ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.LEGEND_TASK_INSTANCE_RESULT_CLIENT_S);
            Message.RegisterCommandHandler(new NetworkMessageParseCommand(OnRetHideBossTimesClientCmd), ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.RET_HIDE_BOSS_TIMES_INFO_CLIENTCMD_S);
            Message.RegisterCommandHandler(new NetworkMessageParseCommand(OnRetNormalPernalTimesClientCmd), ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.RET_NORMAL_PERNAL_TIMES_INFO_CLIENTCMD_S);


            // multiplayer client msg
            Message.RegisterCommandHandler(new NetworkMessageParseCommand(OnRepondInstHouseInfoClientCmd), ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.REPOND_INST_HOUSE_INFO_CLIENT_S);
            // Close, quit and kick messages for the multiplayer preparation room all go to
            // MulPlayerPreparePanel. Quit and kick share the same member-removal call.
            Message.RegisterCommandHandler(new NetworkMessageParseCommand(OnSyncCloseInstHouseClientCmd), ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.SYNC_CLOSE_INST_HOUSE_CLIENT_S);
            Message.RegisterCommandHandler(new NetworkMessageParseCommand(OnSyncQuitInstHouseClientCmd), ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.SYNC_QUIT_INST_HOUSE_CLIENTS_S);
            Message.RegisterCommandHandler(new NetworkMessageParseCommand(OnSyncTickoutInstHouseClientCmd), ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.SYNC_TICKOUT_INST_HOUSE_CLIENTS_S);
            Message.RegisterCommandHandler(new NetworkMessageParseCommand(OnSyncTeamInstanceAwardClientCmd),  ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.SYNC_TEAM_INSTANCE_AWARD_CLIENT_S);
            Message.RegisterCommandHandler(new NetworkMessageParseCommand(OnResultGotoLookMemberClientCmd), ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.RESULT_GOTO_LOOK_MEMEBER_CLIENT_S);
            // The lottery reply for team instance awards goes to the ChooseItem part of
            // MulInstancePanel, not to the panel itself.
            Message.RegisterCommandHandler(new NetworkMessageParseCommand(OnTeamInstanceAwardLotteryClientCmd), ClientCmdFirstNumber.INSTANCE_CLIENTCMD,instance_command.TEAM_INSTANCE_AWARD_LOTTERY_CLIENT_CS);
            Message.RegisterCommandHandler(new NetworkMessageParseCommand(OnSyncTeamInstanceLostAwardClientCmd), ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.SYNC_TEAM_INSTANCE_LOST_AWARD_CLIENT_S);

            // instance hookon
            Message.RegisterCommandHandler(new NetworkMessageParseCommand(OnRespondHookonInstanceClientCmd),  ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.RESPOND_HOOKON_INSTANCE_CLIENTCMD_S);
            // Income and end updates for hook-on (auto-run) instances. Their handlers forward to
            // OnhookPanel only.
            Message.RegisterCommandHandler(new NetworkMessageParseCommand(OnHookonInstanceIncomeClientCmd), ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.HOOKON_INSTANCE_INCOME_CLIENTCMD_S);
            Message.RegisterCommandHandler(new NetworkMessageParseCommand(OnHookonInstanceEndClientCmd), ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.HOOKON_INSTANCE_END_CLIENTCMD_S);
            Message.RegisterCommandHandler(new NetworkMessageParseCommand(OnSyncHookOnOldAwardDataClientCmd), ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.SYNC_HOOKON_OLD_AWARD_DATA_CLIENT_S);
            Message.RegisterCommandHandler(new NetworkMessageParseCommand(OnRetUseHookonCardInstanceClientCmd), ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.RET_USE_HOOKON_CARD_INSTANCE_CLIENTCMD_S);
            
            // ancient field
            Message.RegisterCommandHandler(new NetworkMessageParseCommand(OnSyncAncientTodayhonorClientCmd), ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.SYNC_ANCIENT_TODAY_HONOR_CLIENT_S);
            Message.RegisterCommandHandler(new NetworkMessageParseCommand(OnRetTodayAncientFieldInfoClientCmd), ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.RET_TODAY_ANCIENT_FIELD_INFO_CLIENT_S);
            Message.RegisterCommandHandler(new NetworkMessageParseCommand(OnAncientFieldResultClientCmd), ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.ANCIENT_FIELD_RESULT_CLIENT_S);

            // dragon tower
            Message.RegisterCommandHandler(new NetworkMessageParseCommand(OnDragonTowerInstanceScoreClientCmd), ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.DRAGON_TOWER_INSTANCE_SCORE_CLIENT_S);
            Message.RegisterCommandHandler(new NetworkMessageParseCommand(OnReturnMyDragonTowerDataClientCmd), ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.RETURN_MY_DRAGON_TOWER_DATA_CLIENT_C);
            Message.RegisterCommandHandler(new NetworkMessageParseCommand(OnRetDragonTowerResetClientCmd), ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.RET_DRAGON_TOWER_RESET_CLIENT_S);
            Message.RegisterCommandHandler(new NetworkMessageParseCommand(OnDragonTowerAutofinishOneClientCmd), ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.DRAGON_TOWER_AUTOFINISH_ONE_CLIENT_C);
            // The autofinish stop command is bound to the handler named for the autofinish result.
            // The plain autofinish command is bound separately below.
            Message.RegisterCommandHandler(new NetworkMessageParseCommand(OnDragonTowerAutofinishResultClientCmd), ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.DRAGON_TOWER_AUTOFINISH_STOP_CLIENT_CS);
            Message.RegisterCommandHandler(new NetworkMessageParseCommand(OnRetDragonTowerHalloffameClientCmd), ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.RET_DRAGON_TOWER_HALL_OF_FAME_C);
            Message.RegisterCommandHandler(new NetworkMessageParseCommand(OnRetDragonTowerAutofinishClientCmd), ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.DRAGON_TOWER_AUTOFINISH_CLIENT_CS);

            //instance box
            Message.RegisterCommandHandler(new NetworkMessageParseCommand(OnRetInstanceBoxInfoClientCmd), ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.REPOND_INSTANCE_BOX_GETSTATUS_S);
            Message.RegisterCommandHandler(new NetworkMessageParseCommand(OnRetGetInstanceBoxResultClientCmd), ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.REPOND_INSTANCE_BOX_S);

            //instance buff layout
            Message.RegisterCommandHandler(new NetworkMessageParseCommand(OnRepondSyncInstanceBuffLayoutClientCmd), ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.REPOND_SYNC_INSTANCE_BUFF_LAYOUT_S);
            
            // Entering and finishing the client-run instance. The enter message builds
            // ServerSingleInstance.GameInstance, and the finish message schedules its close.
            Message.RegisterCommandHandler(new NetworkMessageParseCommand(OnIntoClientInstance), ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.INTO_CLIENT_INSTANCE_S);
            Message.RegisterCommandHandler(new NetworkMessageParseCommand(OnConfirmFinishClientInstance), ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.CONFIRM_FINISH_CLIENT_INSTANCE_S);

            // Reply to buying HP with stones. It changes HP only while a client-run game instance
            // exists.
            Message.RegisterCommandHandler(new NetworkMessageParseCommand(OnRetUseStoneBuyHpInstanceClientCmd), ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.RET_USE_STONE_BUY_HP_INSTANCE_CLIENTCMD_C);

            // guild pvp
            Message.RegisterCommandHandler(new NetworkMessageParseCommand(OnResultGuildPvpInstanceClientCmd), ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.RESULT_GUILD_PVP_INSTANCE_CLIENT_S);

            // pvp instance
            Message.RegisterCommandHandler(new NetworkMessageParseCommand(OnRetPvpInstanceCountInfoClientCmd), ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.RET_PVP_INSTANCE_COUNT_INFO_CLIENT_S);

            // 3V3 instance
            Message.RegisterCommandHandler(new NetworkMessageParseCommand(OnSync3V3ResultClientCmd), ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.SYNC_3V3_RESULT_CLIENT_S);
            Message.RegisterCommandHandler(new NetworkMessageParseCommand(OnSync3V3PlayerClientCmd), ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.SYNC_3V3_PLAYER_CLIENT_S);

            //solo result
            Message.RegisterCommandHandler(new NetworkMessageParseCommand(OnSoloResultClientCmd), ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.SOLO_RESULT_CLIENT_S);

            // 自动匹配 跨服活动 handle
            Message.RegisterCommandHandler(new NetworkMessageParseCommand(OnRetAutoMatchTotalClientCmd), ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.RET_AUTO_MATCH_TOTAL_CLIENT_S);
            // Match success and the other player's cancellation are both handled through
            // TopDepthPanel. The success message also notifies QueuePanel.
            Message.RegisterCommandHandler(new NetworkMessageParseCommand(OnAutoMatchSuccessClientCmd), ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.AUTO_MATCH_SUCCESS_CLIENT_S);
            Message.RegisterCommandHandler(new NetworkMessageParseCommand(OnOtherPlayerCancelMatchClientCmd), ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.OTHER_PLAYER_CANCEL_MATCH_CLIENT_S);

        }

        // instance socre
        void OnInstanceScoreCmd(Message msg)
        {
            // The command fills itself through its own ReadMessage, unlike the struct commands
            // that use msg.ReadStruct.
            InstanceScoreClientCmd cmd = new InstanceScoreClientCmd();
            cmd.ReadMessage(msg);

            // The result event carries the whole decoded command and fires before OnInstanceEnd,
            // which carries only the scene type. Listeners of the end event therefore run after
            // result listeners.
            TSingletonX<UtilGlobalEvent>.Me.TriggerEvent(GlobalEvent.OnInstanceResult, cmd);
            TSingletonX<UtilGlobalEvent>.Me.TriggerEvent(GlobalEvent.OnInstanceEnd, SceneType.SceneType_InstancePersonal);
            // Analytics run only when the player component and the table entry both exist.
            // Otherwise the events above have already fired and the method simply ends.
            EntityBaseComponent baseComponent = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
            if (null != baseComponent)
            {
                // This reads the property key that DoSyncInstanceStatusClientCmd writes, with 0 as
                // the default when the key is missing.
                uint instanceId = baseComponent.GetValueT<uint>("InstanceId", 0);
                // The cast to ushort keeps only the low 16 bits. Ids up to 65535 pass unchanged,
                // while 70000 would look up 4464.
                InstanceEntry entry = RCD.InstanceEntry((ushort)instanceId);
                if (null != entry)
                {
                    // A result of 1 counts as completion. Any other value is reported as a
                    // failure, with the number appended to a localized reason, so result 3 gives
                    // the reason text followed by "3".
                    if (1 == cmd.result)
                    {                        
                        // The analytics level key is the entry id followed directly by its name,
                        // so id 12 with name "Cave" becomes "12Cave".
                        DCAgentWrapper.levelsComplete(entry.Id.ToString() + entry.Name);      
                    }
                    else
                    {
                        DCAgentWrapper.levelsFail(entry.Id.ToString() + entry.Name, Localization.Get("Instance_Failreason") + cmd.result.ToString());
                    }
                }
            }
        }
        void OnSyncInstanceStatusCmd(Message msg)
        {
            SyncInstanceStatusClientCmd cmd = new SyncInstanceStatusClientCmd();
            // The struct is filled in place through ref, so its initial default values are
            // overwritten by the message bytes.
            msg.ReadStruct<SyncInstanceStatusClientCmd>(ref cmd);
            
            DoSyncInstanceStatusClientCmd(cmd);
        }
        /// <summary>
        /// Public so an already decoded command can be applied without a Message. The player
        /// properties are stored first, so OnSyncInstanceStatus listeners can read the new
        /// InstanceId, InstanceType and DeadTimes.
        /// </summary>
        public void DoSyncInstanceStatusClientCmd(SyncInstanceStatusClientCmd cmd)
        {
            MainPlayerBaseComponent comp = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();
            if (null != comp)
            {
                comp.SetAddProperty("InstanceId", cmd.fb_id);
                // The raw fb_type number is stored as a SceneType enum value, not as the wire
                // integer.
                comp.SetAddProperty("InstanceType", (SceneType)cmd.fb_type);
                comp.SetAddProperty("DeadTimes", cmd.deaded_times);
            }

            TSingletonX<UtilGlobalEvent>.Me.TriggerEvent(GlobalEvent.OnSyncInstanceStatus, cmd);
        }

        void OnInstanceTimeoutClientCmd(Message msg)
        {
            InstanceTimeoutClientCmd cmd = new InstanceTimeoutClientCmd();
            msg.ReadStruct<InstanceTimeoutClientCmd>(ref cmd);
            // No local state changes here; the decoded timeout command is only broadcast to
            // listeners.
            TSingletonX<UtilGlobalEvent>.Me.TriggerEvent(GlobalEvent.OnInstanceTimeoutClient, cmd);
        }

        void OnInstanceNpcLostClientCmd(Message msg)
        {
            InstanceNpcLostClientCmd cmd = new InstanceNpcLostClientCmd();
            // This command type reads itself with ReadFromMessage, a different method name from
            // the other self-reading commands.
            cmd.ReadFromMessage(msg);    

            DoInstanceNpcLostClientCmd(cmd);
        }
        /// <summary>
        /// Spawns one entity per lost item, looping cmd.num times and indexing cmd.lost by the same
        /// counter. A num of 0 spawns nothing.
        /// </summary>
        public void DoInstanceNpcLostClientCmd(InstanceNpcLostClientCmd cmd)
        {
            for (int i = 0; i < cmd.num; ++i)
            {
                // A fresh temp id is taken for each item and folded into an entity id of the
                // InstanceLostItem scene-entry type.
                uint tempId = InstanceLostItemBaseComponent.GetNewTempId();
                ulong entityID = EntityUtil.MakeEntityID(SceneEntryType.SceneEntry_InstanceLostItem, tempId);
                // Any entity already registered under the new id is destroyed first, so the entity
                // created below does not share its id with an older one.
                EntityManager.Me.DestroyEntityNoCache(entityID);

                GameObject obj = new GameObject("InstanceNpcLost_" + tempId.ToString());
                // The GameObject name carries the temp id, which makes each spawned drop
                // distinguishable in the scene hierarchy.
                InstanceLostItemBaseComponent baseComponent = EntityCreator.CreateInstanceNpcLost(obj, entityID);
                // Pre-init runs before the properties are set, and the full InitEntity call runs
                // only after position, direction and the item data are attached.
                EntityUtil.PreInitEntity(baseComponent.gameObject);

                baseComponent.SetAddProperty("RolePos", cmd.lost[i].XYZ);
                // Each drop gets its own random yaw. Unity's float Random.Range includes both
                // ends, so the value lies between 0 and 359 degrees.
                float direction = UnityEngine.Random.Range(0.0f, 359.0f);
                baseComponent.SetAddProperty("Direction", direction);
                // Attach receives the whole lost-item entry, while position and direction were
                // taken from it above.
                baseComponent.Attach(cmd.lost[i]);

                EntityUtil.InitEntity(baseComponent.gameObject);
                // Position and rotation are applied again after initialization. The same direction
                // value feeds both the stored property and the Y-axis Euler rotation, so the two
                // match.
                EntityUtil.ForceSetPosition(baseComponent, cmd.lost[i].XYZ);
                baseComponent.transform.rotation = Quaternion.Euler(0.0f, direction, 0.0f);
            }
        }



        /// <summary>
        /// Bounty task results first update the result panel if it is open. OnInstanceEnd with the
        /// BountyTask scene type fires on every result, and analytics run only when result is not
        /// 1.
        /// </summary>
        void OnAwardTaskInstanceResult(Message msg)
        {
            AwardTaskInstanceResultClientCmd cmd = new AwardTaskInstanceResultClientCmd();
            msg.ReadStruct<AwardTaskInstanceResultClientCmd>(ref cmd);

            if (InstanceResultPanel.Me != null)
            {
                InstanceResultPanel.Me.OnAwardTaskInstanceResult(cmd);
            }
            TSingletonX<UtilGlobalEvent>.Me.TriggerEvent(GlobalEvent.OnInstanceEnd, SceneType.SceneType_BountyTask);
            if (1 != cmd.result)
            {
                EntityBaseComponent baseComponent = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
                if (null != baseComponent)
                {
                    uint instanceId = baseComponent.GetValueT<uint>("InstanceId", 0);
                    // The failed bounty task is found through the instance id, not through a task
                    // id carried in the message.
                    QuestAward award = RCD.QuestAwardByInstanceid(instanceId);
                    if (null != award)
                    {
                        // taskBegin is sent just before taskFail under the same award id, so the
                        // analytics service records a started task that then fails. This uses the
                        // Other task type.
                        DCAgentWrapper.taskBegin(award.id.ToString(),(int)DC.ETaskType.Other);
                        DCAgentWrapper.taskFail(award.id.ToString(), Localization.Get("Instance_Failreason") + cmd.result.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Same flow as the bounty handler, with the LegendaryTask scene type, the legend quest
        /// table and the Treasure analytics task type.
        /// </summary>
        void OnLegendTaskInstanceResult(Message msg)
        {
            LegendTaskInstanceResultClientCmd cmd = new LegendTaskInstanceResultClientCmd();
            msg.ReadStruct<LegendTaskInstanceResultClientCmd>(ref cmd);

            if (InstanceResultPanel.Me != null)
            {
                InstanceResultPanel.Me.OnLegendTaskInstanceResult(cmd);
            }
            TSingletonX<UtilGlobalEvent>.Me.TriggerEvent(GlobalEvent.OnInstanceEnd, SceneType.SceneType_LegendaryTask);
            if (1 != cmd.result)
            {
                EntityBaseComponent baseComponent = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
                if (null != baseComponent)
                {
                    uint instanceId = baseComponent.GetValueT<uint>("InstanceId", 0);
                    QuestLegend award = RCD.QuestLegendByInstanceid(instanceId);
                    if (null != award)
                    {
                        DCAgentWrapper.taskBegin(award.id.ToString(), (int)DC.ETaskType.Treasure);
                        DCAgentWrapper.taskFail(award.id.ToString(), Localization.Get("Instance_Failreason") + cmd.result.ToString());
                    }
                }
            }
        }

        void OnRepondInstHouseInfoClientCmd(Message msg)
        {
            RepondInstHouseInfoClientCmd cmd = new RepondInstHouseInfoClientCmd();
            // ReadClass fills the existing reference-type command, so no ref argument is needed
            // here.
            msg.ReadClass(cmd);

            if (MulPlayerPreparePanel.Me != null)
            {
                // Only the info part of the reply reaches the preparation panel. When the panel is
                // closed, the decoded data is dropped.
                MulPlayerPreparePanel.Me.OnRepondInstHouseInfo(cmd.info);
            }
        }

        void OnSyncCloseInstHouseClientCmd(Message msg)
        {
            SyncCloseInstHouseClientCmd cmd = new SyncCloseInstHouseClientCmd();
            // The close command is decoded but none of its fields are used. The panel simply
            // closes its current house.
            msg.ReadStruct<SyncCloseInstHouseClientCmd>(ref cmd);

            if (MulPlayerPreparePanel.Me != null)
            {
                MulPlayerPreparePanel.Me.CloseCurInstanceHouse();
            }
        }

        void OnSyncQuitInstHouseClientCmd(Message msg)
        {
            SyncQuitInstHouseClientCmd cmd = new SyncQuitInstHouseClientCmd();
            msg.ReadStruct<SyncQuitInstHouseClientCmd>(ref cmd);

            if (MulPlayerPreparePanel.Me != null)
            {               
                // Quitting and being kicked both end in the same member removal, keyed by the
                // player_id of the change entry.
                MulPlayerPreparePanel.Me.DeleteCurHouseMemeber(cmd.change.player_id);
            }
        }

        void OnSyncTickoutInstHouseClientCmd(Message msg)
        {
            SyncTickoutInstHouseClientCmd cmd = new SyncTickoutInstHouseClientCmd();
            msg.ReadStruct<SyncTickoutInstHouseClientCmd>(ref cmd);

            if (MulPlayerPreparePanel.Me != null)
            {
                MulPlayerPreparePanel.Me.DeleteCurHouseMemeber(cmd.change.player_id);
            }
        }

        /// <summary>
        /// Team instance end: the award goes to MulInstancePanel, OnInstanceEnd fires with the
        /// InstanceTeam scene type, and then the same analytics path as personal instances runs.
        /// </summary>
        void OnSyncTeamInstanceAwardClientCmd(Message msg)
        {
            SyncTeamInstanceAwardClientCmd cmd = new SyncTeamInstanceAwardClientCmd();
            cmd.ReadMessage(msg);

            if (MulInstancePanel.Me != null)
            {
                MulInstancePanel.Me.OnSyncTeamInstanceAward(cmd);
            }
            TSingletonX<UtilGlobalEvent>.Me.TriggerEvent(GlobalEvent.OnInstanceEnd, SceneType.SceneType_InstanceTeam);
            EntityBaseComponent baseComponent = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
            if (null != baseComponent)
            {
                uint instanceId = baseComponent.GetValueT<uint>("InstanceId", 0);
                InstanceEntry entry = RCD.InstanceEntry((ushort)instanceId);
                if (null != entry)
                {
                    // Result 1 marks the team level complete. Any other result is logged as a
                    // failure with the number appended to the localized reason.
                    if (1 == cmd.result)
                    {
                        DCAgentWrapper.levelsComplete(entry.Id.ToString() + entry.Name);  
                    }
                    else
                    {
                        DCAgentWrapper.levelsFail(entry.Id.ToString() + entry.Name, Localization.Get("Instance_Failreason") + cmd.result.ToString());
                    }
                }
            }           
        }

        void OnResultGotoLookMemberClientCmd(Message msg)
        {
            ResultGotoLookMemberClientCmd cmd = new ResultGotoLookMemberClientCmd();
            msg.ReadStruct<ResultGotoLookMemberClientCmd>(ref cmd);

            if (MulInstancePanel.Me != null)
            {
                // The look-member reply is forwarded whole and only while MulInstancePanel is
                // open.
                MulInstancePanel.Me.OnResultGotoLookMember(cmd);
            }
        }

        void OnTeamInstanceAwardLotteryClientCmd(Message msg)
        {
            TeamInstanceAwardLotteryClientCmd cmd = new TeamInstanceAwardLotteryClientCmd();
            msg.ReadStruct<TeamInstanceAwardLotteryClientCmd>(ref cmd);

            if (MulInstancePanel.Me != null)
            {
                // ChooseItem is used without its own null check; only MulInstancePanel.Me is
                // checked.
                MulInstancePanel.Me.ChooseItem.OnSelectAward(cmd);
            }
        }

        void OnRespondHookonInstanceClientCmd(Message msg)
        {
            RespondHookonInstanceClientCmd cmd = new RespondHookonInstanceClientCmd();
            msg.ReadStruct<RespondHookonInstanceClientCmd>(ref cmd);

            if (OnhookPanel.Me != null)
            {
                // Hook-on start replies reach only OnhookPanel. No global event is raised for
                // them.
                OnhookPanel.Me.OnRespondHookonInstance(cmd);
            }
        }

        void OnHookonInstanceIncomeClientCmd(Message msg)
        {
            HookonInstanceIncomeClientCmd cmd = new HookonInstanceIncomeClientCmd();
            msg.ReadClass(cmd);

            if (OnhookPanel.Me != null)
            {
                // Only the award part of the income message is passed on.
                OnhookPanel.Me.OnHookonInstanceIncome(cmd.award);
            }
        }

        void OnHookonInstanceEndClientCmd(Message msg)
        {
            HookonInstanceEndClientCmd cmd = new HookonInstanceEndClientCmd();
            msg.ReadStruct<HookonInstanceEndClientCmd>(ref cmd);

            if (OnhookPanel.Me != null)
            {
                OnhookPanel.Me.OnHookonInstanceEnd(cmd);
            }
        }

        void OnSyncHookOnOldAwardDataClientCmd(Message msg)
        {
            SyncHookOnOldAwardDataClientCmd cmd = new SyncHookOnOldAwardDataClientCmd();
            // Old hook-on award data reads itself through ReadMessage and is handed to the panel
            // unchanged.
            cmd.ReadMessage(msg);

            if (OnhookPanel.Me != null)
            {
                OnhookPanel.Me.OnSyncHookOnOldAwardData(cmd);
            }
        }

        void OnSyncAncientTodayhonorClientCmd(Message msg)
        {
            SyncAncientTodayHonorClientCmd cmd = new SyncAncientTodayHonorClientCmd();
            msg.ReadStruct<SyncAncientTodayHonorClientCmd>(ref cmd);
            // The honor values are written to the main player component, not to a panel, so they
            // apply even when no UI is open.
            MainPlayerBaseComponent comp = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();
            if (null != comp)
            {
                // The maximum is stored before DaityHonor is touched. The forced change
                // notification on DaityHonor then fires while the new maximum is already in place,
                // and the current value is set after it.
                comp.SetProperty("MaxDaityHonor", cmd.day_max_honor);
                comp.ForceEmitPropertyValueChanged("DaityHonor");
                comp.SetProperty("DaityHonor", cmd.today_honor);
            }
        }

        void OnRetTodayAncientFieldInfoClientCmd(Message msg)
        {
            RetTodayAncientFieldInfoClientCmd cmd = new RetTodayAncientFieldInfoClientCmd();
            msg.ReadStruct<RetTodayAncientFieldInfoClientCmd>(ref cmd);

            if (ArenaPanel.Me != null)
            {
                // The arena panel receives only the remaining-times count, not the whole command.
                ArenaPanel.Me.OnRetTodayAncientFieldInfo(cmd.left_times);
            }
        }

        void OnAncientFieldResultClientCmd(Message msg)
        {
            AncientFieldResultClientCmd cmd = new AncientFieldResultClientCmd();
            msg.ReadStruct<AncientFieldResultClientCmd>(ref cmd);

            if (AncientBattleResultPanel.Me != null)
            {
                // The ancient field result goes only to its result panel; unlike the other result
                // handlers, no OnInstanceEnd event fires here.
                AncientBattleResultPanel.Me.AncientFieldResult(cmd);
            }
        }

        /// <summary>
        /// Tower results follow the personal-instance pattern: panel update, OnInstanceEnd with the
        /// DragonTower scene type, then a complete or fail analytics call keyed by id and name.
        /// </summary>
        void OnDragonTowerInstanceScoreClientCmd(Message msg)
        {
            DragonTowerInstanceScoreClientCmd cmd = new DragonTowerInstanceScoreClientCmd();
            cmd.ReadMessage(msg);

            if (TowerResultPanel.Me != null)
            {
                TowerResultPanel.Me.OnInstanceResult(cmd);
            }
            TSingletonX<UtilGlobalEvent>.Me.TriggerEvent(GlobalEvent.OnInstanceEnd, SceneType.SceneType_DragonTower);
            EntityBaseComponent baseComponent = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
            if (null != baseComponent)
            {
                uint instanceId = baseComponent.GetValueT<uint>("InstanceId", 0);
                InstanceEntry entry = RCD.InstanceEntry((ushort)instanceId);
                if (null != entry)
                {
                    // A result of 1 counts as a cleared tower level. Any other value is reported
                    // with the number appended to the failure reason.
                    if (1 == cmd.result)
                    {
                        DCAgentWrapper.levelsComplete(entry.Id.ToString() + entry.Name);
                    }
                    else
                    {
                        DCAgentWrapper.levelsFail(entry.Id.ToString() + entry.Name, Localization.Get("Instance_Failreason") + cmd.result.ToString());
                    }
                }
            }
        }

        void OnReturnMyDragonTowerDataClientCmd(Message msg)
        {
            ReturnMyDragonTowerDataClientCmd cmd = new ReturnMyDragonTowerDataClientCmd();
            msg.ReadStruct<ReturnMyDragonTowerDataClientCmd>(ref cmd);

            if (MagicDragonTowerPanel.Me != null)
            {
                // The panel's own data refresh runs only while the dragon tower panel is open;
                // otherwise the returned data is discarded.
                MagicDragonTowerPanel.Me.OnRetServerData(cmd);
            }
        }

        void OnRetDragonTowerResetClientCmd(Message msg)
        {
            RetDragonTowerResetClientCmd cmd = new RetDragonTowerResetClientCmd();
            msg.ReadStruct<RetDragonTowerResetClientCmd>(ref cmd);

            if (MagicDragonTowerPanel.Me != null)
            {
                MagicDragonTowerPanel.Me.OnRetDragonTowerResetClient(cmd);
            }
        }

        void OnDragonTowerAutofinishOneClientCmd(Message msg)
        {
            DragonTowerAutofinishOneClientCmd cmd = new DragonTowerAutofinishOneClientCmd();
            // Each autofinish step arrives as its own message, and each one is forwarded
            // separately.
            cmd.ReadMessage(msg);

            if (MagicDragonTowerPanel.Me != null)
            {
                MagicDragonTowerPanel.Me.OnDragonTowerAutofinishOneClient(cmd);
            }
        }

        void OnDragonTowerAutofinishResultClientCmd(Message msg)
        {
            DragonTowerAutofinishResultClientCmd cmd = new DragonTowerAutofinishResultClientCmd();
            msg.ReadStruct<DragonTowerAutofinishResultClientCmd>(ref cmd);

            if (MagicDragonTowerPanel.Me != null)
            {
                MagicDragonTowerPanel.Me.OnDragonTowerAutofinishResultClient(cmd);
            }
        }

        void OnRetDragonTowerHalloffameClientCmd(Message msg)
        {
            RetDragonTowerHalloffameClientCmd cmd = new RetDragonTowerHalloffameClientCmd();
            cmd.ReadMessage(msg);

            if (MagicDragonTowerPanel.Me != null)
            {
                MagicDragonTowerPanel.Me.OnRetDragonTowerHalloffameClient(cmd);
            }
        }

        void OnRetDragonTowerAutofinishClientCmd(Message msg)
        {
            DragonTowerAutofinishClientCmd cmd = new DragonTowerAutofinishClientCmd();
            // The autofinish command is decoded but the panel call takes no arguments, so the
            // panel sees only that the reply arrived.
            msg.ReadStruct<DragonTowerAutofinishClientCmd>(ref cmd);

            if (MagicDragonTowerPanel.Me != null)
            {
                MagicDragonTowerPanel.Me.OnRetDragonTowerAutofinish();
            }
        }

        void OnRetInstanceBoxInfoClientCmd(Message msg)
        {
            RepondInstanceBoxGetStatusClientCmd cmd = new RepondInstanceBoxGetStatusClientCmd();
            // Box status is pushed to the world map panel as the whole decoded command.
            msg.ReadClass(cmd);
            if(null != WorldMapPanel.Me)
            {
                WorldMapPanel.Me.SetInstanceBoxInfo(cmd);
            }
        }

        /// <summary>
        /// Handles a box claim reply. A true result updates the world map and, if the gift result
        /// panel is open, shows the box contents there; a false result does nothing.
        /// </summary>
        void OnRetGetInstanceBoxResultClientCmd(Message msg)
        {
            RepondInstanceBoxClientCmd cmd = new RepondInstanceBoxClientCmd();
            msg.ReadStruct<RepondInstanceBoxClientCmd>(ref cmd);
            if(true == cmd.result)
            {
                if (null != WorldMapPanel.Me)
                {
                    WorldMapPanel.Me.SetGetInstanceBoxResult(cmd);
                }
                if (null != GiftResultPanel.Me)
                {
                    // The box id is cast to ushort for the table lookup, so only its low 16 bits
                    // select the entry.
                    InstanceBoxEntry entry = RCD.InstanceBoxEntry((ushort)cmd.inst_box_id);
                    EntityBaseComponent baseComponent = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
                    // The player's role selects which content list to show. A missing Role
                    // property falls back to Role_Warrior.
                    Role roleId = baseComponent.GetValueT<Role>("Role", Role.Role_Warrior);
                    List<AwardItem> infos = null;
                    // Only Warrior and Rabbi have lists here. For any other role infos stays null
                    // and no gift display opens.
                    switch (roleId)
                    {
                        case Role.Role_Warrior:
                            infos = entry.IncludeWarriorIdList;
                            break;
                        case Role.Role_Rabbi:
                            infos = entry.IncludeRabbiIdList;
                            break;
                    }
                    if(null != infos && infos.Count > 0)
                    {
                        // A gift-open result is built locally with ret set to 1, so the box
                        // contents appear through the gift result panel's normal open path. With a
                        // 3-entry list, count is 3 and the item array has 3 slots.
                        OpenGiftResultClientCmd resultCmd = new OpenGiftResultClientCmd();
                        resultCmd.ret = 1;
                        resultCmd.count = (uint)(infos.Count);
                        resultCmd.item = new OpenGiftResultItem[infos.Count];
                        // Each slot copies the item id and count from the same index of the role's
                        // award list, keeping their order.
                        for (int i = 0, count = infos.Count; i < count; ++i)
                        {
                            resultCmd.item[i].item_base_id = infos[i].item_id;
                            resultCmd.item[i].item_num = infos[i].item_num;
                        }
                        GiftResultPanel.Me.OnOpenGiftResultClient(resultCmd);
                    }
                }
            }
        }

        void OnRepondSyncInstanceBuffLayoutClientCmd(Message msg)
        {
            RepondSyncInstanceBuffLayoutClientCmd cmd = new RepondSyncInstanceBuffLayoutClientCmd();
            // The buff layout command reads itself and is forwarded only to the guild battle
            // instance panel.
            cmd.ReadMessage(msg);
            if (null != GuildBattleInstancePanel.Me)
            {
                GuildBattleInstancePanel.Me.OnRepondSyncInstanceBuffLayoutClient(cmd);
            }
        }

        void OnIntoClientInstance(Message msg)
        {
            IntoClientInstance cmd = new IntoClientInstance();
            msg.ReadClass(cmd);

            DoIntoClientInstance(cmd);
        }
        /// <summary>
        /// Public so the local instance can be started from an already decoded command. Create must
        /// run first, because setLevel and activeInstance are called on the Me instance that Create
        /// sets up.
        /// </summary>
        public void DoIntoClientInstance(IntoClientInstance cmd)
        {

            ServerSingleInstance.GameInstance.Create(cmd.instance_id, cmd.lost_percent_table);
            ServerSingleInstance.GameInstance.Me.setLevel((int)cmd.instance_level);
            // The instance is activated with the server's enter time, after its level has been
            // set.
            ServerSingleInstance.GameInstance.Me.activeInstance(cmd.enter_time);

        }
        void OnConfirmFinishClientInstance(Message msg)
        {
            ConfirmFinishClientInstance cmd = new ConfirmFinishClientInstance();
            msg.ReadStruct<ConfirmFinishClientInstance>(ref cmd);

            // Listeners of the confirm-finish event are notified before any broadcast or close
            // happens.
            UtilGlobalEvent._TriggerEvent(GlobalEvent.OnServerGameInstanceConfirmFinish, cmd);

            // A cheat-kill result adds a localized broadcast line, prefixed with the colour tag in
            // the string.
            if (cmd.result == (uint)EEndInstanceResult.IER_CHEAT_KILL)
            {
                BroadcastPanel.Me.AddBroadcastText("[C9AC80]"+ Localization.Get("Instance_CheatTest"));
            }
            // The delayed close is requested only when a local game instance still exists, so a
            // finish message with no active instance only raises the event.
            if (null != ServerSingleInstance.GameInstance.Me)
            {
                ServerSingleInstance.GameInstance.Me.ServerDelayClose();
            }

        }

        void OnRetUseHookonCardInstanceClientCmd(Message msg)
        {
            RetUseHookonCardInstanceClientCmd cmd = new RetUseHookonCardInstanceClientCmd();
            msg.ReadStruct<RetUseHookonCardInstanceClientCmd>(ref cmd);

            if (OnhookPanel.Me != null)
            {
                // The card type picks the receiver: the instance type goes to OnhookPanel, and the
                // mount type goes to the dragon tower panel. Both branches sit inside the
                // OnhookPanel null check, so neither runs while that panel is closed.
                if ((uint)(EUSE_HOOKONCARDTYPE.EUSE_HOOKONCARD_INST) == cmd.type)
                {
                    OnhookPanel.Me.OnRetUseHookonCardInstanceClient(cmd);
                }
                else if ((uint)(EUSE_HOOKONCARDTYPE.EUSE_HOOKONCARD_MOUNT) == cmd.type)
                {
                    if (MagicDragonTowerPanel.Me != null)
                        MagicDragonTowerPanel.Me.OnRetUseHookonCardInstance();
                }
            }
        }

        void OnRetUseStoneBuyHpInstanceClientCmd(Message msg)
        {
            // The early return comes before decoding, so buy-HP replies that arrive with no local
            // game instance are not read at all.
            if (null == ServerSingleInstance.GameInstance.Me)
            {
                return;
            }

            RetUseStoneBuyHpInstanceClientCmd cmd = new RetUseStoneBuyHpInstanceClientCmd();
            msg.ReadStruct<RetUseStoneBuyHpInstanceClientCmd>(ref cmd);

            // Any non-zero success value adds HP. A zero value leaves HP unchanged.
            if (0 != cmd.success)
            {
                EntityClientDamageComponent entityComp = EntityManager.Me.GetPlayerComponent<EntityClientDamageComponent>();
                // Unity's object boolean check is false for both null and destroyed components.
                if (entityComp)
                {
                    // Evaluated left to right, MaxHp is multiplied by the table percentage before
                    // dividing by 100. With MaxHp 1000 and BuyHpPercent 30, HpValue rises by 300.
                    entityComp.HpValue += entityComp.MaxHp * RCD.Some().BuyHpPercent / 100;
                }
            }
        }

        void OnRetHideBossTimesClientCmd(Message msg)
        {
            RetHideBossTimesClientCmd cmd = new RetHideBossTimesClientCmd();
            msg.ReadStruct<RetHideBossTimesClientCmd>(ref cmd);

            if (InstanceExplainPanel.Me != null)
            {
                // Hidden boss count replies go to the instance explain panel as the whole command.
                InstanceExplainPanel.Me.OnRetHideBossTimesClient(cmd);
            }
        }

        void OnRetNormalPernalTimesClientCmd(Message msg)
        {
            RetNormalPernalTimesClientCmd cmd = new RetNormalPernalTimesClientCmd();
            msg.ReadStruct<RetNormalPernalTimesClientCmd>(ref cmd);

            if (InstanceExplainPanel.Me != null)
            {
                // The normal personal count reply uses the same panel as the hidden boss counts,
                // through a separate method.
                InstanceExplainPanel.Me.OnRetNormalPernalTimesClient(cmd);
            }
        }


        void OnSyncTeamInstanceLostAwardClientCmd(Message msg)
        {
            SyncTeamInstanceLostAwardClientCmd cmd = new SyncTeamInstanceLostAwardClientCmd();
            cmd.ReadMessage(msg);

            // Both MulInstancePanel and its DamageResult must exist before the lost award is
            // forwarded.
            if (MulInstancePanel.Me != null && null != MulInstancePanel.Me.DamageResult)
            {
                MulInstancePanel.Me.DamageResult.OnSyncTeamInstanceLostAwardClient(cmd);
            }
        }
            
        void OnRetPvpInstanceCountInfoClientCmd(Message msg)
        {
            RetPvpInstanceCountInfoClientCmd cmd = new RetPvpInstanceCountInfoClientCmd();
            // The PvP count reply is decoded into a local command, and the method ends there.
            msg.ReadStruct<RetPvpInstanceCountInfoClientCmd>(ref cmd);
        }
        
        /// <summary>
        /// The guild PvP result updates its panel if open, then fires OnInstanceEnd with the
        /// GuildPVP scene type whether or not the panel exists.
        /// </summary>
        void OnResultGuildPvpInstanceClientCmd(Message msg)
        {
            ResultGuildPvpInstanceClientCmd cmd = new ResultGuildPvpInstanceClientCmd();
            cmd.ReadMessage(msg);

            if (GuildBattleResultPanel.Me != null)
            {
                GuildBattleResultPanel.Me.OnResultGuildPvpInstanceClient(cmd);
            }
            TSingletonX<UtilGlobalEvent>.Me.TriggerEvent(GlobalEvent.OnInstanceEnd, SceneType.SceneType_GuildPVP);
        }

        void OnSync3V3ResultClientCmd(Message msg)
        {
            Sync3V3ResultClientCmd cmd = new Sync3V3ResultClientCmd();
            // 3v3 results follow the same shape: an optional panel update, then OnInstanceEnd with
            // the PVP_3V3 scene type.
            cmd.ReadMessage(msg);
            
            if (ArenaThreeInstancePanel.Me != null)
            {
                ArenaThreeInstancePanel.Me.OnSync3V3Result(cmd);
            }
            TSingletonX<UtilGlobalEvent>.Me.TriggerEvent(GlobalEvent.OnInstanceEnd, SceneType.SceneType_PVP_3V3);
        }

        void OnSync3V3PlayerClientCmd(Message msg)
        {
            Sync3V3PlayerClientCmd cmd = new Sync3V3PlayerClientCmd();
            // Player updates for 3v3 change only the 3v3 instance panel and raise no global event.
            cmd.ReadMessage(msg);

            if (ArenaThreeInstancePanel.Me != null)
            {
                ArenaThreeInstancePanel.Me.OnSync3V3Player(cmd);
            }
        }

        void OnSoloResultClientCmd(Message msg)
        {
            SoloResultClientCmd cmd = new SoloResultClientCmd();
            msg.ReadStruct<SoloResultClientCmd>(ref cmd);

            // An is_win of 1 opens the common success panel. Any other value goes to the failure
            // panel, and each panel is called only if it exists.
            if (1 == cmd.is_win)
            {
                if (InstanceCommonSucceedPanel.Me != null)
                    InstanceCommonSucceedPanel.Me.OnInstanceResult();
            }
            else
            {
                if (InstanceFailResultPanel.Me != null)
                    InstanceFailResultPanel.Me.InstanceResultFail();
            }
        }

       
        void OnRetAutoMatchTotalClientCmd(Message msg)
        {
            RetAutoMatchTotalClientCmd cmd = new RetAutoMatchTotalClientCmd();
            // The match total arrives as a class command and is forwarded whole to the queue
            // panel.
            msg.ReadClass(cmd);

            if (QueuePanel.Me != null)
            {
                QueuePanel.Me.OnRetAutoMatchTotalClientCmd(cmd);
            }
        }

        void OnAutoMatchSuccessClientCmd(Message msg)
        {
            AutoMatchSuccessClientCmd cmd = new AutoMatchSuccessClientCmd();
            msg.ReadClass(cmd);

            // The top depth panel gets the full success command first, then the queue panel is
            // told only that matching succeeded.
            if (TopDepthPanel.Me != null)
            {
                TopDepthPanel.Me.OnAutoMatchSuccessClientCmd(cmd);
            }


            if (QueuePanel.Me != null)
            {
                QueuePanel.Me.OnAutoMatchSuccessClientCmd();
            }
        }

        /// <summary>
        /// The cancellation message is never read. Its arrival alone triggers the top depth panel's
        /// cancel handling.
        /// </summary>
        void OnOtherPlayerCancelMatchClientCmd(Message msg)
        {
            if (TopDepthPanel.Me != null)
            {
                TopDepthPanel.Me.OnOtherPlayerCancelMatchClientCmd();
            }
        }



        /// <summary>
        /// Not bound in RegParseFun. It takes batch numbers as arguments and forwards them to
        /// InstancePanel, whose Unity boolean check is false when the panel is null or destroyed.
        /// </summary>
        public void OnMultiBatchMonsterValue(uint curBatch, uint totalBatch)
        {
            if (InstancePanel.Me)
                InstancePanel.Me.OnMultiBatchMonsterValue(curBatch, totalBatch);
        }
        
    }
}
