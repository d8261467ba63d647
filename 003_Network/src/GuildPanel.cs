/*
 * Runs the guild window: it builds its sub-panels, decides which one to show, and routes guild
 * network results to them. When the panel attaches, it finds each named child object, adds the
 * matching sub-panel component and sets that component's Parent to this panel. ShowPanel checks
 * the player's level, then SetPanelEnableByGuild shows either the have-guild or the no-guild view,
 * based on GuildManager's stored guild info. The public handlers cache the last command where a
 * field exists, then forward it to one sub-panel. Most of them return early while gameObject is
 * null. RequireMemberData sends its requests once per login, using m_NeedPlayerInfo, which the
 * relogin event sets again.
 */
using UnityEngine;

/// <summary>
/// 工会面板
/// </summary>

class GuildPanel : PanelBase
{
    /// <summary>
    /// Records which view was chosen. The shown code assigns only None, NoGuild and HaveGuild.
    /// </summary>
    private enum ShowPanelType
    {
        ShowPanelType_None = 0,
        ShowPanelType_Create,
        ShowPanelType_Find,
        ShowPanelType_GuildApply,
        ShowPanelType_GuildLog,
        ShowPanelType_GuildOperate,
        ShowPanelType_HaveGuild,
        ShowPanelType_Invite,
        ShowPanelType_Job,
        ShowPanelType_NoGuild,
    }

    /// <summary>
    /// Stored by OnRetGuildInstanceCount before the gameObject check, so the last count is kept
    /// even when the panel is not built.
    /// </summary>
    public RetGuildInstanceCountCmd guildInsCount;
    public GuildInfoClientCmd myGuildInfo = null;
    public RetGuildRequestListCmd guildRequistInfo = null;
    public RetGuildLogCmd guildLogInfo = null;
    /// <summary>
    /// Uses the apply sub-panel's own answer once that sub-panel exists. Otherwise it uses the
    /// cached request list: num 3 gives true, and no list or num 0 gives false.
    /// </summary>
    public bool HaveApply
    {
        get
        {
            if (null != applyGuild)
            {
                return applyGuild.HaveApply;
            }
            return guildRequistInfo != null && guildRequistInfo.num > 0;
        }
    }
    /// <summary>
    /// 副会长人数
    /// </summary>
    public ushort SubLeaderNum
    {
        get
        {
            // Returns 0 until both the panel object and the have-guild sub-panel exist.
            if (null == gameObject || haveGuild == null)
            {
                return 0;
            }

            return haveGuild.SubLeaderNum;
        }
    }

    /// <summary>
    /// 官员人数
    /// </summary>
    public ushort OffcerNum
    {
        get
        {
            // Same guard as SubLeaderNum: 0 is returned before the sub-panel exists.
            if (null == gameObject || haveGuild == null)
            {
                return 0;
            }

            return haveGuild.OffcerNum;
        }
    }

    /// <summary>
    /// RequireMemberData clears this after sending, and OnPlayerReloginGuild sets it again, so
    /// member data is requested at most once per login.
    /// </summary>
    public bool m_NeedPlayerInfo = true;

    #region 属性

    private ShowPanelType m_ShowPanelType = ShowPanelType.ShowPanelType_None;


    #endregion 属性

    #region 界面元素

    /// <summary>
    /// 已拥有公会子界面
    /// </summary>
    private GuildSubPanel_HaveGuild haveGuild = null;

    /// <summary>
    /// 未加入公会子界面
    /// </summary>
    private GuildSubPanel_NoGuild haveNoGuild = null;

    /// <summary>
    /// 创建公会子界面
    /// </summary>
    private GuildSubPanel_Create createGuild = null;

    /// <summary>
    /// 邀请加入公会界面
    /// </summary>
    private GuildSubPanel_Invite inviteGuild = null;

    /// <summary>
    /// 修改公会信息界面
    /// </summary>
    private GuildSubPanel_GuildOperate operaGuild = null;

