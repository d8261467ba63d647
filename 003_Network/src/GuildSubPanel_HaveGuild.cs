/*
 * Shows the player's own guild: the guild's details, a sorted member list, a sign-in button, a
 * leave-or-manage button and an entry to the guild instance. Enabling the panel sends four guild
 * requests. The replies come back through the public On* callbacks, which read the shared
 * GuildManager data and rebuild rows from the m_MemberGrid template under m_MemberParent. Each
 * member row keeps its GuildPlayerInfo in an NGUIX_UIUserData component. Later lookups (selecting,
 * removing, refreshing merit) find rows through that component, so rows must be built by
 * SetGuildMemberObjData for those lookups to work.
 */
using UnityEngine;
using Protocol;
using Network;
using System;
using System.Collections.Generic;

public class GuildSubPanel_HaveGuild : SubPanelBase
{
    NGUIX_UIPanelMessage m_OperaMsg;
    GameObject m_MemberGrid;
    GameObject m_MemberParent;
    GameObject m_MyMemberObj;
    GameObject m_MemberListPanel;
    /// <summary>
    /// Whether today's sign-in is done. Set only through GuildSign; OnGuildSignBtnClick reads it to
    /// decide between a chat notice and a sign request.
    /// </summary>
    bool m_IsPlayerSign;
    /// <summary>
    /// Guild instance count from the last OnRetGuildInstanceCount call. Zero makes
    /// OnResetInstanceData show the next-day tip.
    /// </summary>
    uint m_LastGuildInsTimes;
    UILabel m_InsNextDayTipsLabel;

    /// <summary>
    /// Localization keys indexed by job number 1 to 4; index 0 is unused. SetGuildMemberObjData
    /// clamps the job into 1 to 4 before indexing, so out-of-range jobs never index past the end.
    /// </summary>
    public string[] m_GuildJobLocal = new string[] {
        "", 
        "Guild_JobLeader",     
        "Guild_JobSubLeader",  
        "Guild_JobOfficer",    
        "Guild_JobMember",     
    };

    /// <summary>
    /// Counts members whose job is 2 by scanning every entry in GuildManager's player list on each
    /// read. Null entries are skipped.
    /// </summary>
    public ushort SubLeaderNum
    {
        get
        {
            ushort num = 0;
            foreach (GuildPlayerInfo info in TSingleton<GuildManager>.Me.m_GuildPlayerList.Values)
            {
                if ((info != null) && (2 == info.job))
                {
                    num = (ushort)(num + 1);
                }
            }
            return num;
        }
    }

    /// <summary>
    /// Same scan as SubLeaderNum, but counts job 3.
    /// </summary>
    public ushort OffcerNum
    {
        get
        {
            ushort num = 0;
            foreach (GuildPlayerInfo info in TSingleton<GuildManager>.Me.m_GuildPlayerList.Values)
            {
                if ((info != null) && (3 == info.job))
                {
                    num = (ushort)(num + 1);
                }
            }
            return num;
        }
    }

    /// <summary>
    /// Caches child objects by name, so later methods depend on those children existing. It also
    /// subscribes to login re-entry so the sign state resets on relogin. The global IsGuildSign
    /// flag is consumed here: it is read, applied, then cleared, so only the first Awake after it
    /// is set shows the signed state.
    /// </summary>
    public override void Awake()
    {
        base.Awake();
        this.m_MemberGrid = CoreUtility.findGameObject(base.gameObject, "GuildMemberGrid");
        this.m_MemberParent = CoreUtility.findGameObject(base.gameObject, "MemberParent");
        this.m_MemberListPanel = CoreUtility.findGameObject(base.gameObject, "MemberMaskPanel");
        this.m_OperaMsg = CoreUtility.findGameObjectComponent<NGUIX_UIPanelMessage>(base.gameObject, "OperationBtn");
        this.m_InsNextDayTipsLabel = CoreUtility.findGameObjectComponent<UILabel>(base.gameObject, "NextDayTips");
        TSingletonX<UtilGlobalEvent>.Me.RegisterEvent(GlobalEvent.LoginHandler_Enter, new UtilEventHandler(this.OnPlayerReloginGuild));
        if (Network.MsgDataHolder.GuildMsg.Me.IsGuildSign)
        {
            this.GuildSign(true);
            Network.MsgDataHolder.GuildMsg.Me.IsGuildSign = false;
        }
        else
        {
            this.GuildSign(false);
        }
    }

