/*
 * These tests push server-shaped guild and mail commands through SocialPeer.Reply and check the
 * GuildManager and MailDataManager singletons after each step. They also check MailDataManager,
 * the chat word filter and table time parsing directly. The managers are process-wide singletons,
 * so a test that reads one clears it first, and steps within a test depend on the state left by
 * the step before.
 */
using System.Collections.Generic;
using Network;
using Network.MsgDataHolder;
using Xunit;

/// <summary>
/// Social screens and their managers as the program joins them: server replies go through the
/// client's dispatch (GuildMsg, SocialPanel's mail handlers) into GuildManager and
/// MailDataManager, requests leave with the fields the client filled; plus the rules they rest on.
/// </summary>
[Collection("Network")]
public class SocialTests
{
	/// <summary>
	/// Builds a guild member with fixed level and job; the name is copied as UTF-8 into the
	/// struct's byte array through ref.
	/// </summary>
	static GuildPlayerInfo Member(uint pid, string name)
	{
		GuildPlayerInfo info = new GuildPlayerInfo { pid = pid, level = 30, job = 4 };
		Utf8Util.CopyStringToByteArray(name, ref info.name);
		return info;
	}

	/// <summary>
	/// In these tests state 2 is treated as read and 0 as unread, and haveitem 1 marks attached
	/// items.
	/// </summary>
	static MailHeadInfo Mail(uint id, byte state, uint sendtime, byte haveitem)
	{
		return new MailHeadInfo { mailid = id, type = 1, state = state, sendtime = sendtime, haveitem = haveitem };
	}

	[Fact]
	public void GuildCreated_ThenDestroyed_ReplyUpdatesMyGuild()
	{
		Assert.NotNull(SocialPeer.Client);
		// Clears guild state left in the singleton by other tests.
		TSingleton<GuildManager>.Me.ClearAllData();
		GuildInfoClientCmd created = new GuildInfoClientCmd { flag = (uint)GuildInfoFlag.GuildInfoFlag_CreateRet };
		created.info.gid = 7;
		Utf8Util.CopyStringToByteArray("Dragons", ref created.info.name);
		SocialPeer.Reply(ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.GUILD_INFO_CLIENTCMD_S, created);
		Assert.Equal("Dragons", TSingleton<GuildManager>.Me.MyGuildName);

		GuildMemberListClientCmd members = new GuildMemberListClientCmd { num = 2, info = new[] { Member(1, "Ann"), Member(2, "Bo") } };
		SocialPeer.Reply(ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.GUILD_MEMBER_LIST_CLIENTCMD_S, members);
		Assert.True(TSingleton<GuildManager>.Me.IsMyGuildMember(2));

		GuildMemberUpdateClientCmd removed = new GuildMemberUpdateClientCmd { gid = 7, pid = 2, type = 2 }; // GuildMemberUpdate_Remove
		SocialPeer.Reply(ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.GUILD_MEMBER_UPDATE_CLIENTCMD_S, removed);
		Assert.False(TSingleton<GuildManager>.Me.IsMyGuildMember(2));

		// The destroy command carries no body, so null is passed; it resets the guild name to
		// empty and empties the member list.
		SocialPeer.Reply(ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.DESTROY_GUILD_CLIENTCMD_SC, null);
		Assert.Equal(string.Empty, TSingleton<GuildManager>.Me.MyGuildName);
		Assert.Empty(TSingleton<GuildManager>.Me.m_GuildPlayerList);
	}

	[Fact]
	public void MailList_RequestLeaves_ReplyFillsUnreadFirst()
	{
		// Clears mails left in the singleton by other tests.
		TSingleton<MailDataManager>.Me.Clear();
		Message request = SocialPeer.Request(TSingleton<MailDataManager>.Me.RequestMailData);
		new SocialPanel();
		Assert.Equal(Message.MakeMessageID((byte)ClientCmdFirstNumber.MAIL_CLIENTCMD, mail_command.REQUEST_MAILLIST_CLIENTCMD_C), request.GetMessageID());

		// Mails as (id, state, sendtime): (1, read, 100), (2, unread, 50), (3, unread, 300).
		RepondMailListClientCmd list = new RepondMailListClientCmd { num = 3, data = new[] { Mail(1, 2, 100, 0), Mail(2, 0, 50, 1), Mail(3, 0, 300, 0) } };
		SocialPeer.Reply(ClientCmdFirstNumber.MAIL_CLIENTCMD, mail_command.REPOND_MAILLIST_CLIENTCMD_S, list);

		List<MailHeadInfo> mails = TSingleton<MailDataManager>.Me.MailData;
		// Sorting with MailCompare puts unread mails first, newer first: 3 (300), then 2 (50),
		// then read mail 1, so 3, 2, 1.
		mails.Sort(MailDataManager.MailCompare);
		Assert.Equal(new uint[] { 3, 2, 1 }, mails.ConvertAll(m => m.mailid).ToArray());
		// Mails 2 and 3 are the unread ones.
		Assert.Equal(2, TSingleton<MailDataManager>.Me.MailUnReadNum());
	}

	[Fact]
	public void DeleteReadMail_KeepsUnreadAndMailWithItems()
	{
		MailDataManager mails = new MailDataManager();
		mails.AddNewMail(Mail(1, 2, 10, 0));
		mails.AddNewMail(Mail(2, 2, 20, 1));
		mails.AddNewMail(Mail(3, 0, 30, 0));

		// Mail 1 is read with no items, so it is the only one deleted; mail 2 keeps its items and
		// mail 3 is unread.
		mails.DeleteReadedMail();

		Assert.Null(mails.GetMailHeadInfo(1));
		Assert.NotNull(mails.GetMailHeadInfo(2));
		Assert.NotNull(mails.GetMailHeadInfo(3));
	}

	[Fact]
	public void ChatFilter_MasksAFilteredWordWhateverItsCase()
	{
		// The filter row must be in the table before InitFilterStringList, which rebuilds the
		// filter list from it.
		RCD.m_Filters[900] = new Filters { Id = 900, Word = "BadWord" };
		TSingleton<ChatManager>.Me.InitFilterStringList();

		// "bAdWoRd" matches "BadWord" regardless of case, and each of its 7 letters becomes one
		// asterisk.
		Assert.Equal("say ******* now", TSingleton<ChatManager>.Me.ChatFilter("say bAdWoRd now"));
		Assert.Equal("say hello", TSingleton<ChatManager>.Me.ChatFilter("say hello"));
	}

	[Fact]
	public void TableTime_ReadsDateAndTime_RejectsOtherText()
	{
		System.DateTime time;
		// Accepts the "yyyy-MM-dd HH:mm:ss" shape.
		Assert.True(TimeStringUtil.TryParseExact("2015-02-19 08:30:00", out time));
		Assert.Equal(new System.DateTime(2015, 2, 19, 8, 30, 0), time);
		Assert.False(TimeStringUtil.TryParseExact("yesterday", out time));
	}
}
