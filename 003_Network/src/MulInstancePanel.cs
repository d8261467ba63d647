/*
 * Tracks the local player's teammates during a team instance and drives the instance UI and
 * spectating. Every team update handler edits m_TeamPlayerList and then calls _SetTeammate, which
 * copies each member other than the local player into the two TeammateData slots and marks unused
 * slots None. A member's state is a bit field: bit 2 means offline, bit 1 means dead, and 0 means
 * alive. When the main player dies, or when the watched teammate leaves, dies or goes offline, a
 * look-at request is sent for another alive member, and OnResultGotoLookMember records the
 * confirmed target. Instance status and award results are passed on to the buff, item choice and
 * damage result sub panels.
 */
using Protocol;
using System;
using System.Collections.Generic;
using UnityEngine;

public class MulInstancePanel : PanelBase
{
    /// <summary>
    /// Display state for a teammate slot, derived in _SetTeammate from the state bit field; None
    /// marks an empty slot.
    /// </summary>
    private enum PlayerState
    {
        PlayerState_None = 0,
        PlayerState_Alive = 1,
        PlayerState_Dead = 2,
        PlayerState_Offline = 3,
    }

    private enum SouleState
    {
        SouleState_None = 0,
        SouleState_Active = 1,
        SouleState_NotActive = 2,
    }

    private class TeammateData
    {
        public uint id;
        public ushort level;
        public string name = "";
        public Role role = Role.Role_Warrior;
        public MulInstancePanel.SouleState[] dragSoulState = new MulInstancePanel.SouleState[3];
        public MulInstancePanel.PlayerState state = MulInstancePanel.PlayerState.PlayerState_Alive;
        public uint hp;
        public uint maxHp;
    }

	/// <summary>
	/// Set in the constructor, so it points at the most recently constructed panel.
	/// </summary>
	public static MulInstancePanel Me;
    public MulInsSubPanel_ChooseItem ChooseItem;
    public MulInsSubPanel_DamageResult DamageResult;
    public MulInsSubPanel_InstanceBuff InstanceBuff;

    private GameObject m_ChooseItemObj;
    private GameObject m_DamageResultObj;
    private GameObject m_InstanceBuffObj;

    /// <summary>
    /// Entity id of the local player, filled in ShowPanel, or lazily in _SetTeammate while it is
    /// still 0.
    /// </summary>
    private uint m_MyPlayerId;
    /// <summary>
    /// Written only in OnResultGotoLookMember when the server confirms a spectate target.
    /// </summary>
    private uint m_CurLookAtId;
    /// <summary>
    /// Parallel to m_TeammateData; slot index follows the order of non-local members in
    /// m_TeamPlayerList.
    /// </summary>
    private uint[] m_TeammateId = new uint[2];
    private MulInstancePanel.TeammateData[] m_TeammateData = new MulInstancePanel.TeammateData[2];

    private SceneType m_SceneType = SceneType.SceneType_EMPTY;
    private EntityTransComponent m_MainPlayerTransComp;

    /// <summary>
    /// Team members including the local player; every entry is a new object built here, with fields
    /// copied from incoming info.
    /// </summary>
    private List<TeamPlayerInfo> m_TeamPlayerList = new List<TeamPlayerInfo>();

    /// <summary>
    /// Last award result, kept so the success result can be shown later from
    /// OnStartSucceedDamageResult.
    /// </summary>
    private SyncTeamInstanceAwardClientCmd teamAwardCmd;

    public MulInstancePanel()
    {
        Me = this;

        m_TeammateData[0] = new MulInstancePanel.TeammateData();
        m_TeammateData[1] = new MulInstancePanel.TeammateData();

        // These two events stay registered for the panel's lifetime, while the death and relive
        // events are registered only while the panel is enabled.
        TSingletonX<UtilGlobalEvent>.Me.RegisterEvent(GlobalEvent.RunHandler_Enter, OnRunHandlerEnter);
        TSingletonX<UtilGlobalEvent>.Me.RegisterEvent(GlobalEvent.OnSyncInstanceStatus, OnSyncInstanceStatus);
    }

