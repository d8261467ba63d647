/*
 * Drives the team view of a multiplayer instance room. It shows the chosen instance's name,
 * recommended power, experience reward and preview image, fills three member slots from an
 * InstanceHouseInfo, and keeps a capped team chat log. Awake caches the widgets and tags each slot
 * Member_0 to Member_2 with its index. OnTeamMemberClickd later reads that index back to find the
 * player id in MulPlayerPreparePanel.Me.CurrentHouse. Clicks become instance commands (invite,
 * kick, start) or house-channel chat commands sent through Network.Message.SendCommand. m_ChatList
 * is cleared on enable and disable, so the log only covers the time the panel is shown.
 */
using System.Collections.Generic;
using System.Text;
using Network;
using Protocol;
using UnityEngine;
using System;
using ScrollView = UIScrollView;

/// 组队面板
public class MulPreSubPanel_InstanceTeam : SubPanelBase
{
    private GameObject m_TeamMember;
    private NGUIX_UITextureHolder m_MapPreview;
    private UILabel m_InstanceName;
    private UILabel m_SuitablePower;
    private UILabel m_ExpGot;
    private UILabel m_ChatTextList;
    private UIInput m_TeamChatInput;
    private ScrollView m_ChatListScrollView;

    /// <summary>
    /// Looks up every widget by name once; the later methods dereference these cached references
    /// without null checks.
    /// </summary>
    public override void Awake()
    {
        base.Awake();

        this.m_TeamMember = CoreUtility.findGameObject(this.gameObject, "TeamMember");

        this.m_MapPreview = CoreUtility.findGameObjectComponent<NGUIX_UITextureHolder>(this.gameObject, "TextureMapPreview");

        this.m_InstanceName = CoreUtility.findGameObjectComponent<UILabel>(this.gameObject, "InstanceName");
        this.m_SuitablePower = CoreUtility.findGameObjectComponent<UILabel>(this.gameObject, "SuitablePower");
        this.m_ExpGot = CoreUtility.findGameObjectComponent<UILabel>(this.gameObject, "ExpGot");

        this.m_ChatTextList = CoreUtility.findGameObjectComponent<UILabel>(this.gameObject, "ChatTextList");

        this.m_ChatListScrollView = CoreUtility.findGameObjectComponent<ScrollView>(this.gameObject, "ChatTextListClipPanel");
        this.m_TeamChatInput = CoreUtility.findGameObjectComponent<UIInput>(this.gameObject, "TeamChatInput");

        // Stores the slot index 0 to 2 on each member slot, so a click can be mapped from the
        // clicked object back to an index into the house arrays.
        for (int i = 0; i < 3; ++i)
        {
            GameObject go = CoreUtility.findGameObject(m_TeamMember, "Member_" + i.ToString());
            NGUIX_UIUserData userData = CoreUtility.AttachUniqueComponent<NGUIX_UIUserData>(go);
            userData.IntValue = i;
        }
    }

    public override void OnEnable()
    {
        base.OnEnable();

        // Each showing starts with an empty log and the scroll view at its start, so lines from an
        // earlier visit don't reappear.
        this.m_ChatList.Clear();
        this.m_ChatTextList.text = "";
        this.m_ChatListScrollView.ResetPosition();
    }

    public override void OnDisable()
    {
        base.OnDisable();

        this.m_ChatList.Clear();
        this.m_ChatTextList.text = "";
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
    }

    /// <summary>
    /// Fills the instance details and the member slots, and a null info leaves the panel as it was.
    /// The instance row is looked up by info.fb_id and its fields are used without a null check.
    /// </summary>
    public void SetCurHouseInfo(InstanceHouseInfo info)
    {
        if (info == null)
        {
            return;
        }

        InstanceEntry entry = RCD.InstanceEntry(info.fb_id);
        this.m_InstanceName.text = entry.Name;
        this.m_SuitablePower.text = entry.FightNum.ToString();
        this.m_ExpGot.text = entry.AwardExp.ToString();

        // The preview texture takes its tint and flip mode from the same instance row before its
        // image is swapped.
        UITexture uiTex = this.m_MapPreview.GetComponent<UITexture>();
        uiTex.color = entry.TexColor;
        uiTex.flip = (UIBasicSprite.Flip)entry.FlipTexture;

        this.m_MapPreview.ChangeTexture(entry.ExplainImage);

        this.SetAllTeamMemberInfo(info);

        return;
    }

