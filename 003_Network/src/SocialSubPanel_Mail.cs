/*
 * Drives the social panel's mail tab: a mail list with a read pane, and a friend picker with a
 * write pane, switched by the "Button_1" toggle. Rows are cloned from hidden template objects and
 * indexed by id in two dictionaries. Selection is tracked by id, and a row's highlight is redrawn
 * by comparing that id inside the grid-fill methods. Mail heads and bodies come from
 * MailDataManager, and missing data is requested from the server with mail commands. Attachment
 * previews create temporary items that are released when the panel is disabled.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class SocialSubPanel_Mail : SubPanelBase
{
	/// <summary>
	/// Maps each listed mail id to its row's user-data component, so a row can be found again for
	/// redraw or removal; it is rebuilt from scratch by SetMailList.
	/// </summary>
	Dictionary<uint, NGUIX_UIUserData> UIMailList = new Dictionary<uint, NGUIX_UIUserData>();
	/// <summary>
	/// Maps each friend pid to its row in the recipient picker; it is rebuilt by
	/// FillMailFriendGrid.
	/// </summary>
	Dictionary<uint, NGUIX_UIUserData> UIMailFriendList = new Dictionary<uint, NGUIX_UIUserData>();
    GameObject MailGrid;
    UITable MailTable;
    GameObject FriendGrid;
    UITable FriendTable;
    GameObject FriendSelPanel;
    GameObject MailListPanel;

    GameObject MailReadContent;
    GameObject MailWriteContent;
    /// <summary>
    /// Id of the highlighted mail; 0 means none, and SetMailList and the redraw paths rely on that
    /// sentinel.
    /// </summary>
    uint m_CurSelMailId = 0;
    uint m_CurSelMailFriendId = 0;
    public uint CurSelMailId
    {
        get
        {
            return m_CurSelMailId;
        }
    }
    /// <summary>
    /// Finds the panels and tables once. MailGrid and FriendGrid are inactive templates that
    /// NGUITools.AddChild clones, and each clone is activated by hand. Item slots in the read pane
    /// get a UIItemGrid copied from their agent, with a click handler that shows temporary tips, so
    /// attachment previews can be clicked.
    /// </summary>
    public override void Awake()
    {
        base.Awake();
        MailListPanel = CoreUtility.findGameObject(gameObject, "MailListClipPanel");
        MailGrid = CoreUtility.findGameObjectX(MailListPanel, "MailGrid");
        MailGrid.SetActive(false);
        MailTable = CoreUtility.findGameObjectComponentX<UITable>(MailListPanel, "MailList");

        FriendSelPanel = CoreUtility.findGameObject(gameObject, "FriendListClipPanel");
        FriendGrid = CoreUtility.findGameObject(FriendSelPanel, "FriendSelGrid");
        FriendGrid.SetActive(false);
        FriendTable = CoreUtility.findGameObjectComponent<UITable>(FriendSelPanel, "FriendTable");

        MailReadContent = CoreUtility.findGameObject(gameObject, "MailReadContent");
        MailWriteContent = CoreUtility.findGameObject(gameObject, "MailWriteContent");
        {
            UIItemGridAgent[] itemGridList = MailReadContent.GetComponentsInChildren<UIItemGridAgent>(true);
            foreach(var UIItemGridAgent in itemGridList){
                var UIItemGrid = CoreUtility.AttachUniqueComponent<UIItemGrid>(UIItemGridAgent.gameObject);
                UIItemGrid.CopyFromAgent();
                UIItemGrid.ClickCallBack = UIItemGrid.ItemGridClickCallback_ShowTempTips;
           }
        }
    }
    /// <summary>
    /// Every enable forces the mail tab, then lays out the panels explicitly, so the view is
    /// correct even when the toggle already held the mail tab.
    /// </summary>
    public override void OnEnable()
    {
        base.OnEnable();

        if (!CoreUtility.findGameObjectComponent<UIToggle>(gameObject, "Button_1").value)
        {
            CoreUtility.findGameObjectComponent<UIToggle>(gameObject, "Button_1").value = true;
        }
        OnMailTabSelectChanged();
    }
    /// <summary>
    /// Releases every temporary item created for attachment previews, then refreshes the
    /// unread-mail indicators on the HUD and social panel. Both panels may be absent, so each is
    /// checked for null.
    /// </summary>
    public override void OnDisable()
    {
        base.OnDisable();

		for(int i = 0, imax = m_TempItemIds.Count; i < imax; i++)
		{
			TSingleton<ItemManager>.Me.RemoveTempItem(m_TempItemIds[i]);
		}

		m_TempItemIds.Clear();
        bool haveUnRead = TSingleton<MailDataManager>.Me.HaveUnReadMail();
        if (HUDPanel.Me != null)
        {
            HUDPanel.Me.EnableFunctionIconFlag("SocialPanel", haveUnRead);
        }
        if(SocialPanel.Me != null)
        {
            SocialPanel.Me.OnEnableMailFlag(haveUnRead);
        }
    }
    /// <summary>
    /// Toggle on shows the list and read pane and rebuilds the list. Toggle off shows the friend
    /// picker and an emptied write form.
    /// </summary>
    void OnMailTabSelectChanged()
    {
        if (CoreUtility.findGameObjectComponent<UIToggle>(gameObject, "Button_1").value)
        {
            FriendSelPanel.SetActive(false);
            MailWriteContent.SetActive(false);

            MailListPanel.SetActive(true);
            MailReadContent.SetActive(true);
            SetMailList();
        }
        else
        {
            MailListPanel.SetActive(false);
            MailReadContent.SetActive(false);

            FriendSelPanel.SetActive(true);
            MailWriteContent.SetActive(true);
            ResetWriteMailContent();
            FillMailFriendGrid();
        }
    }
    /// <summary>
    /// A row whose IntValue is 0 carries no mail and is ignored. After the selection changes, the
    /// clicked row is redrawn so it shows as selected.
    /// </summary>
    void OnMailGridClicked(GameObject obj)
    {
        NGUIX_UIUserData uiuserdata = obj.GetComponent<NGUIX_UIUserData>();
        if (null == uiuserdata || uiuserdata.IntValue == 0)
        {
            return;
        }
        SoundClipEntry sound = RCD.SoundClipEntry(12);
        string soundname = sound != null ? sound.Name : "";
        SoundUtil.PlaySound(soundname);
        SetSelMail((uint)uiuserdata.IntValue);

        var info = TSingleton<MailDataManager>.Me.GetMailHeadInfo((uint)uiuserdata.IntValue);
        if (info != null)
        {
            SetMailGridInfo(obj, info);
        }
    }
    /// <summary>
    /// Re-selecting the current id does nothing. The old row is redrawn while m_CurSelMailId is 0,
    /// so SetMailGridInfo paints it unselected before the new id is stored.
    /// </summary>
    void SetSelMail(uint id)
    {
        if(m_CurSelMailId == id)
        {
            return;
        }
        NGUIX_UIUserData uiuserdata = null;
        UIMailList.TryGetValue(m_CurSelMailId, out uiuserdata);
        if(uiuserdata)
        {
            MailHeadInfo preInfo = TSingleton<MailDataManager>.Me.GetMailHeadInfo(m_CurSelMailId);
            if (preInfo != null)
            {
                m_CurSelMailId = 0;
                SetMailGridInfo(uiuserdata.gameObject, preInfo);
            }
        }
        m_CurSelMailId = 0;
        m_CurSelMailId           = id;
        MailInfo mailInfo = TSingleton<MailDataManager>.Me.GetMailContent(id);

        // Body not cached yet: ask the server for it and blank the read pane. The pane stays blank
        // until SetCurSelMailContentInfo runs with the body available.
        if (mailInfo == null)
        {
            RequestMailInfoClientCmd callMailInfoCmd = new RequestMailInfoClientCmd ();
            callMailInfoCmd.mail_id                  = m_CurSelMailId;
            Network.Message.SendCommand(ClientCmdFirstNumber.MAIL_CLIENTCMD, mail_command.REQUEST_MAILINFO_CLIENTCMD_C, callMailInfoCmd);
            ResetMailReadContent ();
        }
        else
        {
            SetCurSelMailContentInfo ();
        }
    }
    /// <summary>
    /// Selection is decided here by comparing with m_CurSelMailId, and the selected row gets white
    /// NGUI colour tags instead of grey.
    /// </summary>
    void SetMailGridInfo(GameObject grid, MailHeadInfo  info)
    {
        bool select = info.mailid == m_CurSelMailId;
        string colorHeader = select ? "[FFFFFF]" : "[4C4C4C]";
        CoreUtility.findGameObject(grid, "BgUnSelect").SetActive(!select);
        CoreUtility.findGameObject(grid, "BgSelect").SetActive(select);
        CoreUtility.findGameObjectComponent<UILabel>(grid, "MailTitle").text = colorHeader + info.MailTitle;
        CoreUtility.findGameObjectComponent<UILabel>(grid, "FromLabel").text = colorHeader + info.From;
        // sendtime is read as seconds since 1970-01-01 with no time-zone conversion; for example,
        // 86400 gives "1970 01 02".
        DateTime start = new DateTime(1970, 1, 1);
        start = start.AddSeconds(info.sendtime);
        CoreUtility.findGameObjectComponent<UILabel>(grid, "MailTime").text = colorHeader + string.Format("{0:D4} {1:D2} {2:D2}", start.Year, start.Month, start.Day);
        CoreUtility.findGameObjectComponent<UISprite>(grid, "MailIcon").spriteName = info.MailIcon;
    }
    void ResetMailReadContent()
    {
        CoreUtility.findGameObjectComponent<UILabel>(MailReadContent, "Title").text = "";
        CoreUtility.findGameObjectComponent<UILabel>(MailReadContent, "Content").text = "";
        GameObject FromSystem = CoreUtility.findGameObject(MailReadContent, "FromSystem");
        FromSystem.SetActive(false);
        GameObject FromPerson = CoreUtility.findGameObject(MailReadContent, "FromPerson");
        FromPerson.SetActive(false);
    }
    /// <summary>
    /// Shows only the title while the body is missing. Type 1 shows the system footer with up to
    /// three attachment slots, and type 2 shows the personal footer.
    /// </summary>
    public void SetCurSelMailContentInfo()
    {
        MailHeadInfo head = TSingleton<MailDataManager>.Me.GetMailHeadInfo(m_CurSelMailId);
        if (head == null)
        {
            ResetMailReadContent();
            return;
        }
        MailInfo content = TSingleton<MailDataManager>.Me.GetMailContent(m_CurSelMailId);
        if (content == null)
        {
            ResetMailReadContent();
            CoreUtility.findGameObjectComponent<UILabel>(MailReadContent, "Title").text = head.MailTitle;
            return;
        }
        CoreUtility.findGameObjectComponent<UILabel>(MailReadContent, "Title").text = head.MailTitle;
        CoreUtility.findGameObjectComponent<UILabel>(MailReadContent, "Content").text = content.Text;
        GameObject FromSystem = CoreUtility.findGameObject(MailReadContent, "FromSystem");
        FromSystem.SetActive(false);
        GameObject FromPerson = CoreUtility.findGameObject(MailReadContent, "FromPerson");
        FromPerson.SetActive(false);
        if (1 == head.type)
        {
            FromSystem.SetActive(true);
            CoreUtility.findGameObject(FromSystem, "HaveAward").SetActive(0 != head.haveitem);
            CoreUtility.findGameObject(FromSystem, "NoAward").SetActive(0 == head.haveitem);
            if (head.haveitem != 0)
            {
                // content.item_list must hold at least three entries. Slot i maps to child
                // "Item_i", and a base id of 0 hides that slot.
                UITable uitable = CoreUtility.findGameObjectComponentX<UITable>(FromSystem, "HaveAward.ItemTable");
                for (int i = 0; i < 3; i++)
                {
                    if(content.item_list[i].item_baseid == 0)
                    {
                        CoreUtility.findGameObject(uitable.gameObject, "Item_" + i).SetActive(false);
                        continue;
                    }
                    // Each shown attachment becomes a temporary item tracked in m_TempItemIds.
                    // Redisplaying the same mail adds new ones, and all of them are freed only in
                    // OnDisable.
                    uint tempItemId = TSingleton<ItemManager>.Me.AddTempItemByBaseId(content.item_list[i].item_baseid);
					m_TempItemIds.Add(tempItemId);
					ClientItemData iteminfo = TSingleton<ItemManager>.Me.GetTempItem(tempItemId);
                    if (content.item_list[i].customization_id != 0)
                    {
                        EquipCustomization equipCustomization = RCD.EquipCustomization(content.item_list[i].customization_id);
                        if (equipCustomization != null)
                        {
                            equipCustomization.ToUpdateClientItemData(iteminfo);
                        }
                    }
                    // The stack count comes from the mail rather than the base item, after any
                    // customization has been applied.
                    iteminfo.ServerData.item_base.num = content.item_list[i].item_num;
                    UIItemGrid itemgrid = CoreUtility.findGameObjectComponent<UIItemGrid>(uitable.gameObject, "Item_" + i);
                    itemgrid.gameObject.SetActive(true);
                    itemgrid.SetGridItem(iteminfo);
                }
                uitable.Reposition();
            }
        }
        else if (2 == head.type)
        {
            FromPerson.SetActive(true);
        }
    }
    /// <summary>
    /// Does nothing while the list panel is hidden. Otherwise it sorts MailData in place with
    /// MailCompare, rebuilds every row, clears the selection and selects the first mail in sorted
    /// order.
    /// </summary>
    public void SetMailList()
    {
        if (!MailListPanel.activeInHierarchy)
        {
            return;
        }
        UIMailList.Clear();
        CoreUtility.DestroyAllChildrenImmediate(MailTable.gameObject);
        m_CurSelMailId = 0;
        TSingleton<MailDataManager>.Me.MailData.Sort(MailDataManager.MailCompare);
        for (int i = 0; i < TSingleton<MailDataManager>.Me.MailData.Count; i++)
        {
            MailHeadInfo info = TSingleton<MailDataManager>.Me.MailData[i];
            GameObject newgrid = NGUITools.AddChild(MailTable.gameObject, MailGrid);
            newgrid.SetActive(true);
            SetMailGridInfo(newgrid, info);
            NGUIX_UIUserData uiuserdata = CoreUtility.AttachUniqueComponent<NGUIX_UIUserData>(newgrid);
            if (uiuserdata)
            {
                // The uint id is stored as int, since the user-data field is an int, and is cast
                // back on click.
                uiuserdata.IntValue = (int)info.mailid;
                UIMailList.Add(info.mailid, uiuserdata);
            }
        }
        UpdateMailList();
        ResetMailReadContent();
        if(TSingleton<MailDataManager>.Me.MailData.Count > 0)
        {
            // Rows were drawn with no selection, so after SetSelMail the first row is repainted to
            // show its highlight.
            m_CurSelMailId = 0;
            SetSelMail(TSingleton<MailDataManager>.Me.MailData[0].mailid);
            NGUIX_UIUserData uiuserdata = null;
            UIMailList.TryGetValue(m_CurSelMailId, out uiuserdata);
            if (null != uiuserdata)
            {
                SetMailGridInfo(uiuserdata.gameObject, TSingleton<MailDataManager>.Me.MailData[0]);
            }
        }
    }
    /// <summary>
    /// Lays out the rows and scrolls the view back to its start after rows are added or removed.
    /// </summary>
    void UpdateMailList()
    {
        MailTable.Reposition();
        MailTable.GetComponentInParent<UIScrollView>().ResetPosition();
    }

    /// <summary>
    /// With no selection, nothing is sent. The row itself is removed only when DeleteMailSure is
    /// called.
    /// </summary>
    void DeleteMail()
    {
        if (m_CurSelMailId == 0)
        {
            return;
        }
        RequestDeleteMailClientCmd cmd = new RequestDeleteMailClientCmd();
        cmd.mail_id                    = m_CurSelMailId;
        Network.Message.SendCommand(ClientCmdFirstNumber.MAIL_CLIENTCMD, mail_command.REQUEST_DELETEMAIL_CLIENTCMD_C, cmd);
    }
    /// <summary>
    /// Removes the row for mail_id if it is listed, and blanks the read pane when that mail was the
    /// selected one. m_CurSelMailId keeps its value.
    /// </summary>
    public void DeleteMailSure(uint mail_id)
    {
        NGUIX_UIUserData uiuserdata = null;
        UIMailList.TryGetValue(mail_id, out uiuserdata);
        if (null != uiuserdata)
        {
            GameObject.DestroyImmediate(uiuserdata.gameObject);
            UIMailList.Remove(mail_id);
            UpdateMailList();
        }
        if (m_CurSelMailId == mail_id)
        {
            ResetMailReadContent();
        }
    }

    /// <summary>
    /// Opens the item tooltip, laid out in the middle with the shop source type, when the tooltip
    /// panel exists.
    /// </summary>
    void ItemGridClicked(ClientItemData item)
    {
        if(ToolTipPanel.Me!=null)
        {
            ToolTipPanel.Me.ShowItemTipsPanel(item, NeedTipsSourceType.NeedTipsSourceType_Shop, ItemToolTipsLayout.Middle);
        }
        
    }

    /// <summary>
    /// Asks the server for the attachments of the selected mail. Any local update is left to later
    /// code.
    /// </summary>
    void AwardMailItem()
    {
        RequestGetMailItemClientCmd cmd = new RequestGetMailItemClientCmd();
        cmd.mail_id                     = m_CurSelMailId;
        Network.Message.SendCommand(ClientCmdFirstNumber.MAIL_CLIENTCMD, mail_command.REQUEST_GETMAILITEM_CLIENTCMD_C, cmd);
    }
    /// <summary>
    /// Sends the same delete request as DeleteMail, but without the check for an empty selection.
    /// </summary>
    void DeleteCurSelMail()
    {
        RequestDeleteMailClientCmd cmd = new RequestDeleteMailClientCmd();
        cmd.mail_id                    = m_CurSelMailId;
        Network.Message.SendCommand(ClientCmdFirstNumber.MAIL_CLIENTCMD, mail_command.REQUEST_DELETEMAIL_CLIENTCMD_C, cmd);
    }
    /// <summary>
    /// Only a selected mail of type 2 can be answered. The tab toggle is left alone; only the read
    /// pane is swapped for the write form, with the sender's name as recipient.
    /// </summary>
    void ReplyPrivateMail()
    {
        if(m_CurSelMailId == 0)
        {
            return;
        }
        MailHeadInfo head = TSingleton<MailDataManager>.Me.GetMailHeadInfo(m_CurSelMailId);
        if (head == null || 2 != head.type )
        {
            return;
        }
        ResetWriteMailContent();
        MailReadContent.SetActive(false);
        MailWriteContent.SetActive(true);
        CoreUtility.findGameObjectComponent<UIInput>(MailWriteContent, "NameInput").value = head.From;
    }
    void ResetWriteMailContent()
    {
        CoreUtility.findGameObjectComponent<UIInput>(MailWriteContent, "NameInput").value = "";
        CoreUtility.findGameObjectComponent<UIInput>(MailWriteContent, "MailContent").value = "";
        
    }
    /// <summary>
    /// Checks run in this order: an empty recipient shows a broadcast notice, empty content quietly
    /// returns, and content that the chat filter would change is refused with a system-channel
    /// message.
    /// </summary>
    void SendMail()
    {
        string toName = CoreUtility.findGameObjectComponent<UIInput>(MailWriteContent, "NameInput").value;
        if (string.IsNullOrEmpty(toName))
        {
            if (BroadcastPanel.Me != null)
            {
                BroadcastPanel.Me.AddBroadcastText("[C9AC80]" + Localization.Get("EmptyToName"));
            }
            return;
        }
        string content = CoreUtility.findGameObjectComponent<UIInput>(MailWriteContent, "MailContent").value;
        if (string.IsNullOrEmpty(content))
        {
            return;
        }
        string lastStr = TSingleton<ChatManager>.Me.ChatFilter(content);
        if (lastStr != content)
        {
            TSingleton<ChatManager>.Me.AddSystemChannelMessage("[C9AC80]" + Localization.Get("Mail_IllegalCharacter"));
            return;
        }
        RequestSendMailClientCmd cmd = new RequestSendMailClientCmd();
        cmd.SetToName(toName);
        cmd.SetMessage(content);
		// The subject is the first seven characters at most: "hello world" gives "hello w", and
		// "hi" stays "hi".
		string subject = content.Substring(0, content.Length >= 7 ? 7 : content.Length);
        cmd.SetSubject(subject);
        Network.Message.SendCommand(ClientCmdFirstNumber.MAIL_CLIENTCMD, mail_command.REQUEST_SENDMAIL_CLIENTCMD_C, cmd);
        if (!CoreUtility.findGameObjectComponent<UIToggle>(gameObject, "Button_1").value)
        {
            CoreUtility.findGameObjectComponent<UIToggle>(gameObject, "Button_1").value = true;
        }
        OnMailTabSelectChanged();
        // Clearing the id first makes SetSelMail run again even when the first mail is already
        // selected.
        if (TSingleton<MailDataManager>.Me.MailData.Count > 0)
        {
            m_CurSelMailId = 0;
            SetSelMail(TSingleton<MailDataManager>.Me.MailData[0].mailid);
        }
    }
    /// <summary>
    /// An id that no longer matches a friend is zeroed, so later clicks on that row are ignored.
    /// </summary>
    void OnMailFriendGridSelected(GameObject obj)
    {
        NGUIX_UIUserData uiuserdata = obj.GetComponent<NGUIX_UIUserData>();
        if (null == uiuserdata || uiuserdata.IntValue == 0)
        {
            return;
        }
        FriendInfo info = SocialPanel.Me.GetFriendInfo((uint)uiuserdata.IntValue);
        if (info == null)
        {
            uiuserdata.IntValue = 0;
            return;
        }

        SelectMailFriend(obj, info);
    }
    /// <summary>
    /// Follows SetSelMail: the previous row is repainted while the id is 0, then the new pid is
    /// stored, its row is highlighted and its name fills the recipient input.
    /// </summary>
    void SelectMailFriend(GameObject grid, FriendInfo info)
    {
        NGUIX_UIUserData uiuserdata = null;
        UIMailFriendList.TryGetValue(m_CurSelMailFriendId, out uiuserdata);
        if (uiuserdata)
        {
            FriendInfo preInfo = SocialPanel.Me.GetFriendInfo(m_CurSelMailFriendId);
            if (preInfo != null)
            {
                m_CurSelMailFriendId = 0;
                SetMailFriendGrid(uiuserdata.gameObject, preInfo);
            }
        }
        m_CurSelMailFriendId = info.info.pid;
        SetMailFriendGrid(grid, info);
        CoreUtility.findGameObjectComponent<UIInput>(MailWriteContent, "NameInput").value = info.info.FName;
    }
    /// <summary>
    /// Offline friends show a localized offline label and the disabled head icon for their role.
    /// Online friends hide the label and use the normal icon.
    /// </summary>
    void SetMailFriendGrid(GameObject grid, FriendInfo info)
    {
        bool select = info.info.pid == m_CurSelMailFriendId;
        CoreUtility.findGameObject(grid, "BgUnSelect").SetActive(!select);
        CoreUtility.findGameObject(grid, "BgSelect").SetActive(select);   
        string colorHeader = select ? "[FFFFFF]" : "[4C4C4C]";
        CoreUtility.findGameObjectComponent<UILabel>(grid, "Name").text = colorHeader + info.info.FName;
        UIControlUtil.SetLabelText(grid, "Level", info.info.level.ToString());
        UILabel offline = CoreUtility.findGameObjectComponent<UILabel>(grid, "OffLine");
        if (info.info.online)
        {
            offline.gameObject.SetActive(false);
        }
        else
        {
            offline.gameObject.SetActive(true);
            offline.text = colorHeader + Localization.Get("Text_Offline");
        }
        UISprite icon = CoreUtility.findGameObjectComponent<UISprite>(grid, "HeadIcon");
        if (null != icon)
        {
            if(info.info.online)
            {
                icon.spriteName = ItemUtil.GetHeadIcon((Role)info.info.role);
            }
            else
            {
                icon.spriteName = ItemUtil.GetHeadDisableIcon((Role)info.info.role);
            }
        }
    }

    /// <summary>
    /// Rebuilds the picker from SocialPanel's friend list. m_CurSelMailFriendId is not cleared, so
    /// a previously chosen friend who is still listed is drawn highlighted.
    /// </summary>
    void FillMailFriendGrid()
    {
        UIMailFriendList.Clear();
        CoreUtility.DestroyAllChildrenImmediate(FriendTable.gameObject);
        foreach(var i in SocialPanel.Me.m_FriendList)
        {
            GameObject grid = NGUITools.AddChild(FriendTable.gameObject, FriendGrid);
            grid.SetActive(true);
            SetMailFriendGrid(grid, i);
            NGUIX_UIUserData uiuserdata = CoreUtility.AttachUniqueComponent<NGUIX_UIUserData>(grid);
            uiuserdata.IntValue = (int)i.info.pid;
            UIMailFriendList.Add(i.info.pid, uiuserdata);
        }
        UpdateWriterMailFriendList();
    }
    void UpdateWriterMailFriendList()
    {
        FriendTable.Reposition();
        FriendTable.GetComponentInParent<UIScrollView>().ResetPosition();
    }
	/// <summary>
	/// Ids of temporary items created for attachment previews, released in OnDisable.
	/// </summary>
	List<uint> m_TempItemIds = new List<uint>();
}
