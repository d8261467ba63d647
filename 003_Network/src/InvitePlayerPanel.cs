/*
 * Collects players who can be invited to a team from three sources (nearby scene entities, online
 * guild members and online friends), drops those below a caller-given level, and shows the
 * selected source as a list of reusable grids. ToInvitePlayer stores the callback and level, then
 * shows the panel. OnEnable clears the lists, fills the nearby list at once, and sends requests
 * for the guild and friend lists; their replies arrive later through OnGuildMemberList and
 * OnFriendList. Grids are cloned from a hidden template, named by index and never destroyed here.
 * OnInviteTabChange copies the chosen list into m_InviteCurList and RefreshCurrentInviteList binds
 * grid i to entry i. Clicking a grid hides it and passes that player's id and name to the stored
 * callback.
 */
using UnityEngine;
using System.Collections.Generic;

// 邀请组队面板
public delegate void InvitePlayerCallBack(uint playerId, string name);

/// <summary>
/// Panel that picks invite targets; a caller hands it a callback through ToInvitePlayer and gets
/// each clicked player back through it.
/// </summary>
public class InvitePlayerPanel : PanelBase
{
    /// <summary>
    /// Set by the constructor, so it always refers to the most recently constructed panel.
    /// </summary>
    public static InvitePlayerPanel Me;

    public InvitePlayerPanel()
    {
        // 把自己放到单例
        Me = this;
    }

    /// <summary>
    /// Common row shape built from guild, friend or nearby data; job is used as an index into
    /// m_RoleIconSmall.
    /// </summary>
    public class InvitePlayerInfo
    {
        public uint playerId;
        public string name = string.Empty; // 名字
        public ushort level;               // 等级
        public byte job;                   // 职业
        public uint fightNum;              // 战力
    }

    private enum InviteMemberType : int
    {
        InviteMemberType_None = 0,
        InviteMemberType_Friend = 1,
        InviteMemberType_Nearby = 2,
        InviteMemberType_Guild = 3,
    }
    /// <summary>
    /// Tab currently drawn; None means nothing is drawn yet, so the next OnInviteTabChange redraws
    /// even if the same toggle is still on.
    /// </summary>
    private InviteMemberType m_InviteListType = InviteMemberType.InviteMemberType_Friend;

    private List<InvitePlayerInfo> m_InviteNearList = new List<InvitePlayerInfo>();
    private List<InvitePlayerInfo> m_InviteGuildList = new List<InvitePlayerInfo>();
    private List<InvitePlayerInfo> m_InviteFriendList = new List<InvitePlayerInfo>();
    /// <summary>
    /// Copy of the selected tab's list; grid names are indexes into it, and clicked entries are set
    /// to null rather than removed so later indexes still match their grids.
    /// </summary>
    private List<InvitePlayerInfo> m_InviteCurList = new List<InvitePlayerInfo>();


    private GameObject templateNeadGrid; // 邀请组队格子模板

    private UITable MemberParent; // UITable

    /// <summary>
    /// Indexed by InvitePlayerInfo.job, so job must be 0 to 2; job 0 gives an empty sprite name.
    /// </summary>
    public string[] m_RoleIconSmall = new string[3] { "", "head_warrior_01", "head_mage_01" };
    
    private UIToggle m_NearToggle;
    private UIToggle m_FriendToggle;
    private UIToggle m_GuildToggle;

    /// <summary>
    /// Number of grid clones under MemberParent, named "0" to count-1; it only grows.
    /// </summary>
    private int m_MaxInviteGridNum;     // 曾创建最大格子数

    /// <summary>
    /// Minimum level a candidate needs; reset to 0 on disable, which lets every level through.
    /// </summary>
    private uint m_LimitLevel;          // 邀请限制等级
    private InvitePlayerCallBack m_CurCallBack;

    protected override void OnPanelAttach()
    {
        IsNeedAdjustPanelDepth = true;
        IsCoverPanelStack = true;
        IsNeedCullColliderEvent = true;
        IsNeedShowPlayerCurrency = false;

        base.OnPanelAttach();

        // The template is hidden so only its clones are seen; clones of an inactive template also
        // start hidden until RefreshCurrentInviteList shows them.
        templateNeadGrid = CoreUtility.findGameObject(gameObject, "InviteInitiativeGrid");
        templateNeadGrid.SetActive(false);
        MemberParent = CoreUtility.findGameObjectComponent<UITable>(gameObject, "MemberParent");

        m_NearToggle = CoreUtility.findGameObjectComponent<UIToggle>(gameObject, "NearbyButton");
        m_FriendToggle = CoreUtility.findGameObjectComponent<UIToggle>(gameObject, "FriendButton");
        m_GuildToggle = CoreUtility.findGameObjectComponent<UIToggle>(gameObject, "GuildButton");

        // All three toggles share one handler, which works out the active tab itself; the
        // unchanged-type check there keeps repeated change events from redrawing.
        m_NearToggle.onChange.Add(new EventDelegate(OnInviteTabChange));
        m_FriendToggle.onChange.Add(new EventDelegate(OnInviteTabChange));
        m_GuildToggle.onChange.Add(new EventDelegate(OnInviteTabChange));
    }

