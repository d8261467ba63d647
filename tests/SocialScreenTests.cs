/*
 * Drives the guild, chat, mail, friend, team-instance and ranking screens the way a player would,
 * inside a SocialScreen that each test opens and disposes. A test shows a panel, sets input values
 * or clicks objects by their path in the panel's layout, and pulls what the client sent with
 * screen.Sent(), checking its message id and decoded fields. Server answers go back in through
 * SocialPeer.Reply and are checked on the labels they fill. Shared singletons and RCD tables are
 * cleared or filled at the top of the tests that depend on them. The Network collection keeps
 * xUnit from running these tests alongside others in that collection.
 */
using Network;
using UnityEngine;
using Xunit;

/// <summary>
/// Guild and chat jobs as a player does them on the game's screens: clicks and typed text on the
/// panels' layouts, requests read back at the server's end, replies through the client's dispatch.
/// </summary>
[Collection("Network")]
public class SocialScreenTests
{
	/// <summary>
	/// Opens the guild panel for a player with no guild and waits for the HaveNot sub panel. It
	/// takes the guild-list request the panel sends on opening, so the caller's next screen.Sent()
	/// is what its own clicks produce.
	/// </summary>
	static PanelBase OpenGuild(SocialScreen screen)
	{
		// Clearing the guild data is what makes the panel choose the HaveNot sub panel, which the
		// wait below checks for.
		TSingleton<GuildManager>.Me.ClearAllData();
		PanelBase guild = PanelManager.GetPanel("GuildPanel");
		guild.ShowPanel();
		// Until polls because the panel becomes visible and picks its sub panel over later frames,
		// not during ShowPanel.
		Assert.True(SocialScreen.Until(() => guild.visible && SocialScreen.UI(guild, "GuildSubPanel_HaveNot").activeInHierarchy));
		// Without a guild the panel asks for the first page of guilds.
		Assert.Equal(Message.MakeMessageID((byte)ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.REQUEST_GUILD_INFO_LIST_CLIENTCMD_C), screen.Sent().GetMessageID());
		return guild;
	}

	/// <summary>
	/// Proves that a refused action sent nothing. After the refusal, a fast-join click must produce
	/// the very next request, so no request from the refused action can be queued ahead of it.
	/// </summary>
	static void AssertNextSentIsFastJoin(SocialScreen screen, PanelBase guild)
	{
		SocialScreen.Click(guild, "GuildSubPanel_HaveNot/FastJoinButton");
		Assert.Equal(Message.MakeMessageID((byte)ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.FAST_REQUEST_GUILD_CLIENT_C), screen.Sent().GetMessageID());
	}

	// The server's answer to a find: the guild Dragons (7), size of its 30 places taken.
	static void ReplyDragonsFound(uint size)
	{
		// The Find flag marks this as the answer to a search by name. With max_size 30, a size of
		// 30 gives a full guild and a size of 3 leaves room to join.
		GuildInfoClientCmd found = new GuildInfoClientCmd { flag = (uint)GuildInfoFlag.GuildInfoFlag_Find };
		found.info.gid = 7;
		found.info.size = size;
		found.info.max_size = 30;
		// The name goes into a fixed byte field as UTF-8, which the find card later shows as text.
		Utf8Util.CopyStringToByteArray("Dragons", ref found.info.name);
		SocialPeer.Reply(ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.GUILD_INFO_CLIENTCMD_S, found);
	}

