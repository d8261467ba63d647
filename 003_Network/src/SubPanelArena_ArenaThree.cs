/*
 * Runs the client side of 3v3 arena team matching: it builds or joins a team, shows the local
 * player and three teammate slots, starts or stops matchmaking, and tracks how many entries are
 * left. Team state lives in ArenaPanel.Me.m_3v3TeamInfo, which is shared with other panels. Slot 0
 * is the leader, and a slot counts as empty when its name is empty. Button handlers send
 * battlefield commands, and the Ret methods apply the server replies. While a match is pending, a
 * repeating 200 ms timer updates the elapsed-wait label from m_StartMatchTime.
 */
using UnityEngine;

public class SubPanelArena_ArenaThree : SubPanelBase
{
    /// <summary>
    /// Number of team slots, and the size of the info array that ClearTeamData, ResetTeamData and
    /// the leave handling index into.
    /// </summary>
    public const uint MaxTeammateNum = 3;
    public static SubPanelArena_ArenaThree Me;
    private GameObject m_MathInfoObj;
    private GameObject m_PlayerInfoObj;
    private GameObject m_TeamInfoObj;
    /// <summary>
    /// Realtime timestamp taken when the server confirms matching, used as the zero point of the
    /// wait counter.
    /// </summary>
    private float m_StartMatchTime;
    private uint m_totaltimes;
    private uint m_usedtimes;
    /// <summary>
    /// Remaining entries, clamped at 0 so that used exceeding total does not wrap the unsigned
    /// subtraction to a huge number.
    /// </summary>
    private uint Last3V3Times
    {
        get
        {
            if (m_usedtimes > m_totaltimes)
            {
                return 0;
            }
            return m_totaltimes - m_usedtimes;
        }
    }

    /// <summary>
    /// True only when the local player's EntityName is non-empty and equals the name in team slot
    /// 0; a missing or empty slot array gives false.
    /// </summary>
    private bool IsMeIsLeader
    {
        get
        {
            string EntityName = string.Empty;
            EntityBaseComponent baseProperty = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
            if (null != baseProperty)
            {
                EntityName = baseProperty.GetValueT<string>("EntityName", string.Empty);
            }
            if (string.IsNullOrEmpty(EntityName))
            {
                return false;
            }
            Arena3v3TeamClientCmd teamInfo = ArenaPanel.Me.m_3v3TeamInfo;
            if (null == teamInfo.info || teamInfo.info.Length <= 0)
            {
                return false;
            }
            return teamInfo.info[0].name_str == EntityName;
        }

    }

    /// <summary>
    /// Me is set before base.Awake so the instance can be reached during base initialisation. The
    /// average-wait label is filled once from config and is left unchanged if RCD.Some returns
    /// null.
    /// </summary>
    public override void Awake()
    {
        Me = this;
        base.Awake();

        m_MathInfoObj = CoreUtility.findGameObject(gameObject, "MatchInfo");
        m_PlayerInfoObj = CoreUtility.findGameObject(gameObject, "PlayerInfo");
        m_TeamInfoObj = CoreUtility.findGameObject(gameObject, "TeamInfo");

        Some some = RCD.Some();
        if (null != some)
        {
            string timeStr = Localization.Get("ArenaThree_AverageTime");
            timeStr = string.Format(timeStr, some.ArenaThreeTime);
            UIControlUtil.SetLabelText(m_MathInfoObj, "AverageWaitTime", timeStr);
        }
    }

    public override void OnDestroy()
    {
        // Cleared so no caller reaches a destroyed panel through Me.
        Me = null;
        base.OnDestroy();
    }

    /// <summary>
    /// Hides the matching strip, empties the local team slots, and asks the server for 3v3 info.
    /// The reply arrives in RetArena3v3Info, which creates a team when slot 0 is still empty.
    /// </summary>
    public void ClickToShow()
    {
        if (null != m_MathInfoObj)
        {
            m_MathInfoObj.SetActive(false);
        }
        ClearTeamData();
        GetArena3v3InfoClientCmd cmd = new GetArena3v3InfoClientCmd();
        Network.Message.SendCommand(ClientCmdFirstNumber.BATTLEFIELD_CLIENTCMD, battlefield_command.GET_ARENA_3V3_INFO_CLIENTCMD_C, cmd);
    }