    // 开始邀请
    public void ToInvitePlayer(InvitePlayerCallBack callBack, uint limitLevel)
    {
        // A null callback is ignored: the panel is not shown and the previous callback and level
        // stay.
        if (callBack == null) return;

        m_CurCallBack = callBack;
        // Stored before ShowPanel so that list building triggered by showing filters with this
        // level.
        m_LimitLevel = limitLevel;

        ShowPanel();
    }

    public override void ShowPanel()
    {
        // Forces the first tab check after showing to redraw.
        m_InviteListType = InviteMemberType.InviteMemberType_None;

        base.ShowPanel();
    }

    public override void OnEnable()
    {
        base.OnEnable();

        // 枚举邀请人员
        EnumInvitePlayerData();
    }

	public override void OnDisable()
    {
        // Clearing the callback and level means a later show that skips ToInvitePlayer has no
        // callback and no level filter.
        m_CurCallBack = null;

        base.OnDisable();

        m_LimitLevel = 0;
    }

    // 公会在线成员列表
    public void OnGuildMemberList(GuildPlayerInfo[] infoArr)
    {
        // Replies that arrive while the panel is hidden are dropped; the lists are rebuilt on the
        // next enable anyway.
        if (!visible)
        {
            return;
        }

        foreach (GuildPlayerInfo onePlayerInfo in infoArr)
        {
            // 过滤掉不在线的玩家
            if (onePlayerInfo.is_online == 0)
            {
                continue;
            }

            // 过滤掉自己
            ulong entityID = EntityUtil.MakeEntityID(SceneEntryType.SceneEntry_Player, onePlayerInfo.pid);
            if (entityID == EntityManager.Me.GetPlayerId())
            {
                continue;
            }

            // 过滤等级不够邀请条件的玩家
            if (onePlayerInfo.level < m_LimitLevel)
            {
                continue;
            }

            InvitePlayerInfo temp = new InvitePlayerInfo();
            temp.playerId = onePlayerInfo.pid;
            temp.name = onePlayerInfo.name_str;
            temp.level = onePlayerInfo.level;
            temp.job = onePlayerInfo.role;
            temp.fightNum = onePlayerInfo.power;

            // 添加到列表中
            m_InviteGuildList.Add(temp);
        }

        // Only grows the grid pool; unlike OnFriendList it does not redraw, so guild rows appear
        // the next time OnInviteTabChange sees a changed tab.
        CreateInviteGrids();
    }

    // 枚举邀请人员
    private void EnumInvitePlayerData()
    {
        // The nearby list is filled at once from scene entities; the guild and friend lists are
        // cleared here and filled later when the server replies.
        m_InviteNearList.Clear();
        {
            if (EntityManager.Me != null)
            {
                // Calls EnumNearPlayer once per entity; that method returns true for every entity.
                EntityManager.Me.ForeachEntities(EnumNearPlayer);
            }

            CreateInviteGrids();
        }

        m_InviteGuildList.Clear();
        {
            // 根据协议拿数据
            RequestGuildMemberListClientCmd cmd = new RequestGuildMemberListClientCmd();
            Network.Message.SendCommand(ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.REQUEST_GUILD_MEMBER_LIST_CLIENTCMD_C, cmd);
        }

        m_InviteFriendList.Clear();
        {
            // 获取好友列表
            Network.Message.SendCommand(ClientCmdFirstNumber.FRIEND_CLIENTCMD, friend_command.REQ_FRIEND_LIST_CLIENTCMD_C, null);
        }
        
        // Forces the next tab check to redraw with the new data.
        m_InviteListType = InviteMemberType.InviteMemberType_None;
    }

