/*
 * Handles quest and cutscene messages under QUEST_CLIENTCMD and sends the matching client commands
 * back. RegParseFun registers a global listener for the end of an opera timeline as well as the
 * message handlers. Daily and reward quest lists go to their panels, and the latest legend target
 * status is kept in m_Result. Using a legend scroll asks the player to confirm, keeps the item and
 * quest ids in fields, and sends them back from the confirm callback. Starting a movie records its
 * id as the player's OperaId; the timeline-destroy event reads it back, reports the finish to the
 * server and clears it.
 */
using Protocols;
using Protocol;
using UnityEngine;

namespace Network.MsgDataHolder
{
    public class TaskMsg : TSingleton<TaskMsg>
    {
        /// <summary>
        /// Holds the last legend target status received, and each update replaces the previous one.
        /// </summary>
        public UpdateLegendQuestTargetStatusClientCmd m_Result;

        /// <summary>
        /// 剧情道具，用于通过道具使用协议返回中使用该值
        /// </summary>
        private uint LegendItemId;
        /// <summary>
        /// 要替换成的剧情任务ID
        /// </summary>
        private uint newLegendTaskId;

        /// <summary>
        /// 注册客户端->服务器的消息解析函数
        /// </summary>
        public void RegParseFun()
        {
            // The opera-end listener is registered here too, so OnClientOperaFinishedSelf can only
            // run after RegParseFun has been called.
            TSingletonX<UtilGlobalEvent>.Me.RegisterEvent(GlobalEvent.OnOperaTimelineDestroy, OnClientOperaFinishedSelf);

            Message.RegisterCommandHandler(new NetworkMessageParseCommand(RetTaskInfomsg), ClientCmdFirstNumber.QUEST_CLIENTCMD, quest_command.RET_LEGEND_QUEST_NUM_CLIENTCMD_S);
            Message.RegisterCommandHandler(new NetworkMessageParseCommand(RetDailyTaskInfomsg), ClientCmdFirstNumber.QUEST_CLIENTCMD, quest_command.RET_REQUEST_DAILY_QUEST_LIST_CLIENTCMD_S);
            Message.RegisterCommandHandler(new NetworkMessageParseCommand(RetAwardTaskInfomsg), ClientCmdFirstNumber.QUEST_CLIENTCMD, quest_command.RET_REQUEST_REWARD_QUEST_CLIENTCMD_S);
            Message.RegisterCommandHandler(new NetworkMessageParseCommand(RetLegendTaskInfomsg), ClientCmdFirstNumber.QUEST_CLIENTCMD, quest_command.RET_REQUEST_LEGEND_QUEST_CLIENTCMD_S);
            Message.RegisterCommandHandler(new NetworkMessageParseCommand(RetLegendTaskTrackInfomsg), ClientCmdFirstNumber.QUEST_CLIENTCMD, quest_command.UPDATE_LEGEND_QUEST_TARGET_STATUS_CLIENTCMD_S);
            Message.RegisterCommandHandler(new NetworkMessageParseCommand(RetLegendTaskTrackReplacemsg), ClientCmdFirstNumber.QUEST_CLIENTCMD, quest_command.QUEST_USE_LEGEND_SCROLL_CLIENTCMD_S);

            //过场动画
            Message.RegisterCommandHandler(new NetworkMessageParseCommand(OnPlayMovieClientCmd), ClientCmdFirstNumber.QUEST_CLIENTCMD, quest_command.PLAY_MOVIE_CLIENTCMD_S);
            Message.RegisterCommandHandler(new NetworkMessageParseCommand(OnFinishPlayMovieClientCmd), ClientCmdFirstNumber.QUEST_CLIENTCMD, quest_command.FINISH_PLAY_MOVIE_CLIENTCMD_CSC);
        }