    /// <summary>
    /// Sends a dismiss-team request and stops the wait timer without waiting for the reply.
    /// </summary>
    public void ClickToClose()
    {
        Arena3v3DismissTeamClientCmd cmd = new Arena3v3DismissTeamClientCmd();
        Network.Message.SendCommand(ClientCmdFirstNumber.BATTLEFIELD_CLIENTCMD, battlefield_command.ARENA_3V3_DISMISS_TEAM_CLIENTCMD_C, cmd);
        TSingletonX<UtilGlobalTimer>.Me.RemoveTimer(OnTimmer200ms);
    }

    public override void OnEnable()
    {
        base.OnEnable();
        m_MathInfoObj.SetActive(false);
    }

    /// <summary>
    /// Stops the wait timer, empties the team slots and zeroes both counters, so a later
    /// ClickToShow starts from no team and no counts.
    /// </summary>
    public override void OnDisable()
    {
        base.OnDisable();
        TSingletonX<UtilGlobalTimer>.Me.RemoveTimer(OnTimmer200ms);
        ClearTeamData();
        m_totaltimes = 0;
        m_usedtimes = 0;
    }

    /// <summary>
    /// Replaces each of the three slots with a fresh player info that has a cleared 32-byte name,
    /// icon, level and power set to 0. A null shared team object is replaced with a new one first.
    /// The info array is expected to already hold at least three slots.
    /// </summary>
    private void ClearTeamData()
    {
        Arena3v3TeamClientCmd teamInfo = ArenaPanel.Me.m_3v3TeamInfo;
        if (null == teamInfo)
        {
            ArenaPanel.Me.m_3v3TeamInfo = new Arena3v3TeamClientCmd();
            teamInfo = ArenaPanel.Me.m_3v3TeamInfo;
        }
        for (int i = 0; i < MaxTeammateNum; i++)
        {
            teamInfo.info[i] = new Arena3v3PlayerInfo();
            System.Array.Clear(teamInfo.info[i].name, 0, 32);
            teamInfo.info[i].icon = 0;
            teamInfo.info[i].level = 0;
            teamInfo.info[i].power = 0;
        }
    }

    private void ResetPanelData()
    {
        ClearTeamData();
        ResetPlayerData();
        ResetTeamData();
    }

    /// <summary>
    /// Fills the local player card from the entity component and the 3v3 currency balance. The
    /// component is dereferenced without a null check here.
    /// </summary>
    public void ResetPlayerData()
    {
        EntityBaseComponent baseProperty = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
        uint level = baseProperty.GetValueT<uint>("Level", 0);
        uint power = baseProperty.GetValueT<uint>("Power", 0);
        string name = baseProperty.GetValueT<string>("EntityName", string.Empty);
        UIControlUtil.SetLabelText(m_PlayerInfoObj, "PlayerLevel", "Lv" + level.ToString());
        Role role = baseProperty.GetValueT<Role>("Role", Role.Role_Warrior);
        UISprite playerIcon = CoreUtility.findGameObjectComponent<UISprite>(m_PlayerInfoObj, "PlayerIcon");
        playerIcon.spriteName = ItemUtil.GetHead1Icon(role);
        UIControlUtil.SetLabelText(m_PlayerInfoObj, "PlayerPower", power.ToString());
        UIControlUtil.SetLabelText(m_PlayerInfoObj, "PlayerName", name);

        UIControlUtil.SetLabelText(m_PlayerInfoObj, "PlayerHonour", TSingleton<ItemManager>.Me.GetMoney(MoneyKind.MoneyKind_3v3).ToString());
    }

    /// <summary>
    /// Redraws all three teammate cards from the shared team info and returns without changes if it
    /// is null.
    /// </summary>
    public void ResetTeamData()
    {
        Arena3v3TeamClientCmd teamInfo = ArenaPanel.Me.m_3v3TeamInfo;
        if (null == teamInfo)
        {
            return;
        }
        for (int i = 0; i < MaxTeammateNum; i++)
        {
            GameObject player = CoreUtility.findGameObject(m_TeamInfoObj, "Player_" + i.ToString());
            ResetTeamMateData(player, teamInfo.info[i]);
        }
    }

