/*
 * Shows another player's profile card: role icon, level, guild, name and power, plus attack, HP,
 * VIP level, six equipment slots and three dragon souls when the player is online. CheckPlayerInfo
 * records where the request came from and the caller's extra button list, then sends a watch
 * request. The panel opens when OnBeWatchPlayerData or OnBeWatchRobotData is called with the
 * reply. The player path decodes player_attr_state bits into flags, which then drive, in this
 * order, the guild button added by _ResetObjActive, the data filled by _ResetData and the buttons
 * laid out by _ResetButton. If the panel's object is not loaded yet, the reply is parked and
 * replayed by WantShowPanel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Describes one extra middle button. ButtonIndex picks slot 0 or 1, ButtonName is its label, and
/// the callback receives the watched player's id when the button is clicked.
/// </summary>
public class CheckInfoData
{
    public int ButtonIndex;
    public PlayerInfoPanel.PlayerInfoButtonClickCallback callback;
    public string ButtonName = "";
}

public class PlayerInfoPanel : PanelBase
{
    /// <summary>
    /// Indexed by role after _ResetData clamps the role to 1 or 2, so element 0 is never read
    /// there.
    /// </summary>
    public string[] m_RoleIconBig = new string[] { "", "head_warrior_03", "head_mage_03" };//职业图标
	public dragonSoulInfo[] DragonSoulInfo = new dragonSoulInfo[] { new dragonSoulInfo(), new dragonSoulInfo(), new dragonSoulInfo()}; // 三个龙魂
    /// <summary>
    /// Equipment ids per slot, in the order main weapon, clothes, ornament, ring, cuff, belt. A
    /// slot's id is copied from the reply even when that slot is empty.
    /// </summary>
    public uint[] WatchItemId = new uint[6];

    CheckInfoFrom m_CheckFrom = CheckInfoFrom.CheckInfo_Normal;//查看玩家信息来源
    bool m_IsCheckRobot = false;

    /// <summary>
    /// 显示按钮列表
    /// </summary>
    List<CheckInfoData> m_MsgList;
	
    /// <summary>
    /// Two middle button slots and their labels, addressed by CheckInfoData.ButtonIndex.
    /// </summary>
    GameObject[] m_MiddleMsgList = new GameObject[2];
    UILabel[] m_Middlelabels = new UILabel[2];
    GameObject m_LeftBtnObj = null;
    GameObject m_OnlineObj;
	GameObject m_OfflineObj;
    GameObject m_ButtonObj;

    /// <summary>
    /// Set by _ResetData from the reply. The guild, whisper and friend actions use these values
    /// rather than the id passed to a callback.
    /// </summary>
    uint CheckPlayerId = 0;
    uint MyGuildId = 0;
    string CheckPlayerName = "";
    bool m_IsOnline = false;
    bool m_IsMyFriend = false;
    bool m_IsHaveGuild = false;
    bool m_IsShowLetOut = false;
    uint m_PlayerAttrState = 0;
    uint m_WatchPlayerLevel = 0;
    List<uint> m_TempItemIds = new List<uint>();
    public static PlayerInfoPanel Me;
    public PlayerInfoPanel()
    {
        Me = this;
    }
    protected override void OnPanelAttach()
    {
        IsNeedAdjustPanelDepth = true;
        IsNeedClearVisiblePanelStack = false;
        IsNeedCullColliderEvent = true;
        IsCoverPanelStack = true;
        IsNeedShowPlayerCurrency = false;

        base.OnPanelAttach();
        m_LeftBtnObj = gameObject.findGameObject("LeftBtn");
        m_MiddleMsgList[0] = gameObject.findGameObject("MiddleBtn_0");
        m_MiddleMsgList[1] = gameObject.findGameObject("MiddleBtn_1");
        m_Middlelabels[0] = gameObject.findGameObjectComponent<UILabel>("MiddleLLabel");
        m_Middlelabels[1] = gameObject.findGameObjectComponent<UILabel>("MiddleRLabel");
        m_OnlineObj = gameObject.findGameObject("OnlineInfo");
        m_OfflineObj = gameObject.findGameObject("OfflineTips");
        m_ButtonObj = gameObject.findGameObject("Button");

        // Attaches a UIItemGrid to each of EquipBag_0 through EquipBag_5 under the online section,
        // once per attach.
        for (int i = 0; i < 6;i++ )
        {
            UIItemGrid itemGrid = CoreUtility.AttachUniqueComponent<UIItemGrid>(m_OnlineObj.findGameObject("EquipBag_" + i));
            if (itemGrid)
            {
                itemGrid.CopyFromAgent();
            }
        }
    }

    public delegate void PlayerInfoButtonClickCallback(uint player_id);

    BeWatchPlayerDataClientCmd m_tempCmd = null;

    /// <summary>
    /// m_IsCheckRobot records which handler parked the reply, so the replay takes the same path.
    /// </summary>
    protected override void WantShowPanel()
    {
        if (m_tempCmd != null)
        {
            if (m_IsCheckRobot)
            {
                OnBeWatchRobotData(m_tempCmd);
            }
            else
            {
                OnBeWatchPlayerData(m_tempCmd);
            }
            m_tempCmd = null;

        }
    }

    ///中间按钮响应方法
    void OnMiddleButton0Click()
    {
        // Slot 0 always runs the first list entry, whatever its ButtonIndex, so callers must put
        // their slot-0 entry first.
        m_MsgList[0].callback(CheckPlayerId);
        ClosePanel();
    }

    ///中间按钮响应方法
    void OnMiddleButton1Click()
    {
        // Slot 1 runs the last entry whose ButtonIndex is 1. The slot is only shown by
        // _ResetButton when such an entry exists.
        m_MsgList.FindLast(d => null != d && 1 == d.ButtonIndex).callback(CheckPlayerId);
        ClosePanel();
    }

    public override void OnDisable()
    {
        base.OnDisable();

        // A reopened panel shows no caller buttons until CheckPlayerInfo supplies a new list.
        // _ResetObjActive replaces a null list with an empty one, except in guild-sourced views,
        // where it stays null and _ResetButton skips it.
        m_MsgList = null;

    }

    /// <summary>
    /// Precondition: m_MsgList is not null. It is called only from _ResetObjActive, after the list
    /// has been created.
    /// </summary>
    bool ExistIndex(int idx)
    {
        foreach (var item in m_MsgList)
        {
            if (idx == item.ButtonIndex)
            {
                return true;
            }
        }

        return false;
    }

    //初始化界面，重置物件状态
    void _ResetObjActive()
    {
        // Both slots are hidden first, so only entries in the current list reappear in
        // _ResetButton.
        m_MiddleMsgList[0].gameObject.SetActive(false);
        m_MiddleMsgList[1].gameObject.SetActive(false);

        if (CheckInfoFrom.CheckInfo_FromGuild != m_CheckFrom)//工会查看微件需要屏蔽加入工会按钮
        {
            if (null == m_MsgList)
            {
                m_MsgList = new List<CheckInfoData>();
            }

            // With bit 2 set the invite label is used; otherwise bit 4 gives the kick-out label.
            // For example, state 6 gives invite and state 4 gives kick-out. The entry uses slot 1
            // and is not added if the caller already supplied a slot-1 entry. It is appended to
            // the caller's own list object, because m_MsgList holds the passed reference.
            if (m_IsHaveGuild)//1-显示邀请加入公会按钮，2-显示请离公会按钮
            {
                if (!ExistIndex(1))
                {
                    m_MsgList.Add(new CheckInfoData() { ButtonIndex = 1, callback = OnGuildOpera, ButtonName = Localization.Get("PlayerInfoName_InviteGuild") });
                }
            }
            else if (m_IsShowLetOut)
            {
                if (!ExistIndex(1))
                {
                    m_MsgList.Add(new CheckInfoData() { ButtonIndex = 1, callback = OnGuildOpera, ButtonName = Localization.Get("playerInfoName_KickOutGuild") });
                }
            }
        }
    }

    void _ResetButton()
    {
        // The whisper button on the left is only shown for online players.
        m_LeftBtnObj.SetActive(m_IsOnline);

        // The right button toggles between remove for friends and add otherwise; RightBtnClick
        // checks the same flag.
        string FriendButtonName = m_IsMyFriend ? Localization.Get("Text_DelFriend") : Localization.Get("ChatWhisper_AddFriend");

        UILabel label = gameObject.findGameObjectComponent<UILabel>("RightLabel");
        if (null != label)
        {
            label.text = FriendButtonName;
        }

        if (null != m_MsgList && m_MsgList.Count > 0)
        {
            foreach (var item in m_MsgList)
            {
                // Null entries and indices outside 0 to 1 are skipped.
                if (null != item && item.ButtonIndex >= 0 && item.ButtonIndex < 2)
                {
                    m_MiddleMsgList[item.ButtonIndex].gameObject.SetActive(true);
                    m_Middlelabels[item.ButtonIndex].text = item.ButtonName;
                }
            }
        }
    }

    void _ResetData(BeWatchPlayerDataClientCmd cmd)
    {
        // Name, id, role, level, power and guild come from player_main_data and map_player_data
        // when cmd.online is true, and from info otherwise. The stat, equipment and dragon-soul
        // section below is chosen by m_IsOnline instead, which for players comes from bit 1 of
        // player_attr_state.
        byte Role = 0;
        uint FightValue = 0;
        string PlayerGuildName = string.Empty;
		if(cmd.online)
		{
            Role = cmd.player_main_data.role;
            m_WatchPlayerLevel = cmd.player_main_data.level;
            FightValue = cmd.player_main_data.power;
            CheckPlayerId = cmd.map_player_data.map_entry_base.id;
            CheckPlayerName = cmd.map_player_data.name_str;
            // A zero first byte in the raw guild name buffer means no guild, which is shown with
            // the localized no-guild text.
            if (0 == cmd.map_player_data.guild_name[0])
            {
                PlayerGuildName = Localization.Get("Guild_NoGuild");
            }
            else
            {
                PlayerGuildName = cmd.map_player_data.guild_name_str;
            }
		}
		else
		{
            Role = cmd.info.role;
            m_WatchPlayerLevel = cmd.info.level;
            FightValue = cmd.info.power;
            CheckPlayerId = cmd.info.id;
            CheckPlayerName = cmd.info.name_str;
            if (0 == cmd.info.guild_name[0])
            {
                PlayerGuildName = Localization.Get("Guild_NoGuild");
            }
            else
            {
                PlayerGuildName = cmd.info.guild_name_str;
            }
		}
        // 设置职业头像
        var WatchPlayerRoleIcon = gameObject.findGameObjectComponent<UISprite>("RoleIcon");
        // Role values outside 1 to 2 fall back to 2. For example, role 0 or 3 shows
        // m_RoleIconBig[2].
        if (Role > 2 || Role < 1)
            Role = 2;
        if (null != WatchPlayerRoleIcon)
        {
            WatchPlayerRoleIcon.spriteName = m_RoleIconBig[Role];
            WatchPlayerRoleIcon.MakePixelPerfect();
        }

        // 设置自己等级
		string LabelLevelText = Localization.Get("Guild_PlayerLevel");
		// The localized text is used as a format string with the level as its only argument. If
		// the key yields an empty string, the label is set empty.
		if(string.IsNullOrEmpty(LabelLevelText) == false)
			LabelLevelText = string.Format(LabelLevelText, m_WatchPlayerLevel);
        UIControlUtil.SetLabelText(gameObject,"Level", LabelLevelText);
        // 设置工会名
        UIControlUtil.SetLabelText(gameObject, "Guild", PlayerGuildName);
        // 设置玩家名字
        UIControlUtil.SetLabelText(gameObject, "Name", CheckPlayerName);
        //设置查看玩家战斗数据
        UIControlUtil.SetLabelText(gameObject,"fighting ", FightValue.ToString());
        if (m_IsOnline)
        {
            UIControlUtil.SetLabelText(gameObject,"Attack",cmd.player_main_data.attack.ToString());
            UIControlUtil.SetLabelText(gameObject,"Life",cmd.player_main_data.hp_max.ToString());
            UIControlUtil.SetLabelText(gameObject,"Char_Viplevel","VIP "+cmd.player_main_data.vip_level.ToString());
            SetDragonSoulData(cmd);

            //装备道具
            #region
            GameObject equipBag = CoreUtility.findGameObject(m_OnlineObj, "Equip");
            GameObject itemObj = CoreUtility.findGameObject(equipBag, "EquipBag_0");
            // All six slots follow the same pattern. A nonzero equip field fetches the item
            // through the matching equip_this_id entry from ItemManager and wires ShowItemTips for
            // clicks. A zero field clears the grid.
            if (cmd.map_player_data.data.equip.mainWeapon != 0)
            {
                ClientItemData item = TSingleton<ItemManager>.Me.GetItem(cmd.equip_this_id[0]);
                itemObj.GetComponent<UIItemGrid>().SetGridItem(item);
                itemObj.GetComponent<UIItemGrid>().ClickCallBack = ShowItemTips;
            }
            else
                itemObj.GetComponent<UIItemGrid>().Clean();
            WatchItemId[0] = cmd.equip_this_id[0];

            itemObj = CoreUtility.findGameObject(equipBag, "EquipBag_1");
            if (cmd.map_player_data.data.equip.clothes != 0)
            {
                ClientItemData item = TSingleton<ItemManager>.Me.GetItem(cmd.equip_this_id[1]);
                itemObj.GetComponent<UIItemGrid>().SetGridItem(item);
                itemObj.GetComponent<UIItemGrid>().ClickCallBack = ShowItemTips;
            }
            else
                itemObj.GetComponent<UIItemGrid>().Clean();
            WatchItemId[1] = cmd.equip_this_id[1];

            itemObj = CoreUtility.findGameObject(equipBag, "EquipBag_2");
            if (cmd.map_player_data.data.equip.ornament != 0)
            {
                ClientItemData item = TSingleton<ItemManager>.Me.GetItem(cmd.equip_this_id[2]);
                itemObj.GetComponent<UIItemGrid>().SetGridItem(item);
                itemObj.GetComponent<UIItemGrid>().ClickCallBack = ShowItemTips;
            }
            else
                itemObj.GetComponent<UIItemGrid>().Clean();

            WatchItemId[2] = cmd.equip_this_id[2];

            itemObj = CoreUtility.findGameObject(equipBag, "EquipBag_3");
            if (cmd.map_player_data.data.equip.ring != 0)
            {
                ClientItemData item = TSingleton<ItemManager>.Me.GetItem(cmd.equip_this_id[3]);
                itemObj.GetComponent<UIItemGrid>().SetGridItem(item);
                itemObj.GetComponent<UIItemGrid>().ClickCallBack = ShowItemTips;
            }
            else
                itemObj.GetComponent<UIItemGrid>().Clean();

            WatchItemId[3] = cmd.equip_this_id[3];

            itemObj = CoreUtility.findGameObject(equipBag, "EquipBag_4");
            if (cmd.map_player_data.data.equip.cuff != 0)
            {
                ClientItemData item = TSingleton<ItemManager>.Me.GetItem(cmd.equip_this_id[4]);
                itemObj.GetComponent<UIItemGrid>().SetGridItem(item);
                itemObj.GetComponent<UIItemGrid>().ClickCallBack = ShowItemTips;
            }
            else
                itemObj.GetComponent<UIItemGrid>().Clean();

            WatchItemId[4] = cmd.equip_this_id[4];

            itemObj = CoreUtility.findGameObject(equipBag, "EquipBag_5");
            if (cmd.map_player_data.data.equip.belt != 0)
            {
                ClientItemData item = TSingleton<ItemManager>.Me.GetItem(cmd.equip_this_id[5]);
                itemObj.GetComponent<UIItemGrid>().SetGridItem(item);
                itemObj.GetComponent<UIItemGrid>().ClickCallBack = ShowItemTips;
            }
            else
                itemObj.GetComponent<UIItemGrid>().Clean();

            WatchItemId[5] = cmd.equip_this_id[5];
            #endregion
        }
		else
		{
			// Offline views clear only the VIP label here.
			UIControlUtil.SetLabelText(gameObject,"Char_Viplevel","");
		}
    }



    /// <summary>
    /// 查看玩家协议
    /// </summary>
    public void CheckPlayerInfo(uint playerId, CheckInfoFrom check, List<CheckInfoData> list)
    {
        // The list reference is kept, not copied, so guild entries added by _ResetObjActive land
        // in the caller's list. This only sends the request; nothing is shown until a reply
        // handler runs.
        m_CheckFrom = check;
        m_MsgList = list;
        WatchOtherCrossDataClientCmd cmd = new WatchOtherCrossDataClientCmd();
        cmd.id = playerId;
        Network.Message.SendCommand(ClientCmdFirstNumber.DATA_CLIENTCMD, player_data_command.WATCH_OTHER_CROSS_DATA_CLIENTCMD_C, cmd);
    }

    /// <summary>
    /// 查看玩家回馈协议
    /// </summary>
    /// <param name="cmd"></param>
    public void OnBeWatchPlayerData(BeWatchPlayerDataClientCmd cmd)
    {
        // ShowPanel runs first. If the object is not loaded, the reply is parked with the robot
        // flag cleared and handled later by WantShowPanel.
        ShowPanel();
        if (null == gameObject)
        {
            m_IsCheckRobot = false;
            m_tempCmd = cmd;
            return;
        }

        m_ButtonObj.SetActive(true);

        /// 做判断 GUILD_PLAYER_STATE_ONLINE = 1,	//0000 0001 在线状态,  1为在线， 0为不在线
        // GUILD_PLAYER_STATE_APPLY = 2,	//0000 0010 当前是否已加入工会   1已加入工会，  0没有工会
        // GUILD_PLAYER_STATE_INVITE = 4,	//0000 0100 是否显示邀请
        // GUILD_PLAYER_STATE_FRIEND = 8	//0000 1000 当前玩家是否为好友关系,1为好友， 0不是好友
        m_PlayerAttrState = cmd.player_attr_state;
        MyGuildId = cmd.guild_id;
        m_WatchPlayerLevel = cmd.info.level;
        // For example, state 9 (bits 1 and 8) gives an online friend with no guild button. State 0
        // shows the offline tips and the add-friend label.
        m_IsOnline = !(0 == (m_PlayerAttrState & 1));
        m_IsMyFriend = !(0 == (m_PlayerAttrState & 8));
        m_IsHaveGuild = !(0 == (m_PlayerAttrState & 2));
        m_IsShowLetOut = !(0 == (m_PlayerAttrState & 4));

        m_OnlineObj.SetActive(m_IsOnline);
        m_OfflineObj.SetActive(!m_IsOnline);

        // The order matters: the flags above are set first, then the list is completed, the data
        // is filled, and finally the buttons read both the list and the flags.
        _ResetObjActive();
        _ResetData(cmd);
        _ResetButton();
    }

    /// <summary>
    /// 查看探宝机器人的数据返回
    /// </summary>
    /// <param name="cmd"></param>
    public void OnBeWatchRobotData(BeWatchPlayerDataClientCmd cmd)
    {
        ShowPanel();
        if (null == gameObject)
        {
            m_IsCheckRobot = true;
            m_tempCmd = cmd;
            return;
        }

        // For robots, online comes from cmd.online rather than the state bits. The Button object
        // is hidden, and _ResetObjActive and _ResetButton are not run, so the friend and guild
        // flags keep their values from the last player view.
        m_IsOnline = cmd.online;
        m_ButtonObj.SetActive(false);

        m_OnlineObj.SetActive(m_IsOnline);
        m_OfflineObj.SetActive(!m_IsOnline);
        m_WatchPlayerLevel = cmd.info.level;

        _ResetData(cmd);
    }

    /// <summary>
    /// Kicks after confirmation when bit 4 is set and bit 2 is not, otherwise invites. Both paths need GuildPanel.Me
    /// and use CheckPlayerId, not player_id.
    /// </summary>
    private void OnGuildOpera(uint player_id)
    {
        if (m_IsShowLetOut && !m_IsHaveGuild)
        {
            if (GuildPanel.Me != null)
            {
                string msgContent = Localization.Get("Guild_LetOutTips");
                msgContent = string.Format(msgContent, CheckPlayerName);
                ShowMessageBox("", msgContent,
                    delegate
                    {
                        GuildPanel.Me.OnLetOutOutside(CheckPlayerId);
                        return;
                    }, OnLetOutCancel);
            }

        }

        else if (GuildPanel.Me != null)
        {
            // The invite carries the viewer's guild id from the reply and the watched player's
            // level.
            GuildSubPanel_Invite.SendInvitePlayerMessage(MyGuildId, CheckPlayerId, m_WatchPlayerLevel);
        }

    }

    private void OnLetOutCancel()
    {

    }

    private void LeftBtnClick(GameObject obj)
    {
        // Closes the panel first, then opens a whisper to the watched player's name if the chat
        // panel exists.
        ClosePanel();
        if (null != ChatPanel.Me)
        {
            ChatPanel.Me.TalkWhisper(CheckPlayerName);
        }
    }

    private void RightBtnClick(GameObject obj)
    {
        // Removing a friend closes the panel; sending a friend invite leaves it open.
        if (m_IsMyFriend) //删除好友
        {
            RemoveFriendClientCmd cmd = new RemoveFriendClientCmd();
            cmd.fid = CheckPlayerId;
            Network.Message.SendCommand(ClientCmdFirstNumber.FRIEND_CLIENTCMD, friend_command.REMOVE_FRIEND_CLIENTCMD_C, cmd);

            ClosePanel();
        }
        else
        {
            InviteAddFriendClientCmd cmd = new InviteAddFriendClientCmd();
            cmd.fid = CheckPlayerId;
            // The name is encoded as UTF-8, copied into the fixed fname buffer and cut at the
            // buffer's length. For example, a 40-byte name in a 32-byte buffer keeps its first 32
            // bytes.
            byte[] Nickname = Utf8Util.Bytes(CheckPlayerName);
            Array.Copy(Nickname, cmd.fname, Math.Min(Nickname.Length, cmd.fname.Length));
            Network.Message.SendCommand(ClientCmdFirstNumber.FRIEND_CLIENTCMD, friend_command.INVITE_ADD_FRIEND_CLIENTCMD_C, cmd);
        }
    }

	//龙魂信息
    private void SetDragonSoulData(BeWatchPlayerDataClientCmd cmd)
    {
        
		// Slots Soul_0 to Soul_2 map to m_dragon_soul_info[0] to [2]. A this_id of 0 hides the
		// slot; any other value shows the slot and fills it using the player's role.
		GameObject dragonSoulobj = CoreUtility.findGameObject(m_OnlineObj, "Soul_0");
		if(cmd.m_dragon_soul_info[0].this_id == 0)
		{
			dragonSoulobj.SetActive(false);
		}
		else
		{
			dragonSoulobj.SetActive(true);
			_SetDragonSoulData(cmd.m_dragon_soul_info[0], dragonSoulobj, cmd.player_main_data.role);
		}      
		dragonSoulobj = CoreUtility.findGameObject(m_OnlineObj, "Soul_1");
		if(cmd.m_dragon_soul_info[1].this_id == 0)
		{
			dragonSoulobj.SetActive(false);
		}
		else
		{	
			dragonSoulobj.SetActive(true);		
			_SetDragonSoulData(cmd.m_dragon_soul_info[1], dragonSoulobj, cmd.player_main_data.role);
		}
		
		dragonSoulobj = CoreUtility.findGameObject(m_OnlineObj, "Soul_2");
		if(cmd.m_dragon_soul_info[2].this_id == 0)
		{
			dragonSoulobj.SetActive(false);
		}
		else
		{
			dragonSoulobj.SetActive(true);
			_SetDragonSoulData(cmd.m_dragon_soul_info[2], dragonSoulobj, cmd.player_main_data.role);
		}
    }
	
	void _SetDragonSoulData(DragonSoulInfo info, GameObject Obj, int role)
	{
		// Returns without changing anything when the info or the object is null.
		if(null == info || null == Obj)
			return;
		
		var qualityColor = info.QualityColor;
		// The star count is prefixed with the quality colour string. The quality value picks the
		// localization key, so quality 3 reads Soul_Quality3.
		CoreUtility.findGameObjectComponent<UILabel>(Obj,"StarNum").text = (qualityColor + info.StarNum);
		CoreUtility.findGameObjectComponent<UILabel>(Obj,"Level").text = ("Lv" + info.level);
		CoreUtility.findGameObjectComponent<UILabel>(Obj, "QualityStep").text = Localization.Get("Soul_Quality" + info.quality);
		CoreUtility.findGameObjectComponent<UILabel>(Obj, "Power").text = info.power.ToString();
		//0是圣龙1是猛兽
		if(null != info.Entry)
		{
			// The background is indexed by Entry.Group, and the icon by group and then role, using
			// the role as received rather than clamped. With no Entry, both sprites keep their
			// previous names.
			Obj.GetComponent<UISprite>().spriteName = ItemUtil.dragonSoulIconBg[(int)info.Entry.Group];
			CoreUtility.findGameObjectComponent<UISprite>(Obj, "Icon").spriteName = ItemUtil.dragonSoulIcon[(int)info.Entry.Group][role];
		}
	}

    /// <summary>
    /// 点击龙石格子出龙石Tips
    /// </summary>
    /// <param name="obj"></param>
    private void OnStoneSlotClick(GameObject obj)
    {
        // The clicked object's NGUIX_UIUserData.IntValue is the temporary item id looked up in
        // ItemManager.
        NGUIX_UIUserData user = obj.GetComponent<NGUIX_UIUserData>();
        ClientItemData item = TSingleton<ItemManager>.Me.GetTempItem((uint)user.IntValue);
        if (DragonStoneToolTipPanel.Me != null)
        {
            DragonStoneToolTipPanel.Me.ShowStone(item, DragonStoneToolTipPanel.OperatorType.NormalShow);
        }
    }

    /// <summary>
    /// 龙魂点击事件处理方法
    /// </summary>
    /// <param name="obj"></param>
    private void ShowDragonsoulTips(GameObject obj)
    {
        String str = obj.name;
        int index = 0;
        // The slot index is the last character of the object name, so Soul_2 gives 2. A non-digit
        // leaves the index at 0.
        Int32.TryParse(str.Trim().Substring(str.Length - 1), out index);
        if (ToolTipPanel.Me != null)
        {
            int DragonSoulInfoId = DragonSoulInfo[index].id;
        }
        

    }

    private void ShowItemTips(ClientItemData data)
    {

        if (ToolTipPanel.Me != null)
        {
            // Clicked equipment opens the shared item tooltip in watch-player mode with the middle
            // layout; nothing happens if that panel does not exist.
            ToolTipPanel.Me.ShowItemTipsPanel(data, NeedTipsSourceType.NeedTipsSourceType_WatchPlayer, ItemToolTipsLayout.Middle);
        }

    }
}