    // 好友列表
    public void OnFriendList()
    {
        if (!visible)
        {
            return;
        }

        // 好友
        FriendInfo[] tempArr = SocialPanel.Me.m_FriendList.ToArray();
        foreach (FriendInfo oneInfo in tempArr)
        {
            // 过滤不在线数据
            if (!oneInfo.info.online)
            {
                continue;
            }

            // 过滤等级不够邀请条件的玩家
            if (oneInfo.info.level < m_LimitLevel)
            {
                continue;
            }

            InvitePlayerInfo temp = new InvitePlayerInfo();
            temp.fightNum = oneInfo.info.power;
            temp.job = oneInfo.info.role;
            temp.level = oneInfo.info.level;
            temp.name = oneInfo.info.FName;
            temp.playerId = oneInfo.info.pid;

            m_InviteFriendList.Add(temp);
        }

        CreateInviteGrids();

        m_InviteListType = InviteMemberType.InviteMemberType_None;
        // If the friend tab is already on, setting value to true again would not change it, so the
        // handler is called directly; otherwise switching the toggle on raises onChange, which
        // runs OnInviteTabChange.
        if (m_FriendToggle.value)
        {
            OnInviteTabChange();
        }
        else
        {
            // 选中查看
            m_FriendToggle.value = true;
        }
    }

    // 创建邀请格子
    private void CreateInviteGrids()
    {
        // Pool size needed is the largest of the three list counts, so switching tabs never needs
        // new grids. Example: nearby 3, friends 7, guild 5 gives 7; with 4 grids already made,
        // grids "4", "5" and "6" are added and the count becomes 7.
        int leftCount = m_InviteNearList.Count;
        {
            if (m_InviteFriendList.Count > leftCount)
            {
                leftCount = m_InviteFriendList.Count;
            }

            if (m_InviteGuildList.Count > leftCount)
            {
                leftCount = m_InviteGuildList.Count;
            }
        }

        if (leftCount > m_MaxInviteGridNum)
        {
            for (int i = m_MaxInviteGridNum; i < leftCount; i++)
            {
                GameObject gridObj = NGUITools.AddChild(MemberParent.gameObject, templateNeadGrid);
                if (null != gridObj)
                {
                    // The index name is what RefreshCurrentInviteList looks up and
                    // OnInviteGridBtnClick parses back.
                    gridObj.name = i.ToString();
                }
            }

            m_MaxInviteGridNum = leftCount;
        }
    }

    // 周围玩家
    public bool EnumNearPlayer(EntityComponent entity)
    {
        // Skips null entities, non-players, the local player and players below the limit,
        // returning true in every case.
        if (null == entity)
        {
            return true;
        }

        SceneEntryType entityType = EntityUtil.GetEntityType(entity.EntityID);
        if (SceneEntryType.SceneEntry_Player != entityType)
        {
            return true;
        }

        if (entity.IsMainPlayer)
        {
            return true;
        }

        string entityName = entity.GetValueT<string>("EntityName", string.Empty);
        uint entityLevel = entity.GetValueT<uint>("Level", 0);

        // 符合条件筛选
        if (entityLevel < m_LimitLevel)
        {
            return true;
        }

        Role entityRole = entity.GetValueT<Role>("Role", Role.Role_Warrior);
        uint entityId = EntityUtil.GetEntityId(entity.EntityID);
        uint fightNum = entity.GetValueT<uint>("Power", 0);

        InvitePlayerInfo temp = new InvitePlayerInfo();
        temp.playerId = entityId;
        temp.name = entityName;
        // Level is narrowed to ushort and role to byte to fit InvitePlayerInfo.
        temp.level = (ushort)entityLevel;
        temp.job = (byte)entityRole;
        temp.fightNum = fightNum;
        m_InviteNearList.Add(temp);
        return true;
    }

    /// <summary>
    /// Fills one grid's labels and icon; null grid or data leaves the grid as it was.
    /// </summary>
    private void SetInviteGridData(GameObject gridObj, InvitePlayerInfo info)
    {
        if (null == gridObj || info == null)
        {
            return;
        }

        UIControlUtil.SetLabelText(gridObj, "Name", info.name);
        UIControlUtil.SetLabelText(gridObj, "Power", info.fightNum.ToString());
        UIControlUtil.SetLabelText(gridObj, "Id", info.playerId.ToString());
        UIControlUtil.SetLabelText(gridObj, "Level", info.level.ToString());

        UISprite roleSprite = CoreUtility.findGameObjectComponent<UISprite>(gridObj, "Icon");
        if (null != roleSprite)
        {
            roleSprite.spriteName = m_RoleIconSmall[info.job];
        }
    }

