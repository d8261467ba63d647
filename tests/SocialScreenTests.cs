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
	static PanelBase OpenGuild(SocialScreen screen)
	{
		TSingleton<GuildManager>.Me.ClearAllData();
		PanelBase guild = PanelManager.GetPanel("GuildPanel");
		guild.ShowPanel();
		Assert.True(SocialScreen.Until(() => guild.visible && SocialScreen.UI(guild, "GuildSubPanel_HaveNot").activeInHierarchy));
		// Without a guild the panel asks for the first page of guilds.
		Assert.Equal(Message.MakeMessageID((byte)ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.REQUEST_GUILD_INFO_LIST_CLIENTCMD_C), screen.Sent().GetMessageID());
		return guild;
	}

	static void AssertNextSentIsFastJoin(SocialScreen screen, PanelBase guild)
	{
		SocialScreen.Click(guild, "GuildSubPanel_HaveNot/FastJoinButton");
		Assert.Equal(Message.MakeMessageID((byte)ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.FAST_REQUEST_GUILD_CLIENT_C), screen.Sent().GetMessageID());
	}

	[Fact]
	public void CreatingAGuildWithAnEmptyName_IsRefusedWithoutARequest()
	{
		using (SocialScreen screen = new SocialScreen("GuildPanel", 30))
		{
			PanelBase guild = OpenGuild(screen);
			SocialScreen.Click(guild, "GuildSubPanel_HaveNot/CreateButton");
			SocialScreen.Click(guild, "GuildSubPanel_Create/Background/CoinCreateButton");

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
			SocialScreen.UI(guild, "GuildSubPanel_Find/TextInput").GetComponent<UIInput>().value = "Dragons";
			SocialScreen.Click(guild, "GuildSubPanel_Find/SendButton");

			Message sent = screen.Sent();
			RequestGuildInfoClientCmd find = new RequestGuildInfoClientCmd();
			sent.ReadClass(find);
			Assert.Equal(Message.MakeMessageID((byte)ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.REQUEST_GUILD_INFO_CLIENTCMD_C), sent.GetMessageID());
			Assert.Equal((uint)GuildInfoFlag.GuildInfoFlag_Find, find.flag);
			Assert.Equal("Dragons", Utf8Util.String(find.guild_name));

			GuildInfoClientCmd found = new GuildInfoClientCmd { flag = (uint)GuildInfoFlag.GuildInfoFlag_Find };
			found.info.gid = 7;
			found.info.size = 30;
			found.info.max_size = 30;
			Utf8Util.CopyStringToByteArray("Dragons", ref found.info.name);
			SocialPeer.Reply(ClientCmdFirstNumber.GUILD_CLIENTCMD, 21, found);
			Assert.Equal("Dragons", SocialScreen.UI(guild, "GuildSubPanel_Find/ResultTrue/Name").GetComponent<UILabel>().text);

			SocialScreen.Click(guild, "GuildSubPanel_Find/ResultTrue/JoinButton");
			Assert.True(SocialScreen.Until(() => SocialScreen.Broadcast() != null));
			Assert.Contains(Localization.Get("Guild_Error_NumFull"), SocialScreen.Broadcast());
			AssertNextSentIsFastJoin(screen, guild);
		}
	}

	[Fact]
	public void ChatSend_LeavesOnTheChosenChannel_AndTheGuildChannelWaitsBetweenLines()
	{
		using (SocialScreen screen = new SocialScreen("ChatPanel", 30))
		{
			ChatPanel chat = ChatPanel.Me;
			chat.ShowPanel();
			Assert.True(SocialScreen.Until(() => chat.visible));
			UIInput input = SocialScreen.UI(chat, "Input").GetComponent<UIInput>();

			SocialScreen.Click(chat, "WorldButton");
			input.value = "hello world";
			SocialScreen.Click(chat, "SendButton");
			CommonChatClientCmd said = new CommonChatClientCmd();
			Message sent = screen.Sent();
			said.ReadFromMessage(sent);
			Assert.Equal(Message.MakeMessageID((byte)ClientCmdFirstNumber.CHAT_CLIENTCMD, chat_command.COMMON_CHAT_CLIENTCMD_CS), sent.GetMessageID());
			Assert.Equal((ushort)CHAT_CHANNEL.CC_WORLD, said.type);
			Assert.Equal("hello world", said.Message);

			// The guild channel takes one line every two seconds.
			SocialScreen.Click(chat, "GuildButton");
			input.value = "first";
			SocialScreen.Click(chat, "SendButton");
			input.value = "second";
			SocialScreen.Click(chat, "SendButton");
			Assert.True(SocialScreen.Until(() => SocialScreen.Broadcast() != null));
			Assert.Contains(Localization.Get("ChatMessageSendLimit").Split('{')[0], SocialScreen.Broadcast());
			said.ReadFromMessage(sent = screen.Sent());
			Assert.Equal((ushort)CHAT_CHANNEL.CC_GUILD, said.type);
			Assert.Equal("first", said.Message);
			SocialScreen.Click(chat, "WorldButton");
			input.value = "third";
			SocialScreen.Click(chat, "SendButton");
			said.ReadFromMessage(screen.Sent());
			Assert.Equal("third", said.Message);
		}
	}
}