    private void EnableBattleFlag(bool enable)
    {
        CoreUtility.findGameObject(base.gameObject, "GuildBattleFlag").SetActive(enable);
    }

    /// <summary>
    /// Refresh order on a member-list reply: first the battle flag and visibility, then guild info
    /// (SetHaveGuildData exits early unless the object is active, so activation must come first),
    /// then the operation button and the instance tip.
    /// </summary>
    private void ShowGuildMemberPanel()
    {
        this.EnableBattleFlag(GuildBattlePanel.Me.IsDailyAwardCanGet);
        base.gameObject.SetActive(true);
        this.SetHaveGuildData();
        this.ResetOperationButton();
        this.OnResetInstanceData();
    }

    public void CloseGuildMemberPanel()
    {
        base.gameObject.SetActive(false);
    }

    /// <summary>
    /// Every time the panel becomes visible, it asks the server again for guild data, instance
    /// count, request list and member list.
    /// </summary>
    public override void OnEnable()
    {
        base.OnEnable();
        this.SendHaveGuildServerRequire();
    }

    public void SendHaveGuildServerRequire()
    {
        // gid 0 and a name whose first byte is 0 leave the guild unspecified; the request is only
        // told flag 4.
        RequestGuildInfoClientCmd cmd = new RequestGuildInfoClientCmd();
        cmd.gid = 0;
        cmd.guild_name[0] = 0;
        cmd.flag = 4;
        Network.Message.SendCommand(ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.REQUEST_GUILD_INFO_CLIENTCMD_C, cmd);
        GetGuildInstanceCountCmd data = new GetGuildInstanceCountCmd();
        Network.Message.SendCommand(ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.GET_GUILD_INSTANCE_COUNT_CLIENT_S, data);
        GetGuildRequestListCmd _cmd_following = new GetGuildRequestListCmd();
        Network.Message.SendCommand(ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.GET_GUILD_REQUEST_LIST_CLIENT_S, _cmd_following);
        RequestGuildMemberListClientCmd _cmd_following2 = new RequestGuildMemberListClientCmd();
        Network.Message.SendCommand(ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.REQUEST_GUILD_MEMBER_LIST_CLIENTCMD_C, _cmd_following2);
    }

    /// <summary>
    /// Hides the member list before the base class disables the panel, so reopening starts with the
    /// list closed.
    /// </summary>
    public override void OnDisable()
    {
        this.CloseMemberList();
        base.OnDisable();
    }

    public void ShowMemberList()
    {
        this.m_MemberListPanel.SetActive(true);
        GuildPanel.ResetPosition(this.m_MemberParent);
    }

    public void CloseMemberList()
    {
        this.m_MemberListPanel.SetActive(false);
    }

    /// <summary>
    /// Stores the sign state and switches the sign-in button sprite: button_03 when signed,
    /// button_01 when not. A missing button still updates the flag.
    /// </summary>
    private void GuildSign(bool isSign)
    {
        this.m_IsPlayerSign = isSign;
        UISprite component = CoreUtility.findGameObjectComponent<UISprite>(base.gameObject, "SignInBtn");
        if (null != component)
        {
            if (isSign)
            {
                component.spriteName = "button_03";
            }
            else
            {
                component.spriteName = "button_01";
            }
        }
    }

    public void OnGuildSignedClient()
    {
        this.GuildSign(true);
    }