    protected override void OnPanelAttach()
    {
        IsNeedShowPlayerCurrency = false;
        base.OnPanelAttach();

        // ChooseItem, DamageResult and InstanceBuff are created only here, so handlers that use
        // them first check gameObject.
        m_ChooseItemObj = CoreUtility.findGameObject(gameObject, "BalancePanel");
        ChooseItem = m_ChooseItemObj.AddComponent<MulInsSubPanel_ChooseItem>();
        ChooseItem.Parent = this;
        m_DamageResultObj = CoreUtility.findGameObject(gameObject, "MulInsResultPanel");
        DamageResult = m_DamageResultObj.AddComponent<MulInsSubPanel_DamageResult>();
        DamageResult.Parent = this;
        m_InstanceBuffObj = CoreUtility.findGameObject(gameObject, "BuffSelectPanel");
        InstanceBuff = m_InstanceBuffObj.AddComponent<MulInsSubPanel_InstanceBuff>();
        InstanceBuff.Parent = this;

        // Passing true includes inactive children, so grids under hidden sub panels also get a
        // UIItemGrid whose clicks show a tooltip.
        UIItemGridAgent[] componentsInChildren = gameObject.GetComponentsInChildren<UIItemGridAgent>(true);
        foreach (UIItemGridAgent ugrid_agent in componentsInChildren)
        {
            UIItemGrid uig = CoreUtility.AttachUniqueComponent<UIItemGrid>(ugrid_agent.gameObject);
            uig.CopyFromAgent();
            uig.ClickCallBack = UIItemGrid.ItemGridClickCallback_ShowTempTips;
        }
    }

    public void CloseAllChildPanel()
    {
        // A null gameObject means the panel is not attached, and the sub panel objects were never
        // found.
        if (null == gameObject)
        {
            return;
        }
        m_ChooseItemObj.SetActive(false);
        m_DamageResultObj.SetActive(false);
        m_InstanceBuffObj.SetActive(false);
    }

    public override void ShowPanel()
    {
        base.ShowPanel();

        if (null == gameObject)
        {
            return;
        }

        // Sub panels start hidden on each show; the transform component cached below is the one
        // that the relive and look-at handlers stop path following on.
        CloseAllChildPanel();

        ulong player_id = EntityManager.Me.GetPlayerId();
        m_MyPlayerId = EntityUtil.GetEntityId(player_id);
        m_MainPlayerTransComp = EntityManager.Me.GetPlayerComponent<EntityTransComponent>();
    }

    public override void ClosePanel()
    {
        CloseAllChildPanel();
        base.ClosePanel();
    }

    private void OnRunHandlerEnter(object arg)
    {
        if (null == gameObject)
        {
            return;
        }

        // Replays a team list cached before this panel could receive it; OnAddMemberListTeam
        // clears that cache afterwards, so it is applied once.
        if (null != Network.MsgDataHolder.TeamMsg.Me
            && Network.MsgDataHolder.TeamMsg.Me.m_CacheTeamList.Count > 0
            )
        {
            OnAddMemberListTeam(Network.MsgDataHolder.TeamMsg.Me.m_CacheTeamList);
        }
    }

    public override void OnEnable()
    {
        base.OnEnable();
        // Death and relive updates are only tracked while enabled; OnDisable removes them again.
        TSingletonX<UtilGlobalEvent>.Me.RegisterEvent(GlobalEvent.OnPlayerDeadGlobal, OnPlayerDeadGlobal);
        TSingletonX<UtilGlobalEvent>.Me.RegisterEvent(GlobalEvent.OnPlayerReliveGlobal, OnPlayerReliveGlobal);
        TSingletonX<UtilGlobalEvent>.Me.RegisterEvent(GlobalEvent.OnMainPlayerDeath, OnMainPlayerDeath);

        if (null != Network.MsgDataHolder.TeamMsg.Me
            && Network.MsgDataHolder.TeamMsg.Me.m_CacheTeamList.Count > 0
            )
        {
            OnAddMemberListTeam(Network.MsgDataHolder.TeamMsg.Me.m_CacheTeamList);
        }
    }