        /// <summary>
        /// 获取任务信息的消息
        /// </summary>
        /// <param name="msg"></param>
        private void RetTaskInfomsg(Message msg)
        {
            RetLegendQuestNumClientCmd handClient = new RetLegendQuestNumClientCmd();
            msg.ReadStruct(ref handClient);  //消息解析
        }
        /// <summary>
        /// 获取日常任务信息的消息
        /// </summary>
        /// <param name="msg"></param>
        private void RetDailyTaskInfomsg(Message msg)
        {
            RetRequestDailyQuestListClientCmd serverCmd = new RetRequestDailyQuestListClientCmd();
            serverCmd.ReadFromMessage(msg);

            // The daily list reaches the panel only when it has an instance; otherwise the list is
            // dropped.
            if (DailyTaskPanel.Me)
                DailyTaskPanel.Me.SetDailyTaskInfo(serverCmd);
        }

        /// <summary>
        /// 获取悬赏任务信息的消息
        /// </summary>
        /// <param name="msg"></param>
        private void RetAwardTaskInfomsg(Message msg)
        {
            RetRequestRewardQuestListClientCmd serverCmd = new RetRequestRewardQuestListClientCmd();
            serverCmd.ReadFromMessage(msg);

            if (AwardTaskPanel.Me)
                AwardTaskPanel.Me.SetAwardTaskInfo(serverCmd);
        }

        /// <summary>
        /// 获取剧情任务信息的消息
        /// </summary>
        /// <param name="msg"></param>
        private void RetLegendTaskInfomsg(Message msg)
        {
            RetRequestLegendQuestListClientCmd serverCmd = new RetRequestLegendQuestListClientCmd();
            serverCmd.ReadFromMessage(msg);
        }

        /// <summary>
        /// 获取悬赏任务剧情任务追踪信息的消息
        /// </summary>
        /// <param name="msg"></param>
        private void RetLegendTaskTrackInfomsg(Message msg)
        {
            UpdateLegendQuestTargetStatusClientCmd cmd = new UpdateLegendQuestTargetStatusClientCmd();
            msg.ReadClass(cmd);
            DoUpdateLegendQuestTargetStatusClientCmd(cmd);
        }

        public void DoUpdateLegendQuestTargetStatusClientCmd(UpdateLegendQuestTargetStatusClientCmd cmd)
        {
            // Only a reference to the latest command is kept, and no panel is notified here.
            m_Result = cmd;
        }

        #region 剧情任务替换

        private void RetLegendTaskTrackReplacemsg(Message msg)
        {
            QuestUseLegendScrollClientCmd serverCmd = new QuestUseLegendScrollClientCmd();
            msg.ReadStruct<QuestUseLegendScrollClientCmd>(ref serverCmd);

            // The ids go into fields because the confirm callback takes no arguments. A second
            // scroll message before confirming overwrites them, so confirming then sends the newer
            // pair.
            LegendItemId = serverCmd.item_this_id;
            newLegendTaskId = serverCmd.new_legend_quest_id;

            
            // The confirm box runs ReplaceLegendTaskConfirm only when the player accepts it;
            // otherwise nothing is sent.
            PanelBase.ShowMessageBox("", Localization.Get("LegendTaskReplaceTips"), ReplaceLegendTaskConfirm);
        }
        
        void ReplaceLegendTaskConfirm()
        {
            ConfirmUseLegendScrollClientCmd handClient = new ConfirmUseLegendScrollClientCmd();
            handClient.item_this_id = LegendItemId;
            handClient.new_legend_quest_id = newLegendTaskId;

            // The stored item and quest ids are sent back under
            // CONFIRM_USE_LEGEND_SCROLL_CLIENTCMD_S.
            Message.SendCommand(ClientCmdFirstNumber.QUEST_CLIENTCMD, quest_command.CONFIRM_USE_LEGEND_SCROLL_CLIENTCMD_S, handClient);
        }
        #endregion


        #region Cutscene

        /// <summary>
        /// 播放过场动画命令
        /// </summary>
        private void OnPlayMovieClientCmd(Message msg)
        {
            PlayMovieClientCmd cmd = new PlayMovieClientCmd();
            msg.ReadStruct<PlayMovieClientCmd>(ref cmd);
            DoPlayMovieClientCmd(cmd);
        }