    public void OnPlayerReloginGuild(object obj)
    {
        this.GuildSign(false);
    }

    /// <summary>
    /// Fills one member row. It attaches the info object for later lookups, then sets icon/level,
    /// coloured job, name, merit, power and the online indicator. Null row or null info leaves the
    /// row untouched.
    /// </summary>
    private void SetGuildMemberObjData(GameObject memberObj, GuildPlayerInfo info)
    {
        if ((null == memberObj) || (info == null))
        {
            return;
        }
        CoreUtility.AttachUniqueComponent<NGUIX_UIUserData>(memberObj).ObjectValue = info;
        GuildPanel.SetIconAndLevel(memberObj, info.role, info.level);
        byte index = (byte)info.job;
        // Job 0 or anything above 4 is shown as job 4. For example, job 7 becomes 4, which reads
        // m_GuildJobLocal[4].
        if ((index > 4) || (index <= 0))
        {
            index = 4;
        }
        UILabel label = CoreUtility.findGameObjectComponent<UILabel>(memberObj, "Job");
        if (null != label)
        {
            string guildJobColorString = this.GetGuildJobColorString((GuildMemberJob)index);
            // An empty colour prefix (job 4 or unknown) leaves the job label blank; only jobs with
            // a colour get the localized job name.
            if (string.IsNullOrEmpty(guildJobColorString))
            {
                label.text = "";
            }
            else
            {
                label.text = guildJobColorString + Localization.Get(this.m_GuildJobLocal[(int)index]);
            }
        }
        UIControlUtil.SetLabelText(memberObj, "Name", info.name_str);
        UIControlUtil.SetLabelText(memberObj, "Feat", info.merit.ToString());
        UIControlUtil.SetLabelText(memberObj, "Fight", info.power.ToString());
        GameObject obj2 = CoreUtility.findGameObject(memberObj, "OnlineStateBg");
        if (info.is_online != 0)
        {
            obj2.SetActive(false);
        }
        else
        {
            // Offline members get the grey icon for their role from GuildPanel.RoleGrayIcon.
            UISprite component = CoreUtility.findGameObjectComponent<UISprite>(memberObj, "Icon");
            if (null != component)
            {
                component.spriteName = GuildPanel.RoleGrayIcon[info.role];
            }
            obj2.SetActive(true);
            uint secondsPerDay = 0x15180;
            // Whole days since last logout, rounded down. Example: a gap of 200000 seconds divided
            // by 86400 gives 2, so the label shows the Guild_OffLineDay text formatted with 2.
            int offlineDays = (int)((Util.SecondFromGreenwichTime - info.last_offline_time) / secondsPerDay);
            // Less than one full day, or a last_offline_time of 0, falls through to the plain
            // offline text.
            if ((offlineDays > 0) && (info.last_offline_time != 0))
            {
                string text = Localization.Get("Guild_OffLineDay");
                text = string.Format(text, offlineDays);
                UIControlUtil.SetLabelText(obj2, "OnlineLabel", text);
                return;
            }
            UIControlUtil.SetLabelText(obj2, "OnlineLabel", Localization.Get("Text_Offline"));
        }
    }

