/*
 * Shows either the player's friends or the players currently near them, as chosen by the
 * ToggleFriend toggle, by cloning the hidden FriendTemplate row into the FriendContent table. Each
 * row carries an NGUIX_UIUserData whose IntValue holds the player id. Button handlers read that id
 * back from the clicked object or its parent, then send friend, visit or solo-fight commands or
 * open the player info panel. Friend rows are indexed by id in UIFriendList and nearby rows in
 * UINearPlayer; rebuilding either list clears both maps and destroys all rows. A separate
 * FindFriendPanel sends a player query, and SetQueryFriendResult fills its single result row, from
 * which a friend invite can be sent.
 */
using UnityEngine;
using System.Collections.Generic;
using Protocol;
using Network;
using System;

/// 好友面板
public class SocialSubPanel_Friend : SubPanelBase
{
    GameObject FriendGrid;
    UITable FriendTable;
    GameObject FindFriendPanel;

    public override void Awake()
    {
        base.Awake();

        // The template row is found and hidden once. It sits outside FriendContent, so clearing
        // the table's children leaves it intact for later cloning.
        FriendGrid = CoreUtility.findGameObjectX(gameObject, "_Template.FriendTemplate");
        FriendGrid.SetActive(false);

        FriendTable = CoreUtility.findGameObjectComponentX<UITable>(gameObject, "ClipPanel.FriendContent");

        FindFriendPanel = CoreUtility.findGameObject(gameObject, "FindFriendPanel");
        FindFriendPanel.SetActive(false);
    }

    public override void OnEnable()
    {
        base.OnEnable();

        // Each showing closes the search panel, switches back to the friend tab and rebuilds
        // through the tab handler, so the view opens on a freshly built friend list.
        FindFriendPanel.SetActive(false);

        if (!CoreUtility.findGameObjectComponent<UIToggle>(gameObject, "ToggleFriend").value)
        {
            CoreUtility.findGameObjectComponent<UIToggle>(gameObject, "ToggleFriend").value = true;
        }
        OnFriendTabToggleClick();
    }

    //! 更新好友表
    void UpdateFriendListLayout()
    {
        // After rows are added or removed, the table must be repositioned, and the scroll view is
        // reset so it starts at the beginning of the new content.
        this.FriendTable.Reposition();
        UIScrollView scview = this.FriendTable.GetComponentInParent<UIScrollView>();
        if (scview)
        {
            scview.ResetPosition();
        }
    }

    void OnFriendTabToggleClick()
    {
        // The toggle state is read at call time rather than passed in, and it decides which list
        // is rebuilt.
        if (CoreUtility.findGameObjectComponent<UIToggle>(gameObject, "ToggleFriend").value)
        {
            this.SetFriendList();
            return;
        }

        EnumNearPlayerAndFillUI();
    }

    public void SetFriendList()
    {
        // Rebuilds the friend rows from SocialPanel.Me.m_FriendList, which is sorted in place
        // first. An empty list shows NoFriendNotice and leaves the table empty.
        UINearPlayer.Clear();
        UIFriendList.Clear();
        CoreUtility.DestroyAllChildrenImmediate(this.FriendTable.gameObject);

        SocialPanel.Me.m_FriendList.Sort(FriendInfoCompare);

        if (SocialPanel.Me.m_FriendList.Count <= 0)
        {
            CoreUtility.findGameObject(gameObject, "NoFriendNotice").SetActive(true);
            return;
        }

        CoreUtility.findGameObject(gameObject, "NoFriendNotice").SetActive(false);

        int numberVisited = 0;
        int last = 0;

        foreach (FriendInfo info in SocialPanel.Me.m_FriendList)
        {
            // Rows are named FriendGrid_0, FriendGrid_1 and so on in sorted order. Each row is
            // tagged with the friend's pid and registered in UIFriendList under that id.
            GameObject goFriend = NGUITools.AddChild(FriendTable.gameObject, FriendGrid);
            goFriend.name = "FriendGrid_" + last.ToString();
            last++;
            goFriend.SetActive(true);

            this.FillFriendItemData(info, goFriend);

            // 添加点击事件
            NGUIX_UIUserData userData = NGUIX_UIUserData.AttachTo(goFriend);
            userData.IntValue = (int)info.info.pid;

            UIFriendList.Add(info.info.pid, userData);

            if (info.isVisit)
            {
                ++numberVisited;
            }
        }

        // 总拜访次数到达上限
        if (numberVisited >= 20)
        {
            // When 20 or more friends have already been visited, every visit button is hidden,
            // including those of friends not yet visited.
            this.SetAllFriendVisited();
        }

        this.UpdateFriendListLayout();
    }