	[Fact]
	public void CreatingAGuildWithAnEmptyName_IsRefusedWithoutARequest()
	{
		// Every test wraps its work in a using block, so the screen is disposed even when an
		// assertion fails.
		using (SocialScreen screen = new SocialScreen("GuildPanel", 30))
		{
			PanelBase guild = OpenGuild(screen);
			// No name is ever typed, so the create sub panel still holds an empty name when the
			// coin button is pressed.
			SocialScreen.Click(guild, "GuildSubPanel_HaveNot/CreateButton");
			SocialScreen.Click(guild, "GuildSubPanel_Create/Background/CoinCreateButton");

			// The refusal appears as a broadcast line rather than a request, and it can take
			// several frames to show.
			Assert.True(SocialScreen.Until(() => SocialScreen.Broadcast() != null));
			Assert.Contains(Localization.Get("Guild_Error_Empty"), SocialScreen.Broadcast());
			AssertNextSentIsFastJoin(screen, guild);
		}
	}

	[Fact]
	public void FindAGuild_ByName_ThenJoiningAFullOneIsRefused()
	{
		using (SocialScreen screen = new SocialScreen("GuildPanel", 30))
		{
			PanelBase guild = OpenGuild(screen);
			SocialScreen.Click(guild, "GuildSubPanel_HaveNot/FindButton");
			// The input's value is set directly, in place of typing; the send button reads this
			// value.
			SocialScreen.UI(guild, "GuildSubPanel_Find/TextInput").GetComponent<UIInput>().value = "Dragons";
			SocialScreen.Click(guild, "GuildSubPanel_Find/SendButton");

			Message sent = screen.Sent();
			RequestGuildInfoClientCmd find = new RequestGuildInfoClientCmd();
			// The request is decoded before its id is checked, so the flag and name assertions
			// read the body of this message.
			sent.ReadClass(find);
			Assert.Equal(Message.MakeMessageID((byte)ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.REQUEST_GUILD_INFO_CLIENTCMD_C), sent.GetMessageID());
			Assert.Equal((uint)GuildInfoFlag.GuildInfoFlag_Find, find.flag);
			// The name comes back through the same UTF-8 byte field the client filled from the
			// input.
			Assert.Equal("Dragons", Utf8Util.String(find.guild_name));

			// A size of 30 out of 30 places makes Dragons full, which leads to the refusal on
			// joining.
			ReplyDragonsFound(30);
			Assert.Equal("Dragons", SocialScreen.UI(guild, "GuildSubPanel_Find/ResultTrue/Name").GetComponent<UILabel>().text);

			SocialScreen.Click(guild, "GuildSubPanel_Find/ResultTrue/JoinButton");
			// The join is refused on the client side with the NumFull text.
			// AssertNextSentIsFastJoin then shows that no join request went out.
			Assert.True(SocialScreen.Until(() => SocialScreen.Broadcast() != null));
			Assert.Contains(Localization.Get("Guild_Error_NumFull"), SocialScreen.Broadcast());
			AssertNextSentIsFastJoin(screen, guild);
		}
	}

	[Fact]
	public void FindAGuild_ThenANameNotFound_JoinStillAppliesToTheGuildTheCardShows()
	{
		using (SocialScreen screen = new SocialScreen("GuildPanel", 30))
		{
			PanelBase guild = OpenGuild(screen);
			SocialScreen.Click(guild, "GuildSubPanel_HaveNot/FindButton");
			UIInput input = SocialScreen.UI(guild, "GuildSubPanel_Find/TextInput").GetComponent<UIInput>();
			input.value = "Dragons";
			SocialScreen.Click(guild, "GuildSubPanel_Find/SendButton");
			// The find request for Dragons was checked in the test above, so here it is only taken
			// off the queue.
			screen.Sent();
			// Only 3 of 30 places are taken, so the later join is not refused for being full.
			ReplyDragonsFound(3);

			// A name no guild has: the server says so, and the card still shows Dragons.
			input.value = "Nobody";
			SocialScreen.Click(guild, "GuildSubPanel_Find/SendButton");
			screen.Sent();
			// The not-found answer carries only the flag, with its info left at default values.
			SocialPeer.Reply(ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.GUILD_INFO_CLIENTCMD_S, new GuildInfoClientCmd { flag = (uint)GuildInfoFlag.GuildInfoFlag_CantNotFind });
			Assert.True(SocialScreen.Until(() => SocialScreen.Broadcast() != null));
			Assert.Contains(Localization.Get("Guild_NotFind"), SocialScreen.Broadcast());
			// A failed search leaves the earlier result card in place rather than clearing it.
			Assert.Equal("Dragons", SocialScreen.UI(guild, "GuildSubPanel_Find/ResultTrue/Name").GetComponent<UILabel>().text);

			SocialScreen.Click(guild, "GuildSubPanel_Find/ResultTrue/JoinButton");
			Message sent = screen.Sent();
			InviteOrRequestGuildClientCmd apply = new InviteOrRequestGuildClientCmd();
			// This request is decoded with ReadStruct, where the find request above used
			// ReadClass.
			sent.ReadStruct(ref apply);
			Assert.Equal(Message.MakeMessageID((byte)ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.INVITE_OR_REQUEST_PLAYER_GUILD_CLIENTCMD_C), sent.GetMessageID());
			// The id 7 comes from the Dragons card, not from the failed "Nobody" search, so the
			// join follows whatever the card still shows.
			Assert.Equal(7u, apply.des_guild_id);
		}
	}

