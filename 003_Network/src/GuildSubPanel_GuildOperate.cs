/*
 * Drives the guild operation menu and its settings dialog. When the menu is shown, the button
 * sprites and the visibility of the dissolve and exit buttons are set from the player's guild job.
 * Leaving and dissolving first ask for confirmation in a message box and send their command only
 * from the Ok callback; usurp is sent directly, but only for a sub-leader. The settings dialog
 * loads the guild's notice and join mode into the shared openFlag, lets the player pick a mode
 * from user-data buttons, and sends all of it in one update command.
 */
using Network;
using UnityEngine;

public class GuildSubPanel_GuildOperate : SubPanelBase
{
    // UI Path
    private UnityEngine.GameObject m_GuildSetObj;
    private UnityEngine.GameObject m_GuildApplyObj;
    private UnityEngine.GameObject m_DissolveGuildObj;
    private UnityEngine.GameObject m_ExitGuildObj;
    private UnityEngine.GameObject m_UsurpObj;
    private UnityEngine.GameObject m_GuildSetPanelObj;
    private UIInput m_GuildSetInput;
    private UILabel m_GuildNoticeLabel;

    // 公会公开状态
    private int openFlag = 0;
    /// <summary>
    /// The number of valid join modes; openFlag is kept in the range 0 to 2 when it is loaded from
    /// guild info.
    /// </summary>
    private const int MaxOpenFlagNum = 3;
    /// <summary>
    /// Localization keys, one for each join mode index.
    /// </summary>
    private string[] m_OpenFlag = new string[] { "Guild_JoinNeedVerify", "Guild_JoinCannot", "Guild_JoinFree" };

    public override void Awake()
    {
        base.Awake();
        m_GuildSetObj = CoreUtility.findGameObject(base.gameObject, "SetButton");
        m_GuildApplyObj = CoreUtility.findGameObject(base.gameObject, "ApplyButton");
        m_DissolveGuildObj = CoreUtility.findGameObject(base.gameObject, "DissolveButton");
        m_ExitGuildObj = CoreUtility.findGameObject(base.gameObject, "ExitButton");
        m_UsurpObj = CoreUtility.findGameObject(base.gameObject, "UsurpButton");
        m_GuildSetPanelObj = CoreUtility.findGameObject(base.gameObject, "GuildSetPanel");
        // The input and label may be missing; every later use checks them for null first.
        m_GuildSetInput = CoreUtility.findGameObjectComponent<UIInput>(m_GuildSetPanelObj, "NoticeBg");
        m_GuildNoticeLabel = CoreUtility.findGameObjectComponent<UILabel>(m_GuildSetPanelObj, "Notice");
    }

    public void OnShowSetSelectPanel()
    {
        base.gameObject.SetActive(true);
        // The button styles are refreshed on every open, so they follow the current job.
        ResetButtonState();
    }

    public void OnCloseSetSelectPanel()
    {
        base.gameObject.SetActive(false);
    }

    private void ResetButtonState()
    {
        // 按职位更新按钮
        UISprite buttonSprite = null;
        // The job is read from the current player's guild info and compared by enum value.
        GuildPlayerInfo pInfo = TSingleton<GuildManager>.Me.MyGuildPlayerInfo;
        // 公会设置按钮
        buttonSprite = m_GuildSetObj.GetComponent<UISprite>();
        // A job whose enum value is below Officer gets button_huge_02; any other job gets
        // button_huge_03.
        if (GuildMemberJob.GuildMemberJob_Officer > (GuildMemberJob)pInfo.job)
        {
            buttonSprite.spriteName = "button_huge_02";
            buttonSprite.MakePixelPerfect();
        }
        else
        {
            buttonSprite.spriteName = "button_huge_03";
            buttonSprite.MakePixelPerfect();
        }
        // 入会申请按钮
        buttonSprite = m_GuildApplyObj.GetComponent<UISprite>();
        if (GuildMemberJob.GuildMemberJob_SubLeader > (GuildMemberJob)pInfo.job)
        {
            buttonSprite.spriteName = "button_huge_02";
            buttonSprite.MakePixelPerfect();
        }
        else
        {
            buttonSprite.spriteName = "button_huge_03";
            buttonSprite.MakePixelPerfect();
        }
        // 解散公会按钮
        if (GuildMemberJob.GuildMemberJob_Leader == (GuildMemberJob)pInfo.job)
        {
            m_DissolveGuildObj.SetActive(true);
        }
        else
        {
            m_DissolveGuildObj.SetActive(false);
        }
        // 离开公会按钮
        if (GuildMemberJob.GuildMemberJob_Leader != (GuildMemberJob)pInfo.job)
        {
            m_ExitGuildObj.SetActive(true);
        }
        else
        {
            m_ExitGuildObj.SetActive(false);
        }
        // 公会篡位按钮
        buttonSprite = m_UsurpObj.GetComponent<UISprite>();
        // Only a sub-leader gets the active-style usurp sprite, which matches the guard in
        // OnGuildUsurp.
        if (GuildMemberJob.GuildMemberJob_SubLeader == (GuildMemberJob)pInfo.job)
        {
            buttonSprite.spriteName = "button_huge_02";
            buttonSprite.MakePixelPerfect();
        }
        else
        {
            buttonSprite.spriteName = "button_huge_03";
            buttonSprite.MakePixelPerfect();
        }
    }