    private void ResetTeamMateData(GameObject obj, Arena3v3PlayerInfo info)
    {
        GameObject haveObj = CoreUtility.findGameObject(obj, "Have");
        GameObject haveNoObj = CoreUtility.findGameObject(obj, "HaveNo");
        // A slot shows as filled only when its info exists and has a non-empty name; otherwise it
        // shows the invite placeholder.
        bool bHave = (null != info && !string.IsNullOrEmpty(info.name_str));
        if (bHave)
        {
            haveObj.SetActive(true);
            haveNoObj.SetActive(false);
            UIControlUtil.SetLabelText(obj, "PlayerName", info.name_str);
            UIControlUtil.SetLabelText(obj, "PlayerPower", info.power.ToString());
            UIControlUtil.SetLabelText(obj, "PlayerLevel", info.level.ToString());
            UISprite playerIcon = CoreUtility.findGameObjectComponent<UISprite>(obj, "PlayerIcon");
            // The icon field stores a Role value as a number, written that way in
            // RetArena3v3CreateTeam and cast back here.
            playerIcon.spriteName = ItemUtil.GetHeadIcon((Role)info.icon);
        }
        else
        {
            haveObj.SetActive(false);
            haveNoObj.SetActive(true);
            UIControlUtil.SetLabelText(obj, "PlayerName", Localization.Get("AutoFiht_ToInvite"));
        }
    }

    /// <summary>
    /// Only the leader can start matching; clicks from other members send nothing.
    /// </summary>
    private void OnStartMatchingClick()
    {
        if (!IsMeIsLeader)
        {
            return;
        }
        Arena3v3BeginMatchClientCmd cmd = new Arena3v3BeginMatchClientCmd();
        Network.Message.SendCommand(ClientCmdFirstNumber.BATTLEFIELD_CLIENTCMD, battlefield_command.ARENA_3V3_BEGIN_MATCH_CLIENTCMD_C, cmd);
    }

    /// <summary>
    /// Handles the server's match-started reply for every team member. It marks the arena as the
    /// panel to reopen in town, shows the matching strip, restarts the wait timer, and labels the
    /// stop button as stop for the leader or leave for others.
    /// </summary>
    public void StartMatchingRet()
    {
        BackTownShowPanelUtil.PanelType = BackTownShowPanelType.ArenaThreePanel;
        if (!m_MathInfoObj.activeSelf)
        {
            m_MathInfoObj.SetActive(true);
            // Runs the label update once immediately so the strip does not show stale text until
            // the first tick.
            OnTimmer200ms();
        }
        m_StartMatchTime = Time.realtimeSinceStartup;
        // Removing before adding means a repeated reply leaves a single timer registration.
        TSingletonX<UtilGlobalTimer>.Me.RemoveTimer(OnTimmer200ms);
        TSingletonX<UtilGlobalTimer>.Me.AddTimer(0.2f, OnTimmer200ms);
        if (IsMeIsLeader)
        {
            // Only the leader posts a random auto-talk line (group 3) to the world chat channel,
            // if one is found.
            AutoTalk talk = RCD.RandAutoTalk(3);
            if (talk != null)
            {
                TSingleton<ChatManager>.Me.SetCurChatChannel(CHAT_CHANNEL.CC_WORLD);
                TSingleton<ChatManager>.Me.ChatMessageAccept(talk.Content);
            }
            UIControlUtil.SetLabelText(m_MathInfoObj, "StopLabel", Localization.Get("ArenaThree_Stop"));
        }
        else
        {
            UIControlUtil.SetLabelText(m_MathInfoObj, "StopLabel", Localization.Get("ArenaThree_Leave"));
        }
    }

    /// <summary>
    /// After the server creates the team, the local player is written into slot 0 as leader. The
    /// name is copied as UTF-8 bytes truncated to 32, and the Role is stored as a number in icon.
    /// </summary>
    public void RetArena3v3CreateTeam()
    {
        Arena3v3TeamClientCmd teamInfo = ArenaPanel.Me.m_3v3TeamInfo;
        if (null == teamInfo)
        {
            return;
        }
        EntityBaseComponent baseProperty = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
        if (null != baseProperty)
        {
            byte[] bytes = Utf8Util.Bytes(baseProperty.GetValueT<string>("EntityName", string.Empty));
            System.Array.Copy(bytes, teamInfo.info[0].name, Mathf.Min(bytes.Length, 32));
            teamInfo.info[0].level = baseProperty.GetValueT<uint>("Level", 0);
            teamInfo.info[0].power = baseProperty.GetValueT<uint>("Power", 0);
            teamInfo.info[0].icon = (uint)baseProperty.GetValueT<Role>("Role", Role.Role_Num);
        }
        ResetTeamData();
    }