    // 单个邀请格子点击
    public void OnInviteGridBtnClick(GameObject obj)
    {
        int index = 0;
        // The clicked object is taken to be a direct child of the grid, whose name holds its
        // index.
        GameObject gridGameObj = obj.transform.parent.gameObject;
        
        try
        {
             index = int.Parse(gridGameObj.name);
        }
        catch (System.Exception)
        {
            // A name that is not a number means the click did not come from a pooled grid, so
            // nothing happens.
            return;
        }

        // Grids past the current list's end are hidden, so such an index is ignored.
        if (index >= m_InviteCurList.Count)
        {
            return;
        }

        InvitePlayerInfo tempInfo = m_InviteCurList[index];

        // 隐藏该格子
        gridGameObj.SetActive(false);
        MemberParent.Reposition();
        // Nulled instead of removed so later entries keep the indexes of their grids.
        m_InviteCurList[index] = null;

        //  执行组队
        if (null != m_CurCallBack)
        {
            m_CurCallBack(tempInfo.playerId, tempInfo.name);
        }
    }

    // 重置按钮未选中状态
    private void ResetButtonUnselect()
    {
        GameObject bg = CoreUtility.findGameObject(gameObject, "Bg");
        if (null != bg)
        {
            UISprite[] sprites = bg.GetComponentsInChildren<UISprite>(true);
            for (int i = 0, icount = sprites.Length; i < icount; i++)
            {
                sprites[i].spriteName = "button_03";
            }

            UILabel[] labels = bg.GetComponentsInChildren<UILabel>(true);
            for (int i = 0, icount = labels.Length; i < icount; i++)
            {
                labels[i].color = NGUIText.ParseColor("[4C4C4C]", 1);
            }
        }
    }

    // 邀请分页切换
    public void OnInviteTabChange()
    {
        // Toggles are checked in the order nearby, friends, guild and the first one on wins; if
        // none is on, nothing changes.
        InviteMemberType curType = InviteMemberType.InviteMemberType_None;
        GameObject selectBtnGameObj = null;
        // 附近
        if (m_NearToggle.value)
        {
            m_InviteCurList.Clear();
            m_InviteCurList.AddRange(m_InviteNearList);
            selectBtnGameObj = m_NearToggle.gameObject;
            curType = InviteMemberType.InviteMemberType_Nearby;
        }
        // 好友
        else if (m_FriendToggle.value)
        {
            m_InviteCurList.Clear();
            m_InviteCurList.AddRange(m_InviteFriendList);
            selectBtnGameObj = m_FriendToggle.gameObject;
            curType = InviteMemberType.InviteMemberType_Friend;
        }
        // 公会
        else if (m_GuildToggle.value)
        {
            m_InviteCurList.Clear();
            m_InviteCurList.AddRange(m_InviteGuildList);
            selectBtnGameObj = m_GuildToggle.gameObject;
            curType = InviteMemberType.InviteMemberType_Guild;
        }
        else
        {
            return;
        }

        if (m_InviteListType == curType)
        {
            return;
        }

        // 刷新当前界面列表
        RefreshCurrentInviteList();
        // 重置按钮未选中状态
        ResetButtonUnselect();

        // 刷新被选中标签，选中效果
        if (null != selectBtnGameObj)
        {
            UISprite[] sprites = selectBtnGameObj.GetComponentsInChildren<UISprite>(true);
            for (int i = 0, icount = sprites.Length; i < icount; i++)
            {
                sprites[i].spriteName = "button_02";
            }

            UILabel[] labels = selectBtnGameObj.GetComponentsInChildren<UILabel>(true);
            for (int i = 0, icount = labels.Length; i < icount; i++)
            {
                labels[i].color = NGUIText.ParseColor("[FFFFFF]", 1);
            }
        }
    }

    // 刷新当前界面列表
    private void RefreshCurrentInviteList()
    {
        // Grids 0 to count-1 are shown and filled, and the rest up to the pool size are hidden.
        // Example: 3 entries with 7 grids shows "0" to "2" and hides "3" to "6".
        int inviteNum = 0;
        for (int icount = m_InviteCurList.Count; inviteNum < icount; ++inviteNum)
        {
            GameObject gridObj = CoreUtility.findGameObject(MemberParent.gameObject, inviteNum.ToString());
            if (null != gridObj)
            {
                gridObj.SetActive(true);
                SetInviteGridData(gridObj, m_InviteCurList[inviteNum]);
            }
        }

        for (; inviteNum < m_MaxInviteGridNum; ++inviteNum)
        {
            GameObject gridObj = CoreUtility.findGameObject(MemberParent.gameObject, inviteNum.ToString());
            if (null != gridObj)
            {
                gridObj.SetActive(false);
            }
        }

        // Lays out again so hidden grids leave no gaps.
        MemberParent.Reposition();
    }
}