    //! 删除指定好友项（如果有）
    public void RemoveFriend(UInt32 fid)
    {
        // Drops the id from the lookup, then destroys each table row whose stored id matches.
        // Every child of the table is expected to carry an NGUIX_UIUserData.
        UIFriendList.Remove(fid);

        NGUIX_UIUserData userData;
        foreach (Transform trans in this.FriendTable.transform)
        {
            userData = trans.GetComponent<NGUIX_UIUserData>();
            if (userData.IntValue == (int)fid)
            {
                DestroyImmediate(userData.gameObject);
            }
        }

        this.UpdateFriendListLayout();
    }

    //! 置所有好友已拜访
    public void SetAllFriendVisited()
    {
        // Rows without a ButtonVisit child are skipped. For the rest, the button is hidden and
        // ButtonLayoutTable is repositioned so the remaining buttons close the gap.
        GameObject go;
        foreach (NGUIX_UIUserData userdata in UIFriendList.Values)
        {
            go = CoreUtility.findGameObject(userdata.gameObject, "ButtonVisit");
            if (go)
            {
                go.SetActive(false);
                CoreUtility.findGameObjectComponent<UITable>(userdata.gameObject, "ButtonLayoutTable").Reposition();
            }
        }
    }

    public void SetFriendVisited(uint fid)
    {
        // Hides the visit button of one friend's row. An id missing from UIFriendList changes
        // nothing, for example while the nearby tab is shown and the map is empty.
        NGUIX_UIUserData userdata = null;
        UIFriendList.TryGetValue(fid, out userdata);
        if (null == userdata)
        {
            return;
        }

        if (null != userdata)
        {
            GameObject go = CoreUtility.findGameObject(userdata.gameObject, "ButtonVisit");
            if (go)
            {
                go.SetActive(false);
                CoreUtility.findGameObjectComponent<UITable>(userdata.gameObject, "ButtonLayoutTable").Reposition();
            }
        }
    }

    //! 更新好友上下线状态
    void UpdateFriendOnline(uint fid, bool online)
    {
        // Going offline shows the Offline marker and hides the visit button. ButtonFight stays
        // visible only while the player is online and the E_Battle UI control passes its level
        // check.
        NGUIX_UIUserData userdata = null;
        UIFriendList.TryGetValue(fid, out userdata);
        if (null == userdata)
        {
            return;
        }

        CoreUtility.findGameObject(userdata.gameObject, "Offline").SetActive(!online);
        if (!online)
        {
            CoreUtility.findGameObject(userdata.gameObject, "ButtonVisit").SetActive(false);
        }

        CoreUtility.findGameObject(userdata.gameObject, "ButtonFight").SetActive(online && (RCD.UIControlEnable((int)UIControlType.E_Battle).CheckLevelValid()));

        CoreUtility.findGameObjectComponent<UITable>(userdata.gameObject, "ButtonLayoutTable").Reposition();
    }

    public void SetQueryFriendResult(PlayerRoleInfo info)
    {
        // Fills the search result only while the search panel is showing. The row is tagged with
        // the found player's id and name for OnFindPlayerOpButtonClick, and the search input is
        // cleared.
        if (!this.FindFriendPanel.activeInHierarchy)
        {
            return;
        }

        GameObject goFind = CoreUtility.findGameObject(this.FindFriendPanel, "FriendResult");
        if (goFind)
        {
            goFind.SetActive(true);
            this.FillRoleItemData(info, goFind);
            
            // 添加点击事件
            NGUIX_UIUserData userData = NGUIX_UIUserData.AttachTo(goFind);
            userData.IntValue = (int)info.pid;
            userData.StringValue = info.FName;
        }

         GameObject goFindInput = CoreUtility.findGameObject(this.FindFriendPanel, "FindInput");
         if (goFindInput)
         {
             goFindInput.GetComponent<UIInput>().value = "";
         }
    }
    
    //! 排序回调
    static int FriendInfoCompare(FriendInfo f0, FriendInfo f1)
    {
        // Orders online friends first, then by higher power, then by higher level, then by lower
        // pid. For example, two online friends with equal power at levels 30 and 25 put the
        // level-30 friend first; only a full tie falls back to the smaller pid.
        if (f0.info.online != f1.info.online)
        {
            if (f0.info.online)
            {
                return -1;
            }
            else if (f1.info.online)
            {
                return 1;
            }
        }

        if (f0.info.power != f1.info.power)
        {
            return f1.info.power.CompareTo(f0.info.power); // 战斗力
        }

        if (f0.info.level != f1.info.level)
        {
            return f1.info.level.CompareTo(f0.info.level); // 等级
        }

        return f0.info.pid.CompareTo(f1.info.pid);
    }

