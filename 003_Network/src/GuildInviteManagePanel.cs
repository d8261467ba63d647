/*
 * Shows the player's pending invitations as a scrollable list of rows and answers each one by
 * sending a reply command to the server. The constructor subscribes to the invite store's static
 * events and to the login event, and OnPanelDetach removes those subscriptions. When the panel is
 * shown, or while it is visible and the store reports an added or updated invite, CreateGrids
 * rebuilds every row by cloning one hidden template per invite type under a shared parent. Each
 * row object is mapped to its invite in m_InviteDic. A button handler uses that map to find the
 * invite from the clicked button's parent, remove the row and the invite together, and send the
 * reply. While the panel is hidden, changes only update the invite count icon on the top-depth
 * panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Protocol;
using Network;

class GuildInviteManagePanel : PanelBase
{
    //===================================================================================
    // 单例引用
    //===================================================================================
    public static GuildInviteManagePanel Me;

    //===================================================================================
    // 界面数据变量
    //===================================================================================
    GameObject m_GuildInviteGridObj = null;
    /// <summary>
    /// Hidden row templates, one per invite type, with the guild template in the field above.
    /// _CreateOneGrid clones one of them under m_InviteParentObj and activates the copy, leaving
    /// the template itself untouched.
    /// </summary>
    GameObject m_AdventInviteGridObj = null;
    GameObject m_FriendInviteGridObj = null;
    GameObject m_ArenaThreeInviteGridObj = null;
    GameObject m_SoloGridObj = null;
    /// <summary>
    /// Container that holds the cloned rows. It is emptied on every rebuild and on relogin, and
    /// ResetPosition lays out its UITable.
    /// </summary>
    GameObject m_InviteParentObj = null;
    /// <summary>
    /// Maps each live row object to the invite it displays. Keys are added in _CreateOneGrid and
    /// looked up by DeleteInviteEventAndGrid through the clicked button's parent, so accept and
    /// refuse buttons must sit directly under the row root.
    /// </summary>
    Dictionary<GameObject, InvitaEvent> m_InviteDic = new Dictionary<GameObject, InvitaEvent>();

    /// <summary>
    /// 初始化界面对象
    /// </summary>
    protected override void OnPanelAttach()
    {
        // These flags are assigned before base.OnPanelAttach runs.
        IsNeedAdjustPanelDepth = true;
        IsNeedClearVisiblePanelStack = false;
        IsNeedShowPlayerCurrency = false;
      
        base.OnPanelAttach();

        // Templates and the row container are resolved by child name once, at attach, and every
        // later rebuild reuses these references.
        m_GuildInviteGridObj = CoreUtility.findGameObject(this.gameObject, "GuildInviteGrid");
        m_AdventInviteGridObj = CoreUtility.findGameObject(this.gameObject, "AdventInviteGrid");
        m_FriendInviteGridObj = CoreUtility.findGameObject(this.gameObject, "FriendInviteGrid");
        m_ArenaThreeInviteGridObj = CoreUtility.findGameObject(this.gameObject, "ArenaThreeGrid");
        m_SoloGridObj = CoreUtility.findGameObject(this.gameObject, "SoloGrid");
        m_InviteParentObj = CoreUtility.findGameObject(this.gameObject, "MemberParent");
    }

    /// <summary>
    /// Runs on the LoginHandler_Enter global event registered in the constructor. The invite icon
    /// is zeroed first, even when the panel object no longer exists.
    /// </summary>
    private void PlayerRelogin(System.Object arg)
    {
         if (TopDepthPanel.Me != null)
        {
            TopDepthPanel.Me.ShowGuildInviteIcon(0);
        }
        //断线重连把之前的邀请移掉
        if (null == gameObject)
        {
            return;
        }
        CoreUtility.DestroyAllChildrenImmediate(m_InviteParentObj);
    }
    /// <summary>
    /// 显示界面
    /// </summary>
    public override void ShowPanel()
    {
        // Rows are rebuilt on every show, so the list reflects the invite store at that moment
        // rather than rows kept from earlier.
        base.ShowPanel();

        // A destroyed Unity object compares equal to null, so this stops a rebuild on a panel
        // whose object is gone.
        if (null == gameObject)
        {
            return;
        }
        CreateGrids();
    }

    protected override void OnPanelDetach()
    {
        // Undoes the subscriptions made in the constructor. The global event singleton is checked
        // first because it may be null at this point.
        base.OnPanelDetach();
        MainPlayerInviteComponent.On_AddInvite -= this.On_AddInvite;
        MainPlayerInviteComponent.On_UpdateInvite -= this.On_UpdateInvite;
        MainPlayerInviteComponent.On_InviteList -= this.On_InviteList;
        if (null != TSingletonX<UtilGlobalEvent>.Me)
        {
            TSingletonX<UtilGlobalEvent>.Me.UnregisterEvent(GlobalEvent.LoginHandler_Enter, PlayerRelogin);
        }
    }

    /// <summary>
    /// Registers this instance as Me and subscribes to the store's add, update and list events and
    /// to the login event. These subscriptions stay until OnPanelDetach removes them.
    /// </summary>
    public GuildInviteManagePanel() 
    {
        Me = this;

        MainPlayerInviteComponent.On_AddInvite += this.On_AddInvite;
        MainPlayerInviteComponent.On_UpdateInvite += this.On_UpdateInvite;
        MainPlayerInviteComponent.On_InviteList += this.On_InviteList;
        TSingletonX<UtilGlobalEvent>.Me.RegisterEvent(GlobalEvent.LoginHandler_Enter, PlayerRelogin); 
    }

    /// <summary>
    /// Small head sprite names indexed by param2. The row setters clamp the index to 1 or 2, so
    /// they never read entry 0.
    /// </summary>
    public string[] m_RoleIconSmall = new string[]{
        "",
        "head_warrior_01",
        "head_mage_01",
    };

    /// <summary>
    /// While hidden, a new invite only refreshes the count icon on the top-depth panel, guarded by
    /// a HUDPanel check. While visible, the whole list is rebuilt.
    /// </summary>
    public void On_AddInvite(InvitaEvent et)
    {
        if (this.visible == false)
        {
            if (MainPlayerInviteComponent.InviteCount > 0)
            {
                if (HUDPanel.Me != null)
                {
                    TopDepthPanel.Me.ShowGuildInviteIcon(MainPlayerInviteComponent.InviteCount);                   
                }
            }
            return;
        }
        CreateGrids();
    }
    /// <summary>
    /// Updates that arrive while hidden are ignored, because the next ShowPanel rebuilds from the
    /// store anyway.
    /// </summary>
    public void On_UpdateInvite(InvitaEvent et)
    {
        if (this.visible == false)
        {
            return;
        }
        CreateGrids();
    }
    /// <summary>
    /// Called when the store delivers its invite list. It only sets the icon to the current count,
    /// whether or not the panel is visible.
    /// </summary>
    public void On_InviteList()
    {
        if (HUDPanel.Me != null)
        {
            TopDepthPanel.Me.ShowGuildInviteIcon(MainPlayerInviteComponent.InviteCount);   
        }
    }

    /// <summary>
    /// Rebuilds the list from scratch. It destroys every existing row, then creates one row for
    /// each non-null invite that GetEventAtIndex returns for indices 0 to InviteCount-1, and lays
    /// out the table once at the end. With a count of 0 or less the container is left empty and no
    /// layout pass runs.
    /// </summary>
    public void CreateGrids()
    {
        if (null == gameObject)
        {
            return;
        }
        CoreUtility.DestroyAllChildrenImmediate(m_InviteParentObj);
        int cnt = MainPlayerInviteComponent.InviteCount;

        if (cnt <= 0)
        {
            return;
        }

        for (int i = 0; i < cnt; ++i)
        {
            InvitaEvent et = MainPlayerInviteComponent.GetEventAtIndex(i);
            if (null == et)
            {
                continue;
            }
            _CreateOneGrid(et);
        }

        ResetPosition(m_InviteParentObj);
    }

    /// <summary>
    /// Chooses a template by et.type: 0 guild, 1 advent, 2 friend, 3 three-player arena, 4 solo.
    /// Any other type creates nothing and adds no map entry. For example, an invite with type 2
    /// clones the friend template, activates the copy and fills it through _SetFriendGridData.
    /// </summary>
    private void _CreateOneGrid(InvitaEvent et)
    {
        GameObject newGrid = null;

        if (0 == et.type)
        {
            newGrid = NGUITools.AddChild(m_InviteParentObj, m_GuildInviteGridObj);
            if (null != newGrid)
            {
                newGrid.SetActive(true);
                _SetGuildGridData(newGrid, et);
            }
        }
        else if (1 == et.type)
        {
            newGrid = NGUITools.AddChild(m_InviteParentObj, m_AdventInviteGridObj);
            if (null != newGrid)
            {
                newGrid.SetActive(true);
                _SetAdventGridData(newGrid, et);
            }
        }
        else if (2 == et.type)
        {
            newGrid = NGUITools.AddChild(m_InviteParentObj, m_FriendInviteGridObj);
            if (null != newGrid)
            {
                newGrid.SetActive(true);
                _SetFriendGridData(newGrid, et);
            }
        }
        else if (3 == et.type)
        {
            newGrid = NGUITools.AddChild(m_InviteParentObj, m_ArenaThreeInviteGridObj);
            if (null != newGrid)
            {
                newGrid.SetActive(true);
                _SetArenaThreeGridData(newGrid, et);
            }
        }
        else if (4 == et.type)
        {
            newGrid = NGUITools.AddChild(m_InviteParentObj, m_SoloGridObj);
            if (null != newGrid)
            {
                newGrid.SetActive(true);
                _SetSoloGridData(newGrid, et);
            }
        }

        if (null != newGrid)
        {
            // Only rows that were actually created are registered, so each key maps to a row built
            // from et.
            m_InviteDic.Add(newGrid, et);
        }
    }

    private void _SetGuildGridData(GameObject obj, InvitaEvent info)
    {
        // Guild rows use name1_str as the inviter, name2_str as the guild name, param3 as the
        // level and param1 as the grade for the icon.
        UIControlUtil.SetLabelText(obj, "PlayerName", info.name1_str);
        UIControlUtil.SetLabelText(obj, "GuildName", info.name2_str);
        UIControlUtil.SetLabelText(obj, "Level", info.param3.ToString());

        UISprite sp = CoreUtility.findGameObjectComponent<UISprite>(obj, "Icon");
        if (null != sp)
        {
            Int32 grade = (Int32)info.param1;
            // Grades outside 0 to 6 fall back to 0. For example, param1 = 9 shows the grade-0
            // icon.
            if (grade < 0 || grade >= 7)
            {
                grade = 0;
            }
            sp.spriteName = GuildIcon.GetGuildIcon(grade);

            sp.MakePixelPerfect();
        }
    }

    private void _SetAdventGridData(GameObject obj, InvitaEvent info)
    {
        // param2 serves as the instance id for the name lookup (cast to ushort) and, below, as the
        // icon index as well.
        InstanceEntry instance = RCD.InstanceEntry((ushort)info.param2);
        string instanceName = instance != null ? instance.Name : string.Empty;
        UIControlUtil.SetLabelText(obj, "PlayerName", info.name1_str);
        UIControlUtil.SetLabelText(obj, "InstanceName", instanceName);
        UIControlUtil.SetLabelText(obj, "Level", info.param3.ToString());
        UISprite sp = CoreUtility.findGameObjectComponent<UISprite>(obj, "Icon");
        if (null != sp)
        {
            int icon_index = (int)info.param2;
            // Any value other than 1 or 2 falls back to 1. For example, param2 = 5 uses
            // head_warrior_01.
            if (icon_index < 1 || icon_index > 2)
            {
                icon_index = 1;
            }

            sp.spriteName = m_RoleIconSmall[icon_index];
            sp.MakePixelPerfect();          
        }
        // The extra tip is shown when the team instance's BitIndex bit is set in got_prise_flag of
        // the prepare panel's left-count data. An unknown instance or a missing team entry clears
        // the tip instead.
        TeamInstance teamInstance = instance != null ? RCD.SelectDic<int, TeamInstance>((int)instance.Id) : null;
        if (teamInstance != null && MathTools.has_bit(MulPlayerPreparePanel.Me.TeamInstanceLeftCount.got_prise_flag, teamInstance.BitIndex))
        {
            CoreUtility.findGameObjectComponent<UILabel>(obj, "ExtraTips").text = "[C32900]" + Localization.Get("MulInstance_InviteNoAwardTips");
        }
        else
        {
            CoreUtility.findGameObjectComponent<UILabel>(obj, "ExtraTips").text = "";
        }
    }


    /// <summary>
    /// Arena, solo and friend rows fill the same fields: name1_str, the level from param3, and a
    /// head sprite from param2 clamped to 1 or 2.
    /// </summary>
    private void _SetArenaThreeGridData(GameObject obj, InvitaEvent info)
    {
        UIControlUtil.SetLabelText(obj, "PlayerName", info.name1_str);
        UIControlUtil.SetLabelText(obj, "Level", info.param3.ToString());
        UISprite sp = CoreUtility.findGameObjectComponent<UISprite>(obj, "Icon");
        if (null != sp)
        {
            int icon_index = (int)info.param2;
            if (icon_index < 1 || icon_index > 2)
            {
                icon_index = 1;
            }

            sp.spriteName = m_RoleIconSmall[icon_index];
            sp.MakePixelPerfect();
        }

    }

    private void _SetSoloGridData(GameObject obj, InvitaEvent info)
    {
        UIControlUtil.SetLabelText(obj, "PlayerName", info.name1_str);
        UIControlUtil.SetLabelText(obj, "Level", info.param3.ToString());
        UISprite sp = CoreUtility.findGameObjectComponent<UISprite>(obj, "Icon");
        if (null != sp)
        {
            int icon_index = (int)info.param2;
            if (icon_index < 1 || icon_index > 2)
            {
                icon_index = 1;
            }

            sp.spriteName = m_RoleIconSmall[icon_index];
            sp.MakePixelPerfect();
        }

    }
    /// <summary>
    /// Accepting a three-player arena invite always replies with invite_id from param1. ok starts
    /// at 1 but is forced to 0, with a broadcast message, if the player is already in a multiplayer
    /// house or already has a 3v3 team, so the server still gets an answer. If both conditions
    /// hold, two messages are broadcast.
    /// </summary>
    void AccpetAreanThreeInviteBtnClick(GameObject obj)
    {
        InvitaEvent et = DeleteInviteEventAndGrid(obj);

        ClientResInviteArena3v3ClientCmd cmd = new ClientResInviteArena3v3ClientCmd();
        cmd.invite_id = et.param1;

        cmd.ok = 1;
        if (MulPlayerPreparePanel.Me.CurrentHouse != null)
        {
            cmd.ok = 0;
            BroadcastPanel.Me.AddBroadcastText("[C9AC80]" + Localization.Get("MulPlayerPreparePanel_InHouseRefuseInvite"));
        }
        if (ArenaPanel.Me.m_3v3TeamInfo != null)
        {
            cmd.ok = 0;
            BroadcastPanel.Me.AddBroadcastText("[C9AC80]" + Localization.Get("ArenaPanelThred_InHouseRefuseInvite"));
        }
        Network.Message.SendCommand(ClientCmdFirstNumber.BATTLEFIELD_CLIENTCMD, battlefield_command.CLIENT_RES_INVITE_ARENA_3V3_CLIENT_CMD_C, cmd);
    }
    /// <summary>
    /// A refusal sends the same command with ok fixed at 0.
    /// </summary>
    void RefuseAreanThreeInviteBtnClick(GameObject obj)
    {
        InvitaEvent et = DeleteInviteEventAndGrid(obj);

        ClientResInviteArena3v3ClientCmd cmd = new ClientResInviteArena3v3ClientCmd();
        cmd.invite_id = et.param1;

        cmd.ok = 0;

        Network.Message.SendCommand(ClientCmdFirstNumber.BATTLEFIELD_CLIENTCMD, battlefield_command.CLIENT_RES_INVITE_ARENA_3V3_CLIENT_CMD_C, cmd);
    }

    private void _SetFriendGridData(GameObject obj, InvitaEvent info)
    {
        UIControlUtil.SetLabelText(obj, "PlayerName", info.name1_str);
        UIControlUtil.SetLabelText(obj, "Level", info.param3.ToString());
        UISprite sp = CoreUtility.findGameObjectComponent<UISprite>(obj, "Icon");
        if (null != sp)
        {
            int icon_index = (int)info.param2;
            if (icon_index < 1 || icon_index > 2)
            {
                icon_index = 1;
            }

            sp.spriteName = m_RoleIconSmall[icon_index];
            sp.MakePixelPerfect();
        }

    }

    /// <summary>
    /// Shared by every button handler, this expects the button's parent to be a row root registered
    /// in m_InviteDic. It destroys the row, lays out the table again and removes the invite from
    /// the store. Once the store count reaches 0 while HUDPanel exists, it zeroes the icon and
    /// closes the panel. It returns null when the parent is missing or not registered.
    /// </summary>
    private InvitaEvent DeleteInviteEventAndGrid(GameObject obj)
    {
        GameObject clickObj = obj.transform.parent.gameObject;
        if (null == clickObj)
        {
            return null;
        }

        InvitaEvent et = null;
        if (false == m_InviteDic.TryGetValue(clickObj, out et))
        {
            return null;
        }

        //删除UI
        NGUITools.Destroy(clickObj);
        ResetPosition(m_InviteParentObj);
        // The invite must leave the store before the count check below, so that removing the last
        // one brings InviteCount to 0.
        MainPlayerInviteComponent.DeleteInvite(et);

        if (HUDPanel.Me != null && MainPlayerInviteComponent.InviteCount == 0)
        {
            TopDepthPanel.Me.ShowGuildInviteIcon(0);
            this.ClosePanel();
        }


        return et;
    }

    /// <summary>
    /// Guild replies send flag 1, guild_id from param2, player_id 0 and the inviter's name.
    /// Accepting uses ok = 1.
    /// </summary>
    void AccpetGuildInviteBtnClick(GameObject obj)
    {
        InvitaEvent et = DeleteInviteEventAndGrid(obj);

        ClientResGuildClientCmd cmd = new ClientResGuildClientCmd();
        cmd.flag = 1;
        cmd.ok = 1;
        cmd.guild_id = et.param2;
        cmd.player_id = 0;
        cmd.SetPlayerName(et.name1_str);
        Network.Message.SendCommand(ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.CLINET_RES_GUILD_CLIENTCMD_C, cmd);
    }

    /// <summary>
    /// Refusing differs from accepting only in ok = 3.
    /// </summary>
    void RefuseGuildInviteBtnClick(GameObject obj)
    {
        InvitaEvent et = DeleteInviteEventAndGrid(obj);

        ClientResGuildClientCmd cmd = new ClientResGuildClientCmd();
        cmd.flag = 1;
        cmd.ok = 3;
        cmd.guild_id = et.param2;
        cmd.player_id = 0;
        cmd.SetPlayerName(et.name1_str);
        Network.Message.SendCommand(ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.CLINET_RES_GUILD_CLIENTCMD_C, cmd);
    }

    /// <summary>
    /// The row is removed before the checks, so an invite rejected because the player is in a house
    /// or a 3v3 team is gone and no command is sent. Otherwise the handler opens the prepare panel,
    /// asks to join house param1 and closes this panel.
    /// </summary>
    void AccpetAdventInviteBtnClick(GameObject obj)
    {
        InvitaEvent et = DeleteInviteEventAndGrid(obj);
        if (MulPlayerPreparePanel.Me.CurrentHouse != null)
        {
            BroadcastPanel.Me.AddBroadcastText("[C9AC80]" + Localization.Get("MulPlayerPreparePanel_InHouseRefuseInvite"));
            return;
        }
        if (ArenaPanel.Me.m_3v3TeamInfo != null)
        {
            BroadcastPanel.Me.AddBroadcastText("[C9AC80]" + Localization.Get("ArenaPanelThred_InHouseRefuseInvite"));
            return;
        }
        if (MulPlayerPreparePanel.Me != null)
        {
            MulPlayerPreparePanel.Me.ShowPanel();
        }
        
        RequestJoinInstHouseClientCmd cmd = new RequestJoinInstHouseClientCmd();
        cmd.house_id = et.param1;
        Network.Message.SendCommand(ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.REQUEST_JOIN_INST_HOUSE_CLIENT_C, cmd);

        ClosePanel();
    }

    /// <summary>
    /// Refusing an advent invite only drops it locally; no command is sent.
    /// </summary>
    void RefuseAdventInviteBtnClick(GameObject obj)
    {
        DeleteInviteEventAndGrid(obj);
    }

    /// <summary>
    /// Accepting a friend invite replies with invite_id from param1 and ok = 1.
    /// </summary>
    void AccpetFriendInviteBtnClick(GameObject obj)
    {
        InvitaEvent et = DeleteInviteEventAndGrid(obj);

        ClientResInviteAddFriendClientCmd cmd = new ClientResInviteAddFriendClientCmd();
        cmd.invite_id = et.param1;
        cmd.ok = 1;

        Network.Message.SendCommand(ClientCmdFirstNumber.FRIEND_CLIENTCMD, friend_command.CLIENT_RES_INVITE_ADD_FRIEND_CLIENT_CMD_C, cmd);
    }

    /// <summary>
    /// Refusing a friend invite only drops it locally; no command is sent.
    /// </summary>
    void RefuseFriendInviteBtnClick(GameObject obj)
    {
        DeleteInviteEventAndGrid(obj);
    }

    /// <summary>
    /// Accepting a solo invite sends param1 as char_id.
    /// </summary>
    void AcceptSoloBtnClick(GameObject obj)
    {
        InvitaEvent et = DeleteInviteEventAndGrid(obj);

        AcceptSoloClientCmd cmd = new AcceptSoloClientCmd();
        cmd.char_id = et.param1;

        Network.Message.SendCommand(ClientCmdFirstNumber.FRIEND_CLIENTCMD, friend_command.ACCEPT_SOLO_CLIENTCMD_C, cmd);
    }

    void RefuseSoloBtnClick(GameObject obj)
    {
    }

    /// <summary>
    /// Lays out the rows through the container's UITable and, if the table sits inside a
    /// UIScrollView, resets the scroll view so it matches the new content.
    /// </summary>
    void ResetPosition(GameObject tableObj)
    {
        if (null == tableObj)
        {
            return;
        }

        UITable table = tableObj.GetComponent<UITable>();
        if (table)
        {
            table.Reposition();

            UIScrollView scrollView = tableObj.GetComponentInParent<UIScrollView>();
            if (scrollView)
            {
                scrollView.ResetPosition();
            }
        }
    }
}
