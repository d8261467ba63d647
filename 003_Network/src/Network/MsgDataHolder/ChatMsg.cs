/*
 * Decodes chat, whisper, invitation and system-info messages from the server and passes them to
 * the chat manager, the player's invite component or the top panel. RegParseFun ties each handler
 * to a command number in the chat group, and Message then calls that handler for each matching
 * message. Handlers that need the local player look it up through EntityManager and skip their
 * work when the player or its component is missing. One lazily created instance is shared through
 * Me.
 */
using System;

namespace Network.MsgDataHolder
{
    class ChatMsg
    {
        private static ChatMsg ms_instance;
        public static ChatMsg Me
        {
            get
            {
                if (ms_instance == null)
                {
                    ms_instance = new ChatMsg();
                }
                return ms_instance;
            }
        }
        public void RegParseFun()
        {
            Message.RegisterCommandHandler(this.OnChatNormalMsg,        ClientCmdFirstNumber.CHAT_CLIENTCMD, chat_command.COMMON_CHAT_CLIENTCMD_CS);
            Message.RegisterCommandHandler(this.RetCommomChatMsg,       ClientCmdFirstNumber.CHAT_CLIENTCMD, chat_command.RET_COMMON_CHAT_CLIENTCMD_S);
            Message.RegisterCommandHandler(this.RetNameChatMsg,         ClientCmdFirstNumber.CHAT_CLIENTCMD, chat_command.COMMON_NAME_CHAT_CLIENTCMD_CS);
            Message.RegisterCommandHandler(this.RetCommonNameChatMsg,   ClientCmdFirstNumber.CHAT_CLIENTCMD, chat_command.RET_COMMON_NAME_CHAT_CLIENTCMD_CS);
            Message.RegisterCommandHandler(this.SyncAllInvitaEventMsg,  ClientCmdFirstNumber.CHAT_CLIENTCMD, chat_command.SYNC_ALL_INVITA_EVENT_CLIENTCMD_S);
            Message.RegisterCommandHandler(this.AddNewInvitaEnvetMsg,   ClientCmdFirstNumber.CHAT_CLIENTCMD, chat_command.ADD_NEW_INVITA_EVENT_CLIENTCMD_S);
            Message.RegisterCommandHandler(this.RetSysInfoMsg,        ClientCmdFirstNumber.CHAT_CLIENTCMD, chat_command.SYNC_SYSINFO_TO_CLIENT_CLIENTCMD_C);
        }
        /// <summary>
        /// Returns without adding anything unless the local player, its base component and a
        /// non-empty own name all exist. The own name is needed to mark whether this player sent
        /// the message.
        /// </summary>
        void RetCommomChatMsg(Message msg)//接收服务器返回 RetCommonChatClientCmd
        {
            RetCommonChatClientCmd cmd = new RetCommonChatClientCmd();
            cmd.ReadFromMessage(msg);
            if (EntityManager.Me.GetPlayer() == null)
            {
                return;
            }
            
            EntityBaseComponent entityBaseComponent = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
            if (null == entityBaseComponent)
            {
                return;
            }
            string myName = entityBaseComponent.GetValueT<string>("EntityName", string.Empty);
            if (string.IsNullOrEmpty(myName))
            {
                return;
            }
            
            String strName = Utf8Util.String(cmd.name);//名字为UTF8编码

            if (1 == cmd.flag)//表示有物品
            {
                // Item messages pass the own-sender test as an argument instead of branching on
                // it.
                TSingleton<ChatManager>.Me.AcceptItemMessage((CHAT_CHANNEL)cmd.type, strName, strName == myName, cmd.pid, cmd.data);
            }
            else
            {
                // The two calls differ only in the own-sender flag. For example, when the decoded
                // sender name equals myName, true is passed and the message is shown as the
                // player's own.
                if (strName == myName)
                {
                    TSingleton<ChatManager>.Me.AddNormalChannelMessage((CHAT_CHANNEL)cmd.type, cmd.pos, strName, cmd.data_msg, true, 0, cmd.pid, null);
                }
                else
                {
                    TSingleton<ChatManager>.Me.AddNormalChannelMessage((CHAT_CHANNEL)cmd.type, cmd.pos, strName, cmd.data_msg, false, 0, cmd.pid, null);
                }
            }
        }
        void RetNameChatMsg(Message msg)//接收服务器返回  RetNameChatClientCmd
        {
            CommonNameChatClientCmd sNameChat = new CommonNameChatClientCmd();
            sNameChat.ReadFromMessage(msg);

            String strName = Utf8Util.String(sNameChat.user_name);//名字为UTF8编码
            // Both branches use the whisper channel and differ only in the second argument, which
            // is true for kind 1 and false otherwise. Any kind other than 1 is therefore treated
            // as the other case.
            if (1 == sNameChat.kind)//表示自己给别人说话
            {
                TSingleton<ChatManager>.Me.AddWisperChannelMessage((UInt32)CHAT_CHANNEL.CHAT_CHANNEL_WISPER, true, strName, sNameChat.data_msg, false, sNameChat.user_id);
            }
            else //表示别人跟自己说话
            {
                TSingleton<ChatManager>.Me.AddWisperChannelMessage((UInt32)CHAT_CHANNEL.CHAT_CHANNEL_WISPER, false, strName, sNameChat.data_msg, false, sNameChat.user_id);
            }
        }