    /// <summary>
    /// 入会请求界面
    /// </summary>
    private GuildSubPanel_GuildApply applyGuild = null;

    /// <summary>
    /// 公会日志界面
    /// </summary>
    private GuildSubPanel_GuildLog logGuild = null;

    /// <summary>
    /// 查找公会子界面
    /// </summary>
    private GuildSubPanel_Find findGuild = null;

    /// <summary>
    /// 修改职务子界面
    /// </summary>
    private GuildSubPanel_Job jobGuild = null;

    #endregion 界面元素

    #region 实例变量

    private GameObject m_haveGuildObj = null;

    private GameObject m_haveNoGuildObj = null;

    private GameObject m_createGuildObj = null;

    private GameObject m_inviteGuildObj = null;

    private GameObject m_operaGuildObj = null;

    private GameObject m_applyGuildObj = null;

    private GameObject m_logGuildObj = null;

    private GameObject m_findGuildObj = null;

    private GameObject m_jobGuildObj = null;

    #endregion

    /// <summary>
    /// Indexed by the role byte passed to SetIconAndLevel, which limits the index to 1 or 2, so the
    /// empty slot 0 is never read there.
    /// </summary>
    public static string[] RoleIcon = new string[]
    {
        "",
        "head_warrior_01",
        "head_mage_01",
    };

    /// <summary>
    /// Uses the same indexing as RoleIcon.
    /// </summary>
    public static string[] RoleGrayIcon = new string[]
    {
        "",
        "head_warrior_02",
        "head_mage_02",
    };

    // static instance
    public static GuildPanel Me = null;

    //constructor
    public GuildPanel()
    {
        // Each constructed instance replaces the static Me, so the most recently constructed panel
        // is the one other code reaches.
        GuildPanel.Me = this;
    }

    /// <summary>
    /// 初始化
    /// </summary>
    protected override void OnPanelAttach()
    {
        // These flags are set before the base attach call, so they are already in place while it
        // runs.
        IsNeedAdjustPanelDepth = true;
        IsNeedCullColliderEvent = true;
        IsCoverPanelStack = true;
        IsNeedShowPlayerCurrency = true;
        base.OnPanelAttach();

        #region 创建子面板

        // 已有公会
        m_haveGuildObj = CoreUtility.findGameObject(this.gameObject, "GuildSubPanel_HaveGuild");
        // Each sub-panel is found by its child object name and then linked back through Parent.
        // All later sub-panel calls depend on this step having run.
        haveGuild = m_haveGuildObj.AddComponent<GuildSubPanel_HaveGuild>();
        haveGuild.Parent = this;
        
        // 无公会
        m_haveNoGuildObj = CoreUtility.findGameObject(this.gameObject, "GuildSubPanel_HaveNot");
        haveNoGuild = m_haveNoGuildObj.AddComponent<GuildSubPanel_NoGuild>();
        haveNoGuild.Parent = this;

        // 创建
        m_createGuildObj = CoreUtility.findGameObject(this.gameObject, "GuildSubPanel_Create");
        createGuild = m_createGuildObj.AddComponent<GuildSubPanel_Create>();
        createGuild.Parent = this;

        // 邀请
        m_inviteGuildObj = CoreUtility.findGameObject(this.gameObject, "GuildSubPanel_Invite");
        inviteGuild = m_inviteGuildObj.AddComponent<GuildSubPanel_Invite>();
        inviteGuild.Parent = this;

        // 管理
        m_operaGuildObj = CoreUtility.findGameObject(this.gameObject, "GuildSubPanel_GuildOperate");
        operaGuild = m_operaGuildObj.AddComponent<GuildSubPanel_GuildOperate>();
        operaGuild.Parent = this;

        // 入会请求
        m_applyGuildObj = CoreUtility.findGameObject(this.gameObject, "GuildSubPanel_GuildApply");
        applyGuild = m_applyGuildObj.AddComponent<GuildSubPanel_GuildApply>();
        applyGuild.Parent = this;

        // 日志
        m_logGuildObj = CoreUtility.findGameObject(this.gameObject, "GuildSubPanel_GuildLog");
        logGuild = m_logGuildObj.AddComponent<GuildSubPanel_GuildLog>();
        logGuild.Parent = this;

        // 查找
        m_findGuildObj = CoreUtility.findGameObject(this.gameObject, "GuildSubPanel_Find");
        findGuild = m_findGuildObj.AddComponent<GuildSubPanel_Find>();
        findGuild.Parent = this;

        // 职务管理
        m_jobGuildObj = CoreUtility.findGameObject(this.gameObject, "GuildSubPanel_Job");
        jobGuild = m_jobGuildObj.AddComponent<GuildSubPanel_Job>();
        jobGuild.Parent = this;

        #endregion 创建子面板

        #region 将网络创建的物体拆分为模块

        // Passing true includes inactive children, so item agents under hidden sub-panels are also
        // converted. Each agent gets a single UIItemGrid that copies its data from the agent.
        UIItemGridAgent[] itemAgentArray = this.gameObject.GetComponentsInChildren<UIItemGridAgent>(true);
        UIItemGrid item = null;
        foreach (UIItemGridAgent itemAgent in itemAgentArray)
        {
            item = itemAgent.gameObject.AttachUniqueComponent<UIItemGrid>();
            if (item)
            {
                item.CopyFromAgent();
            }
        }

        #endregion 将网络创建的物体拆分为模块

        #region 添加回调 
        // After each login, this sets the request flag again so the next RequireMemberData call
        // fetches fresh data.
        TSingletonX<UtilGlobalEvent>.Me.RegisterEvent(GlobalEvent.LoginHandler_Enter, OnPlayerReloginGuild);
        #endregion
    }

