/*
 * Routes battlefield and arena server messages to the client's panels and global events.
 * RegParseFun binds each handler to a command number under the battlefield group, and from then on
 * Message calls that handler when the command arrives. Most handlers decode the payload into a
 * command value and pass it to whichever panels have a non-null Me. A message that arrives while a
 * panel is absent is therefore not delivered to that panel. One lazily created instance is shared
 * through Me, and the handlers keep no state between messages.
 */
using Network;
namespace Network.MsgDataHolder
{
    class BattleFieldMsg
    {
        /// <summary>
        /// Backing field for Me. It stays null until Me is first read, and every later read returns
        /// the same object.
        /// </summary>
        private static BattleFieldMsg ms_instance;

        public static BattleFieldMsg Me
        {
            get
            {
                if (ms_instance == null)
                {
                    ms_instance = new BattleFieldMsg();
                }
                return ms_instance;
            }
        }
        /// <summary>
        /// Must run before the matching server messages arrive, or they are not routed to this
        /// class. Every registration uses the battlefield group number as the first key and a
        /// per-command number as the second, so each handler receives only its own command.
        /// </summary>
        public void RegParseFun()
        {
            Message.RegisterCommandHandler(this.RetArenaInfomsg, ClientCmdFirstNumber.BATTLEFIELD_CLIENTCMD, battlefield_command.REPOND_ARENA_INFO_CLIENTCMD_S);
            Message.RegisterCommandHandler(this.RetMatchResultmsg, ClientCmdFirstNumber.BATTLEFIELD_CLIENTCMD, battlefield_command.RESULT_MATCH_ARENA_CLIENTCMD_S);
            Message.RegisterCommandHandler(this.RetQuitResultmsg, ClientCmdFirstNumber.BATTLEFIELD_CLIENTCMD, battlefield_command.RESULT_CANCLE_MATCH_ARENA_CLIENTCMD_S);
            Message.RegisterCommandHandler(this.RetArenaResultmsg, ClientCmdFirstNumber.BATTLEFIELD_CLIENTCMD, battlefield_command.SYNC_ARENA_OUTCOME_CLIENTCMD_S);
            Message.RegisterCommandHandler(this.RetArenaCountDownmsg, ClientCmdFirstNumber.BATTLEFIELD_CLIENTCMD, battlefield_command.SYNC_LAST_OVER_WAIT_TIME_CLIENTCMD_S);
            Message.RegisterCommandHandler(this.RetRetArena3v3BeginMatchmsg, ClientCmdFirstNumber.BATTLEFIELD_CLIENTCMD, battlefield_command.RET_ARENA_3V3_BEGIN_MATCH_CLIENTCMD_S);
            Message.RegisterCommandHandler(this.RetArena3v3CreateTeammsg, ClientCmdFirstNumber.BATTLEFIELD_CLIENTCMD, battlefield_command.RET_ARENA_3V3_CREATE_TEAM_CLIENTCMD_S);
            Message.RegisterCommandHandler(this.RetArena3v3EndMatchmsg, ClientCmdFirstNumber.BATTLEFIELD_CLIENTCMD, battlefield_command.RET_ARENA_3V3_END_MATCH_CLIENTCMD_S);
            Message.RegisterCommandHandler(this.RetArena3v3Teammsg, ClientCmdFirstNumber.BATTLEFIELD_CLIENTCMD, battlefield_command.ARENA_3V3_TEAM_CLIENTCMD_S);
            Message.RegisterCommandHandler(this.RetArena3v3LeaveTeammsg, ClientCmdFirstNumber.BATTLEFIELD_CLIENTCMD, battlefield_command.RET_ARENA_3V3_LEAVE_TEAM_CLIENTCMD_S);
            Message.RegisterCommandHandler(this.RetArena3v3DismissTeammsg, ClientCmdFirstNumber.BATTLEFIELD_CLIENTCMD, battlefield_command.RET_ARENA_3V3_DISMISS_TEAM_CLIENTCMD_S);
            Message.RegisterCommandHandler(this.RetArena3v3Infomsg, ClientCmdFirstNumber.BATTLEFIELD_CLIENTCMD, battlefield_command.RET_ARENA_3V3_INFO_CLIENTCMD_S);
        }
        #region 接受数据
        void RetArenaInfomsg(Message msg)
        {
            // The struct starts zero-initialized and is filled in place by ReadStruct through the
            // ref argument.
            RepondArenaInfoClientCmd cmd = default(RepondArenaInfoClientCmd);
            msg.ReadStruct<RepondArenaInfoClientCmd>(ref cmd);
            // The arena panel and the queue panel receive the same decoded info, each only if it
            // currently exists.
            if (ArenaPanel.Me != null)
                ArenaPanel.Me.SetPlayerArenaInfo(cmd);
            if (QueuePanel.Me != null)
                QueuePanel.Me.OnRepondArenaInfoClientCmd(cmd);
        }
        void RetMatchResultmsg(Message msg)
        {
            ResultMatchArenaClientCmd cmd = default(ResultMatchArenaClientCmd);
            msg.ReadStruct<ResultMatchArenaClientCmd>(ref cmd);
            // Only three result codes are handled. Success starts the fight, timeout cancels the
            // match and then shows the timeout tip, and repeat closes the panel. Any other code
            // leaves the UI unchanged.
            if (cmd.err_code == (uint)ArenaErrorCode.ARENA_ERROR_SUCCESS )
            {
                if (ArenaPanel.Me != null)
                    ArenaPanel.Me.StartFight();
            }
            else if (cmd.err_code == (uint)ArenaErrorCode.ARENA_ERROR_TIMEOUT )
            {
                if (ArenaPanel.Me != null)
                {
                    ArenaPanel.Me.CancelFight();
                    ArenaPanel.Me.ShowTimeOutTips();
                }
            }
            else if (cmd.err_code == (uint)ArenaErrorCode.ARENA_ERROR_REPEAT)
            {
                if (ArenaPanel.Me != null)
                    ArenaPanel.Me.ClosePanel();
            }
        }
        void RetQuitResultmsg(Message msg)
        {
            ResultCancleMatchArenaClientCmd cmd = default(ResultCancleMatchArenaClientCmd);
            msg.ReadStruct<ResultCancleMatchArenaClientCmd>(ref cmd);
            // When result is false nothing happens, so the arena panel keeps its current matching
            // state.
            if (cmd.result == true)
            {
                if (ArenaPanel.Me != null)
                    ArenaPanel.Me.CancelFight();
            }
        }
        void RetArenaResultmsg(Message msg)
        {
            SyncArenaOutComeClientCmd cmd = default(SyncArenaOutComeClientCmd);
            msg.ReadStruct<SyncArenaOutComeClientCmd>(ref cmd);

            // The result panel is updated first, then the instance-end event fires with the PVP
            // scene type. The event fires even when no result panel exists.
            if (ArenaResultPanel.Me != null)
                ArenaResultPanel.Me.OnInstanceResult(cmd);
            TSingletonX<UtilGlobalEvent>.Me.TriggerEvent(GlobalEvent.OnInstanceEnd, SceneType.SceneType_PVP);
        }
        void RetArenaCountDownmsg(Message msg)
        {
            SyncLastOverWaitTimeClientCmd cmd = default(SyncLastOverWaitTimeClientCmd);
            msg.ReadStruct<SyncLastOverWaitTimeClientCmd>(ref cmd);
            // A zero remaining time is ignored. Both TopDepthPanel and InstanceTargetPanel must
            // exist before the countdown is shown, although only InstanceTargetPanel is called.
            if (cmd.msec > 0)
            {
                if (TopDepthPanel.Me != null && InstanceTargetPanel.Me != null)
                {
                    InstanceTargetPanel.Me.ShowArenaBeginCountDown(cmd.msec);
                }
            }
        }
        void RetArena3v3CreateTeammsg(Message msg)//(S->C)返回创队
        {
            // The payload is not read; the arrival of this command is the whole signal passed to
            // the 3v3 sub-panel.
            if (null != SubPanelArena_ArenaThree.Me)
            {
                SubPanelArena_ArenaThree.Me.RetArena3v3CreateTeam();
            }
        }
        void RetRetArena3v3BeginMatchmsg(Message msg)//(S->C)
        {
            // As with team creation, only the arrival of the command matters here, and nothing is
            // decoded.
            if (null != SubPanelArena_ArenaThree.Me)
            {
                SubPanelArena_ArenaThree.Me.StartMatchingRet();
            }
        }
        void RetArena3v3EndMatchmsg(Message msg)//(S->C)
        {
            RetArena3v3EndMatchClientCmd cmd = new RetArena3v3EndMatchClientCmd();
            if (null != SubPanelArena_ArenaThree.Me)
            {
                SubPanelArena_ArenaThree.Me.OnStopMatchingRet();
            }
        }
        void RetArena3v3Teammsg(Message msg)//(S->C)
        {
            Arena3v3TeamClientCmd cmd = new Arena3v3TeamClientCmd();
            // This command decodes itself with its own ReadMessage, unlike the structs filled by
            // msg.ReadStruct in the other handlers.
            cmd.ReadMessage(msg);
            if (ArenaPanel.Me != null)
            {
                ArenaPanel.Me.RetArena3v3Team(cmd);
            }
            
        }
        void RetArena3v3LeaveTeammsg(Message msg)//(S->C)
        {
            RetArena3v3LeaveTeamClientCmd cmd = new RetArena3v3LeaveTeamClientCmd();
            // ReadClass is handed the already constructed object to fill.
            msg.ReadClass(cmd);
            if (null != SubPanelArena_ArenaThree.Me)
            {
                SubPanelArena_ArenaThree.Me.RetArena3v3LeaveTeam(cmd);
            }
        }
        void RetArena3v3DismissTeammsg(Message msg)//(S->C)
        {
            // No payload is decoded; the sub-panel is told only that the team was dismissed.
            if (null != SubPanelArena_ArenaThree.Me)
            {
                SubPanelArena_ArenaThree.Me.RetArena3v3DismissTeam();
            }
        }
        void RetArena3v3Infomsg(Message msg)//(S->C)
        {
            RetArena3v3InfoClientCmd cmd = default(RetArena3v3InfoClientCmd);
            msg.ReadStruct<RetArena3v3InfoClientCmd>(ref cmd);
            if (ArenaPanel.Me != null)
            {
                ArenaPanel.Me.RetArena3v3Info(cmd);
            }
            // The queue panel takes the struct by reference, so any change it makes to cmd is
            // visible here after the call, though nothing later in this method reads it.
            if (QueuePanel.Me != null)
                QueuePanel.Me.OnRetArena3v3InfoClientCmd(ref cmd);
        }
        #endregion
    }
}
