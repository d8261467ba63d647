using System;
using System.Collections;
using System.Collections.Generic;
using Network;
using UnityEngine;
using Xunit;

/// <summary>
/// Activity and arena jobs on the game's screens: the panel opens from its layout, the request
/// leaves with the fields the panel filled, a reply of the server's form through the client's
/// dispatch updates the panel. Tables are the shipped rows (Assets/editordata/csv).
/// </summary>
[Collection("Network")]
public class ActivityArenaTests
{
	// Rows of a shipped table read with the record loader RCD uses, in place of what the table held.
	static void Rows(IList table, string file)
	{
		Type type = table.GetType().GetGenericArguments()[0];
		List<object> rows = new List<object>();
		Assert.Equal("", RecordCSV.ReadFromCsvFileList(Application.dataPath + "/editordata/csv/" + file + ".csv", rows, type, true, true));
		table.Clear();
		foreach (object row in rows)
			table.Add(row);
	}

	static void Items()
	{
		List<ItemDataEntry> rows = new List<ItemDataEntry>();
		Rows(rows, "ItemDataEntry");
		foreach (ItemDataEntry row in rows)
			RCD.m_ItemDataEntry[row.id] = row;
	}

	// The server's clock, as its time message sets it (seconds since 1970).
	static void ServerTime(DateTime utc)
	{
		GameTimeTimerClientCmd time = new GameTimeTimerClientCmd { game_time = (ulong)(utc - new DateTime(1970, 1, 1)).TotalSeconds };
		SocialPeer.Reply(ClientCmdFirstNumber.TIME_CLIENTCMD, time_command.GAMETIME_TIMER_CLIENTCMD_PARA, time);
	}

	static ushort Id(ClientCmdFirstNumber first, byte second)
	{
		return Message.MakeMessageID((byte)first, second);
	}

	[Fact]
	public void Activities_AskForTheirState_AReachedChargeTierIsClaimedByItsPlace()
	{
		using (SocialScreen screen = new SocialScreen("ActivityPanel", 30))
		{
			Rows(RCD.m_ActivityConfig, "ActivityConfig");
			Rows(RCD.m_GiftDataEntry, "GiftDataEntry");
			Rows(RCD.m_GiftItem, "GiftItem");
			Items();
			ServerTime(new DateTime(2026, 6, 1));
			ActivityPanel activity = ActivityPanel.Me;
			activity.ShowPanel();
			Assert.Equal(Id(ClientCmdFirstNumber.CHARGE_CLIENTCMD, (byte)charge_command.GET_FIRST_CHARGE_INFO_C), screen.Sent().GetMessageID());
			Assert.Equal(Id(ClientCmdFirstNumber.CHARGE_CLIENTCMD, (byte)charge_command.GET_CHARGE_SUM_ACTIVITY_INFO_C), screen.Sent().GetMessageID());
			Assert.Equal(Id(ClientCmdFirstNumber.CHARGE_CLIENTCMD, (byte)charge_command.GET_CHARGE_SUM_ACTIVITY_INFO_C), screen.Sent().GetMessageID());
			Assert.Equal(Id(ClientCmdFirstNumber.ACTIVITY_CLIENTCMD, (byte)activity_command.GET_WELL_ACTIVITY_INFO_C), screen.Sent().GetMessageID());
			Assert.True(SocialScreen.Until(() => activity.visible && SocialScreen.UI(activity, "ActivitySubPanel_SumCharge").activeInHierarchy));
			// Only the displayed activity has a button; it is the one chosen.
			Transform buttons = SocialScreen.UI(activity, "Background/Buttons/Panel/Table").transform;
			Assert.Equal(1, buttons.childCount);
			Assert.Equal("Charge Gifts", buttons.Find("ActivityButton_3/Title").GetComponent<UILabel>().text);
			Assert.Equal("Charge to earn gifts", SocialScreen.UI(activity, "ActivityTips").GetComponent<UILabel>().text);

			// The first tier (100) is reached and not yet claimed, the second (300) is not reached.
			RetChargeSumActivityInfo info = new RetChargeSumActivityInfo { charge_sum_flag = 1, charge_sum_cur = 150 };
			SocialPeer.Reply(ClientCmdFirstNumber.CHARGE_CLIENTCMD, (byte)charge_command.RET_CHARGE_SUM_ACTIVITY_INFO_S, info);
			Transform tiers = SocialScreen.UI(activity, "ActivitySubPanel_SumCharge/Panel/Table").transform;
			Transform reached = tiers.Find("Grid_0_1"), notYet = tiers.Find("Grid_1_2");
			Assert.True(reached.Find("GetButton").GetComponent<BoxCollider>().enabled);
			Assert.False(notYet.Find("GetButton").GetComponent<BoxCollider>().enabled);
			Assert.Equal("3", reached.Find("Item_0/Count").GetComponent<UILabel>().text);
			Assert.False(reached.Find("Item_1").gameObject.activeSelf);

			UICamera.Notify(reached.Find("GetButton").gameObject, "OnClick", null);
			GetChargeSumActivityItem claim = new GetChargeSumActivityItem();
			screen.Sent(Id(ClientCmdFirstNumber.CHARGE_CLIENTCMD, (byte)charge_command.GET_CHARGE_SUM_ACTIVITY_ITEM_C)).ReadStruct(ref claim);
			Assert.Equal(1u, claim.charge_sum_index);
		}
	}
}