	[Fact]
	public void ChatSend_LeavesOnTheChosenChannel_AndTheGuildChannelWaitsBetweenLines()
	{
		using (SocialScreen screen = new SocialScreen("ChatPanel", 30))
		{
			// The chat panel is reached through its static Me instead of PanelManager.GetPanel.
			ChatPanel chat = ChatPanel.Me;
			chat.ShowPanel();
			Assert.True(SocialScreen.Until(() => chat.visible));
			UIInput input = SocialScreen.UI(chat, "Input").GetComponent<UIInput>();

			// The channel button chosen before sending sets the type field of the chat request.
			SocialScreen.Click(chat, "WorldButton");
			input.value = "hello world";
			SocialScreen.Click(chat, "SendButton");
			CommonChatClientCmd said = new CommonChatClientCmd();
			Message sent = screen.Sent();
			// ReadFromMessage decodes both the channel type and the text that the assertions
			// compare.
			said.ReadFromMessage(sent);
			Assert.Equal(Message.MakeMessageID((byte)ClientCmdFirstNumber.CHAT_CLIENTCMD, chat_command.COMMON_CHAT_CLIENTCMD_CS), sent.GetMessageID());
			Assert.Equal((ushort)CHAT_CHANNEL.CC_WORLD, said.type);
			Assert.Equal("hello world", said.Message);

			// The guild channel takes one line every two seconds.
			SocialScreen.Click(chat, "GuildButton");
			input.value = "first";
			// The two guild lines are sent back to back, well inside the two-second wait.
			SocialScreen.Click(chat, "SendButton");
			input.value = "second";
			SocialScreen.Click(chat, "SendButton");
			Assert.True(SocialScreen.Until(() => SocialScreen.Broadcast() != null));
			// Split('{')[0] keeps only the text before the first placeholder. For example, "wait
			// {0} seconds" becomes "wait ", so the check does not depend on the number that gets
			// filled in.
			Assert.Contains(Localization.Get("ChatMessageSendLimit").Split('{')[0], SocialScreen.Broadcast());
			// The next request holds "first", and "second" never went out; the limit refused the
			// second line.
			said.ReadFromMessage(sent = screen.Sent());
			Assert.Equal((ushort)CHAT_CHANNEL.CC_GUILD, said.type);
			Assert.Equal("first", said.Message);
			// The world channel takes "third" straight away, so the guild wait does not hold back
			// another channel.
			SocialScreen.Click(chat, "WorldButton");
			input.value = "third";
			SocialScreen.Click(chat, "SendButton");
			said.ReadFromMessage(screen.Sent());
			Assert.Equal("third", said.Message);
		}
	}