    private void SetAllTeamMemberInfo(InstanceHouseInfo info)
    {
        if (info == null)
        {
            return;
        }

        // Each of the three slots is filled from the parallel arrays in info at the same index. A
        // player id of 0 marks an empty slot, which is drawn as an invite placeholder.
        for (int idx = 0; idx < 3; ++idx)
        {
            if (info.player_id[idx] == 0)
            {
                this.SetTeamMemberInfo(idx, null);
                continue;
            }

            MyTeamMember member = new MyTeamMember();
            member.player_id = info.player_id[idx];
            member.level = info.level[idx];
            member.attack = info.power[idx];
            member.role = (Role)info.job[idx];
            // Names arrive in three separate byte fields rather than an array, so the index picks
            // the field: slot 0 reads leader_name, slot 1 second_name and slot 2 three_name.
            switch (idx)
            {
                case 0:
                    member.name = Utf8Util.String(info.leader_name);
                    break;
                case 1:
                    member.name = Utf8Util.String(info.second_name);
                    break;
                case 2:
                    member.name = Utf8Util.String(info.three_name);
                    break;
            }
            this.SetTeamMemberInfo(idx, member);
        }

        // Only the room leader gets a usable start button: the sprite and its collider are enabled
        // just for the leader, and everyone else sees the DisableSprite child.
        bool bLeader = (info.LeaderId == EntityUtil.GetEntityId(EntityManager.Me.GetPlayerId()));
        UISprite go = CoreUtility.findGameObjectComponent<UISprite>(this.gameObject, "TeamBeginButton");
        if (go)
        {
            go.enabled = bLeader;
            go.GetComponent<BoxCollider>().enabled = bLeader;
            
            GameObject flag = CoreUtility.findGameObject(go.gameObject, "DisableSprite");
            flag.SetActive(false == bLeader);
        }
    }

    /// <summary>
    /// Draws one slot. A null member resets it to the base head, the localized invite text, an
    /// empty power label, a hidden level and a visible AddFlag. Otherwise AddFlag is hidden and the
    /// name, power and level are shown.
    /// </summary>
    private void SetTeamMemberInfo(int idx, MyTeamMember member)
    {
        GameObject go = CoreUtility.findGameObject(this.m_TeamMember, "Member_" + idx.ToString());
        if (member == null)
        {
            UISprite uiSprite = go.GetComponent<UISprite>();
            uiSprite.spriteName = "head_base_01";
            UIControlUtil.SetLabelText(go, "CharName", Localization.Get("MulInstance_InviteMember"));
            UIControlUtil.SetLabelText(go, "CharAttackPower", "");
            CoreUtility.findGameObject(go, "Level").SetActive(false);
            CoreUtility.findGameObject(go, "AddFlag").SetActive(true);
            return;
        }

        // Role_Rabbi gets the mage head; every other role, including the default Role_Num, gets
        // the warrior head.
        if (Role.Role_Rabbi == member.role)
        {
            UISprite uiSprite = go.GetComponent<UISprite>();
            uiSprite.spriteName = "head_mage_01";
        }
        else
        {
            UISprite uiSprite = go.GetComponent<UISprite>();
            uiSprite.spriteName = "head_warrior_01";
        }

        UIControlUtil.SetLabelText(go, "CharName", member.name);
        UIControlUtil.SetLabelText(go, "CharAttackPower", Localization.Get("Text_CombatPower") + " " + member.attack.ToString());
        CoreUtility.findGameObject(go, "Level").SetActive(true);
        UIControlUtil.SetLabelText(go, "Level", member.level.ToString());
        CoreUtility.findGameObject(go, "AddFlag").SetActive(false);
    }