    /// <summary>
    /// Shows the seconds since m_StartMatchTime, rounded to the nearest whole second; for example,
    /// 12.6 s shows as 13.
    /// </summary>
    public void OnTimmer200ms()
    {
        float time = Time.realtimeSinceStartup - this.m_StartMatchTime;
        string timeStr = Localization.Get("ArenaThree_Time");
        timeStr = string.Format(timeStr, Mathf.RoundToInt(time));
        UIControlUtil.SetLabelText(m_MathInfoObj, "WaitTime", timeStr);
    }

    /// <summary>
    /// Clears the reopen-in-town marker only if it points at this panel. The leader then ends
    /// matchmaking, while any other member leaves the team named by the 32-byte name in slot 0.
    /// </summary>
    private void StopMatchingClick()
    {
        if (BackTownShowPanelType.ArenaThreePanel == BackTownShowPanelUtil.PanelType)
        {
            BackTownShowPanelUtil.PanelType = BackTownShowPanelType.None;
        }
        if (IsMeIsLeader)
        {
            Arena3v3EndMatchClientCmd cmd = new Arena3v3EndMatchClientCmd();
            Network.Message.SendCommand(ClientCmdFirstNumber.BATTLEFIELD_CLIENTCMD, battlefield_command.ARENA_3V3_END_MATCH_CLIENTCMD_C, cmd);
        }
        else
        {
            Arena3v3TeamClientCmd teamInfo = ArenaPanel.Me.m_3v3TeamInfo;
            if (null == teamInfo)
            {
                return;
            }
            Arena3v3LeaveTeamClientCmd cmd = new Arena3v3LeaveTeamClientCmd();
            System.Array.Copy(teamInfo.info[0].name, cmd.host_name, 32);
            Network.Message.SendCommand(ClientCmdFirstNumber.BATTLEFIELD_CLIENTCMD, battlefield_command.ARENA_3V3_LEAVE_TEAM_CLIENTCMD_C, cmd);
        }
    }

    /// <summary>
    /// Applies the stop reply: clears the reopen marker if it points here, stops the wait timer and
    /// hides the matching strip.
    /// </summary>
    public void OnStopMatchingRet()
    {
        if (BackTownShowPanelType.ArenaThreePanel == BackTownShowPanelUtil.PanelType)
        {
            BackTownShowPanelUtil.PanelType = BackTownShowPanelType.None;
        }
        TSingletonX<UtilGlobalTimer>.Me.RemoveTimer(OnTimmer200ms);
        if (null != m_MathInfoObj)
        {
            m_MathInfoObj.SetActive(false);
        }
    }

    /// <summary>
    /// At the end of a 3v3 round, the leader dismisses the team and any other member leaves it,
    /// using the slot 0 name as host name.
    /// </summary>
    public void FinishArenaThree()
    {
        if (IsMeIsLeader)
        {
            Arena3v3DismissTeamClientCmd cmd = new Arena3v3DismissTeamClientCmd();
            Network.Message.SendCommand(ClientCmdFirstNumber.BATTLEFIELD_CLIENTCMD, battlefield_command.ARENA_3V3_DISMISS_TEAM_CLIENTCMD_C, cmd);
        }
        else
        {
            Arena3v3TeamClientCmd teamInfo = ArenaPanel.Me.m_3v3TeamInfo;
            if (null == teamInfo)
            {
                return;
            }
            Arena3v3LeaveTeamClientCmd cmd = new Arena3v3LeaveTeamClientCmd();
            System.Array.Copy(teamInfo.info[0].name, cmd.host_name, 32);
            Network.Message.SendCommand(ClientCmdFirstNumber.BATTLEFIELD_CLIENTCMD, battlefield_command.ARENA_3V3_LEAVE_TEAM_CLIENTCMD_C, cmd);
        }
    }

    /// <summary>
    /// Opens the invite picker restricted by the 3v3 open level from config, or 0 when the config
    /// is missing, and routes the choice to InvitePlayerCallBack.
    /// </summary>
    void ToInvitePlayerClick()
    {
        Some some = RCD.Some();
        uint Level = 0;
        if (null != some)
        {
            Level = some.ArenaThreeOpenLevel;
        }
        InvitePlayerPanel.Me.ToInvitePlayer(InvitePlayerCallBack, Level);
    }

    public void InvitePlayerCallBack(uint id, string name)
    {
        // An id of 0 sends nothing.
        if (id == 0)
        {
            return;
        }
        Arena3v3InviteClientCmd cmd = new Arena3v3InviteClientCmd();
        cmd.name_str = name;
        Network.Message.SendCommand(ClientCmdFirstNumber.BATTLEFIELD_CLIENTCMD, battlefield_command.ARENA_3V3_INVITE_CLIENTCMD_C, cmd);
    }