    /// <summary>
    /// Writes the guild's icon, name, level, money, id and notice from GuildManager.m_MyGuildInfo.
    /// Does nothing while the panel is inactive in the hierarchy.
    /// </summary>
    public void SetHaveGuildData()
    {
        GuildBasicInfo gbi = TSingleton<GuildManager>.Me.m_MyGuildInfo;
        if (!base.gameObject.activeInHierarchy)
        {
            return;
        }
        GameObject go = CoreUtility.findGameObject(base.gameObject, "GuildInfoBg");
        if (null != go)
        {
            GuildPanel.SetGuildIcon(go, "Icon", gbi.icon);
            UIControlUtil.SetLabelText(go, "Name", gbi.name_str);
            UIControlUtil.SetLabelText(go, "Level", gbi.level.ToString());
            UIControlUtil.SetLabelText(go, "Money", gbi.money.ToString());
            GuildConfig config2 = RCD.GuildConfig((ushort)gbi.level);
            // Experience, the progress bar and the member count need the level's GuildConfig;
            // without it only the other fields are written.
            if (config2 != null)
            {
                UIControlUtil.SetLabelText(go, "Experience", gbi.exp.ToString() + "/" + config2.UpgrdeExp);
                UISlider slider = CoreUtility.findGameObjectComponent<UISlider>(go, "Experience");
                if (null != slider)
                {
                    // Progress is current experience over the level's upgrade experience. For
                    // example, 50 / 200 gives a slider value of 0.25.
                    slider.value = ((float)gbi.exp) / ((float)config2.UpgrdeExp);
                }
                string text = Localization.Get("Guild_NumPercent");
                if (!string.IsNullOrEmpty(text))
                {
                    // Formats the localized template with current size and the level's member cap,
                    // such as 18 and 30. An empty template is written as is.
                    text = string.Format(text, gbi.size, config2.MemberMax);
                }
                UIControlUtil.SetLabelText(go, "MemberNum", text);
            }
            UIControlUtil.SetLabelText(go, "Id", gbi.gid.ToString());
        }
        GameObject obj3 = CoreUtility.findGameObject(base.gameObject, "GuildNoticeBg");
        if (null != obj3)
        {
            UIControlUtil.SetLabelText(obj3, "Notice", gbi.desc_str);
        }
    }

    /// <summary>
    /// Member-only refresh: rebuilds the rows without touching guild info. It is skipped while the
    /// panel is inactive.
    /// </summary>
    public void OnGuildMember()
    {
        if (!base.gameObject.activeInHierarchy)
        {
            return;
        }
        this.CreateSetAllMemberData();
        GuildPanel.ResetPosition(this.m_MemberParent);
    }

    /// <summary>
    /// Full refresh for a member-list reply: makes the panel visible, then rebuilds all rows.
    /// </summary>
    public void OnGuildMemberList()
    {
        this.ShowGuildMemberPanel();
        this.CreateSetAllMemberData();
        GuildPanel.ResetPosition(this.m_MemberParent);
    }

    /// <summary>
    /// Sort order for the member list, ascending by job, then by is_online, then by level. For
    /// example, job 1 sorts before job 4. Within one job, is_online 0 sorts before nonzero. If
    /// either side is null, the pair compares as equal.
    /// </summary>
    public int CompareMember(GuildPlayerInfo left, GuildPlayerInfo right)
    {
        if (((left == null) || (right == null)) || (left.job != right.job))
        {
            return (((left == null) || (right == null)) ? 0 : left.job.CompareTo(right.job));
        }
        if (left.is_online != right.is_online)
        {
            return left.is_online.CompareTo(right.is_online);
        }
        if (left.level != right.level)
        {
            return left.level.CompareTo(right.level);
        }
        return 0;
    }

    /// <summary>
    /// Rebuilds the member list from scratch. It destroys all existing rows, copies GuildManager's
    /// players into a list, sorts it with CompareMember, and adds one template clone per member.
    /// </summary>
    private void CreateSetAllMemberData()
    {
        uint num = EntityUtil.GetEntityId(EntityManager.Me.GetPlayerId());
        List<GuildPlayerInfo> list = new List<GuildPlayerInfo>(TSingleton<GuildManager>.Me.m_GuildPlayerList.Values);
        int num2 = 0;
        CoreUtility.DestroyAllChildrenImmediate(this.m_MemberParent);
        list.Sort(new Comparison<GuildPlayerInfo>(this.CompareMember));
        foreach (GuildPlayerInfo info in list)
        {
            GameObject obj2 = NGUITools.AddChild(this.m_MemberParent, this.m_MemberGrid);
            obj2.name = num2.ToString();
            obj2.SetActive(true);
            this.SetGuildMemberObjData(obj2, info);
            UISprite component = obj2.GetComponent<UISprite>();
            if (null != component)
            {
                // The local player's own row gets the tag_02 background; every other row gets
                // tag_01. Rows are matched by comparing pid with the player's entity id.
                component.spriteName = (info.pid == num) ? "tag_02" : "tag_01";
            }
        }
    }