	[Fact]
	public void Mail_TheNewestAsksForItsText_ASentMailNeedsARecipient()
	{
		using (SocialScreen screen = new SocialScreen("SocialPanel", 30))
		{
			// Gives the mail, friend and title controls entries at level 10 in
			// RCD.m_UIControlEnable, below the screen's level of 30.
			foreach (EUIControlID id in new[] { EUIControlID.SOCIAL_MAIL_PANEL, EUIControlID.SOCIAL_FRIEND_PANEL, EUIControlID.TITLE_PANEL })
				RCD.m_UIControlEnable[(int)id] = new UIControlEnable { Id = (int)id, Level = 10 };
			MailDataManager mails = TSingleton<MailDataManager>.Me;
			mails.Clear();
			// Mail 3 is older, with sendtime 100, and has state 2. Mail 4 is newer, with sendtime
			// 200, and has state 0, and it is the one expected to open first.
			MailHeadInfo old = new MailHeadInfo { mailid = 3, type = 2, state = 2, sendtime = 100 };
			MailHeadInfo fresh = new MailHeadInfo { mailid = 4, type = 2, state = 0, sendtime = 200 };
			Utf8Util.CopyStringToByteArray("Ann", ref fresh.from);
			Utf8Util.CopyStringToByteArray("Castle", ref fresh.title);
			mails.AddNewMail(old);
			mails.AddNewMail(fresh);

			PanelBase social = PanelManager.GetPanel("SocialPanel");
			social.ShowPanel();
			Assert.True(SocialScreen.Until(() => social.visible && SocialScreen.UI(social, "MailSubPanel").activeInHierarchy));
			// Both mails get rows in the list, so neither is filtered out by its state.
			Assert.Equal(2, SocialScreen.UI(social, "MailSubPanel/MailListClipPanel/MailList").transform.childCount);

			// The unread mail comes first and is opened: its text is asked for, and the reply shows it.
			Message sent = screen.Sent();
			RequestMailInfoClientCmd ask = new RequestMailInfoClientCmd();
			sent.ReadStruct(ref ask);
			Assert.Equal(Message.MakeMessageID((byte)ClientCmdFirstNumber.MAIL_CLIENTCMD, mail_command.REQUEST_MAILINFO_CLIENTCMD_C), sent.GetMessageID());
			Assert.Equal(4u, ask.mail_id);
			// The reply names mail 4. Its text fills Content, while the title comes from the head
			// info added above.
			RepondMailInfoClientCmd text = new RepondMailInfoClientCmd { mail_id = 4 };
			Utf8Util.CopyStringToByteArray("Meet at the gate", ref text.mail_info.text);
			SocialPeer.Reply(ClientCmdFirstNumber.MAIL_CLIENTCMD, mail_command.REPOND_MAILINFO_CLIENTCMD_S, text);
			Assert.Equal("Castle", SocialScreen.UI(social, "MailSubPanel/MailReadContent/Title").GetComponent<UILabel>().text);
			Assert.Equal("Meet at the gate", SocialScreen.UI(social, "MailSubPanel/MailReadContent/Content").GetComponent<UILabel>().text);
			// Reading mail 4 leaves no mail counted as unread.
			Assert.Equal(0, mails.MailUnReadNum());

			// Writing: without a recipient nothing leaves; answering the mail fills in its sender.
			SocialScreen.Click(social, "MailSubPanel/Button_2");
			SocialScreen.UI(social, "MailSubPanel/MailWriteContent/MailContent").GetComponent<UIInput>().value = "See you there";
			SocialScreen.Click(social, "MailSubPanel/MailWriteContent/SendButton");
			Assert.True(SocialScreen.Until(() => SocialScreen.Broadcast() != null));
			Assert.Contains(Localization.Get("EmptyToName"), SocialScreen.Broadcast());

			// Button_1 returns to the read view of mail 4, where the reply button fills the
			// recipient with that mail's sender.
			SocialScreen.Click(social, "MailSubPanel/Button_1");
			SocialScreen.Click(social, "MailSubPanel/MailReadContent/FromPerson/ReplyButton");
			Assert.Equal("Ann", SocialScreen.UI(social, "MailSubPanel/MailWriteContent/NameInput").GetComponent<UIInput>().value);
			SocialScreen.UI(social, "MailSubPanel/MailWriteContent/MailContent").GetComponent<UIInput>().value = "See you there";
			SocialScreen.Click(social, "MailSubPanel/MailWriteContent/SendButton");
			RequestSendMailClientCmd mail = new RequestSendMailClientCmd();
			(sent = screen.Sent(Message.MakeMessageID((byte)ClientCmdFirstNumber.MAIL_CLIENTCMD, mail_command.REQUEST_SENDMAIL_CLIENTCMD_C))).ReadClass(mail);
			Assert.Equal("Ann", Utf8Util.String(mail.to_name));
			// No subject is typed. The expected subject "See you" is the start of the body "See
			// you there".
			Assert.Equal("See you", Utf8Util.String(mail.subject));
			Assert.Equal("See you there", Utf8Util.String(mail.message));
		}
	}