    public override void OnDisable()
    {
        // The singleton may already be gone during teardown, so unregistering is skipped in that
        // case.
        if (null != TSingletonX<UtilGlobalEvent>.Me)
        {
            TSingletonX<UtilGlobalEvent>.Me.UnregisterEvent(GlobalEvent.OnPlayerDeadGlobal, OnPlayerDeadGlobal);
            TSingletonX<UtilGlobalEvent>.Me.UnregisterEvent(GlobalEvent.OnPlayerReliveGlobal, OnPlayerReliveGlobal);
            TSingletonX<UtilGlobalEvent>.Me.UnregisterEvent(GlobalEvent.OnMainPlayerDeath, OnMainPlayerDeath);
        }
        base.OnDisable();
    }

    private void OnSyncInstanceStatus(object arg)
    {
        SyncInstanceStatusClientCmd cmd = (SyncInstanceStatusClientCmd)arg;
        // fb_type decides whether this is a team instance; any other type tells the buff panel it
        // has left.
        m_SceneType = (SceneType)cmd.fb_type;

        if (SceneType.SceneType_InstanceTeam == m_SceneType)
        {
            // A team instance status opens the panel if it is hidden, so status updates open it
            // automatically.
            if (!visible)
            {
                ShowPanel();
            }

            // Sub panels exist only once attached, so nothing is forwarded while gameObject is
            // null.
            if (null != gameObject)
            {
                InstanceBuff.ChangeInstanceId(cmd.fb_id);

                if (InstanceStatus.INSTANCE_STATUS_SELECT_BUFF == cmd.fb_step)
                {
                    InstanceBuff.ToChooseBuff();
                }
            }
        }
        else
        {
            if (null != gameObject)
            {
                InstanceBuff.OnEnterOtherInstance();
            }
        }
    }

    public void OnAddMemberTeam(TeamPlayerInfo info)
    {
        // The search does not stop at a match, so if duplicate pids exist, the last one found is
        // updated.
        TeamPlayerInfo existInfo = null;
        foreach (TeamPlayerInfo item in m_TeamPlayerList)
        {
            if (item.pid == info.pid)
            {
                existInfo = item;
            }
        }
        if (null == existInfo)
        {
            existInfo = new TeamPlayerInfo();
            m_TeamPlayerList.Add(existInfo);
        }
        existInfo.state     = info.state;
        existInfo.level     = info.level;
        // The name is copied into the entry's existing array, not assigned by reference.
        info.name.CopyTo(existInfo.name, 0);
        existInfo.pid       = info.pid;
        existInfo.role      = info.role;
        existInfo.sex       = info.sex;

        _SetTeammate(m_TeamPlayerList);
    }

    /// <summary>
    /// Rebuilds the teammate slots from the full list, skipping the local player, then resets the
    /// state of trailing unused slots to None.
    /// </summary>
    private void _SetTeammate(List<TeamPlayerInfo> teamList)
    {
        // Handlers can run before ShowPanel, so the local id is fetched here if it is still unset.
        if (0 == m_MyPlayerId)
        {
            ulong player_id = EntityManager.Me.GetPlayerId();
            m_MyPlayerId = EntityUtil.GetEntityId(player_id);
        }

        //设置其他队友数据
        int temIndex = 0;
        for (int i = 0; i < teamList.Count; ++i)
        {
            if (teamList[i].pid != m_MyPlayerId)
            {
                m_TeammateId[temIndex] = teamList[i].pid;
                m_TeammateData[temIndex].id = teamList[i].pid;
                m_TeammateData[temIndex].level = teamList[i].level;
                m_TeammateData[temIndex].name = teamList[i].name_str;
                m_TeammateData[temIndex].role = (Role)teamList[i].role;
                // Offline is tested before dead, so a state of 3 (both bits) shows as Offline.
                if (0 != (teamList[i].state & 2)) // offline
                {
                    m_TeammateData[temIndex].state = MulInstancePanel.PlayerState.PlayerState_Offline;
                }
                else if (0 != (teamList[i].state & 1)) // dead
                {
                    m_TeammateData[temIndex].state = MulInstancePanel.PlayerState.PlayerState_Dead;
                }
                else
                {
                    m_TeammateData[temIndex].state = MulInstancePanel.PlayerState.PlayerState_Alive;
                }

                temIndex++;
            }
        }
        //空缺处理
        int max = Protocol.Constants.MAX_TEAM_MEM_COUNT - 1 - temIndex;
        // Clears slots from the back: with a team limit of 3 and one teammate found, max = 3-1-1 =
        // 1, and slot 3-2-0 = 1 becomes None.
        for (int i = 0; i < max; ++i)
        {
            m_TeammateData[Protocol.Constants.MAX_TEAM_MEM_COUNT - 2 - i].state = MulInstancePanel.PlayerState.PlayerState_None;
        }
    }