    /// <summary>
    /// A second press after signing only posts a localized chat notice. Otherwise it sends a sign
    /// command; the button state changes only when OnGuildSignedClient runs.
    /// </summary>
    public void OnGuildSignBtnClick(GameObject obj)
    {
        if (this.m_IsPlayerSign)
        {
            string text = Localization.Get("Guild_GuildSignOnce");
            if (!string.IsNullOrEmpty(text))
            {
                TSingleton<ChatManager>.Me.AddSystemChannelMessage("[C9AC80]" + text);
            }
        }
        else
        {
            GuildSignCmd data = new GuildSignCmd();
            Network.Message.SendCommand(ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.GUILD_SIGN_CLIENT_C, data);
        }
    }

    /// <summary>
    /// Rewires the single operation button by job. Job 4 gets an exit label and targets
    /// OnExitGuildBtnClick on this panel. Any other job gets the operation label and targets
    /// OnShowOperatePanel on GuildPanel. Nothing changes if the player's own info is missing.
    /// </summary>
    private void ResetOperationButton()
    {
        GuildPlayerInfo myGuildPlayerInfo = TSingleton<GuildManager>.Me.MyGuildPlayerInfo;
        if (myGuildPlayerInfo != null)
        {
            if (4 == myGuildPlayerInfo.job)
            {
                UIControlUtil.SetLabelText(this.m_OperaMsg.gameObject, "ExitLabel", Localization.Get("Guild_ExitGuild"));
                this.m_OperaMsg.FunctionName = "OnExitGuildBtnClick";
                this.m_OperaMsg.LogicPanelName = "GuildSubPanel_HaveGuild";
            }
            else
            {
                UIControlUtil.SetLabelText(this.m_OperaMsg.gameObject, "ExitLabel", Localization.Get("Guild_Operation"));
                this.m_OperaMsg.FunctionName = "OnShowOperatePanel";
                this.m_OperaMsg.LogicPanelName = "GuildPanel";
            }
            GuildPanel.Me.ResetApplyNum();
        }
    }

    /// <summary>
    /// Asks for confirmation first; the leave command goes out only from OnExitGuildOk.
    /// </summary>
    public void OnExitGuildBtnClick(GameObject obj)
    {
        string msg = Localization.Get("Guild_ExitTips");
        PanelBase.ShowMessageBox("", msg, new NoticeDelegate(this.OnExitGuildOk), new NoticeDelegate(this.OnExitGuildCancel));
    }

    public void OnExitGuildOk()
    {
        LeaveGuildClientCmd data = new LeaveGuildClientCmd();
        Network.Message.SendCommand(ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.LEAVE_PLAYER_GUILD_CLIENTCMD_C, data);
    }

    public void OnExitGuildCancel()
    {
    }