	[Fact]
	public void Friends_TheNearbyTabListsTheOthersFirst_ThenMyFriends_EachByTheirId()
	{
		using (SocialScreen screen = new SocialScreen("SocialPanel", 30))
		{
			foreach (EUIControlID id in new[] { EUIControlID.SOCIAL_MAIL_PANEL, EUIControlID.SOCIAL_FRIEND_PANEL, EUIControlID.TITLE_PANEL })
				RCD.m_UIControlEnable[(int)id] = new UIControlEnable { Id = (int)id, Level = 10 };
			// The E_Battle control also gets an entry at level 10, next to the three social ones.
			RCD.m_UIControlEnable[(int)UIControlType.E_Battle] = new UIControlEnable { Id = (int)UIControlType.E_Battle, Level = 10 };
			// The nearby players are added out of id order: 14, 12, 11, 13.
			screen.Nearby(14, "Dan");
			screen.Nearby(12, "Bob");
			screen.Nearby(11, "Ann");
			screen.Nearby(13, "Cid");
			PanelBase social = PanelManager.GetPanel("SocialPanel");
			social.ShowPanel();
			Assert.True(SocialScreen.Until(() => social.visible));
			SocialScreen.Click(social, "Buttons/Button_1");
			FriendInfo ann = new FriendInfo(), bob = new FriendInfo();
			ann.info = new PlayerRoleInfo { pid = 11, online = true, level = 20, role = 1 };
			bob.info = new PlayerRoleInfo { pid = 12, online = true, level = 20, role = 1 };
			// Ann (11) and Bob (12) come back as friends, and the friend list holds both once the
			// reply is handled.
			SocialPeer.Reply(ClientCmdFirstNumber.FRIEND_CLIENTCMD, friend_command.RES_FRIEND_LIST_CLIENTCMD_S, new ResFriendListClientCmd { num = 2, data = new[] { ann, bob } });
			Assert.Equal(2, SocialPanel.Me.m_FriendList.Count);

			SocialScreen.Click(social, "FriendSubPanel/ToggleNear");
			Transform rows = SocialScreen.UI(social, "FriendSubPanel/ClipPanel/FriendContent").transform;
			Assert.Equal(4, rows.childCount);
			string[] names = new string[4];
			for (int i = 0; i < 4; i++)
				names[i] = rows.Find("NearPlayerGrid_" + i + "/CharName").GetComponent<UILabel>().text;
			// Non-friends come first in id order (Cid 13, then Dan 14), followed by friends in id
			// order (Ann 11, then Bob 12).
			Assert.Equal(new[] { "Cid", "Dan", "Ann", "Bob" }, names);
		}
	}