    public void OnAddMemberListTeam(List<TeamPlayerInfo> teamList)
    {
        // The list is rebuilt from scratch; the inner search only merges duplicate pids within the
        // incoming list, with later entries overwriting earlier ones.
        m_TeamPlayerList.Clear();
        foreach (TeamPlayerInfo teamInfo in teamList)
        {
            bool exist = false;
            foreach (TeamPlayerInfo tpInfo in m_TeamPlayerList)
            {
                if (tpInfo.pid == teamInfo.pid)
                {
                    tpInfo.state    = teamInfo.state;
                    tpInfo.level    = teamInfo.level;
                    teamInfo.name.CopyTo(tpInfo.name, 0);
                    tpInfo.pid      = teamInfo.pid;
                    tpInfo.role     = teamInfo.role;
                    tpInfo.sex      = teamInfo.sex;
                    exist           = true;
                    break;
                }
            }

            if (false == exist)
            {
                TeamPlayerInfo info = new TeamPlayerInfo();
                info.state          = teamInfo.state;
                info.level          = teamInfo.level;
                teamInfo.name.CopyTo(info.name, 0);
                info.pid            = teamInfo.pid;
                info.role           = teamInfo.role;
                info.sex            = teamInfo.sex;
                m_TeamPlayerList.Add(info);
            }
        }

        _SetTeammate(m_TeamPlayerList);

        // Consumes the cache so OnEnable and OnRunHandlerEnter do not apply it again.
        Network.MsgDataHolder.TeamMsg.Me.m_CacheTeamList.Clear();
    }

    public void OnRemovePlayerTeam(ref RemovePlayerTeamClientCmd cmd)
    {
        foreach (TeamPlayerInfo teamInfo in m_TeamPlayerList)
        {
            if (cmd.pid == teamInfo.pid)
            {
                // The loop breaks right after Remove, so enumeration never continues over the
                // changed list.
                m_TeamPlayerList.Remove(teamInfo);
                break;
            }
        }

        _SetTeammate(m_TeamPlayerList);

        // Slots are rebuilt first; if the removed member was being spectated, another one is
        // requested.
        if (NeedLookAtNext(cmd.pid))
        {
            LookAtNextPlayer(null);
        }
    }

    public void OnSyncTeamMemberOffline(uint playerId)
    {
        foreach (TeamPlayerInfo teamInfo in m_TeamPlayerList)
        {
            if (teamInfo.pid == playerId)
            {
                // OR keeps the dead bit, so a dead member that goes offline keeps both flags.
                teamInfo.state |= 2; // offline
                break;
            }
        }

        _SetTeammate(m_TeamPlayerList);

        if (NeedLookAtNext(playerId))
        {
            LookAtNextPlayer(null);
        }
    }