    /// <summary>
    /// When the local player is the one who left and the panel is visible, the slots are reset and
    /// a new solo team is requested. When someone else left, the slots are compacted so occupied
    /// slots stay contiguous, then the cards are redrawn.
    /// </summary>
    public void RetArena3v3LeaveTeam(RetArena3v3LeaveTeamClientCmd cmd)
    {
        string EntityName = string.Empty;
        EntityBaseComponent baseProperty = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
        if (null != baseProperty)
        {
            EntityName = baseProperty.GetValueT<string>("EntityName", string.Empty);
        }
        bool bMe = (cmd.name_str == EntityName);
        if (bMe)
        {
            if (gameObject.activeInHierarchy)
            {
                ResetPanelData();
                Arena3v3CreateTeamClientCmd createCmd = new Arena3v3CreateTeamClientCmd();
                Network.Message.SendCommand(ClientCmdFirstNumber.BATTLEFIELD_CLIENTCMD, battlefield_command.ARENA_3V3_CREATE_TEAM_CLIENTCMD_C, createCmd);
            }
        }
        else
        {
            Arena3v3TeamClientCmd teamInfo = ArenaPanel.Me.m_3v3TeamInfo;
            if (null == teamInfo)
            {
                return;
            }
            // If the last member left, only its name is cleared, which is enough for the slot to
            // read as empty. If the middle member left, the last member's icon, power, level and
            // name move up one slot and the last slot is emptied. Other cases change nothing.
            if (teamInfo.info[MaxTeammateNum - 1].name_str == cmd.name_str)
            {
                System.Array.Clear(teamInfo.info[MaxTeammateNum - 1].name, 0, 32);
            }
            else if (teamInfo.info[MaxTeammateNum - 2].name_str == cmd.name_str)
            {
                teamInfo.info[MaxTeammateNum - 2].icon = teamInfo.info[MaxTeammateNum - 1].icon;
                teamInfo.info[MaxTeammateNum - 2].power = teamInfo.info[MaxTeammateNum - 1].power;
                teamInfo.info[MaxTeammateNum - 2].level = teamInfo.info[MaxTeammateNum - 1].level;
                System.Array.Copy(teamInfo.info[MaxTeammateNum - 1].name, teamInfo.info[MaxTeammateNum - 2].name, 32);
                System.Array.Clear(teamInfo.info[MaxTeammateNum - 1].name, 0, 32);
            }
        }
        ResetTeamData();
    }

    /// <summary>
    /// Hides this sub-panel, returns the arena panel to its list if it exists, and posts a red
    /// system chat line saying the team was dismissed.
    /// </summary>
    public void RetArena3v3DismissTeam()
    {
        gameObject.SetActive(false);
        if (null != ArenaPanel.Me)
        {
            ArenaPanel.Me.ShowArenaList();
        }
        string mystr = Localization.Get("ArenaThree_TeamDismiss");
        TSingleton<ChatManager>.Me.AddSystemChannelMessage(ColorStringUtil.Red + mystr);
    }

    /// <summary>
    /// Stores the counts and shows the remaining entries; for example, total 5 and used 2 shows 3.
    /// An empty slot 0 means there is no team yet, so the panel is reset and a team is requested;
    /// otherwise the existing cards are redrawn.
    /// </summary>
    public void RetArena3v3Info(RetArena3v3InfoClientCmd cmd)
    {
        m_totaltimes = cmd.total_times;
        m_usedtimes = cmd.used_times;
        string timesStr = Localization.Get("ArenaThree_Times");
        timesStr = string.Format(timesStr, Last3V3Times);
        UIControlUtil.SetLabelText(gameObject, "LeftCount", timesStr);
        Arena3v3TeamClientCmd teamInfo = ArenaPanel.Me.m_3v3TeamInfo;
        if (null != teamInfo && string.IsNullOrEmpty(teamInfo.info[0].name_str))
        {
            ResetPanelData();
            Arena3v3CreateTeamClientCmd cmd1 = new Arena3v3CreateTeamClientCmd();
            Network.Message.SendCommand(ClientCmdFirstNumber.BATTLEFIELD_CLIENTCMD, battlefield_command.ARENA_3V3_CREATE_TEAM_CLIENTCMD_C, cmd1);
        }
        else
        {
            ResetTeamData();
        }
    }
}