    private void TickOutInstHouse(uint player_id)
    {
        TickOutInstHouseClientCmd c = new TickOutInstHouseClientCmd();
        c.player_id = player_id;
        Network.Message.SendCommand(ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.TICK_OUT_INST_HOUSE_CLIENT_C, c);
    }
	/// <summary>
	/// Invite picker callback; a player id of 0 sends nothing.
	/// </summary>
	private void InviteCallBack(uint playerId, string name)
	{
        if (playerId == 0)
        {
            return;
        }

        InviteJoinInstHouseClientCmd c = new InviteJoinInstHouseClientCmd();
        c.player_id = playerId;
        Network.Message.SendCommand(ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.INVITE_JOIN_INST_HOUSE_CLIENT_C, c);
	}
    /// <summary>
    /// Routes a slot click by what the slot holds. An empty slot opens the invite picker, the
    /// player's own slot opens the character panel, and any other member opens the player info
    /// panel.
    /// </summary>
    private void OnTeamMemberClickd(GameObject obj)
    {
        NGUIX_UIUserData userData = obj.GetComponent<NGUIX_UIUserData>();
        if (null == userData)
        {
            return;
        }

        // IntValue is the index stored in Awake; a value outside 0 to 2 would index past the house
        // arrays.
        if (userData.IntValue < 0 || userData.IntValue >= 3)
        {
            return;
        }

        InstanceHouseInfo info = MulPlayerPreparePanel.Me.CurrentHouse;
        if (info == null)
        {
            return;
        }

        uint playerId = info.player_id[userData.IntValue];

        if (0 == playerId)
        {
            // The level passed to the invite picker stays 0 if the Some record is missing.
            uint addMaxLevel = 0;
            Some some = RCD.Some();
            if (some != null)
            {
                addMaxLevel = some.MulOpenLevel;
            }

            InvitePlayerPanel.Me.ToInvitePlayer(InviteCallBack, addMaxLevel);
            return;
        }

        // The local entity id is reduced to a plain player id so that it compares with the ids in
        // the house info.
        uint myPlayerId = EntityUtil.GetEntityId(EntityManager.Me.GetPlayerId());
        if (playerId == myPlayerId)
        {
            CharacterPanel.Me.ShowPanel();
            return;
        }

        List<CheckInfoData> buttonList = new List<CheckInfoData>();

        // Only the leader is offered a kick button, and that button is wired to TickOutInstHouse.
        if (myPlayerId == info.LeaderId)
        {
            CheckInfoData DataInit = new CheckInfoData();
            DataInit.callback = TickOutInstHouse;	// 踢出队伍
            DataInit.ButtonIndex = 1;
            DataInit.ButtonName = Localization.Get("PlayerInfoName_LetOutTeam");
            buttonList.Add(DataInit);
        }        

        PlayerInfoPanel.Me.CheckPlayerInfo(playerId, CheckInfoFrom.CheckInfo_FromMulInstance, buttonList);
    }

    private void OnStartClick()
    {
        // The start request has no body, so null is passed in its place.
        Network.Message.SendCommand(ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.REQUEST_START_INST_CLIENT_C, null);

        BackTownShowPanelUtil.PanelType = BackTownShowPanelType.MulInstancePanel;
    }

    /// <summary>
    /// Appends a "name:message" line and rebuilds the whole label. While the panel is inactive in
    /// the hierarchy, messages are dropped rather than queued.
    /// </summary>
    public void AddChatMessage(string sayName, string strMessage)
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        this.m_ChatList.Add(sayName + ":" + strMessage);
        // Keeps at most 50 lines by removing the oldest. For example, with 53 lines RemoveRange(0,
        // 3) drops the first three.
        if (m_ChatList.Count > 50)
        {
            m_ChatList.RemoveRange(0, m_ChatList.Count - 50);
        }

        // Puts a line break after every line except the last, so the label has no trailing empty
        // line. The list can't be empty here because a line was just added.
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < m_ChatList.Count - 1; ++i)
        {
            sb.AppendLine(m_ChatList[i]);
        }
        sb.Append(m_ChatList[m_ChatList.Count - 1]);

        m_ChatTextList.text = sb.ToString();
        m_ChatListScrollView.ResetPosition();

        return;
    }

    private void OnSendTeamChat()
    {
        string message = m_TeamChatInput.value;
        if (string.IsNullOrEmpty(message))
        {
            return;
        }

        // Text passes through ChatManager's filter before it goes out on the house channel; empty
        // input sends nothing.
        string filteredMessage = TSingleton<ChatManager>.Me.ChatFilter(message);

        CommonChatClientCmd chatCmd = new CommonChatClientCmd();
        chatCmd.type = (int)CHAT_CHANNEL.CC_HOUSE;
        chatCmd.camp = 0;
        chatCmd.Message = filteredMessage;
        Network.Message.SendCommand(ClientCmdFirstNumber.CHAT_CLIENTCMD, chat_command.COMMON_CHAT_CLIENTCMD_CS, chatCmd);

        return;
    }

    /// <summary>
    /// Holds one slot's data, copied from the house arrays by SetAllTeamMemberInfo.
    /// </summary>
    private class MyTeamMember
    {
        public UInt32 player_id;
        public int level;
        public UInt32 attack;
        public Role role = Role.Role_Num;
        public string name = "";
    }

    /// <summary>
    /// Chat lines shown in m_ChatTextList, oldest first, at most 50.
    /// </summary>
    private List<string> m_ChatList = new List<string>();
}
