/*
 * Turns movement messages from the server into client-side entity updates. RegParseFunc binds each
 * move_command sub-id under MOVE_CLIENTCMD to a handler, and it has to run before such messages
 * can reach these handlers. Most handlers read the payload into a protocol object and build an
 * entity ID from a scene entry type plus the server id. They then either raise an entity event for
 * that entity's own components or set a property on its EntityBaseComponent directly. The action
 * broadcast handler also plays an animation on another player and schedules a timer that switches
 * the animation event layers it turned on back off.
 */
using Protocols;
using Protocol;

using Network;
using UnityEngine;

namespace Network.MsgDataHolder
{
    /// <summary>
    /// 移动相關消息
    /// </summary>
    public class MoveCommandMsg : TSingleton<MoveCommandMsg>
    {
        public void RegParseFunc()
        {
            // Every handler here shares the MOVE_CLIENTCMD first number and is told apart only by
            // its move_command sub-id.
            Message.RegisterCommandHandler(new NetworkMessageParseCommand(OnNpcMoveMentClientCmd), ClientCmdFirstNumber.MOVE_CLIENTCMD, move_command.NPC_MOVEMENT_CLIENTCMD_S);
            Message.RegisterCommandHandler(new NetworkMessageParseCommand(OnBatchNpcMoveClientCmd), ClientCmdFirstNumber.MOVE_CLIENTCMD, move_command.BATCH_NPC_MOVE_CLIENTCMD_S);
            Message.RegisterCommandHandler(new NetworkMessageParseCommand(OnPlayerMoveMentClientCmd), ClientCmdFirstNumber.MOVE_CLIENTCMD, move_command.PLAYER_MOVEMENT_CLIENTCMD_CS);
            Message.RegisterCommandHandler(new NetworkMessageParseCommand(OnPlayerMoveFailClientCmd), ClientCmdFirstNumber.MOVE_CLIENTCMD, move_command.PLAYER_MOVE_FAIL_CLIENTCMD_S);
            Message.RegisterCommandHandler(new NetworkMessageParseCommand(OnSetTransformMapClientCmd), ClientCmdFirstNumber.MOVE_CLIENTCMD, move_command.SYNC_TOREGION_LIST_CLIENTCMD_S);
            Message.RegisterCommandHandler(new NetworkMessageParseCommand(OnNpcChangeDirClientCmd), ClientCmdFirstNumber.MOVE_CLIENTCMD, move_command.NPC_CHANGEDIR_CLIENTCMD_S);
            Message.RegisterCommandHandler(new NetworkMessageParseCommand(OnPlayerActionBroadcast), ClientCmdFirstNumber.MOVE_CLIENTCMD, move_command.PLAYER_ACTION_BROADCAST_C);
        }

        private void OnNpcChangeDirClientCmd(Message msg)
        {
            ///计算转向的Yaw角，主要是为了客户端表现NPC朝向。
            NpcChangeDirClientCmd cmd = new NpcChangeDirClientCmd();
            msg.ReadStruct<NpcChangeDirClientCmd>(ref cmd);

            // The server's npc_id is paired with SceneEntry_NPC, so the lookup uses the NPC id
            // space and not the player one.
            ulong entityID = EntityUtil.MakeEntityID(SceneEntryType.SceneEntry_NPC, cmd.npc_id);

            EntityBaseComponent kEntityBase = EntityManager.Me.GetEntityComponent<EntityBaseComponent>(entityID);
            // An NPC that is not present on the client is skipped, and the new direction is not
            // kept for later.
            if( null != kEntityBase )
            {
                // The raw dir value is turned into Euler angles by ConfigUtil.ConfigToEulerAngle
                // before it is stored as Direction.
                kEntityBase.SetProperty("Direction", ConfigUtil.ConfigToEulerAngle(cmd.dir));
            }
        }

        private void OnNpcMoveMentClientCmd(Message msg)
        {
            NpcMoveMentClientCmd cmd = new NpcMoveMentClientCmd();
            cmd.ReadFromMessage(msg);

            NpcMoveSyncMsg syncCmd = new NpcMoveSyncMsg();
            syncCmd.type = cmd.flag;
            syncCmd.src_pos = cmd.kNpcMoveInfo.pos_src.XYZ;
            // The path list starts with the source position, so des_pos ends up with path_num + 1
            // points; with path_num 2 it becomes [src, path_des[0], path_des[1]].
            syncCmd.des_pos.Add(syncCmd.src_pos);
            // Only the first path_num entries of path_des are copied.
            for (int i = 0; i < cmd.kNpcMoveInfo.path_num; i++)
            {
                syncCmd.des_pos.Add(cmd.kNpcMoveInfo.path_des[i].XYZ);
            }

            ulong entityID = EntityUtil.MakeEntityID(SceneEntryType.SceneEntry_NPC, cmd.npc_id);
            // No entity lookup happens here; the built sync data goes out as the NpcMoveSyncMsg
            // event on that NPC's ID.
            EntityUtil.TriggerEntityEvent(entityID, (int)EntityEvent.NpcMoveSyncMsg, ((object)syncCmd));
        }