    void EnumNearPlayerAndFillUI()
    {
        // Builds rows for each player entity EntityManager holds except the local player. Each
        // entity's stored name, level, power and role become a PlayerRoleInfo marked online.
        CoreUtility.findGameObject(gameObject, "NoFriendNotice").SetActive(false);

        List<PlayerRoleInfo> tempList = new List<PlayerRoleInfo>();

        EntityManager.Me.ForeachEntities(delegate(EntityComponent entity)
        {
            ulong entityid = entity.EntityID;
            if (SceneEntryType.SceneEntry_Player != EntityUtil.GetEntityType(entityid))
            {
                return true;
            }

            if (entity.IsMainPlayer)
            {
                return true;
            }

            PlayerRoleInfo info = new PlayerRoleInfo();
            info.pid = EntityUtil.GetEntityId(entityid);
            info.FName = entity.GetValueT<string>("EntityName", "");
            // Level is read as UInt32 and narrowed to UInt16 to fit PlayerRoleInfo.level.
            info.level = (UInt16)entity.GetValueT<UInt32>("Level", 0);
            info.power = entity.GetValueT<UInt32>("Power", 0);
            info.role = (byte)entity.GetValueT<Role>("Role", Role.Role_Warrior);
            info.online = true;

            tempList.Add(info);
            return true;
        });

        // Old rows are cleared only after the data is collected. Both maps are emptied because
        // only nearby rows will exist afterwards.
        UIFriendList.Clear();
        UINearPlayer.Clear();
        CoreUtility.DestroyAllChildrenImmediate(this.FriendTable.gameObject);

        int last = 0;

        // Players not in the friend list come first and existing friends last, and within each
        // group players are ordered by ascending pid.
        tempList.Sort(delegate(PlayerRoleInfo ri0, PlayerRoleInfo ri1)
        {
            FriendInfo fi0 = SocialPanel.Me.GetFriendInfo(ri0.pid);
            FriendInfo fi1 = SocialPanel.Me.GetFriendInfo(ri1.pid);
            if (fi0 != null && fi1 == null)
            {
                return 1;
            }
            else if (fi1 != null && fi0 == null)
            {
                return -1;
            }
            return ri0.pid.CompareTo(ri1.pid);
        });

        foreach (PlayerRoleInfo info in tempList)
        {
            GameObject goFriend = NGUITools.AddChild(FriendTable.gameObject, FriendGrid);
            // Nearby rows are named NearPlayerGrid_0, NearPlayerGrid_1 and so on, and they go only
            // into UINearPlayer, so friend-row updates find nothing on this tab.
            goFriend.name = "NearPlayerGrid_" + last.ToString();
            last++;
            goFriend.SetActive(true);
            this.FillRoleItemData(info, goFriend);

            // 添加点击事件
            NGUIX_UIUserData userData = NGUIX_UIUserData.AttachTo(goFriend);
            userData.IntValue = (int)info.pid; // 角色ID
            UINearPlayer.Add(info.pid, userData);
        }

        this.UpdateFriendListLayout();
    }

    //界面填充
    void FillRoleItemData(PlayerRoleInfo info, GameObject item)
    {
        // Fills the shared row layout from a PlayerRoleInfo. The add-friend button appears only
        // for players not in SocialPanel's friend list. ButtonVisit always starts hidden, and
        // FillFriendItemData decides it afterwards for friend rows.
        UIControlUtil.SetLabelText(item, "CharName", info.FName);
        UIControlUtil.SetLabelText(item, "CharID", info.pid.ToString());
        UIControlUtil.SetLabelText(item, "CombatPower", info.power.ToString());
        UIControlUtil.SetLabelText(item, "Level", info.level.ToString());
        
        CoreUtility.findGameObject(item, "OffLine").SetActive(!info.online);
        CoreUtility.findGameObject(item, "ButtonVisit").SetActive(false);

        FriendInfo myFriend = SocialPanel.Me.GetFriendInfo(info.pid);
        bool isMyFriend = (null != myFriend);
        CoreUtility.findGameObject(item, "ButtonAddFriend").SetActive(!isMyFriend);

        // Offline players get the disabled head variant for their role; a row without a HeadIcon
        // sprite keeps its current icon.
        UISprite sprite = CoreUtility.findGameObjectComponent<UISprite>(item, "HeadIcon");
        if (null != sprite)
        {
            if (info.online)
            {
                sprite.spriteName = ItemUtil.GetHeadIcon((Role)info.role);
            }
            else
            {
                sprite.spriteName = ItemUtil.GetHeadDisableIcon((Role)info.role);
            }
        }

        if (!info.online)
        {
            CoreUtility.findGameObject(item, "OffLine").SetActive(false);
        }

        CoreUtility.findGameObject(item, "ButtonFight").SetActive(info.online && (RCD.UIControlEnable((int)UIControlType.E_Battle).CheckLevelValid()));

        // Repositioning after the buttons are toggled lets the visible ones pack together.
        CoreUtility.findGameObjectComponent<UITable>(item, "ButtonLayoutTable").Reposition();
    }