    // 离开工会
    public void OnExitGuildBtnClick(UnityEngine.GameObject obj)
    {
        string sTips = Localization.Get("Guild_ExitTips");
        // The command is sent only from the Ok callback; the Cancel callback does nothing.
        PanelBase.ShowMessageBox("", sTips, new NoticeDelegate(OnExitGuildOk), new NoticeDelegate(OnExitGuildCancel));
    }

    public void OnExitGuildCancel()
    {
    }

    public void OnExitGuildOk()
    {
        // The menu is hidden before the leave command is sent.
        base.gameObject.SetActive(false);

        LeaveGuildClientCmd cmd = new LeaveGuildClientCmd();
        Network.Message.SendCommand((byte)ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.LEAVE_PLAYER_GUILD_CLIENTCMD_C, cmd);
    }

    //重置入会申请数量
    public void ResetApplyNum()
    {
        if (TSingleton<GuildManager>.Me.MyGuildPlayerInfo == null)
        {
            return;
        }

        // Looked up by name on every call instead of being cached in Awake.
        GameObject applyTipObj = CoreUtility.findGameObject(base.gameObject, "ApplyNumBg");
        // The badge is shown only when the player passes the sub-leader power check (with no tip
        // key) and at least one request is pending.
        if (GuildPanel.Me.GuildPowerCheck(GuildMemberJob.GuildMemberJob_SubLeader, null) && GuildPanel.Me.HaveApply)
        {
            applyTipObj.SetActive(true);
        }
        else
        {
            applyTipObj.SetActive(false);
        }
    }

    //解散工会
    public void OnDissolveGuildBtnClick()
    {
        string sTips = Localization.Get("Guild_DissolveTips");
        // A color tag is put before the guild name, and the result is formatted into the
        // confirmation text.
        sTips = string.Format(sTips, "[C32900]" + TSingleton<GuildManager>.Me.m_MyGuildInfo.name_str);
        PanelBase.ShowMessageBox("", sTips, new NoticeDelegate(OnDissolveOk), new NoticeDelegate(OnDissolveCancel));
    }

    public void OnDissolveOk()
    {
        DestroyGuildClientCmd destoryData = new DestroyGuildClientCmd();
        destoryData.guild_id = TSingleton<GuildManager>.Me.m_MyGuildInfo.gid;
        Network.Message.SendCommand((byte)ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.DESTROY_GUILD_CLIENTCMD_SC,
           destoryData);
        // The menu closes right after the dissolve command is sent.
        OnCloseSetSelectPanel();
    }

    public void OnDissolveCancel()
    {
    }

    public void OnGuildUsurp(UnityEngine.GameObject obj)
    {
        // Anyone who is not a sub-leader returns without sending anything.
        if (GuildMemberJob.GuildMemberJob_SubLeader != (GuildMemberJob)TSingleton<GuildManager>.Me.MyGuildPlayerInfo.job)
        {
            return;
        }

        UsurpCmd cmd;
        cmd = new UsurpCmd();
        Network.Message.SendCommand((byte)ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.USURP_CLIENT_C, cmd);
    }