	[Fact]
	public void Mail_ASystemMailShowsTheItemsItCarries()
	{
		using (SocialScreen screen = new SocialScreen("SocialPanel", 30))
		{
			foreach (EUIControlID id in new[] { EUIControlID.SOCIAL_MAIL_PANEL, EUIControlID.SOCIAL_FRIEND_PANEL, EUIControlID.TITLE_PANEL })
				RCD.m_UIControlEnable[(int)id] = new UIControlEnable { Id = (int)id, Level = 10 };
			MailDataManager mails = TSingleton<MailDataManager>.Me;
			mails.Clear();
			// A type 1 mail with haveitem set; its head alone gives no items, which come only with
			// the text reply.
			mails.AddNewMail(new MailHeadInfo { mailid = 6, type = 1, state = 0, sendtime = 300, haveitem = 1 });
			PanelBase social = PanelManager.GetPanel("SocialPanel");
			social.ShowPanel();
			Assert.True(SocialScreen.Until(() => social.visible && SocialScreen.UI(social, "MailSubPanel").activeInHierarchy));
			// The request is not decoded into a struct; its first uint is read directly as the
			// mail id, 6.
			Assert.Equal(6u, screen.Sent().Reader.ReadUInt32());

			// The mail's text, then its three item places: 5 potions in the first, the others empty.
			RepondMailInfoClientCmd text = new RepondMailInfoClientCmd { mail_id = 6 };
			// Only slot 0 is filled, with item 1001 and count 5. The other slots stay at zero, and
			// their rows are expected to be hidden.
			text.mail_info.item_list[0].item_baseid = 1001;
			text.mail_info.item_list[0].item_num = 5;
			SocialPeer.Reply(ClientCmdFirstNumber.MAIL_CLIENTCMD, mail_command.REPOND_MAILINFO_CLIENTCMD_S, text);
			const string Items = "MailSubPanel/MailReadContent/FromSystem/HaveAward/ItemTable/";
			Assert.True(SocialScreen.UI(social, Items + "Item_0").activeSelf);
			Assert.Equal("5", SocialScreen.UI(social, Items + "Item_0/Count").GetComponent<UILabel>().text);
			Assert.False(SocialScreen.UI(social, Items + "Item_1").activeSelf);
		}
	}