    /// <summary>
    /// Only members already in the list are updated; an unknown pid is ignored rather than added.
    /// </summary>
    public void OnSyncTeamMemberInfo(SyncTeamMemberInfoClientCmd cmd)
    {
        foreach (TeamPlayerInfo teamInfo in m_TeamPlayerList)
        {
            if (cmd.info.pid == teamInfo.pid)
            {
                teamInfo.state      = cmd.info.state;
                teamInfo.level      = cmd.info.level;
                cmd.info.name.CopyTo(teamInfo.name, 0);
                teamInfo.pid        = cmd.info.pid;
                teamInfo.role       = cmd.info.role;
                teamInfo.sex        = cmd.info.sex;
                break;
            }
        }

        _SetTeammate(m_TeamPlayerList);
    }

    private void OnPlayerDeadGlobal(object arg)
    {
        uint playerId = (uint)arg;
        ulong player_id = EntityManager.Me.GetPlayerId();
        uint objectId = EntityUtil.GetEntityId(player_id);
        // The local player's own death is handled by OnMainPlayerDeath, not here.
        if (objectId == playerId)
        {
            return;
        }

        foreach (TeamPlayerInfo teamInfo in m_TeamPlayerList)
        {
            if (teamInfo.pid == playerId)
            {
                // The dead bit is set before LookAtNextPlayer runs, so its alive check (state 0)
                // already excludes this player.
                teamInfo.state |= 1; // dead
                
                if (NeedLookAtNext(playerId))
                {
                    LookAtNextPlayer(null);
                }
                break;
            }
        }

        _SetTeammate(m_TeamPlayerList);
    }

    private void OnPlayerReliveGlobal(object arg)
    {
        uint playerId = (uint)arg;
        ulong player_id = EntityManager.Me.GetPlayerId();
        uint objectId = EntityUtil.GetEntityId(player_id);
        // When the local player revives, only path following is stopped; the team list is
        // unchanged.
        if (objectId == playerId)
        {
            HUDPanel me = HUDPanel.Me;
            if (null != m_MainPlayerTransComp)
            {
                m_MainPlayerTransComp.FollowPathStop();
            }
            return;
        }

        foreach (TeamPlayerInfo teamInfo in m_TeamPlayerList)
        {
            if (teamInfo.pid == playerId)
            {
                // Assigning 0 clears both the dead and the offline bits.
                teamInfo.state = 0; // alive
                break;
            }
        }

        _SetTeammate(m_TeamPlayerList);
    }

    private void OnMainPlayerDeath(object arg)
    {
        ulong player_id = EntityManager.Me.GetPlayerId();
        uint objectId = EntityUtil.GetEntityId(player_id);

        // Requests to spectate the first other member whose state is exactly 0; if none qualifies,
        // no request is sent, but the fight UI is still disabled.
        int count = m_TeamPlayerList.Count;
        for (int i = 0; i < count; ++i)
        {
            if (m_TeamPlayerList[i].pid != objectId
                && m_TeamPlayerList[i].state == 0 // alive
                )
            {
                RequestGotoLookMemberClientCmd msgData = default(RequestGotoLookMemberClientCmd);
                msgData.member_id = m_TeamPlayerList[i].pid;
                Network.Message.SendCommand(ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.REQUEST_GOTO_LOOK_MEMBER_CLIENT_C, msgData);
                break;
            }
        }

        HUDPanel me = HUDPanel.Me;
        if (null != FightingPanel.Me)
        {
            FightingPanel.Me.OnEnableFightUiExcpetExit(false);
        }
    }

