/*
 * Runs the social window, which has three tabs (mail, friends, titles), and holds the client-side
 * friend list and mail notifications. The constructor subscribes to login and run-state events and
 * to the friend and mail server commands. Each handler first updates m_FriendList or the
 * MailDataManager singleton, and refreshes a sub-panel only if the window's game object exists
 * and, for some handlers, is visible. OnPanelAttach finds the child objects and adds the sub-panel
 * scripts, which the handlers then call. Each tab is gated by a level check that broadcasts a
 * limit message on failure.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class SocialPanel : PanelBase {
    /// <summary>
    /// Static reference to the most recently constructed instance, assigned in the constructor; the
    /// friend handlers return early while it is null.
    /// </summary>
    public static SocialPanel Me;

    private GameObject m_Buttons;
    private GameObject m_FriendSubPanel;
    private GameObject m_MailSubPanel;
    private GameObject m_MailFlagObj;
    private SocialSubPanel_Friend SubPanelFriend;
    private SocialSubPanel_Mail SubPanelMail;

    /// <summary>
    /// Public cache of friends. A full list response replaces it, the notify, remove and visit
    /// commands amend it, and login clears it.
    /// </summary>
    public List<FriendInfo> m_FriendList = new List<FriendInfo>();

	//[ update title 
	GameObject m_SubPanelTitle;	///	< 称号界面
	public SocialSubPanel_Title SubPanelTitle;	///	< 称号界面控制脚本
	//] update title

	public SocialPanel() 
	{
        Me = this;

        // Login clears cached friend and mail data, and entering the run handler in a Rest field
        // fetches them again if they are empty.
        UtilGlobalEvent._RegisterEvent(GlobalEvent.LoginHandler_Enter, OnLoginHandlerEnter);
        UtilGlobalEvent._RegisterEvent(GlobalEvent.RunHandler_Enter, OnRunHandlerEnter);

        // Handlers are registered in the constructor, before the game object is attached, which is
        // why many of them check gameObject before touching sub-panels.
        Network.Message.RegisterCommandHandler(OnResFriendListClientCmd, ClientCmdFirstNumber.FRIEND_CLIENTCMD, friend_command.RES_FRIEND_LIST_CLIENTCMD_S);
        Network.Message.RegisterCommandHandler(OnNotifyFriendClientCmd, ClientCmdFirstNumber.FRIEND_CLIENTCMD, friend_command.NOTIFY_FRIEND_CLIENTCMD_S); 
        Network.Message.RegisterCommandHandler(OnRetQueryFriendClientCmd, ClientCmdFirstNumber.FRIEND_CLIENTCMD, friend_command.RET_QUERY_FRIEND_CLIENTCMD_S);
        Network.Message.RegisterCommandHandler(OnResRemoveFriendClientCmd, ClientCmdFirstNumber.FRIEND_CLIENTCMD, friend_command.RES_REMOVE_FRIEND_CLIENTCMD_S);
        Network.Message.RegisterCommandHandler(OnNotifyFriendVisitClientCmd, ClientCmdFirstNumber.FRIEND_CLIENTCMD, friend_command.NOTIFY_FRIEND_VISIT_CLIENTCMD_S);

        Network.Message.RegisterCommandHandler(RetMailListInfomsg, ClientCmdFirstNumber.MAIL_CLIENTCMD, mail_command.REPOND_MAILLIST_CLIENTCMD_S);
        Network.Message.RegisterCommandHandler(RetNewMailNoticemsg, ClientCmdFirstNumber.MAIL_CLIENTCMD, mail_command.NOTICE_NEWMAIL_CLIENTCMD_S);
        Network.Message.RegisterCommandHandler(RetMailInfoClientmsg, ClientCmdFirstNumber.MAIL_CLIENTCMD, mail_command.REPOND_MAILINFO_CLIENTCMD_S);
        Network.Message.RegisterCommandHandler(RetDeleteMailResultmsg, ClientCmdFirstNumber.MAIL_CLIENTCMD, mail_command.REPOND_DELETEMAIL_CLIENTCMD_S);
        Network.Message.RegisterCommandHandler(RetGetMailItemResultmsg, ClientCmdFirstNumber.MAIL_CLIENTCMD, mail_command.REPOND_GETMAILITEM_CLIENTCMD_S);
        Network.Message.RegisterCommandHandler(RetSendMailResultmsg, ClientCmdFirstNumber.MAIL_CLIENTCMD, mail_command.RESULT_SENDMAIL_CLIENTCMD_S);
	}

    protected override void OnPanelAttach()
    {
        IsNeedClearVisiblePanelStack = false;
        IsNeedAdjustPanelDepth = true;
        IsNeedCullColliderEvent = true;
        IsCoverPanelStack = true;

        base.OnPanelAttach();
        m_Buttons = CoreUtility.findGameObject(gameObject, "Buttons");
        m_FriendSubPanel = CoreUtility.findGameObject(gameObject, "FriendSubPanel");
        // The sub-panel scripts are added at attach time, so the handlers below can reach them
        // only after the panel has been attached.
        SubPanelFriend = m_FriendSubPanel.AddComponent<SocialSubPanel_Friend>();

        m_MailSubPanel = CoreUtility.findGameObject(gameObject, "MailSubPanel");
        SubPanelMail = m_MailSubPanel.AddComponent<SocialSubPanel_Mail>();

        m_MailFlagObj = CoreUtility.findGameObject(gameObject, "MailFlag");

		/// update title
		m_SubPanelTitle = CoreUtility.findGameObject(gameObject, "RoleTitlePanel");
		SubPanelTitle = m_SubPanelTitle.AddComponent<SocialSubPanel_Title>();
	}

    public override void OnEnable()
    {
        base.OnEnable();

        // Locked tabs are drawn at half alpha and unlocked ones at full. The button index matches
        // _ShowSubPage: 0 is mail, 1 is friends, 2 is titles.
        CoreUtility.findGameObjectComponentX<UISprite>(m_Buttons, "Button_0.Background").alpha = RCD.UIControlEnable((int)EUIControlID.SOCIAL_MAIL_PANEL).CheckLevelValid() ? 1f : 0.5f;

        CoreUtility.findGameObjectComponentX<UISprite>(m_Buttons, "Button_1.Background").alpha = RCD.UIControlEnable((int)EUIControlID.SOCIAL_FRIEND_PANEL).CheckLevelValid() ? 1f : 0.5f;

		CoreUtility.findGameObjectComponentX<UISprite>(m_Buttons, "Button_2.Background").alpha = RCD.UIControlEnable((int)EUIControlID.TITLE_PANEL).CheckLevelValid() ? 1f : 0.5f;

        // Enabling always tries the mail tab first; if mail is locked, only the limit message
        // appears and no tab is switched or highlighted.
        _ShowSubPage(0);
    }

    public override void ShowPanel()
    {
		// The whole window is gated by the mail entry's level requirement, and the required level
		// is formatted into Text_SocialLevelLimit.
		UIControlEnable ctrlEnable = RCD.UIControlEnable((int)EUIControlID.SOCIAL_MAIL_PANEL);
		if (!ctrlEnable.CheckLevelValid())
		{
			BroadcastPanel.Me.AddBroadcastText("[C9AC80]" + string.Format(Localization.Get("Text_SocialLevelLimit"), ctrlEnable.Level));
			return;
		}
        base.ShowPanel();
    }

    public override void ClosePanel()
    {
        // After closing, an attached panel is reset to friends visible and mail hidden; the title
        // sub-panel is left as it was.
        base.ClosePanel();
        if (null == gameObject) return;
        m_FriendSubPanel.SetActive(true);
        m_MailSubPanel.SetActive(false);
    }

    public override void ShowPanelSubPage(int subPage)
    {
        base.ShowPanelSubPage(subPage);
        _ShowSubPage(subPage);
    }

    private void OnSocialTabSelectChanged(GameObject obj)
    {
        // Tab buttons carry their tab index in NGUIX_UIUserData.IntValue, and a button without
        // that component is ignored.
        NGUIX_UIUserData compNguiExAIUserData = obj.GetComponent<NGUIX_UIUserData>();
        if (null == compNguiExAIUserData) return;
        _ShowSubPage(compNguiExAIUserData.IntValue);
    }

    /// <summary>
    /// Shows one sub-panel and hides the other two. A failed level check broadcasts the limit text
    /// and returns before any toggling or highlighting, so the current tab stays. Any index other
    /// than 0 to 2 is treated as 2; the recursive call hits case 2, so it recurses only once.
    /// </summary>
    private void _ShowSubPage(int idx)
    {
        UIControlEnable ctrlEnable;
        switch (idx)
        {
            case 0:
                ctrlEnable = RCD.UIControlEnable((int)EUIControlID.SOCIAL_MAIL_PANEL);
                if (!ctrlEnable.CheckLevelValid())
                {
                    BroadcastPanel.Me.AddBroadcastText("[C9AC80]" + string.Format(Localization.Get("Text_MailLevelLimit"), ctrlEnable.Level));
                    return;
                }
                m_FriendSubPanel.SetActive(false);
                m_MailSubPanel.SetActive(true);
		m_SubPanelTitle.SetActive(false);
                break;
            case 1:
                ctrlEnable = RCD.UIControlEnable((int)EUIControlID.SOCIAL_FRIEND_PANEL);
                if (!ctrlEnable.CheckLevelValid())
                {
                    BroadcastPanel.Me.AddBroadcastText("[C9AC80]" + string.Format(Localization.Get("Text_FriendLevelLimit"), ctrlEnable.Level));
                    return;
                }
                m_MailSubPanel.SetActive(false);
                m_FriendSubPanel.SetActive(true);
		m_SubPanelTitle.SetActive(false);
                break;
            case 2:
		ctrlEnable = RCD.UIControlEnable((int)EUIControlID.TITLE_PANEL);
		if (!ctrlEnable.CheckLevelValid())
		{
    		    BroadcastPanel.Me.AddBroadcastText("[C9AC80]" + string.Format(Localization.Get("Text_TitleLevelLimit"), ctrlEnable.Level));
		    return;
		}

		m_MailSubPanel.SetActive(false);
		m_FriendSubPanel.SetActive(false);
		m_SubPanelTitle.SetActive(true);
				
                break;
            default:
                _ShowSubPage(2);
                return;
        }
        SetSubPageButtonSelectState(idx);
    }

    /// <summary>
    /// Exactly three buttons, Button_0 to Button_2, are expected. The selected one shows
    /// Background_s and the others show Background.
    /// </summary>
    private void SetSubPageButtonSelectState(int idx)
    {
        for (int i = 0; i < 3; ++i)
        {
            GameObject go = CoreUtility.findGameObject(m_Buttons, "Button_" + i);
            CoreUtility.findGameObject(go, "Background").SetActive(idx != i);
            CoreUtility.findGameObject(go, "Background_s").SetActive(idx == i);
        }
    }

    public FriendInfo GetFriendInfo(uint fid)
    {
        // Linear search by player id that returns the first match, or null when no friend has that
        // id.
        int idx = m_FriendList.FindIndex((FriendInfo info) => { return info.info.pid == fid; });
        if (idx < 0) return null;
        return m_FriendList[idx];
    }

    private void OnRunHandlerEnter(object arg)
    {
        if (MapFieldType.Rest == RunHandler.CurrentMapFieldType)
        {
            RequireSocialData();
        }
    }

    private void RequireSocialData()
    {
        // Each request is sent only when its cache is empty. An empty server reply therefore
        // causes another request on the next entry into a Rest field.
        if (m_FriendList.Count <= 0)
            Network.Message.SendCommand(ClientCmdFirstNumber.FRIEND_CLIENTCMD, friend_command.REQ_FRIEND_LIST_CLIENTCMD_C);
        if (TSingleton<MailDataManager>.Me.MailData.Count <= 0)
            TSingleton<MailDataManager>.Me.RequestMailData();
    }

    private void OnLoginHandlerEnter(object arg)
    {
        m_FriendList.Clear();
        TSingleton<MailDataManager>.Me.Clear();
    }

    public void OnEnableMailFlag(bool enabel)
    {
        if (null != m_MailFlagObj)
            m_MailFlagObj.SetActive(enabel);
    }

    /// <summary>
    /// The full list replaces the cache, and null data leaves it empty. The guild and invite panels
    /// are notified whenever they exist, but the friend sub-panel is refreshed only while the
    /// window is visible and the friend tab is active.
    /// </summary>
    private void OnResFriendListClientCmd(Network.Message msg)
    {
        ResFriendListClientCmd resListCmd = new ResFriendListClientCmd();
        resListCmd.ReadFromMessage(msg);

        if(GuildPanel.Me != null)
        {
            GuildPanel.Me.SetFriendList(resListCmd);
        }

        m_FriendList.Clear();
        if(resListCmd.data!=null)
            m_FriendList.AddRange(resListCmd.data);
        if (visible && SubPanelFriend.gameObject.activeInHierarchy)
        {
            SubPanelFriend.SetFriendList();
        }
        if (null != InvitePlayerPanel.Me)
        {
            InvitePlayerPanel.Me.OnFriendList();
        }
    }

    private void OnResRemoveFriendClientCmd(Network.Message msg)
    {
        if (null == Me) return;
        ResRemoveFriendClientCmd resRemoveCmd = new ResRemoveFriendClientCmd();
        msg.ReadStruct(ref resRemoveCmd);
        // A zero fid is ignored; otherwise RemoveAll drops every entry with that pid, including
        // duplicates.
        if (resRemoveCmd.fid == 0) return;
        m_FriendList.RemoveAll((FriendInfo info) => { return info.info.pid == resRemoveCmd.fid; });
        if (null != gameObject)
            SubPanelFriend.RemoveFriend(resRemoveCmd.fid);
    }

    private void OnNotifyFriendClientCmd(Network.Message msg)
    {
        if (null == Me) return;
        NotifyFriendClientCmd notifyCmd = new NotifyFriendClientCmd();
        msg.ReadClass(notifyCmd);
        // Upsert by pid. A new friend is appended, while an existing entry has its info and
        // isVisit overwritten in place, so references to that FriendInfo see the change.
        FriendInfo fi = GetFriendInfo(notifyCmd.info.info.pid);
        if (null == fi)
        {
            m_FriendList.Add(notifyCmd.info);
        }
        else
        {
            fi.info = notifyCmd.info.info;
            fi.isVisit = notifyCmd.info.isVisit;
        }
        if (visible && SubPanelFriend.gameObject.activeInHierarchy)
        {
            SubPanelFriend.SetFriendList();
        }
    }

    private void OnRetQueryFriendClientCmd(Network.Message msg)
    {
        if (null == Me) return;
        RetQueryFriendClientCmd retQueryCmd = new RetQueryFriendClientCmd();
        msg.ReadClass(retQueryCmd);
        if (null != gameObject)
            SubPanelFriend.SetQueryFriendResult(retQueryCmd.player);
    }

    private void OnNotifyFriendVisitClientCmd(Network.Message msg)
    {
        if (null == Me) return;
        NotifyFriendVisitClientCmd notifyCmd = new NotifyFriendVisitClientCmd();
        msg.ReadStruct(ref notifyCmd);
        FriendInfo fi = GetFriendInfo(notifyCmd.fid);
        if (null != fi)
        {
            fi.isVisit = true;
            // Counts visited friends after marking this one. At 20 or more every friend is shown
            // as visited, otherwise only this one. Example: 19 visited before plus this one gives
            // 20, so SetAllFriendVisited runs. An unknown fid changes nothing.
            int visitedCount = 0;
            m_FriendList.ForEach((FriendInfo info) => { if (info.isVisit) visitedCount++; });
            if (null != gameObject)
            {
                if (visitedCount >= 20)
                {
                    SubPanelFriend.SetAllFriendVisited();
                }
                else
                {
                    SubPanelFriend.SetFriendVisited(fi.info.pid);
                }
            }
        }
    }

    private void RetMailListInfomsg(Network.Message msg)
    {
        RepondMailListClientCmd ret_cmd = new RepondMailListClientCmd();
        ret_cmd.ReadFromMessage(msg);
        if (null != TSingleton<MailDataManager>.Me)
        {
            TSingleton<MailDataManager>.Me.SetMailData(ret_cmd);
        }

        // The unread check runs after the new list is stored, and it drives both the HUD icon flag
        // and the in-window mail flag.
        bool flag = TSingleton<MailDataManager>.Me.HaveUnReadMail();
        if (null != HUDPanel.Me) HUDPanel.Me.EnableFunctionIconFlag("SocialPanel", flag);

        if (null != gameObject)
        {
            if (SubPanelMail.gameObject.activeInHierarchy) SubPanelMail.SetMailList();

            OnEnableMailFlag(flag);
        }
    }

    private void RetNewMailNoticemsg(Network.Message msg)
    {
        NoticeNewMailclientCmd notice_cmd = new NoticeNewMailclientCmd();
        msg.ReadClass(notice_cmd);
        // A new mail always turns both flags on without an unread check. It plays the new-mail
        // sound, or passes an empty name when the sound table has no record.
        TSingleton<MailDataManager>.Me.AddNewMail(notice_cmd.data);

        if (null != HUDPanel.Me) HUDPanel.Me.EnableFunctionIconFlag("SocialPanel", true);
        SoundClipEntry record = RCD.SoundClipEntry((int)Soundclip.SND_EVNT_NEW_MAIL);
        string name = null != record ? record.Name : "";
        SoundUtil.PlaySound(name);

        if (null != gameObject)
        {
            if (SubPanelMail.gameObject.activeInHierarchy) SubPanelMail.SetMailList();

            OnEnableMailFlag(true);
        }
    }

    private void RetMailInfoClientmsg(Network.Message msg)
    {
        RepondMailInfoClientCmd release_cmd = new RepondMailInfoClientCmd();
        msg.ReadClass(release_cmd);
        // Only on err_code 0: the header state is set to 2 and the content is stored. The detail
        // view is refreshed only if that mail is still the selected one.
        if (release_cmd.err_code == 0)
        {
            TSingleton<MailDataManager>.Me.GetMailHeadInfo(release_cmd.mail_id).state = 2;
            TSingleton<MailDataManager>.Me.SetMailContent(release_cmd.mail_id, release_cmd.mail_info);
            if (null != gameObject && SubPanelMail.CurSelMailId == release_cmd.mail_id) SubPanelMail.SetCurSelMailContentInfo();
        }
    }

    private void RetDeleteMailResultmsg(Network.Message msg)
    {
        RepondDeleteMailClientCmd ret_delete_cmd = new RepondDeleteMailClientCmd();
        msg.ReadStruct(ref ret_delete_cmd);
        bool isHaveItem = false;
        if (ret_delete_cmd.err_code == 0)
        {
            // mail_id 0 deletes all read mail in bulk; any other id deletes that single mail.
            // Whether it had items is read before deletion, because the header is gone afterwards.
            if (ret_delete_cmd.mail_id == 0)
            {
                if (null != TSingleton<MailDataManager>.Me)
                {
                    TSingleton<MailDataManager>.Me.DeleteReadedMail();
                }
            }
            else
            {
                if (null != TSingleton<MailDataManager>.Me)
                {
                    MailHeadInfo mailhead = TSingleton<MailDataManager>.Me.GetMailHeadInfo(ret_delete_cmd.mail_id);
                    if (null != mailhead && mailhead.haveitem != 0) isHaveItem = true;
                    TSingleton<MailDataManager>.Me.DeleteMail(ret_delete_cmd.mail_id);
                }
                if (null != gameObject) SubPanelMail.DeleteMailSure(ret_delete_cmd.mail_id);
            }

            // The success text appears only while the window is visible, and not for a single mail
            // that carried items.
            if (visible && !isHaveItem && null != BroadcastPanel.Me) BroadcastPanel.Me.AddBroadcastText("[C9AC80]" + Localization.Get("DeleteSuccess"));
        }
    }

    private void RetGetMailItemResultmsg(Network.Message msg)
    {
        RepondGetMailItemClientCmd ret_getmailitem_cmd = new RepondGetMailItemClientCmd();
        ret_getmailitem_cmd.ReadFromMessage(msg);
        // A delete request is sent for each mail id returned from item collection. Their replies
        // pass through RetDeleteMailResultmsg, where mails with items suppress the delete text.
        if (ret_getmailitem_cmd.num > 0)
        {
            for (int i = 0; i < ret_getmailitem_cmd.num; ++i)
            {
                RequestDeleteMailClientCmd reqdel_cmd = new RequestDeleteMailClientCmd();
                reqdel_cmd.mail_id = ret_getmailitem_cmd.mail_id[i];
                Network.Message.SendCommand(ClientCmdFirstNumber.MAIL_CLIENTCMD, mail_command.REQUEST_DELETEMAIL_CLIENTCMD_C, reqdel_cmd);
            }
        }

        // Only the package-full and OK codes show a message; other codes stay silent.
        switch ((MAILERRCODE)ret_getmailitem_cmd.err_code)
        {
            case MAILERRCODE.MAILERR_PACKAGEFULL:
                if (null != BroadcastPanel.Me) BroadcastPanel.Me.AddBroadcastText("[C9AC80]" + Localization.Get("PackageFull"));
                break;
            case MAILERRCODE.MAILERR_OK:
                if (null != BroadcastPanel.Me) BroadcastPanel.Me.AddBroadcastText("[C9AC80]" + Localization.Get("GetItemSuccess"));
                break;
        }
    }

    private void RetSendMailResultmsg(Network.Message msg)
    {
        ResultSendMailClientCmd ret_send_cmd = new ResultSendMailClientCmd();
        msg.ReadStruct(ref ret_send_cmd);
        // OK is shown without the colour prefix the other messages use; MAILERR_NOTMAILITEM and
        // unlisted codes show nothing.
        switch ((MAILERRCODE)ret_send_cmd.err_code)
        {
            case MAILERRCODE.MAILERR_OK:
                if (null != BroadcastPanel.Me) BroadcastPanel.Me.AddBroadcastText(Localization.Get("SendSuccess"));
                break;
            case MAILERRCODE.MAILERR_NOTTOPLAYER:
                if (null != BroadcastPanel.Me) BroadcastPanel.Me.AddBroadcastText("[C9AC80]" + Localization.Get("NoToPlayer"));
                break;
            case MAILERRCODE.MAILERR_PACKAGEFULL:
                if (null != BroadcastPanel.Me) BroadcastPanel.Me.AddBroadcastText("[C9AC80]" + Localization.Get("PackageFull"));
                break;
            case MAILERRCODE.MAILERR_NOTMAILITEM:
                break;
        }
    }

    //[ update title 
	public void UpdateTitleList()
	{
		// The title list is refilled only while the title sub-panel is visible; the call is
		// skipped before attach.
		if (null == gameObject) return;
		if (SubPanelTitle.visible)
		{
            SubPanelTitle.FillTitleList();
		}
	}
	//]
}
