/*
 * A lazily created singleton that registers eight team handlers and keeps joined members in
 * m_CacheTeamList, with at most one entry per pid. A single join goes to MulInstancePanel when the
 * panel exists and into the cache otherwise. A list join always goes into the cache, and the whole
 * cache is then handed to the panel. A removal takes the member out of the cache and tells the
 * panel. Offline and member-info updates go only to the panel.
 */
using System.Collections.Generic;
using Network;

namespace Network.MsgDataHolder
{
    class TeamMsg
    {
        static TeamMsg ms_instance;
        public static TeamMsg Me
        {
            get
            {
                if (ms_instance == null)
                {
                    ms_instance = new TeamMsg();
                }
                return ms_instance;
            }
        }
        /// <summary>
        /// Registration is skipped silently if NetworkManager.Me is still null.
        /// </summary>
        public void RegParseFun()
        {
            Message.RegisterCommandHandler(OnSyncChangeHpTeamClientCmd, ClientCmdFirstNumber.TEAM_CLIENTCMD, team_command.SYN_CHANGE_HP_TEAM_CLIENTCMD_S);
            Message.RegisterCommandHandler(OnSceneTeamInfoListClientCmd, ClientCmdFirstNumber.TEAM_CLIENTCMD, team_command.SCENE_TEAMINFO_LIST_CLIENTCMD_S);
            Message.RegisterCommandHandler(OnAddMemberTeamClientCmd, ClientCmdFirstNumber.TEAM_CLIENTCMD, team_command.ADD_MEMBER_TEAM_CLIENTCMD_S);
            Message.RegisterCommandHandler(OnAddMemberListTeamClientCmd, ClientCmdFirstNumber.TEAM_CLIENTCMD, team_command.ADD_MEMBER_LIST_TEAM_CLIENTCMD_S);
            Message.RegisterCommandHandler(OnSynChangeDragonSoulClientCmd, ClientCmdFirstNumber.TEAM_CLIENTCMD, team_command.SYN_CHANGE_DRAGON_SOUL_TEAM_CLIENTCMD_S);
            Message.RegisterCommandHandler(OnRemovePlayerTeamClientCmd, ClientCmdFirstNumber.TEAM_CLIENTCMD, team_command.REMOVE_PLAYER_TEAM_CLIENTCMD_S);
            Message.RegisterCommandHandler(OnSyncTeamMemberOfflineClientCmd, ClientCmdFirstNumber.TEAM_CLIENTCMD, team_command.SYNC_TEAM_MEMBER_OFFLINE_CLIENTCMD_S);
            Message.RegisterCommandHandler(OnSyncTeamMemberInfoClientCmd, ClientCmdFirstNumber.TEAM_CLIENTCMD, team_command.SYNC_TEAM_MEMBER_INFO_CLIENTCMD_S);
        }

        public void OnSyncChangeHpTeamClientCmd(Message msg)
        {
			SynChangeHpTeamClientCmd sync = new SynChangeHpTeamClientCmd();
            msg.ReadStruct<SynChangeHpTeamClientCmd>(ref sync);
		}
        public void OnSceneTeamInfoListClientCmd(Message msg)
        {
        }
        public void OnAddMemberTeamClientCmd(Message msg)
        {
            AddMemberTeamClientCmd sync = new AddMemberTeamClientCmd();
            sync.ReadMessage(msg);
            // The member is cached only when the panel is absent, so the cache does not hold
            // members the panel received directly.
            if (MulInstancePanel.Me != null)
                MulInstancePanel.Me.OnAddMemberTeam(sync.info);
            else
                _TeamMemberDataCache(sync.info);
        }
        public void OnAddMemberListTeamClientCmd(Message msg)
        {
			AddMemberListTeamClientCmd sync = new AddMemberListTeamClientCmd();
            sync.ReadMessage(msg);
            // Takes num entries, so info must hold at least num elements.
            for (int i = 0; i < sync.num;i++)
                _TeamMemberDataCache(sync.info[i]);
            // The panel receives the whole cache, including members cached by earlier messages,
            // not just this list.
            if(MulInstancePanel.Me!=null)
            MulInstancePanel.Me.OnAddMemberListTeam(m_CacheTeamList);
        }
        public void OnSynChangeDragonSoulClientCmd(Message msg)
        {
            SynChangeDragonSoulTeamClientCmd sync = new SynChangeDragonSoulTeamClientCmd();
            // ReadClass fills this instance in place instead of returning a copy.
            msg.ReadClass(sync);
        }
        public void OnRemovePlayerTeamClientCmd(Message msg)
        {
            RemovePlayerTeamClientCmd sync = new RemovePlayerTeamClientCmd();
            msg.ReadStruct<RemovePlayerTeamClientCmd>(ref sync);
            // The member leaves the cache too, or the next list update would hand it back.
            m_CacheTeamList.RemoveAll(info => info.pid == sync.pid);
            // The cache is updated even when the panel is absent.
            if (MulInstancePanel.Me != null)
                MulInstancePanel.Me.OnRemovePlayerTeam(ref sync);
        }
        public void OnSyncTeamMemberOfflineClientCmd(Message msg)
        {
            SyncTeamMemberOfflineClientCmd sync = new SyncTeamMemberOfflineClientCmd();
            msg.ReadStruct<SyncTeamMemberOfflineClientCmd>(ref sync);
            if (MulInstancePanel.Me != null)
                MulInstancePanel.Me.OnSyncTeamMemberOffline(sync.member_id);
        }

        public void OnSyncTeamMemberInfoClientCmd(Message msg)
        {
            SyncTeamMemberInfoClientCmd sync = new SyncTeamMemberInfoClientCmd();
            msg.ReadClass(sync);
            if (MulInstancePanel.Me != null)
                MulInstancePanel.Me.OnSyncTeamMemberInfo(sync);
        }
        /// <summary>
        /// The first entry for a pid is kept: if pid 7 is already cached, a later add for pid 7
        /// changes nothing, even if its details differ.
        /// </summary>
        void _TeamMemberDataCache(TeamPlayerInfo info)
        {
            foreach (var team in m_CacheTeamList)
                if (team.pid == info.pid)
                    return;
            m_CacheTeamList.Add(info);
        }
        /// <summary>
        /// A removal takes its member out; offline notices go only to the panel.
        /// </summary>
        public List<TeamPlayerInfo> m_CacheTeamList = new List<TeamPlayerInfo>();
    }
}