        /// <summary>
        /// Applies the single-NPC conversion to each entry of cmd.Data and raises one event per
        /// NPC.
        /// </summary>
        private void OnBatchNpcMoveClientCmd( Message msg )
        {
            BatchNpcMoveClientCmd cmd = new BatchNpcMoveClientCmd();
            cmd.ReadFromMessage( msg );
            
            NpcMoveSyncMsg syncCmd = null;
            foreach ( var cmdEntry in cmd.Data )
            {
                // A new NpcMoveSyncMsg is made on every pass, so each event raised earlier keeps
                // its own object and path list.
                syncCmd = new NpcMoveSyncMsg();
                syncCmd.type = cmdEntry.flag;
                syncCmd.src_pos = cmdEntry.kNpcMoveInfo.pos_src.XYZ;
                syncCmd.des_pos.Add(syncCmd.src_pos);
                for (int i = 0; i < cmdEntry.kNpcMoveInfo.path_num; ++i)
                {
                    syncCmd.des_pos.Add(cmdEntry.kNpcMoveInfo.path_des[i].XYZ);
                }

                ulong entityID = EntityUtil.MakeEntityID(SceneEntryType.SceneEntry_NPC, cmdEntry.npc_id);
                EntityUtil.TriggerEntityEvent(entityID, (int)EntityEvent.NpcMoveSyncMsg, syncCmd);
            }
        }

        private void OnPlayerMoveFailClientCmd(Message msg)
        {
            PlayerMoveFailClientCmd cmd = new PlayerMoveFailClientCmd();
            msg.ReadStruct<PlayerMoveFailClientCmd>(ref cmd);
        }

        private void OnPlayerMoveMentClientCmd(Message msg)
        {
            PlayerMoveMentClientCmd cmd = new PlayerMoveMentClientCmd();
            msg.ReadStruct<PlayerMoveMentClientCmd>(ref cmd);
            // Player movement uses SceneEntry_Player with pid, and the whole read command is the
            // event payload.
            ulong entityID = EntityUtil.MakeEntityID(SceneEntryType.SceneEntry_Player, cmd.pid);
            EntityUtil.TriggerEntityEvent(entityID, (int)EntityEvent.PlayerMoveSyncMsg, (object)cmd);
        }

        private void OnSetTransformMapClientCmd(Message msg)
        {
            SyncToRegionListClientCmd cmd = new SyncToRegionListClientCmd();
            cmd.ReadFromMessage(msg);
        }


        private void OnPlayerActionBroadcast(Message msg)
        {
            PlayerActionBroadcast cmd = new PlayerActionBroadcast();
            msg.ReadClass(cmd);

            // A pid of 0 is dropped before any entity ID is built.
            if ( cmd.pid == 0 )
                return;

            string animName = cmd.AnimName;
            if ( string.IsNullOrEmpty(animName) )
                return;

            ulong entity_id = EntityUtil.MakeEntityID(SceneEntryType.SceneEntry_Player, cmd.pid);

            // 自己的指令就不处理了
            if ( entity_id == EntityManager.Me.GetPlayerId() )
                return;

            EntityBaseComponent entity = EntityManager.Me.GetEntityComponent<EntityBaseComponent>(entity_id);
            if ( null == entity )
                return;

            // The clip is needed for its length, so an animation the entity does not have ends the
            // handler before anything plays.
            AnimationClip clip = entity.GetAnimationClip(animName);
            if ( null == clip )
                return;

            // The layers are switched off after 80% of the clip's length; a 2.5 s clip gives 2.0
            // s.
            float time = clip.length * 0.8f;

            // StopAll stops the entity's other animations before this one starts.
            entity.PlayAnimation(animName, PlayMode.StopAll);

            // Up to BroadcastAnimEvent.Max layer slots are read, and slots holding 0 are skipped.
            for ( int i = 0; i < (int)BroadcastAnimEvent.Max; ++i )
            {
                if ( cmd.layer[i] != 0 )
                {
                    entity.ActiveAnimEventLayer((AnimationEventLayer)cmd.layer[i]);
                }
            }

            // The timer looks the entity up again by entity_id instead of reusing entity, and it
            // does nothing if the lookup returns null by then.
            TSingletonX<UtilGlobalTimer>.Me.AddOnceTimer(time, () =>
            {
                EntityBaseComponent entity2 = EntityManager.Me.GetEntityComponent<EntityBaseComponent>(entity_id);
                if ( null != entity2 )
                {
                    for (int i = 0; i < (int)BroadcastAnimEvent.Max; ++i)
                    {
                        // The same nonzero cmd.layer values are used, so the layers turned off
                        // match the ones turned on above.
                        if (cmd.layer[i] != 0)
                        {
                            entity2.DeactiveAnimEventLayer((AnimationEventLayer)cmd.layer[i]);
                        }
                    }
                }
            }, false);
        }
    }
}