        public void DoPlayMovieClientCmd(PlayMovieClientCmd cmd)
        {
            // An unknown movie id ends here before any state changes.
            OperaEntry entry = RCD.OperaEntry((int)cmd.movie_id);
            if (entry == null)
            {
                return;
            }

            MainPlayerBaseComponent kMainPlayerBase = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();
            // Without a main player component, the movie is not started.
            if (null == kMainPlayerBase)
                return;

            // OperaId is recorded before the opera starts, and OnClientOperaFinishedSelf later
            // reads it to know which movie to report.
            kMainPlayerBase.SetValueT("OperaId", cmd.movie_id);
            //播放
            TSingleton<SDOperaSystem>.Me.startOpera(entry.Id);

            // 播放时修改属性，关闭倒数计时
            if ( FightingPanel.Me != null )
            {
                // Turning the countdown off here pairs with turning it back on when the movie
                // ends.
                FightingPanel.Me.EnableCountDown(false);
            }
        }

        // 结束剧情播放
        private void OnClientOperaFinishedSelf(object arg)
        {
            // arg is expected to be a boxed int. A null or 0 arg is ignored, and an arg of another
            // type would throw at the unboxing cast.
            if ( arg == null )
                return;

            int val = (int)arg;
            if ( val == 0 )
                return;

            MainPlayerBaseComponent kMainPlayerBase = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();            
            if ( null == kMainPlayerBase )
                return;

            uint operaId = kMainPlayerBase.GetValueT<uint>("OperaId", 0);
            // OperaId 0 means no movie started by this class is running, so nothing is reported.
            if (operaId == 0)
            {
                return;
            }
            // OperaId is reset before sending, so a second destroy event for the same movie finds
            // 0 and does not report it again.
            kMainPlayerBase.SetValueT<uint>("OperaId", 0);

            // 通知结束剧情播放
            FinishPlayMovieClientCmd kFinishPlay;
            // The finish command carries the opera id read back from the player component.
            kFinishPlay.movie_id = operaId;
            Message.SendCommand(ClientCmdFirstNumber.QUEST_CLIENTCMD, quest_command.FINISH_PLAY_MOVIE_CLIENTCMD_CSC, kFinishPlay);

            // 播放时修改属性，打开倒数计时
            if ( FightingPanel.Me != null )
            {
                FightingPanel.Me.EnableCountDown(true);
            }

            // 驱动未完成的剧情目标
            if (ServerSingleInstance.GameInstance.Me != null)
            {
                // The same opera id is passed on only when a game instance exists.
                ServerSingleInstance.GameInstance.Me.MovieFinished((int)operaId);
            }
        }

        /// <summary>
        /// 收到剧情播放结束的消息
        /// </summary>
        private void OnFinishPlayMovieClientCmd(Message msg)
        {
            FinishPlayMovieClientCmd cmd = new FinishPlayMovieClientCmd();
            msg.ReadStruct<FinishPlayMovieClientCmd>(ref cmd);


        }
        /// <summary>
        /// Ends a movie from a received command: it looks up the entry, clears OperaId, and
        /// destroys the timeline by the entry's Name, while startOpera was given the entry's Id.
        /// </summary>
        public void DoFinishPlayMovieClientCmd(FinishPlayMovieClientCmd cmd)
        {
            OperaEntry entry = RCD.OperaEntry((int)cmd.movie_id);
            if (entry == null)
            {
                return;
            }
            
            MainPlayerBaseComponent kMainPlayerBase = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();
            // A missing player component does not stop the timeline from being destroyed.
            if (null != kMainPlayerBase)
            {
                // OperaId is cleared before the timeline is destroyed, so a later
                // OnClientOperaFinishedSelf finds 0 and sends no finish command.
                kMainPlayerBase.SetValueT<uint>("OperaId", 0);
            }
            //通知结束
            TSingleton<SDOperaSystem>.Me.destroyTimeline(entry.Name);

            // 播放时修改属性，打开倒数计时
            if ( FightingPanel.Me != null )
            {
                FightingPanel.Me.EnableCountDown(true);
            }
        }

        #endregion
    }
}