    /// <summary>
    /// Sends a request for the first member in list order who is alive, not the local player and
    /// not the one currently watched; the switch only happens when OnResultGotoLookMember receives
    /// a success.
    /// </summary>
    public void LookAtNextPlayer(GameObject obj)
    {
        MainPlayerBaseComponent playerBaseComponent = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();
        if (null == playerBaseComponent)
        {
            return;
        }
        // 当前观察的玩家ID
        ulong entity_id = playerBaseComponent.GetValueT<ulong>("LookAtPlayerId", 0);
        // LookAtPlayerId defaults to 0 when unset, and that value is reduced to an object id
        // before comparing.
        uint curObjId = EntityUtil.GetEntityId(entity_id);
        // 自己的ID
        ulong player_id = EntityManager.Me.GetPlayerId();
        uint myObjId = EntityUtil.GetEntityId(player_id);
        int count = m_TeamPlayerList.Count;
        for (int i = 0; i < count; ++i)
        {
            if (curObjId != m_TeamPlayerList[i].pid // 不是当前观察者
                && m_TeamPlayerList[i].pid != myObjId // 不是自己
                && m_TeamPlayerList[i].state == 0 // alive
                )
            {
                RequestGotoLookMemberClientCmd msgData = default(RequestGotoLookMemberClientCmd);
                msgData.member_id = m_TeamPlayerList[i].pid;
                Network.Message.SendCommand(ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.REQUEST_GOTO_LOOK_MEMBER_CLIENT_C, msgData);
                break;
            }
        }
    }

    /// <summary>
    /// True only when the main player is in the Ghost entry state and currently watching playerId.
    /// </summary>
    public bool NeedLookAtNext(uint playerId)
    {
        MainPlayerBaseComponent playerBaseComponent = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();
        if (null != playerBaseComponent)
        {
            SceneEntryState scene_entry_state = playerBaseComponent.GetValueT<SceneEntryState>("SceneEntryState", SceneEntryState.SceneEntryState_Normal);
            if (SceneEntryState.SceneEntryState_Ghost == scene_entry_state)
            {
                ulong entityId = playerBaseComponent.GetValueT<ulong>("LookAtPlayerId", 0);
                uint objectId = EntityUtil.GetEntityId(entityId);
                if (playerId == objectId)
                {
                    return true;
                }
            }
        }
        return false;
    }

    public void OnResultGotoLookMember(ResultGotoLookMemberClientCmd cmd)
    {
        if (cmd.result)
        {
            MainPlayerBaseComponent playerBaseComponent = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();
            if (null != playerBaseComponent)
            {
                m_CurLookAtId = cmd.member_id;
                // Stored as a full player entity id, which LookAtNextPlayer and NeedLookAtNext
                // reduce back with GetEntityId.
                ulong entity_id = EntityUtil.MakeEntityID(SceneEntryType.SceneEntry_Player, cmd.member_id);
                playerBaseComponent.SetProperty("LookAtPlayerId", entity_id);
                if (null != m_MainPlayerTransComp)
                {
                    m_MainPlayerTransComp.FollowPathStop();
                }
            }
        }
    }

    /// <summary>
    /// Hides all sub panels, then shows the success result from the stored teamAwardCmd.
    /// </summary>
    private void OnBackTownBotton(GameObject obj)
    {
        CloseAllChildPanel();
        OnStartSucceedDamageResult();
    }

    public void OnPlayerStateChange(PlayerStateChangeClientCmd cmd)
    {
        foreach (TeamPlayerInfo teamInfo in m_TeamPlayerList)
        {
            if (cmd.pid == teamInfo.pid)
            {
                // There is no break, so every entry with this pid is updated; the byte replaces
                // the whole bit field.
                teamInfo.state = (byte)cmd.state;
            }
        }

        _SetTeammate(m_TeamPlayerList);
    }

    public void OnSyncTeamInstanceAward(SyncTeamInstanceAwardClientCmd cmd)
    {
        // Stored for both wins and losses, before any early exit.
        teamAwardCmd = cmd;
        if (cmd.is_win)
        {
            if (null != gameObject)
            {
                ChooseItem.ShowWarAwardPanel(cmd);
            }
        }
        else
        {
            // This punishment exits the instance at once, with no result panel.
            if (InstanceConstant.PUNISH_KICK_OUT_ALL == cmd.result)
            {
                InstanceUtil.ExitInstance();
                return;
            }

            if (null != gameObject)
            {
                DamageResult.OnInstanceResultFaild(cmd);
            }
        }
    }

    private void OnStartSucceedDamageResult()
    {
        DamageResult.OnInstanceResultSucceed(teamAwardCmd);
    }
}