    #region 公会设置
    //公会设置按钮点击
    public void OnGuildSetBtnClick(UnityEngine.GameObject obj)
    {
        // Below the sub-leader power level, the settings dialog does not open.
        if (!GuildPanel.Me.GuildPowerCheck(GuildMemberJob.GuildMemberJob_SubLeader, "Guild_PowerTips_3"))
        {
            return;
        }
        m_GuildSetPanelObj.SetActive(true);
        openFlag = TSingleton<GuildManager>.Me.m_MyGuildInfo.open_flag;
        // An out-of-range mode from guild info falls back to 0; for example, 5 becomes 0.
        if (openFlag < 0 || openFlag >= MaxOpenFlagNum)
        {
            openFlag = 0;
        }
        // Applies the icon and the mode highlight; the notice text is then set again from the same
        // field.
        SetGuildInfo();
        if (null != m_GuildSetInput)
        {
            m_GuildSetInput.value = TSingleton<GuildManager>.Me.m_MyGuildInfo.desc_str;
        }

        if (null != m_GuildNoticeLabel)
        {
            m_GuildNoticeLabel.text = TSingleton<GuildManager>.Me.m_MyGuildInfo.desc_str;
        }

    }

    public void OnCloseGuildSet()
    {
        m_GuildSetPanelObj.SetActive(false);
    }

    // 选择工会公开类型
    void OnSelectGuildOpenFlag(UnityEngine.GameObject obj)
    {
        NGUIX_UIUserData data = obj.GetComponent<NGUIX_UIUserData>();
        if (null != data)
        {
            // The clicked button's IntValue becomes the mode. Without user data, the previous mode
            // is applied again.
            openFlag = data.IntValue;
        }
        ResetOpenFlagState(openFlag);
    }

    void ResetOpenFlagState(int flag)
    {
        if (flag < 0 || flag >= MaxOpenFlagNum)
        {
            openFlag = 0;
        }

        GameObject parentObj = CoreUtility.findGameObject(m_GuildSetPanelObj, "FlagParent");
        if (null != parentObj)
        {
            // Each mode button carries its mode in IntValue; the matching one gets button_huge_02
            // and the others get button_huge_03.
            NGUIX_UIUserData[] data = parentObj.GetComponentsInChildren<NGUIX_UIUserData>();
            for (int i = 0, len = data.Length; i < len; ++i)
            {
                UISprite sprite = data[i].gameObject.GetComponent<UISprite>();
                if (null != sprite)
                {
                    if (flag == data[i].IntValue)
                    {
                        sprite.spriteName = "button_huge_02";
                    }
                    else
                    {
                        sprite.spriteName = "button_huge_03";
                    }
                }
            }
        }

        // openFlag always ends as the passed flag.
        openFlag = flag;
    }

    // 修改公会宣言
    public void OnModifiySureBtnClick(UnityEngine.GameObject obj)
    {
        m_GuildSetPanelObj.SetActive(false);

        // 调用协议
        UpdateGuildInfoClientCmd cmd = new UpdateGuildInfoClientCmd();
        // An empty notice is sent when the input is missing.
        string noticeString = (null != m_GuildSetInput) ? m_GuildSetInput.value : string.Empty;
        GuildBasicInfo info = TSingleton<GuildManager>.Me.m_MyGuildInfo;
        info.desc_str = noticeString;
        cmd.SetMessage(noticeString);
        cmd.gid = info.gid;
        cmd.icon = info.icon;
        // The mode is sent as a byte, which holds the values 0 to 2.
        cmd.open_flag = (byte)openFlag;
        Network.Message.SendCommand((byte)ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.UPDATE_GUILD_INFO_CLIENTCMD_C, cmd);

        // 活动标志公会信息改变
        GuildPanel.Me.SetHaveGuildData();
    }

    public void SetGuildInfo()
    {
        GuildBasicInfo info = TSingleton<GuildManager>.Me.m_MyGuildInfo;
        // The dialog's SelectIcon is set from the guild's icon field.
        GuildPanel.SetGuildIcon(m_GuildSetPanelObj, "SelectIcon", info.icon);
        // Reapplies the highlight for the mode currently held in openFlag.
        ResetOpenFlagState(openFlag);
        if (null != m_GuildSetInput)
        {
            m_GuildSetInput.value = info.desc_str;
        }

        if (null != m_GuildNoticeLabel)
        {
            m_GuildNoticeLabel.text = info.desc_str;
        }
    }
    #endregion
}
