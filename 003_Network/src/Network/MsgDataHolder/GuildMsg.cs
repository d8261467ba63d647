/*
 * Handles the guild messages bound in RegParseFun: guild info and lists, members, requests,
 * leadership, sign-in, logs, guild instances, castle bids, and guild PVP reports and awards.
 * Message calls each handler when its command number arrives in the guild group. Handlers that
 * touch GuildManager update it before notifying any panel. Panels are called only when their Me is
 * non-null. A sign-in that arrives with no guild panel open is recorded in IsGuildSign. One lazily
 * created instance is shared through Me.
 */
using Network;
namespace Network.MsgDataHolder
{
    class GuildMsg
    {
        /// <summary>
        /// Backing field for Me. It is created on first read and reused after that.
        /// </summary>
        private static GuildMsg ms_instance;
        public static GuildMsg Me
        {
            get
            {
                if (ms_instance == null)
                {
                    ms_instance = new GuildMsg();
                }
                return ms_instance;
            }
        }
        /// <summary>
        /// Set when a sign-in notification arrives while GuildPanel.Me is null. Nothing in this
        /// class reads it or clears it.
        /// </summary>
        public bool IsGuildSign = false;
        /// <summary>
        /// Must be called before guild messages arrive. Each line pairs the guild group number with
        /// one command number and one handler.
        /// </summary>
        public void RegParseFun()
        {
            Message.RegisterCommandHandler(this.OnGuildInfoCliendCmd, ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.GUILD_INFO_CLIENTCMD_S);
            Message.RegisterCommandHandler(this.OnGuildInfoListCliendCmd, ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.GUILD_INFO_LIST_CLIENTCMD_S);
            Message.RegisterCommandHandler(this.OnGuildMemberCliendCmd, ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.GUILD_MEMBER_CLIENTCMD_S);
            Message.RegisterCommandHandler(this.OnGuildMemberListCliendCmd, ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.GUILD_MEMBER_LIST_CLIENTCMD_S);
            Message.RegisterCommandHandler(this.OnGuildInviteOrRequestPlayerGuildCmd, ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.INVITE_OR_REQUEST_PLAYER_GUILD_CLIENTCMD_S);
            Message.RegisterCommandHandler(this.OnRetGuildRequestListClientCmd, ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.RET_GUILD_REQUEST_LIST_CLIENT_S);
            Message.RegisterCommandHandler(this.OnRetGuildMemberUpdateClientCmd, ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.GUILD_MEMBER_UPDATE_CLIENTCMD_S);
            Message.RegisterCommandHandler(this.OnDestryGuildClientCmd, ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.DESTROY_GUILD_CLIENTCMD_SC);
            Message.RegisterCommandHandler(this.OnChangeLeaderClientCmd, ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.CHANGE_LEADER_GUILD_CLIENTCMD_SC);
            Message.RegisterCommandHandler(this.OnGuildSignedClientCmd, ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.GUILD_SIGNED_CLIENT_S);
            Message.RegisterCommandHandler(this.OnRetGuildLogClientCmd, ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.RET_GUILD_LOG_CLIENT_S);
            Message.RegisterCommandHandler(this.OnRetGuildShopClientCmd, ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.RET_GUILD_SHOP_CLIENT_S);
            Message.RegisterCommandHandler(this.OnGuildInstancePriseClientCmd, ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.GUILD_INSTANCE_PRISE_CLIENT_S);
            Message.RegisterCommandHandler(this.OnRetGuildInstanceCountClientCmd, ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.RET_GUILD_INSTANCE_COUNT_CLIENT_S);
            Message.RegisterCommandHandler(this.OnRetGuildErrorInfoCmd, ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.RES_ERROR_INFO_GUILD_CLIENTCMD_S);
            Message.RegisterCommandHandler(this.OnResultBidCastleClientCmd, ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.RESULT_BID_CASTLE_S);
            Message.RegisterCommandHandler(this.OnRequestSyncCastleBidInfoClientCmd, ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.RESULT_SYNC_CASTLE_BID_INFO_S);
            Message.RegisterCommandHandler(this.OnResultSyncCastleInfoClientCmd, ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.RESULT_SYNC_CASTLE_INFO_S);
            Message.RegisterCommandHandler(this.OnRepondGuildPVPReportClientCmd, ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.REPOND_GUILD_PVP_REPORT_S);
            Message.RegisterCommandHandler(this.OnSyncGuildPVPReportClientCmd, ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.SYNC_GUILD_PVP_REPORT_S);
            Message.RegisterCommandHandler(this.OnSyncAddGuildPVPBuffClientCmd, ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.SYNC_ADD_GUILD_PVP_BUFF_S);
            Message.RegisterCommandHandler(this.OnGetGuildPvpDailyAwardInfoClientCmd, ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.RET_GUILD_PVP_DAILY_AWARD_INFO_S);
            Message.RegisterCommandHandler(this.OnRetGuildPvpDailyAwardClientCmd, ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.RET_GUILD_PVP_DAILY_AWARD_S);
        }
        public void OnGuildInfoCliendCmd(Message msg)
        {
            GuildInfoClientCmd sGuildInfo = new GuildInfoClientCmd();
            sGuildInfo.ReadMessage(msg);
            // The flag selects the receiver. Create, attend and update store the info as the
            // player's own guild in GuildManager. Find and not-found send the whole command to the
            // guild panel. View-other sends only the info to the guild info panel. Any other flag
            // is ignored.
            GuildInfoFlag flag = (GuildInfoFlag)sGuildInfo.flag;
            switch (flag)
            {
                case GuildInfoFlag.GuildInfoFlag_CreateRet:
                case GuildInfoFlag.GuildInfoFlag_Attend:
                case GuildInfoFlag.GuildInfoFlag_Update:
                    {
                        TSingleton<GuildManager>.Me.SetMyGuildInfo(flag, sGuildInfo.info);
                    }
                    break;
                case GuildInfoFlag.GuildInfoFlag_Find:
                case GuildInfoFlag.GuildInfoFlag_CantNotFind:
                    {
                        if (GuildPanel.Me != null)
                        {
                            GuildPanel.Me.OnGuildFindReturn(sGuildInfo);
                        }
                    }
                    break;
                case GuildInfoFlag.GuildInfoFlag_ViewOther:
                    {
                        if (GuildInfoPanel.Me != null)
                        {
                            GuildInfoPanel.Me.OnRetGuildData(sGuildInfo.info);
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        public void OnGuildInfoListCliendCmd(Message msg)
        {
            GuildInfoListClientCmd sInfoList = new GuildInfoListClientCmd();
            sInfoList.ReadMessage(msg);
            // When num is 0 the list is not walked, but the guild panel is still called with 0.
            if (0 != sInfoList.num)
            {
                foreach (GuildBasicInfo info in sInfoList.info)
                {
                    TSingleton<GuildManager>.Me.AddGuildBasicInfo(info);
                }
            }
            if (GuildPanel.Me != null)
            {
                GuildPanel.Me.OnGuildInfoList(sInfoList.num);
            }
        }

        public void OnGuildMemberCliendCmd(Message msg)
        {
            GuildMemberClientCmd sMemberInfo = new GuildMemberClientCmd();
            sMemberInfo.ReadMessage(msg);
            // The member is stored in GuildManager before either panel is told.
            TSingleton<GuildManager>.Me.AddGuildPlayerInfo(sMemberInfo.info);
            if (GuildPanel.Me != null)
            {
                GuildPanel.Me.OnGuildMember(sMemberInfo);
            }
            if (CharacterPanel.Me != null)
            {
                // The localization key is the enum member name of the job. For example, a job
                // value equal to GuildMemberJob_Leader looks up the key "GuildMemberJob_Leader". A
                // value with no enum member becomes its digits, as enum ToString does.
                string title = Localization.Get(((GuildMemberJob)sMemberInfo.info.job).ToString());
                CharacterPanel.Me.SetMyGuildInfo(title);
            }
        }

        public void OnGuildMemberListCliendCmd(Message msg)
        {
            GuildMemberListClientCmd sMemberList = new GuildMemberListClientCmd();
            sMemberList.ReadMessage(msg);
            // Every member in the list is added to GuildManager before the guild panel and the
            // invite panel receive the list.
            foreach (GuildPlayerInfo info in sMemberList.info)
            {
                TSingleton<GuildManager>.Me.AddGuildPlayerInfo(info);
            }
            if (GuildPanel.Me != null)
            {
                GuildPanel.Me.OnGuildMemberList(sMemberList);
            }
            if (InvitePlayerPanel.Me != null)
            {
                InvitePlayerPanel.Me.OnGuildMemberList(sMemberList.info);
            }
        }

        public void OnGuildInviteOrRequestPlayerGuildCmd(Message msg)
        {
            ResInviteOrRequestGuildClientCmd sGuildCmd = new ResInviteOrRequestGuildClientCmd();
            sGuildCmd.ReadMessage(msg);
        }

        public void OnRetGuildRequestListClientCmd(Message msg)
        {
            RetGuildRequestListCmd sInfoList = new RetGuildRequestListCmd();
            sInfoList.ReadMessage(msg);
            if (GuildPanel.Me != null)
            {
                GuildPanel.Me.OnRetGuildRequestListClient(sInfoList);
            }
        }

        public void OnRetGuildMemberUpdateClientCmd(Message msg)
        {
            GuildMemberUpdateClientCmd sMemberUpdate = default(GuildMemberUpdateClientCmd);
            msg.ReadStruct<GuildMemberUpdateClientCmd>(ref sMemberUpdate);
            // Only the remove type is handled. The member is removed from GuildManager first, then
            // the guild panel is told. Other update types are ignored.
            switch ((GuildMemberUpdateType)sMemberUpdate.type)
            {
                case GuildMemberUpdateType.GuildMemberUpdate_Remove:
                    {
                        TSingleton<GuildManager>.Me.RemoveGuildPlayerInfo(sMemberUpdate.pid);
                        if (GuildPanel.Me != null)
                            GuildPanel.Me.OnGuildMemberRemove(sMemberUpdate);
                    }
                    break;
                default:
                    break;
            }
        }

        public void OnDestryGuildClientCmd(Message msg)
        {
            // No payload is read. Passing null with the update flag sets the player's own guild
            // info to null through GuildManager before the panel is told.
            TSingleton<GuildManager>.Me.SetMyGuildInfo(GuildInfoFlag.GuildInfoFlag_Update, null);
            if (GuildPanel.Me != null)
                GuildPanel.Me.OnGuildDestry();
        }

        public void OnChangeLeaderClientCmd(Message msg)
        {
            ChangeLeaderGuildGuildClientCmd sChange = default(ChangeLeaderGuildGuildClientCmd);
            msg.ReadStruct<ChangeLeaderGuildGuildClientCmd>(ref sChange);
            // The old leader takes the job sent in the message, and the new leader is set to the
            // leader job. The found records are changed directly. If a lookup finds nothing, that
            // member's job is left as it is, and the panel is notified either way.
            GuildPlayerInfo info = TSingleton<GuildManager>.Me.FindGuildPlayerInfo(sChange.old_leader);
            if (info != null)
            {
                info.job = sChange.new_job;
            }

            GuildPlayerInfo info2 = TSingleton<GuildManager>.Me.FindGuildPlayerInfo(sChange.new_leader);
            if (info2 != null)
            {
                info2.job = (uint)GuildMemberJob.GuildMemberJob_Leader;
            }
            if (GuildPanel.Me != null)
                GuildPanel.Me.OnGuildLeaderChange(sChange);
        }

        public void OnGuildSignedClientCmd(Message msg)
        {
            // If the guild panel is open, it handles the sign-in at once; otherwise the
            // notification is kept in IsGuildSign.
            if (GuildPanel.Me != null)
            {
                GuildPanel.Me.OnGuildSignedClient();
            }
            else
            {
                this.IsGuildSign = true;
            }
        }

        public void OnRetGuildLogClientCmd(Message msg)
        {
            RetGuildLogCmd sLog = new RetGuildLogCmd();
            sLog.ReadMessage(msg);
            if (GuildPanel.Me != null)
            {
                GuildPanel.Me.AppendLog(sLog);
            }
        }

        public void OnRetGuildShopClientCmd(Message msg)
        {
        }

        public void OnGuildInstancePriseClientCmd(Message msg)
        {
            GuildInstancePriseCmd sPrise = default(GuildInstancePriseCmd);
            msg.ReadStruct(ref sPrise);
            if (GuildInstancePanel.Me != null)
            {
                GuildInstancePanel.Me.OnGuildInstancePrise(sPrise);
            }
            // The instance-end event fires with the guild scene type after the panel update, even
            // when the guild instance panel is absent.
            TSingletonX<UtilGlobalEvent>.Me.TriggerEvent(GlobalEvent.OnInstanceEnd, SceneType.SceneType_Guild);
        }

        public void OnRetGuildInstanceCountClientCmd(Message msg)
        {
            RetGuildInstanceCountCmd sCount = default(RetGuildInstanceCountCmd);
            msg.ReadStruct(ref sCount);
            if (GuildPanel.Me != null)
            {
                GuildPanel.Me.OnRetGuildInstanceCount(sCount);
            }
        }

        public void OnRetGuildErrorInfoCmd(Message msg)
        {
            ResErrorInfoGuildClientCmd sError = default(ResErrorInfoGuildClientCmd);
            msg.ReadStruct(ref sError);
        }

        public void OnResultBidCastleClientCmd(Message msg)
        {
            ResultBidCastleClientCmd sResult = new ResultBidCastleClientCmd();
            // Castle bid results decode themselves with ReadMessage and go only to
            // GuildBattlePanel, as do the bid-info and castle-info results below.
            sResult.ReadMessage(msg);
            if (GuildBattlePanel.Me != null)
            {
                GuildBattlePanel.Me.OnResultBidCastleClient(sResult);
            }
        }

        public void OnRequestSyncCastleBidInfoClientCmd(Message msg)
        {
            ResultSyncCastleBidInfoClientCmd sResult = new ResultSyncCastleBidInfoClientCmd();
            sResult.ReadMessage(msg);
            if (GuildBattlePanel.Me != null)
            {
                GuildBattlePanel.Me.OnRequestSyncCastleBidInfoClient(sResult);
            }
        }

        public void OnResultSyncCastleInfoClientCmd(Message msg)
        {
            ResultSyncCastleInfoClientCmd sResult = new ResultSyncCastleInfoClientCmd();
            sResult.ReadMessage(msg);
            if (GuildBattlePanel.Me != null)
            {
                GuildBattlePanel.Me.OnResultSyncCastleInfoClient(sResult);
            }
        }

        public void OnRepondGuildPVPReportClientCmd(Message msg)
        {
            RepondGuildPVPReportClientCmd sResult = new RepondGuildPVPReportClientCmd();
            sResult.ReadMessage(msg);
            if (GuildBattlePanel.Me != null)
            {
                GuildBattlePanel.Me.OnRepondGuildPVPReportClient(sResult);
            }
        }

        public void OnSyncGuildPVPReportClientCmd(Message msg)
        {
            SyncGuildPVPReportClientCmd sResult = new SyncGuildPVPReportClientCmd();
            // This report is filled through msg.ReadClass instead of its own ReadMessage.
            msg.ReadClass(sResult);
            if (GuildBattlePanel.Me != null)
            {
                GuildBattlePanel.Me.OnSyncGuildPVPReportClient(sResult);
            }
        }

        public void OnSyncAddGuildPVPBuffClientCmd(Message msg)
        {
            SyncAddGuildPVPBuffClientCmd sResult = new SyncAddGuildPVPBuffClientCmd();
            // The buff goes to the battle instance panel, not to the battle panel.
            msg.ReadStruct<SyncAddGuildPVPBuffClientCmd>(ref sResult);
            if (GuildBattleInstancePanel.Me != null)
            {
                GuildBattleInstancePanel.Me.OnSyncAddGuildPVPBuffClient(sResult);
            }
        }

        public void OnGetGuildPvpDailyAwardInfoClientCmd(Message msg)
        {
            RetGuildPvpDailyAwardInfoClientCmd sResult = new RetGuildPvpDailyAwardInfoClientCmd();
            msg.ReadClass(sResult);
            if (GuildBattlePanel.Me != null)
            {
                // The guild panel resets its HUD function flag whenever this award info arrives,
                // even when the battle panel is absent.
                GuildBattlePanel.Me.OnRetGuildPvpDailyAwardFlagInfoClient(sResult);
            }
            if (GuildPanel.Me != null)
            {
                GuildPanel.Me.ResetHudFunctionFlag();
            }
        }

        public void OnRetGuildPvpDailyAwardClientCmd(Message msg)
        {
            RetGuildPvpDailyAwardClientCmd sResult = new RetGuildPvpDailyAwardClientCmd();
            sResult.ReadMessage(msg);
            if (GuildBattlePanel.Me != null)
            {
                // The award result goes only to the battle panel.
                GuildBattlePanel.Me.OnRetGuildPvpDailyAwardClient(sResult);
            }
        }
    }
}