    void FillFriendItemData(FriendInfo info, GameObject item)
    {
        // Friend rows reuse the role layout, then show ButtonVisit only for an online friend who
        // has not been visited yet. The add-friend button is hidden because the player is already
        // a friend.
        FillRoleItemData(info.info, item);
        GameObject goVisit = CoreUtility.findGameObject(item, "ButtonVisit");
        if (goVisit)
        {
            goVisit.SetActive(!info.isVisit && info.info.online);
        }
        CoreUtility.findGameObject(item, "ButtonAddFriend").SetActive(false);

        CoreUtility.findGameObjectComponent<UITable>(item, "ButtonLayoutTable").Reposition();
    }

    void OpenFindPlayerPanel()
    {
        // Opens the search panel with an empty input and with the result row hidden until a query
        // answer fills it.
        this.FindFriendPanel.SetActive(true);

        GameObject info = CoreUtility.findGameObject(this.FindFriendPanel, "FriendResult");
        info.SetActive(false);

        UIInput input = CoreUtility.findGameObjectComponent<UIInput>(this.FindFriendPanel, "FindInput");
        input.value = "";
    }

    void CloseFindPlayerPanel()
    {
        this.FindFriendPanel.SetActive(false);
    }

    void OnFindPlayerButtonClick()
    {
        // Empty input shows a localized prompt instead of sending a query. Other input is sent
        // both as a pid, which stays 0 if it doesn't parse as an unsigned number, and as a name
        // cut to at most 32 UTF-8 bytes.
        UIInput input = CoreUtility.findGameObjectComponent<UIInput>(this.FindFriendPanel, "FindInput");
        string findStr = input.value;
        if (findStr.Length == 0)
        {
            if (BroadcastPanel.Me != null)
            {
                BroadcastPanel.Me.AddBroadcastText("[C9AC80]" + Localization.Get("PleaseEnterID"));
            }
            return;
        }

        GameObject goResult = CoreUtility.findGameObject(this.FindFriendPanel, "FriendResult");
        goResult.SetActive(false);

        QueryPlayerClientCmd msg = new QueryPlayerClientCmd();
        uint.TryParse(findStr, out msg.pid);

        byte[] bytes = Utf8Util.Bytes(findStr);
        System.Array.Copy(bytes, msg.name, Math.Min(bytes.Length, 32));       

        Message.SendCommand(ClientCmdFirstNumber.FRIEND_CLIENTCMD, friend_command.QUERY_PLAYER_CLIENTCMD_C, msg);
    }

    //! 点击头像
    void OnFaceIconClick(GameObject gobj)
    {
        // The clicked icon's parent holds the row's user data; a missing parent, missing data or
        // id 0 does nothing. Guild members open the info panel in guild mode, and everyone else in
        // friend mode.
        if (null == gobj.transform.parent)
        {
            return;
        }

        NGUIX_UIUserData userData = gobj.transform.parent.GetComponent<NGUIX_UIUserData>();
        if (null == userData || userData.IntValue == 0)
        {
            return;
        }

        if (PlayerInfoPanel.Me != null)
        {
            CheckInfoFrom from = TSingleton<GuildManager>.Me.IsMyGuildMember((uint)userData.IntValue) ? CheckInfoFrom.CheckInfo_FromGuild : CheckInfoFrom.CheckInfo_FromFriend;
            PlayerInfoPanel.Me.CheckPlayerInfo((uint)userData.IntValue, from, null);
        } 
    }