    /// <summary>
    /// Updates only the local player's Feat label. It finds the row whose stored info has the
    /// player's pid and writes that stored object's merit, stopping at the first match.
    /// </summary>
    public void MinusMeMerit()
    {
        if (base.gameObject.activeInHierarchy)
        {
            GuildPlayerInfo myGuildPlayerInfo = TSingleton<GuildManager>.Me.MyGuildPlayerInfo;
            if (myGuildPlayerInfo != null)
            {
                NGUIX_UIUserData[] componentsInChildren = this.m_MemberParent.GetComponentsInChildren<NGUIX_UIUserData>();
                foreach (NGUIX_UIUserData data in componentsInChildren)
                {
                    GuildPlayerInfo objectValue = data.ObjectValue as GuildPlayerInfo;
                    if ((objectValue != null) && (objectValue.pid == myGuildPlayerInfo.pid))
                    {
                        UIControlUtil.SetLabelText(data.gameObject, "Feat", objectValue.merit.ToString());
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// The apply-count badge shows only when GuildPowerCheck passes for SubLeader and GuildPanel
    /// reports pending applications.
    /// </summary>
    public void ResetApplyNum()
    {
        GameObject obj2 = CoreUtility.findGameObjectX(base.gameObject, "ApplyNumBg");
        if (GuildPanel.Me.GuildPowerCheck(GuildMemberJob.GuildMemberJob_SubLeader, null) && GuildPanel.Me.HaveApply)
        {
            obj2.SetActive(true);
        }
        else
        {
            obj2.SetActive(false);
        }
    }

    /// <summary>
    /// Clicking your own row opens the character panel; clicking anyone else's opens the player
    /// info view through _CheckMyMemberInfo.
    /// </summary>
    public void OnMemberSelectBtnClick(GameObject obj)
    {
        if (null != obj)
        {
            NGUIX_UIUserData component = obj.GetComponent<NGUIX_UIUserData>();
            if (null != component)
            {
                GuildPlayerInfo objectValue = component.ObjectValue as GuildPlayerInfo;
                if (objectValue != null)
                {
                    if (objectValue.pid == EntityUtil.GetEntityId(EntityManager.Me.GetPlayerId()))
                    {
                        if (CharacterPanel.Me != null)
                        {
                            CharacterPanel.Me.ShowPanel();
                        }
                    }
                    else
                    {
                        this._CheckMyMemberInfo(objectValue);
                    }
                }
            }
        }
    }

    /// <summary>
    /// After a leader change the viewer's job may differ, so the operation button is reset and all
    /// rows are rebuilt. Nothing happens while the panel is inactive.
    /// </summary>
    public void OnGuildLeaderChange(ChangeLeaderGuildGuildClientCmd cmd)
    {
        if (base.gameObject.activeInHierarchy)
        {
            this.ResetOperationButton();
            this.ClearMemberData();
            this.CreateSetAllMemberData();
            GuildPanel.ResetPosition(this.m_MemberParent);
        }
    }

    public void ClearMemberData()
    {
        if (null != this.m_MemberParent)
        {
            CoreUtility.DestroyAllChildrenImmediate(this.m_MemberParent);
        }
    }

    /// <summary>
    /// Opens the player info view for a guild member and adds management buttons when the viewer
    /// has the rank for it. Buttons appear only if the viewer's job is 1 or 2 and is a lower number
    /// than the target's job. Example: viewer 2 and target 3 gives both buttons; viewer 1 and
    /// target 1 gives none. With no buttons, a null list is passed.
    /// </summary>
    public void _CheckMyMemberInfo(GuildPlayerInfo info)
    {
        if ((PlayerInfoPanel.Me != null) && (info != null))
        {
            GuildPlayerInfo myGuildPlayerInfo = TSingleton<GuildManager>.Me.MyGuildPlayerInfo;
            if (myGuildPlayerInfo != null)
            {
                CheckInfoData data;
                List<CheckInfoData> buttonNameList = null;
                if ((2 >= myGuildPlayerInfo.job) && (myGuildPlayerInfo.job < info.job))
                {
                    buttonNameList = new List<CheckInfoData>();
                    data = new CheckInfoData();
                    data.callback = new PlayerInfoPanel.PlayerInfoButtonClickCallback(GuildPanel.Me.OnJobBtnClick);
                    data.ButtonIndex = 0;
                    data.ButtonName = Localization.Get("PlayerInfoName_ApplyJob");
                    buttonNameList.Add(data);
                }
                if ((2 >= myGuildPlayerInfo.job) && (myGuildPlayerInfo.job < info.job))
                {
                    if (buttonNameList == null)
                    {
                        buttonNameList = new List<CheckInfoData>();
                    }
                    data = new CheckInfoData();
                    data.callback = new PlayerInfoPanel.PlayerInfoButtonClickCallback(GuildPanel.Me.OnLetOutOutside);
                    data.ButtonIndex = 1;
                    data.ButtonName = Localization.Get("playerInfoName_KickOutGuild");
                    buttonNameList.Add(data);
                }
                PlayerInfoPanel.Me.CheckPlayerInfo(info.pid, CheckInfoFrom.CheckInfo_FromGuild, buttonNameList);
            }
        }
    }

    private void OnCloseMemberSelectBtnClick()
    {
    }

    /// <summary>
    /// Destroys the first row whose stored info has the given pid, then repositions the table so
    /// the gap closes. An unknown pid only triggers the reposition.
    /// </summary>
    public void OnRemoveMember(uint pid)
    {
        NGUIX_UIUserData[] componentsInChildren = this.m_MemberParent.GetComponentsInChildren<NGUIX_UIUserData>();
        foreach (NGUIX_UIUserData data in componentsInChildren)
        {
            GuildPlayerInfo objectValue = data.ObjectValue as GuildPlayerInfo;
            if ((objectValue != null) && (objectValue.pid == pid))
            {
                NGUITools.Destroy(data.gameObject);
                break;
            }
        }
        UIControlUtil.RepositionTable(this.m_MemberParent);
    }

    /// <summary>
    /// NGUI colour prefixes by job. Leader and SubLeader share one colour, Officer has its own, and
    /// Normal or any other value returns empty.
    /// </summary>
    private string GetGuildJobColorString(GuildMemberJob job)
    {
        switch (job)
        {
            case GuildMemberJob.GuildMemberJob_Leader:
            case GuildMemberJob.GuildMemberJob_SubLeader:
                return "[C32900]";

            case GuildMemberJob.GuildMemberJob_Officer:
                return "[4C4C4C]";

            case GuildMemberJob.GuildMemberJob_Normal:
                return "";
        }
        return "";
    }

    /// <summary>
    /// Shows the next-day tip when no guild instance attempts remain. It uses whatever count was
    /// stored last, so a count reply that arrives later is not shown until this runs again.
    /// </summary>
    public void OnResetInstanceData()
    {
        if (this.m_LastGuildInsTimes == 0)
        {
            this.m_InsNextDayTipsLabel.gameObject.SetActive(true);
        }
        else
        {
            this.m_InsNextDayTipsLabel.gameObject.SetActive(false);
        }
    }

    public void OnRetGuildInstanceCount(uint count)
    {
        this.m_LastGuildInsTimes = count;
    }

    public void OnCloseGuildInstanceBtnClick(GameObject obj)
    {
    }

    /// <summary>
    /// Guilds below level 2 get a broadcast notice instead of an entry attempt. Otherwise the
    /// instance id comes from GuildParam 1, and GuildPanel is recorded as the panel type for
    /// BackTownShowPanelUtil. A missing GuildParam does nothing.
    /// </summary>
    public void OnEnterGuildInstance(GameObject obj)
    {
        if (TSingleton<GuildManager>.Me.m_MyGuildInfo.level < 2)
        {
            if (BroadcastPanel.Me != null)
            {
                BroadcastPanel.Me.AddBroadcastText("[C9AC80]" + Localization.Get("NeedGuildLevelTwo"));
            }
        }
        else
        {
            this.OnCloseGuildInstanceBtnClick(null);
            GuildParam guilrd = RCD.GuildParam(1);
            if (guilrd != null)
            {
                InstanceUtil.RequestIntoInstance(guilrd.GuildInsId);
                BackTownShowPanelUtil.PanelType = BackTownShowPanelType.GuildPanel;
            }
        }
    }
}
