/*
 * Opens the daily task panel from the HUD and checks that a list request goes out. It then feeds a
 * hand-built list reply and checks the rows the panel draws, and claims a finished quest to check
 * the request that is sent. SocialScreen is disposed when the using block ends.
 */
using Network;
using UnityEngine;
using Xunit;

/// <summary>
/// Quests as a player sees them on the game's screens: the list the server sends, and claiming.
/// </summary>
[Collection("Network")]
public class TaskScreenTests
{
	/// <summary>
	/// Each argument fills one field of the per-quest record the list reply carries.
	/// </summary>
	static QuestDailyInfoToClient Quest(uint id, ushort complete, ushort over, uint got, uint param)
	{
		return new QuestDailyInfoToClient { id = id, is_complete = complete, is_over = over, got_num = got, param_1 = param };
	}

	[Fact]
	public void DailyQuests_AreAskedFor_AFinishedOneIsClaimed_AnOpenOneShowsItsCount()
	{
		using (SocialScreen screen = new SocialScreen("DailyTaskPanel", 30))
		{
			RCD.m_QuestDaily[1] = new QuestDaily { id = 1, Name = "Main road" };
			RCD.m_QuestDaily[2] = new QuestDaily { id = 2, Name = "Hunt", Goal = "Beat 5 wolves", Target = "7=5" };
			RCD.m_QuestDaily[3] = new QuestDaily { id = 3, Name = "Pray", Goal = "Pray once", TaskRewardMoney = 500 };
			// The HUD asks for the list for its red dot; its daily task button opens the panel, which asks again.
			PanelBase daily = DailyTaskPanel.Me;
			Hud.Show();
			// Showing the HUD sends the first list request.
			screen.Sent(Message.MakeMessageID((byte)ClientCmdFirstNumber.QUEST_CLIENTCMD, quest_command.REQUEST_DAILY_QUEST_LIST_CLIENTCMD_S));
			Hud.Click(Hud.Functions + "3");
			Assert.True(SocialScreen.Until(() => daily.visible));
			// Opening the panel sends a second list request.
			screen.Sent(Message.MakeMessageID((byte)ClientCmdFirstNumber.QUEST_CLIENTCMD, quest_command.REQUEST_DAILY_QUEST_LIST_CLIENTCMD_S));

			Message list = new Message(ClientCmdFirstNumber.QUEST_CLIENTCMD, quest_command.RET_REQUEST_DAILY_QUEST_LIST_CLIENTCMD_S);
			// The count written first must match the three structs that follow.
			list.Writer.Write(3u);
			foreach (QuestDailyInfoToClient q in new[] { Quest(1, 0, 0, 0, 0), Quest(2, 0, 0, 2, 0), Quest(3, 1, 0, 1, 0) })
				list.WriteStruct(q);
			SocialPeer.Reply(list);

			GameObject content = SocialScreen.UI(daily, "DailyTaskPanel/DailyTaskContent");
			Transform hunt = content.transform.Find("DailyTask_2_2"), pray = content.transform.Find("DailyTask_1_3");
			// Quest 1's row stays hidden.
			Assert.False(content.transform.Find("DailyTask_1").gameObject.activeSelf);
			// The label holds the name, then the progress "2/5", each in a colour tag. The 2 is
			// got_num and the 5 is the part of Target "7=5" after '='.
			Assert.Equal("[4C4C4C]Hunt[C32900]2/5", hunt.Find("TaskName").GetComponent<UILabel>().text);
			// An unfinished quest shows Go and hides Get.
			Assert.True(hunt.Find("GoButton").gameObject.activeSelf);
			Assert.False(hunt.Find("GetButton").gameObject.activeSelf);

			// Quest 3 is complete, so its Get button sends the claim request.
			UICamera.Notify(pray.Find("GetButton").gameObject, "OnClick", null);
			RequestDailyQuestPrise claim = new RequestDailyQuestPrise();
			// Sent gives back the outgoing message so that its struct can be read; the claim names
			// quest 3.
			screen.Sent(Message.MakeMessageID((byte)ClientCmdFirstNumber.QUEST_CLIENTCMD, quest_command.REQUEST_DAILY_QUEST_PRISE_CLIENTCMD_S)).ReadStruct(ref claim);
			Assert.Equal(3u, claim.id);
		}
	}
}