    //! 添加好友
    void AddFriend(GameObject gobj)
    {
        // The user data is searched for upward from the clicked button. An invite goes out only
        // for a non-zero id that isn't already in the friend list.
        if (null == gobj.transform.parent)
        {
            return;
        }

        NGUIX_UIUserData userData = gobj.GetComponentInParent<NGUIX_UIUserData>();
		
		if (null == userData || userData.IntValue == 0)
		{
			return;
		}

        uint pid = (uint)userData.IntValue;

        FriendInfo info = SocialPanel.Me.GetFriendInfo(pid);
        if (info != null)
        {
            return;
        }


		InviteAddFriendClientCmd msg = new InviteAddFriendClientCmd();
		msg.fid = pid;
        Network.Message.SendCommand(ClientCmdFirstNumber.FRIEND_CLIENTCMD, friend_command.INVITE_ADD_FRIEND_CLIENTCMD_C, msg);
    }

    void OnItemClick(GameObject gobj)
    {
        // Works like OnFaceIconClick, except that the user data sits on the clicked row itself.
        NGUIX_UIUserData userData = gobj.GetComponent<NGUIX_UIUserData>();
        if (null == userData || userData.IntValue == 0)
        {
            return;
        }

        if (PlayerInfoPanel.Me != null)
        {
            CheckInfoFrom from = TSingleton<GuildManager>.Me.IsMyGuildMember((uint)userData.IntValue) ? CheckInfoFrom.CheckInfo_FromGuild : CheckInfoFrom.CheckInfo_FromFriend;
            PlayerInfoPanel.Me.CheckPlayerInfo((uint)userData.IntValue, from, null);
        }
    }

    //! 拜访好友
    void OnFriendVisitButtonClick(GameObject gobj)
    {
        // Sends a visit request for the row's player id; a row with id 0 sends nothing.
        if (null == gobj.transform.parent)
        {
            return;
        }

        NGUIX_UIUserData userData = gobj.GetComponentInParent<NGUIX_UIUserData>();
        if (null == userData || userData.IntValue == 0)
        {
            return;
        }

        VisitFriendClientCmd msg = new VisitFriendClientCmd();
        msg.fid = (uint)userData.IntValue;
        Network.Message.SendCommand(ClientCmdFirstNumber.FRIEND_CLIENTCMD, friend_command.VISIT_FRIEND_CLIENTCMD_C, msg);
    }

    // 查找界面中点击添加好友
    void OnFindPlayerOpButtonClick()
    {
        // Acts only while a result is showing. Hiding the result first stops repeat clicks from
        // sending the same invite until a new result arrives. The stored name is copied as UTF-8
        // bytes, cut to the length of msg.fname.
        GameObject resultInfo = CoreUtility.findGameObject(this.FindFriendPanel, "FriendResult");

        if (resultInfo && resultInfo.activeInHierarchy)
        {
            resultInfo.SetActive(false);

            NGUIX_UIUserData userData = resultInfo.GetComponent<NGUIX_UIUserData>();
            if (userData)
            {
                InviteAddFriendClientCmd msg = new InviteAddFriendClientCmd();
                msg.fid = (uint)userData.IntValue;

                byte[] bytes = Utf8Util.Bytes(userData.StringValue);
                System.Array.Copy(bytes, msg.fname, Math.Min(bytes.Length, msg.fname.Length));
                Message.SendCommand(ClientCmdFirstNumber.FRIEND_CLIENTCMD, friend_command.INVITE_ADD_FRIEND_CLIENTCMD_C, msg);			
            }
        }
    }

    //! 切磋
    void OnFightButtonClick(GameObject gobj)
    {
        // A friend known to be offline is not challenged. Players outside the friend list, such as
        // nearby players, always have the request sent.
        if (null == gobj.transform.parent)
        {
            return;
        }

        NGUIX_UIUserData userData = gobj.GetComponentInParent<NGUIX_UIUserData>();
        if (null == userData || userData.IntValue == 0)
        {
            return;
        }

        FriendInfo friend = SocialPanel.Me.GetFriendInfo((uint)userData.IntValue);
        if (friend != null && !friend.info.online)
        {
            return;
        }

        RequestSoloClientCmd msg = new RequestSoloClientCmd();
        msg.char_id = (uint)userData.IntValue;
        Network.Message.SendCommand(ClientCmdFirstNumber.FRIEND_CLIENTCMD, friend_command.REQUEST_SOLO_CLIENTCMD_C, msg);
    }

    /// <summary>
    /// Friend rows by player id, filled only by SetFriendList and emptied when the nearby list is
    /// built.
    /// </summary>
    Dictionary<UInt32, NGUIX_UIUserData> UIFriendList = new Dictionary<UInt32,NGUIX_UIUserData>();
    /// <summary>
    /// Nearby-player rows by player id, filled only by EnumNearPlayerAndFillUI.
    /// </summary>
    Dictionary<UInt32, NGUIX_UIUserData> UINearPlayer = new Dictionary<UInt32, NGUIX_UIUserData>();
}
