/*
 * Runs the guild invite subpanel, which has a nearby tab, a friend tab and a search panel.
 * WantToShowInvitePanel activates the panel, checks officer permission and requests the friend
 * list. The server reply reaches SetFriendList, which fills the friend list and calls
 * ShowInvitePanel. Nearby players are collected from EntityManager each time that tab is built.
 * Each list row is a clone of a template named by its list index, so a clicked row maps back to
 * the list entry of the current tab. Invites from rows and from search results share
 * SendInvitePlayerMessage, which checks the target's guild level first.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 【公会邀请面板】
/// </summary>
public class GuildSubPanel_Invite : SubPanelBase 
{
    /// <summary>
    /// isOnline defaults to true and only friend entries set it, so only friends can appear
    /// offline.
    /// </summary>
    private class InvitePlayerInfo
    {
        public string name = string.Empty;
        public uint level = 0;
        public Role role = Role.Role_Warrior;
        public uint id = 0;
        public uint power = 0;
        public bool isOnline = true;
    }
    // 周围玩家列表
    private List<InvitePlayerInfo> m_NearPlayerList = new List<InvitePlayerInfo>();
    // 好友列表
    private List<InvitePlayerInfo> m_FriendInviteList = new List<InvitePlayerInfo>();

    private UIToggle m_NearInviteTgl;
    private UIToggle m_FriendInviteTgl;

    private GameObject m_InvitePlayerPanelObj;
    private GameObject m_InvitePlayerParentObj;
    private GameObject m_InviteInitiativeGridObj;

    // 查找好友BEGIN
    private GameObject m_FindPlayerPanelObj;
    private GameObject m_FindPlayerResultObj;

    private UIInput m_FindInput;
    private InvitePlayerInfo m_FindPlayerInfo;
    // 查找好友END

    public override void Awake()
    {
        base.Awake();
        m_NearInviteTgl = CoreUtility.findGameObjectComponentX<UIToggle>(gameObject, "InvitePlayerPanel.NearbyButton");
        m_FriendInviteTgl = CoreUtility.findGameObjectComponentX<UIToggle>(gameObject, "InvitePlayerPanel.FriendButton");
        m_InvitePlayerPanelObj = CoreUtility.findGameObject(gameObject, "InvitePlayerPanel");
        m_InvitePlayerParentObj = CoreUtility.findGameObject(gameObject, "MemberParent");
        m_InviteInitiativeGridObj = CoreUtility.findGameObject(gameObject, "InviteInitiativeGrid");
        m_FindPlayerPanelObj = CoreUtility.findGameObject(gameObject, "FindPlayerPanel");
        m_FindPlayerResultObj = CoreUtility.findGameObject(m_FindPlayerPanelObj, "ResultGrid");
        m_FindInput = CoreUtility.findGameObjectComponent<UIInput>(m_FindPlayerPanelObj, "TextInput");
        if (null != m_InvitePlayerPanelObj)
        {
            // Toggle group changes are routed to OnToggleGroupClick; without this panel object no
            // tab switching is wired up.
            m_InvitePlayerPanelObj.GetComponent<NGUIX_ToggleGroupValueChanged>().onGroupValueChange.Add(new EventDelegate(OnToggleGroupClick));
        }        
    }

    /// <summary>
    /// 显示邀请面板时请求好友数据
    /// </summary>
    public void WantToShowInvitePanel()
    {
        gameObject.SetActive(true);
        // The object is activated before the permission check, so a failed check sends no friend
        // request and the list is never shown.
        if (!GuildPanel.Me.GuildPowerCheck(GuildMemberJob.GuildMemberJob_Officer, "Guild_PowerTips_5"))
        {
            return;
        }
        Network.Message.SendCommand(ClientCmdFirstNumber.FRIEND_CLIENTCMD, friend_command.REQ_FRIEND_LIST_CLIENTCMD_C, null);        
    }

    /// <summary>
    /// 显示邀请面板，在收到好友数据之后才显示
    /// </summary>
    public void ShowInvitePanel()
    {
        m_InvitePlayerPanelObj.SetActive(true);
        // When the friend tab is already on, the list is rebuilt here directly. Otherwise only the
        // toggle is switched, and rebuilding is left to OnToggleGroupClick.
        if (m_FriendInviteTgl.value)
        {
            CreateFriendPlayer();
        }
        else
        {
            m_FriendInviteTgl.value = true;
        }
    }

    /// <summary>
    /// 关闭邀请面板
    /// </summary>
    public void CloseInvitePanel()
    {
        // Closing clears both cached lists and all row objects, so the next open starts from fresh
        // data.
        m_InvitePlayerPanelObj.SetActive(false);
        gameObject.SetActive(false);
        m_NearPlayerList.Clear();
        m_FriendInviteList.Clear();
        CoreUtility.DestroyAllChildrenImmediate(m_InvitePlayerParentObj);
    }

    public void OnShowFindPanel()
    {
        m_FindPlayerPanelObj.SetActive(true);
        m_FindPlayerResultObj.SetActive(false);
        m_FindInput.value = "";
        m_FindPlayerInfo = null;
    }

    public void OnCloseFindPanel()
    {
        m_FindPlayerPanelObj.SetActive(false);
        m_FindPlayerResultObj.SetActive(false);
        m_FindInput.value = "";
        m_FindPlayerInfo = null;
    }

    /// <summary>
    /// Searches only the list of the active tab. For each entry the name is compared first, then
    /// the input parsed as an int is compared with the id, and the first match wins. For example,
    /// "1024" finds either a player named "1024" or one with id 1024, whichever comes first.
    /// </summary>
    private void OnFindButtonClick()
    {
        m_FindPlayerResultObj.SetActive(false);
        if (string.IsNullOrEmpty(m_FindInput.value))
        {
            return;
        }
        List<InvitePlayerInfo> findPlayerList = null;
        if (m_NearInviteTgl.value)
        {
            findPlayerList = m_NearPlayerList;
        }
        else
        {
            findPlayerList = m_FriendInviteList;
        }

        m_FindPlayerInfo = null;
        foreach (InvitePlayerInfo info in findPlayerList)
        {
            if (info.name == m_FindInput.value)
            {
                m_FindPlayerInfo = info;
                break;
            }
            int id = 0;
            if(int.TryParse(m_FindInput.value, out id))
            {
                if (info.id == id)
                {
                    m_FindPlayerInfo = info;
                    break;
                }
            }
        }
        // With no match the result row stays hidden and m_FindPlayerInfo stays null.
        if (m_FindPlayerInfo != null)
        {
            m_FindPlayerResultObj.SetActive(true);
            SetInviteGridData(m_FindPlayerResultObj, m_FindPlayerInfo);
        }
    }

    /// <summary>
    /// Only reachable from the result row, which is shown only after a match has been stored.
    /// </summary>
    private void OnInviteFindPlayer()
    {
        SendInvitePlayerMessage(TSingleton<GuildManager>.Me.m_MyGuildInfo.gid, m_FindPlayerInfo.id, m_FindPlayerInfo.level);
    }
    /// <summary>
    /// 【邀请玩家面板】的toggleGroup事件
    /// </summary>
    private void OnToggleGroupClick()
    {
        // Both toggles are checked independently; the group normally allows one to be on.
        if (m_NearInviteTgl.value)
        {
            CreateNearPlayer();
        }
        if (m_FriendInviteTgl.value)
        {
            CreateFriendPlayer();
        }
    }

    /// <summary>
    /// 创建附件的玩家
    /// </summary>
    private void CreateNearPlayer()
    {
        // The nearby list is collected again on every switch, so it reflects entities present at
        // that moment.
        this.ResetButtonState(false);
        m_NearPlayerList.Clear();
        CoreUtility.DestroyAllChildrenImmediate(m_InvitePlayerParentObj);
        if (null != EntityManager.Me)
        {
            EntityManager.Me.ForeachEntities(EnumNearPlayer);
        }
        CreateGrids(m_NearPlayerList);

        GuildPanel.ResetPosition(m_InvitePlayerParentObj);
    }

    /// <summary>
    /// 重置按钮状态
    /// </summary>
    private void ResetButtonState(bool isFriend)
    {
        UISprite friendSprite = CoreUtility.findGameObjectComponent<UISprite>(m_InvitePlayerPanelObj, "FriendButton");
        if (null != friendSprite)
        {
            friendSprite.spriteName = isFriend ? "button_02" : "button_03";
        }
        UISprite nearBtnSprite = CoreUtility.findGameObjectComponent<UISprite>(m_InvitePlayerPanelObj, "NearbyButton");
        if (null != nearBtnSprite)
        {
            nearBtnSprite.spriteName = !isFriend ? "button_02" : "button_03";
        }
        UILabel friendLabel = CoreUtility.findGameObjectComponentX<UILabel>(m_InvitePlayerPanelObj, "FriendButton.Name");
        if (null != friendLabel)
        {
            friendLabel.color = isFriend ? NGUIText.ParseColor(ColorStringUtil.White, 1) : NGUIText.ParseColor("[4C4C4C]", 1);
        }
        UILabel nearLabel = CoreUtility.findGameObjectComponentX<UILabel>(m_InvitePlayerPanelObj, "NearbyButton.Name");
        if (null != nearLabel)
        {
            nearLabel.color = !isFriend ? NGUIText.ParseColor(ColorStringUtil.White, 1) : NGUIText.ParseColor("[4C4C4C]", 1);
        }
    }
    
    /// <summary>
    /// 创建好友界面，也可以点击来创建
    /// </summary>
    private void CreateFriendPlayer()
    {
        // The friend tab does not request data again; it reuses the list from the last
        // SetFriendList.
        this.ResetButtonState(true);
        CoreUtility.DestroyAllChildrenImmediate(m_InvitePlayerParentObj);
        CreateGrids(m_FriendInviteList);

        GuildPanel.ResetPosition(m_InvitePlayerParentObj);
    }

    /// <summary>
    /// 关闭【邀请玩家】面板
    /// </summary>
    /// <param name="obj"></param>
    public void OnCloseInvitePlayerBtnClick(GameObject obj)
    {
        CoreUtility.DestroyAllChildrenImmediate(m_InvitePlayerParentObj);
        m_NearPlayerList.Clear();
        m_FriendInviteList.Clear();
    }

    /// <summary>
    /// 用来找到周围的其它玩家
    /// </summary>
    /// <param name="entity"></param>
    /// <returns></returns>
    private bool EnumNearPlayer(EntityComponent entity)
    {
        // Returns true in every case. It skips null entities, non-players and the main player, and
        // adds every other player to the nearby list.
        if (null == entity)
        {
            return true;
        }
        SceneEntryType entryType = EntityUtil.GetEntityType(entity.EntityID);
        if (SceneEntryType.SceneEntry_Player != entryType)
        {
            return true;
        }
        if (entity.IsMainPlayer)
        {
            return true;
        }
        string name = entity.GetValueT<string>("EntityName", string.Empty);
        uint level = entity.GetValueT<uint>("Level", 0);
        Role role = entity.GetValueT<Role>("Role", Role.Role_Warrior);
        uint power = entity.GetValueT<uint>("Power", 0);
        // The full entity id is reduced with GetEntityId, matching the id used for friend entries
        // and invites.
        uint id = EntityUtil.GetEntityId(entity.EntityID);
        InvitePlayerInfo info = new InvitePlayerInfo();
        info.name = name;
        info.level = level;
        info.role = role;
        info.id = id;
        info.power = power;
        m_NearPlayerList.Add(info);
        return true;
    }

    public void SetFriendList(ResFriendListClientCmd cmd)
    {
        // Replies that arrive while the panel is inactive are ignored, so only an open panel
        // rebuilds.
        if (!this.gameObject.activeInHierarchy)
        {
            return;
        }
        m_FriendInviteList.Clear();
        if (cmd.data != null)
        {
            foreach (FriendInfo friend in cmd.data)
            {
                // Null entries are skipped. The role byte is cast to Role and online state is
                // copied only here.
                if (friend != null)
                {
                    InvitePlayerInfo info = new InvitePlayerInfo();
                    info.name = friend.info.FName;
                    info.level = friend.info.level;
                    info.role = (Role)friend.info.role;
                    info.id = friend.info.pid;
                    info.power = friend.info.power;
                    info.isOnline = friend.info.online;
                    m_FriendInviteList.Add(info);
                }
            }
        }
        ShowInvitePanel();
    }

    private void CreateGrids(List<InvitePlayerInfo> invitePlayer)
    {
        if (null == invitePlayer)
        {
            return;
        }
        int index = 0;
        foreach(InvitePlayerInfo info in invitePlayer)
        {
            // Each clone is named by its list position. The index advances even when a clone
            // fails, so names stay aligned with list indices.
            GameObject gridObj = NGUITools.AddChild(m_InvitePlayerParentObj, m_InviteInitiativeGridObj);
            if (null != gridObj)
            {
                gridObj.SetActive(true);
                SetInviteGridData(gridObj, info);
                gridObj.name = index.ToString();
            }
            index++;
        }
    }

    /// <summary>
    /// 设置邀请列表Grid数据
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="info"></param>
    private void SetInviteGridData(GameObject obj, InvitePlayerInfo info)
    {
        // Role and level are cast down to byte and ushort for the shared icon helper.
        GuildPanel.SetIconAndLevel(obj, (byte)info.role, (ushort)info.level);
        UIControlUtil.SetLabelText(obj, "Name", info.name);
        UIControlUtil.SetLabelText(obj, "Power", info.power.ToString());
        UIControlUtil.SetLabelText(obj, "Id", info.id.ToString());
        // Only offline entries change the clone, with a gray role icon and the offline tag. Online
        // rows keep the template's look.
        if (!info.isOnline)
        {
            UISprite icon = CoreUtility.findGameObjectComponent<UISprite>(obj, "Icon");
            if (null != icon)
            {
                // 设mask灰度
                icon.spriteName = GuildPanel.RoleGrayIcon[(byte)info.role];
            }
            // 显示“离线”标签
            GameObject offline = CoreUtility.findGameObject(obj, "OnlineStateBg");
            if (null != offline)
            {
                offline.SetActive(true);
            }

        }
    }

    /// <summary>
    /// 【邀请玩家】grid上的button被点击
    /// </summary>
    /// <param name="obj"></param>
    public void OnInvitePlayerGridBtnClick(GameObject obj)
    {
        if (null == obj.transform.parent)
        {
            return;
        }
        // The button sits directly under the row, and the row's name is parsed back into its list
        // index.
        GameObject gridObj = obj.transform.parent.gameObject;
        int index = GuildPanel.ParseGameObjectIndex(gridObj);
        InvitePlayerInfo info = null;
        if (m_NearInviteTgl.value)
        {
            // The index is read from the list of the active tab, which must still be the tab that
            // built these rows.
            info = m_NearPlayerList[index];
        }
        else
        {
            info = m_FriendInviteList[index];
        }
        // 向对方发送邀请消息
        if (info != null)
        {
            SendInvitePlayerMessage(TSingleton<GuildManager>.Me.m_MyGuildInfo.gid, info.id, info.level);
            // Only the row object is destroyed and the list entry is kept, so the names of the
            // remaining rows still match list positions.
            NGUITools.Destroy(gridObj);
            GuildPanel.ResetPosition(m_InvitePlayerParentObj);
        }
    }

    /// <summary>
    /// Static, so other panels can send invites too. If the target's level is too low, a message is
    /// posted and nothing is sent. Otherwise an invite with flag 1 is sent for the given guild and
    /// player.
    /// </summary>
    public static void SendInvitePlayerMessage(uint gid, uint pid, uint level)
    {
        if (!GuildPanel.LevelEnoughForGuild(level))
        {
            string levelNotEnough = Localization.Get("Guild_InviteNotEnough");
            TSingleton<ChatManager>.Me.AddSystemChannelMessage("[C9AC80]" + levelNotEnough);
            return;
        }
        
        InviteOrRequestGuildClientCmd invite = new InviteOrRequestGuildClientCmd();
        invite.des_guild_id = gid;
        invite.des_player_id = pid;
        invite.flag = 1;

        Network.Message.SendCommand(ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.INVITE_OR_REQUEST_PLAYER_GUILD_CLIENTCMD_C, invite);
    }
}