    #region 角色重登守护，增加数据请求次数

    public void OnPlayerReloginGuild(object arg)
    {
        // Only sets the flag; the requests are sent by RequireMemberData.
        m_NeedPlayerInfo = true;
    }

    public void RequireMemberData()
    {
        // Returns without sending if data was already requested since the last login.
        if (!m_NeedPlayerInfo)
        {
            return;
        }
        m_NeedPlayerInfo = false;

        // Requests guild info with gid 0, an empty name (first byte 0) and flag 4. The member list
        // request follows.
        RequestGuildInfoClientCmd cmd = new RequestGuildInfoClientCmd();
        cmd.gid = 0;
        cmd.guild_name[0] = 0;
        cmd.flag = 4;
        Network.Message.SendCommand(ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.REQUEST_GUILD_INFO_CLIENTCMD_C, cmd);

        RequestGuildMemberListClientCmd cmd2 = new RequestGuildMemberListClientCmd();
        Network.Message.SendCommand(ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.REQUEST_GUILD_MEMBER_LIST_CLIENTCMD_C, cmd2);

    }

    #endregion

    #region 外部接口

    /// <summary>
    /// 判断等级是否足够
    /// </summary>
    /// <param name="level"></param>
    /// <returns></returns>
    public static bool LevelEnoughForGuild(uint level)
    {
        // If guild parameter row 1 is missing, every level counts as too low. For example, with
        // MinLevel 20, level 19 returns false and level 20 returns true.
        GuildParam guildParam = RCD.GuildParam(1);
        if (guildParam == null)
        {
            return false;
        }
        if (level < guildParam.MinLevel)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// 隐藏所有子面板
    /// </summary>
    private void HideAllSubPanel()
    {
        // Does nothing if the panel object is gone, so it never touches the cached child objects
        // then.
        if (null == gameObject)
        {
            return;
        }

        // 先将所有子面板隐藏，然后根据公会状态进行显示
        m_haveGuildObj.SetActive(false);
        m_haveNoGuildObj.SetActive(false);
        m_createGuildObj.SetActive(false);
        m_inviteGuildObj.SetActive(false);
        m_operaGuildObj.SetActive(false);
        m_applyGuildObj.SetActive(false);
        m_logGuildObj.SetActive(false);
        m_findGuildObj.SetActive(false);
        m_jobGuildObj.SetActive(false);
    }

    public override void ShowPanel()
    {
        // 防止重复显示
        if (visible == true)
        {
            // When the panel is already visible, it is only raised to the top; the level check and
            // the view choice are not run again.
            this.BringMeToTop();
            return;
        }

        HideAllSubPanel();

        // 显示面板类型初始化
        m_ShowPanelType = ShowPanelType.ShowPanelType_None;

        // A missing parameter row ends the call after the sub-panels are hidden, so nothing is
        // shown.
        GuildParam guildParam = RCD.GuildParam(1);
        if (guildParam == null)
        {
            return;
        }

        #region 先判断玩家等级是否足够

        MainPlayerBaseComponent _BaseInfo = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();
        if (null == _BaseInfo)
        {
            return;
        }
        // A missing Level value reads as 0, which fails the level check unless MinLevel is 0.
        uint level = _BaseInfo.GetValueT<uint>("Level", 0U);
        if (!LevelEnoughForGuild(level))
        {
            string tips = Localization.Get("Guild_LevelNotEnough");
            if (guildParam != null)
            {
                // MinLevel fills the placeholder in the localized text.
                tips = string.Format(tips, guildParam.MinLevel);
            }
            // The bracketed hex prefix is NGUI color markup for the chat line.
            TSingleton<ChatManager>.Me.AddSystemChannelMessage("[C9AC80]" + tips);
            return;
        }

        #endregion 先判断玩家等级是否足够

        #region 显示公会面板

        // The base panel is shown only after the level check passes.
        base.ShowPanel();

        // 进行UI设置
        SetPanelEnableByGuild();

        #endregion 显示公会面板
    }

    /// <summary>
    /// 关闭UI
    /// </summary>
    public override void ClosePanel()
    {
        // The base close runs first; the sub-panel cleanup is skipped if the panel object is gone.
        base.ClosePanel();
        if (null == gameObject)
        {
            return;
        }

        haveGuild.CloseGuildMemberPanel();
        haveNoGuild.CloseNoGuildPanel();
    }

    /// <summary>
    /// 设置界面可见性
    /// </summary>
    private void SetPanelEnableByGuild()
    {
        HideAllSubPanel();

        // A null m_MyGuildInfo means the player has no guild. m_ShowPanelType is updated before
        // the gameObject check, so it reflects guild status even when nothing is drawn.
        GuildBasicInfo guildBasicInfo = TSingleton<GuildManager>.Me.m_MyGuildInfo;
        if (null == guildBasicInfo)
        {
            m_ShowPanelType = ShowPanelType.ShowPanelType_NoGuild;
            if (null == gameObject)
            {
                return;
            }
            haveGuild.CloseGuildMemberPanel();
            haveNoGuild.ShowNoGuildPanel();
        }
        else
        {
            m_ShowPanelType = ShowPanelType.ShowPanelType_HaveGuild;
            if (null == gameObject)
            {
                return;
            }
            haveNoGuild.CloseNoGuildPanel();
            // The have-guild view is activated directly, while the no-guild view goes through its
            // own ShowNoGuildPanel.
            haveGuild.gameObject.SetActive(true);
        }
    }

    public static void ResetPosition(GameObject tableObj)
    {
        if (null == tableObj)
        {
            return;
        }

        // Without a UITable nothing happens. With one, the rows are laid out again first and then
        // the enclosing scroll view is reset to match the new content.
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

    public void OnGuildMemberRemove(GuildMemberUpdateClientCmd cmd)
    {
        if (null == gameObject)
        {
            return;
        }
        // The local player id is converted with EntityUtil.GetEntityId so it can be compared with
        // cmd.pid.
        uint id = EntityUtil.GetEntityId(EntityManager.Me.GetPlayerId());
        if (cmd.pid == id)
        {
            // If the removed member is the local player, the whole view is chosen again from guild
            // state; otherwise only that member's row is removed.
            SetPanelEnableByGuild();
            return;
        }

        haveGuild.OnRemoveMember(cmd.pid);
    }

    public void OnGuildAttend(GuildBasicInfo info)
    {
        if (info == null)
        {
            return;
        }
        // A null info is ignored. Otherwise ShowPanel runs, which only raises the panel if it is
        // already visible.
        ShowPanel();
    }

    public void OnGuildDestry()
    {
        if (null == gameObject)
        {
            return;
        }
        // Chooses between the have-guild and no-guild views again from the current guild state.
        SetPanelEnableByGuild();
    }

    public static int ParseGameObjectIndex(GameObject obj)
    {
        int index = 0;
        try
        {
            // Object names are expected to be numbers. Any parse failure gives 0, including a null
            // obj, whose name access throws inside the try: "3" gives 3, "Item" gives 0.
            index = int.Parse(obj.name);
        }
        catch (System.Exception)
        {
            index = 0;
        }
        return index;
    }

    //是否有权限操作
    public bool GuildPowerCheck(GuildMemberJob job, string tips)
    {
        // Jobs outside the Leader..Normal range are rejected at once.
        if (job < GuildMemberJob.GuildMemberJob_Leader || job > GuildMemberJob.GuildMemberJob_Normal)
        {
            return false;
        }
        GuildPlayerInfo playerInfo = TSingleton<GuildManager>.Me.MyGuildPlayerInfo;
        if (playerInfo == null)
        {
            return false;
        }
        // A smaller job value ranks higher, so the check passes when the player's value is at most
        // the required one. For example, own job 3 against required 2 fails and shows the tip.
        if (playerInfo.job > (byte)job)
        {
            if (!string.IsNullOrEmpty(tips))
            {
                string showTips = Localization.Get(tips);
                if (TSingleton<ChatManager>.Me != null) TSingleton<ChatManager>.Me.AddSystemChannelMessage("[C9AC80]" + showTips);
            }
            return false;
        }
        return true;
    }

    public static void SetIconAndLevel(GameObject obj, byte playerrole, ushort level)
    {
        UISprite roleIcon = CoreUtility.findGameObjectComponent<UISprite>(obj, "Icon");
        byte roleType = playerrole;
        // Role bytes outside 1..2 are replaced by Role_Rabbi's value before indexing RoleIcon.
        if (roleType > 2 || roleType < 1)
        {
            roleType = (byte)Role.Role_Rabbi;
        }

        if (null != roleIcon)
        {
            roleIcon.spriteName = RoleIcon[roleType];
        }

        // The level label is set even if no icon sprite was found.
        UIControlUtil.SetLabelText(obj, "Level", level.ToString());
    }

    public static void SetGuildIcon(GameObject obj, string iconName, int iconIndex)
    {
        UISprite guildIcon = CoreUtility.findGameObjectComponent<UISprite>(obj, iconName);
        if (null != guildIcon)
        {
            int tmpIndex = iconIndex;
            // Indexes outside 0..6 fall back to 0 before the icon name lookup; for example, 7 and
            // -1 both become 0.
            if (tmpIndex < 0 || tmpIndex >= 7)
            {
                tmpIndex = 0;
            }
            guildIcon.spriteName = GuildIcon.GetGuildIcon(tmpIndex);
            // Resizes the sprite to its source pixel size after the sprite is swapped.
            guildIcon.MakePixelPerfect();
        }
    }

    /// <summary>
    /// 界面元素回调
    /// </summary>
    public void OnLetOutOutside(uint playerId)
    {
        // Only sends the kick request to the server; this method makes no local change to the
        // member list.
        KickOutGuildClientCmd kickOutCmd = new KickOutGuildClientCmd();
        kickOutCmd.des_id = playerId;

        Network.Message.SendCommand(ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.KICK_OUT_GUILD_CLIENTCMD_C, kickOutCmd);
    }

    public void OnGuildRankListBtnClick(GameObject obj)
    {
        // Opens the rank list at the guild level ranking.
        RankListPanel.Me.WantToShowPanel(RANKINGTYPE.RankingType_GuildLevel);
    }

    public void OnRankingListBtnClick(GameObject obj)
    {
        // Opens the rank list at the guild personal ranking.
        RankListPanel.Me.WantToShowPanel(RANKINGTYPE.RankingType_GuildPerson);
    }

    private void NotOpenTips()
    {
        string tips = Localization.Get("Game_NotOpenTips");
        // The tip is skipped when the localized text is empty.
        if (!string.IsNullOrEmpty(tips))
        {
            TSingleton<ChatManager>.Me.AddSystemChannelMessage("[C9AC80]" + tips);
        }
    }

    public void OnGuildFightingBtnClick(GameObject obj)
    {
        // The guild fight button only shows the not-open tip.
        NotOpenTips();

    }

    public void ResetApplyNum()
    {
        if (null == gameObject)
        {
            return;
        }
        // Both the have-guild and operate views show the apply count, so both are refreshed.
        haveGuild.ResetApplyNum();
        operaGuild.ResetApplyNum();
    }

    public void ResetHudFunctionFlag()
    {
        // The HUD icon flag is on while there are pending applications or the guild battle daily
        // award can be claimed.
        if (HaveApply || GuildBattlePanel.Me.IsDailyAwardCanGet)
        {
            HUDPanel.Me.EnableFunctionIconFlag("GuildPanel", true);
        }
        else
        {
            HUDPanel.Me.EnableFunctionIconFlag("GuildPanel", false);
        }
    }

    public void OnRetGuildRequestListClient(RetGuildRequestListCmd cmd)
    {
        // Cached and pushed to the HUD flag before the gameObject check, so the HUD is updated
        // even when the panel is not built.
        this.guildRequistInfo = cmd;
        ResetHudFunctionFlag();

        if (null == gameObject)
        {
            return;
        }
        applyGuild.OnRetGuildRequestListClient(guildRequistInfo.data, guildRequistInfo.num);
    }

    public void AppendLog(RetGuildLogCmd cmd)
    {
        // Cached before the gameObject check, as the request list is.
        this.guildLogInfo = cmd;

        if (null == gameObject)
        {
            return;
        }
        logGuild.AppendLog(cmd);
    }

    public void OnGuildInfoList(int num)
    {
        if (null == gameObject)
        {
            return;
        }
        // The no-guild view is shown first if it is not active in the hierarchy, so the incoming
        // list has somewhere to appear.
        if (!m_haveNoGuildObj.activeInHierarchy)
        {
            haveNoGuild.ShowNoGuildPanel();
        }
        haveNoGuild.OnGuildInfoList(num);
    }

    public void OnGuildMemberList(GuildMemberListClientCmd cmd)
    {
        if (null == gameObject)
        {
            return;
        }
        // The member list is ignored while the have-guild view is not active in the hierarchy. cmd
        // is not passed on; the sub-panel is only told to refresh.
        if (!m_haveGuildObj.activeInHierarchy)
        {
            return;
        }
        haveGuild.OnGuildMemberList();
    }

    public void OnGuildMember(GuildMemberClientCmd cmd)
    {
        if(null == gameObject)
        {
            return;
        }
        haveGuild.OnGuildMember();
    }

    public void OnGuildFindReturn(GuildInfoClientCmd cmd)
    {
        if (null == gameObject)
        {
            return;
        }
        // The raw flag byte is cast to GuildInfoFlag for the find sub-panel.
        findGuild.OnGuildFindReturn(cmd.info, (GuildInfoFlag)cmd.flag);
    }

    public void SetFriendList(ResFriendListClientCmd cmd)
    {
        if (null == gameObject)
        {
            return;
        }

        this.inviteGuild.SetFriendList(cmd);
    }

    public void OnJobBtnClick(uint playerid)
    {
        if (null == gameObject)
        {
            return;
        }
        jobGuild.OnJobBtnClick(playerid);
    }

    public void UpdateMyGuildInfo(GuildInfoFlag flag)
    {
        if (null == gameObject)
        {
            return;
        }

        // CantNotFind and Attend both choose the view again, and Update only refreshes the
        // have-guild data. Any other flag does nothing.
        if (GuildInfoFlag.GuildInfoFlag_CantNotFind == flag)
        {
            SetPanelEnableByGuild();
            return;
        }

        if (GuildInfoFlag.GuildInfoFlag_Update == flag)
        {
            haveGuild.SetHaveGuildData();
            return;
        }

        if (GuildInfoFlag.GuildInfoFlag_Attend == flag)
        {
            SetPanelEnableByGuild();
            return;
        }
    }

    public void SetHaveGuildData()
    {
        if (null == gameObject)
        {
            return;
        }

        haveGuild.SetHaveGuildData();
    }

    public void MinusMeMerit()
    {
        if (null == gameObject)
        {
            return;
        }

        haveGuild.MinusMeMerit();
    }

    public bool IsGuildApplyed(uint guildId)
    {
        if (null == gameObject)
        {
            return false;
        }
        return haveNoGuild.IsGuildApplyed(guildId);
    }

    public void OnGuildSignedClient()
    {
        if (null == gameObject)
        {
            return;
        }
        haveGuild.OnGuildSignedClient();
    }

    public void OnGuildLeaderChange(ChangeLeaderGuildGuildClientCmd cmd)
    {
        if (null == gameObject)
        {
            return;
        }

        haveGuild.OnGuildLeaderChange(cmd);
    }

    public void OnRetGuildInstanceCount(RetGuildInstanceCountCmd cmd)
    {
        // Cached before the gameObject check, so the count survives until the panel is built.
        this.guildInsCount = cmd;
        if (null == gameObject)
        {
            return;
        }
        haveGuild.OnRetGuildInstanceCount(cmd.count);
    }

    /// <summary>
    /// 显示创建公会界面
    /// </summary>
    private void OnShowCreatePanel()
    {
        if (null == gameObject)
        {
            return;
        }
        createGuild.OnShowCreatePanel();
    }

    private void OnShowInvitePanel()
    {
        if (null == gameObject)
        {
            return;
        }
        inviteGuild.WantToShowInvitePanel();
    }

    private void OnShowOperatePanel()
    {
        if (null == gameObject)
        {
            return;
        }
        operaGuild.OnShowSetSelectPanel();
    }

    private void OnShowApplyPanel()
    {
        if (null == gameObject)
        {
            return;
        }
        // The operate selection panel is closed before the apply panel opens.
        operaGuild.OnCloseSetSelectPanel();
        applyGuild.WantToShowPanel();
    }

    private void OnShowGuildLogPanel()
    {
        if (null == gameObject)
        {
            return;
        }
        logGuild.WantToShowPanel();
    }

    private void OnOpenGuildFindPanel()
    {
        if (null == gameObject)
        {
            return;
        }
        findGuild.OnFindBtnClick();
    }

    private void OnShowHavePanel()
    {
        // Only records the state; no sub-panel is shown or hidden.
        m_ShowPanelType = ShowPanelType.ShowPanelType_HaveGuild;
    }

    private void OnJobBtnClick()
    {

    }


    #endregion
}
