using Network;
using UnityEngine;
using Xunit;

// A GM line in chat: the chat window's send button hands a line starting "//" to ChatManager, which
// sends it as the GM panel sends its commands.
[Collection("Network")]
public class GmChatTests
{
	[Fact]
	public void AChatLineStartingWithTwoSlashes_GoesOutAsTheGmCommandAndItsParameters()
	{
		using (SocialScreen screen = new SocialScreen("ChatPanel", 30))
		{
			ChatPanel chat = ChatPanel.Me;
			chat.ShowPanel();
			Assert.True(SocialScreen.Until(() => chat.visible));
			SocialScreen.Click(chat, "WorldButton");
			SocialScreen.UI(chat, "Input").GetComponent<UIInput>().value = "//additem 1001 5";
			SocialScreen.Click(chat, "SendButton");
			Message sent = screen.Sent();
			Assert.Equal(Message.MakeMessageID((byte)ClientCmdFirstNumber.CHAT_CLIENTCMD, chat_command.GM_CHAT_CLIENTCMD_C), sent.GetMessageID());
			GMChatClientCmd gm = new GMChatClientCmd();
			sent.ReadClass(gm);
			Assert.Equal("additem", Utf8Util.String(gm.cmd_data.command));
			Assert.Equal("1001 5", Utf8Util.String(gm.cmd_data.data));
		}
	}
}
