using Network;
using UnityEngine;
using Xunit;

// The world map's boxes: opening the map asks for the centred group's box status, and the reply
// (SetInstanceBoxInfo) makes the first box not taken the current one, which the box panel shows.
[Collection("Network")]
public class WorldMapBoxTests
{
	[Fact]
	public void TheBoxStatusReply_MakesTheNextBoxCurrent_AndTheBoxIconShowsIt()
	{
		using (SocialScreen screen = new SocialScreen("WorldMapPanel", 30))
		{
			ActivityArenaTests.Rows(RCD.m_InstanceGroup, "InstanceGroupEntry", "GroupID");
			ActivityArenaTests.Rows(RCD.m_InstanceEntry, "InstanceEntry", "Id");
			ActivityArenaTests.Rows(RCD.m_InstanceBoxEntry, "InstanceBoxEntry", "Id");
			ActivityArenaTests.Rows(RCD.m_ItemDataEntry, "ItemDataEntry", "id");
			EntityManager.Me.GetPlayerComponent<EntityBaseComponent>().SetValueT("Role", Role.Role_Warrior);
			foreach (ushort id in RCD.m_InstanceEntry.Keys)
				TSingleton<InstanceAreaInfo>.Me.InstanceAreaItem[id] = new InstanceInfo { id = id };
			TSingleton<InstanceAreaInfo>.Me.InstanceAreaItem[1].score = Score.InstanceScore_S;
			PanelBase map = PanelManager.GetPanel("WorldMapPanel");
			map.ShowPanel();
			// Centred on the group of the next instance to play, the camp.
			Assert.True(SocialScreen.Until(() => map.visible && SocialScreen.UI(map, "WatchArea/WorldMapContent/DiTu_1/Instance_2/LockAnimation") != null));
			screen.Sent(ActivityArenaTests.Id(ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.REQUEST_INSTANCE_BOX_GETSTATUS_C));
			// Before the reply the box icon opens nothing.
			SocialScreen.Click(map, "BoxIcon");
			Assert.False(SocialScreen.UI(map, "BoxPanel").activeSelf);

			// Box 1 is taken: box 2 (two stars) is the current one, and one star is short of it.
			SocialPeer.Reply(ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.REPOND_INSTANCE_BOX_GETSTATUS_S,
				new RepondInstanceBoxGetStatusClientCmd { group_id = 1, num = 1, inst_box_id = new uint[] { 1 } });
			Assert.False(SocialScreen.UI(map, "BoxFlag").activeSelf);
			SocialScreen.Click(map, "BoxIcon");
			Assert.True(SocialScreen.UI(map, "BoxPanel").activeSelf);
			Assert.Equal("1/2", SocialScreen.UI(map, "BoxPanel/GloalProgress/Box_1/Label").GetComponent<UILabel>().text);
			Assert.Equal("", SocialScreen.UI(map, "BoxPanel/GloalProgress/Box_0/Label").GetComponent<UILabel>().text);
			Assert.False(SocialScreen.UI(map, "BoxPanel/GetBtn").GetComponent<BoxCollider>().enabled);
		}
	}
}