        /***************************普通公共频道(你说我说)(即世界，国家，当前地图)*************************************/
        public void OnChatNormalMsg(Message msg)
        {
            CommonChatClientCmd chatmsg = new CommonChatClientCmd();
            chatmsg.ReadFromMessage(msg);
            // These messages carry no sender here, so an empty name and zero for the numeric ids
            // are passed.
            TSingleton<ChatManager>.Me.AddNormalChannelMessage((CHAT_CHANNEL)chatmsg.type, chatmsg.pos, string.Empty, chatmsg.Message, false, 0, 0, null);
        }

        public void RetCommonNameChatMsg(Message msg)
        {
            RetCommonNameChatClientCmd cmd = new RetCommonNameChatClientCmd();
            cmd.ReadFromMessage(msg);
            // The error code is cast through int to the enum. Only the offline code is acted on,
            // and every other code is ignored.
            ChatErrorCode eError = (ChatErrorCode)(int)cmd.error_code;
            switch (eError)
            {
                case ChatErrorCode.ChatErrorCode_Offline:
                    {
                        if (null != TSingleton<ChatManager>.Me)
                        {
                            TSingleton<ChatManager>.Me.ChatWhiperOffLine(cmd.data_msg);
                        }

                    }
                    break;
                default:
                    break;
            }
        }
        public void SyncAllInvitaEventMsg(Message msg)
        {
            SyncAllInvitaEventClientCmd event_info = new SyncAllInvitaEventClientCmd();
            event_info.ReadMessage(msg);
            MainPlayerInviteComponent invite_component = EntityManager.Me.GetPlayerComponent<MainPlayerInviteComponent>();
            if (null != invite_component)
            {
                // The received list is passed to the invite component as a whole. If the player
                // has no such component, the list is dropped.
                invite_component.OnInviteEventList(event_info.et);
            }
        }
        
        public void AddNewInvitaEnvetMsg(Message msg)
        {
            AddNewInvitaEventClientCmd event_info = new AddNewInvitaEventClientCmd();
            // The payload is read directly into the et member of the wrapper rather than into the
            // wrapper itself.
            msg.ReadClass(event_info.et);
            MainPlayerInviteComponent invite_component = EntityManager.Me.GetPlayerComponent<MainPlayerInviteComponent>();
            if (null != invite_component)
            {
                //播放一下请求入队的声音
				var sound = RCD.SoundClipEntry((int)ConstAnnouncement.REQUEST_TEAM);
				var name = sound != null ? sound.Name : "";
				SoundUtil.PlaySound(name);
                
                invite_component.AddNewInviteData(event_info.et);
            }
        }

        //心跳同步系统消息
        public void RetSysInfoMsg(Message msg)
        {
            SyncSysinfoToClientClientCmd cmd = new SyncSysinfoToClientClientCmd();
            cmd.ReadMessage(msg);
            // Decoding and handling are split, so DoSyncSysinfoToClientClientCmd can also be
            // called directly with a command that is already built.
            DoSyncSysinfoToClientClientCmd(cmd);
        }
        public void DoSyncSysinfoToClientClientCmd(SyncSysinfoToClientClientCmd cmd)
        {
            // The system info is dropped when TopDepthPanel.Me is null.
            if (TopDepthPanel.Me != null)
            {
                TopDepthPanel.Me.OnRetSysInfo(cmd);
            }
        }
    }
}