	[Fact]
	public void TeamInstance_ARoomIsAskedFor_ThenShowsItsMembers_AndAnEmptyPlaceInvites()
	{
		using (SocialScreen screen = new SocialScreen("MulPlayerPreparePanel", 35))
		{
			// Registers a layout config for InvitePlayerPanel so the click on an empty place at
			// the end can open it.
			RCD.m_UILayoutLoadConfig["InvitePlayerPanel"] = new UILayoutLoadConfig { id = "InvitePlayerPanel" };
			RCD.m_InstanceEntry[2001] = new InstanceEntry { Id = 2001, Name = "Dragon Lair", FightNum = 5000, AwardExp = 300 };
			RCD.m_TeamInstance.Clear();
			// Clearing first leaves 2001 as the only team instance, so it fills MulInstance_0 in
			// the list.
			RCD.m_TeamInstance[2001] = new TeamInstance { id = 2001, BitIndex = 0 };
			// Level 35 opens the team door of the adventure screen, from the HUD's adventure button.
			RCD.m_Some.Clear();
			// The 35 here matches the level the screen was opened with.
			RCD.m_Some.Add(new Some { id = 1, MulOpenLevel = 35 });
			RCD.m_UILayoutLoadConfig["AdventurePanel"] = new UILayoutLoadConfig { id = "AdventurePanel" };
			// The lobby is reached as a player reaches it: the HUD's adventure button, then the
			// adventure panel's team button.
			Hud.Show();
			Hud.Click("LeftButtonLayoutTable/AdventureButton");
			Assert.True(SocialScreen.Until(() => AdventurePanel.Me.visible));
			SocialScreen.Click(AdventurePanel.Me, "MulInstanceButton");
			PanelBase lobby = PanelManager.GetPanel("MulPlayerPreparePanel");
			Assert.True(SocialScreen.Until(() => lobby.visible && SocialScreen.UI(lobby, "SubPanel_InstanceList").activeInHierarchy));
			Assert.Equal("Dragon Lair", SocialScreen.UI(lobby, "SubPanel_InstanceList/InstanceListPanel/InstanceListTable/MulInstance_0/InstanceName").GetComponent<UILabel>().text);

			SocialScreen.Click(lobby, "SubPanel_InstanceList/InstanceListPanel/InstanceListTable/MulInstance_0/CreateTeamButton");
			RequestCreateInstHouseClientCmd create = new RequestCreateInstHouseClientCmd();
			// The create request must carry the id of the instance that was clicked, 2001.
			screen.Sent(Message.MakeMessageID((byte)ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.REQUEST_CREATE_INST_HOUSE_CLIENT_C)).ReadStruct(ref create);
			Assert.Equal((ushort)2001, create.instance_id);

			RepondInstHouseInfoClientCmd room = new RepondInstHouseInfoClientCmd();
			room.info.id = 9;
			room.info.fb_id = 2001;
			// The player's own entity id is both leader and member 0, which lets the start button
			// show as enabled.
			room.info.LeaderId = room.info.player_id[0] = EntityUtil.GetEntityId(EntityManager.Me.GetPlayerId());
			room.info.level[0] = 30;
			Utf8Util.CopyStringToByteArray("Hero", ref room.info.leader_name);
			SocialPeer.Reply(ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.REPOND_INST_HOUSE_INFO_CLIENT_S, room);
			Assert.True(SocialScreen.UI(lobby, "SubPanel_InstanceTeam").activeInHierarchy);
			Assert.Equal("Hero", SocialScreen.UI(lobby, "SubPanel_InstanceTeam/TeamMember/Member_0/CharName").GetComponent<UILabel>().text);
			// Member_1 was never filled in the reply, so it shows the add flag of an empty place.
			Assert.True(SocialScreen.UI(lobby, "SubPanel_InstanceTeam/TeamMember/Member_1/AddFlag").activeSelf);
			// The leader may start.
			Assert.False(SocialScreen.UI(lobby, "SubPanel_InstanceTeam/TeamBeginButton/DisableSprite").activeSelf);

			// Clicking that empty place opens the invite panel.
			SocialScreen.Click(lobby, "SubPanel_InstanceTeam/TeamMember/Member_1");
			PanelBase invite = PanelManager.GetPanel("InvitePlayerPanel");
			Assert.True(SocialScreen.Until(() => invite.visible));
		}
	}

	/// <summary>
	/// Builds a ranking reply field by field in this order: list type, own rank, own entry (id 5,
	/// value 30), row count, then the rows. Row i gets id 100+i and value 60-i. For "Ann", "Bo"
	/// that gives (100, 60, Ann) and then (101, 59, Bo).
	/// </summary>
	static void RankReply(RANKINGTYPE type, uint myRank, params string[] names)
	{
		Message msg = new Message(ClientCmdFirstNumber.RANKING_CLIENTCMD, ranking_command.RET_RANKING_CLIENTCMD_S);
		msg.Writer.Write((uint)type);
		msg.Writer.Write(myRank);
		msg.WriteClass(new RankingCache { id = 5, value = 30 });
		// The count is written before the rows it describes, so an empty names array writes a
		// count of 0 and no rows.
		msg.Writer.Write((uint)names.Length);
		for (int i = 0; i < names.Length; i++)
		{
			RankingCache row = new RankingCache { id = (uint)(100 + i), value = (uint)(60 - i) };
			Utf8Util.CopyStringToByteArray(names[i], ref row.name);
			msg.WriteClass(row);
		}
		SocialPeer.Reply(msg);
	}

	[Fact]
	public void Ranks_TheHudsRankButtonAsksForEveryList_ThenThePowerListShowsItsRows()
	{
		using (SocialScreen screen = new SocialScreen("RankListPanel", 30))
		{
			Hud.Show();
			// Hud.Functions + "7" names the eighth function slot, which is the rank button here.
			Hud.Click(Hud.Functions + "7");
			System.Collections.Generic.List<uint> asked = new System.Collections.Generic.List<uint>();
			// Eight GET_RANKING requests are expected from one click, each with max 100.
			for (int i = 0; i < 8; i++)
			{
				GetRankingClientCmd get = new GetRankingClientCmd();
				screen.Sent(Message.MakeMessageID((byte)ClientCmdFirstNumber.RANKING_CLIENTCMD, ranking_command.GET_RANKING_CLIENTCMD_C)).ReadStruct(ref get);
				Assert.Equal(100u, get.max);
				asked.Add(get.type);
			}
			// Sorting makes the check indifferent to the order the lists are asked in; only the
			// set of types 1 to 8 has to match.
			asked.Sort();
			Assert.Equal(new uint[] { 1, 2, 3, 4, 5, 6, 7, 8 }, asked.ToArray());

			// Replies arrive for three lists only, and the power list must already show with these
			// three.
			RankReply(RANKINGTYPE.RankingType_Power, 0, "Ann");
			RankReply(RANKINGTYPE.RankingType_GuildLevel, 0);
			RankReply(RANKINGTYPE.RankingType_Level, 3, "Ann", "Bo");
			PanelBase ranks = RankListPanel.Me;
			Assert.True(SocialScreen.Until(() => ranks.visible && SocialScreen.UI(ranks, "RankListSubPanel_PlayerPower").activeInHierarchy));
			Transform rows = SocialScreen.UI(ranks, "RankListSubPanel_PlayerPower/Panel/Table").transform;
			// The power reply carried one name, so the table has one row.
			Assert.Equal(1, rows.childCount);
			Assert.Equal("Ann", rows.GetChild(0).Find("Name").GetComponent<UILabel>().text);
			Assert.Equal("Lv30", SocialScreen.UI(ranks, "Common/PlayerData/Level").GetComponent<UILabel>().text);
		}
	}

	[Fact]
	public void Ranks_TheGuildScreensAndTheCharacterScreensRankButtonsAskForEveryList()
	{
		using (SocialScreen screen = new SocialScreen("GuildPanel", 30))
		{
			// Registers layout configs for the rank and character panels so both can be opened
			// from the buttons below.
			RCD.m_UILayoutLoadConfig["RankListPanel"] = new UILayoutLoadConfig { id = "RankListPanel" };
			RCD.m_UILayoutLoadConfig["CharacterPanel"] = new UILayoutLoadConfig { id = "CharacterPanel" };
			OpenGuild(screen);
			Hud.Show();
			// Function slot 0 opens the character panel, whose rank button is one of the three
			// tried below.
			Hud.Click(Hud.Functions + "0");
			Assert.True(SocialScreen.Until(() => CharacterPanel.Me.visible));
			foreach (string button in new[] { "GuildPanel/GuildRankListButton", "GuildPanel/RankingListButton", "CharacterPanel/RankListButton" })
			{
				// Each entry names a panel and a button, split at '/'. For example,
				// "CharacterPanel/RankListButton" gives the panel "CharacterPanel" and the button
				// "RankListButton".
				SocialScreen.Click(PanelManager.GetPanel(button.Split('/')[0]), button.Split('/')[1]);
				// Each rank button has to send all eight ranking requests before the next button
				// is tried.
				for (int i = 0; i < 8; i++)
					screen.Sent(Message.MakeMessageID((byte)ClientCmdFirstNumber.RANKING_CLIENTCMD, ranking_command.GET_RANKING_CLIENTCMD_C));
			}
		}
	}
}
