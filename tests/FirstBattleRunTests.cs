using UnityEngine;
using Xunit;

// The first battle from the select screen: a character created in the empty slot starts on map 999
// (the offline server's new player), and the battle's end asks for the city, which the offline
// server answers as it answers leaving an instance.
[Collection("Network")]
public class FirstBattleRunTests : IClassFixture<FirstBattleRunTests.NewPlayer>
{
	public class NewPlayer : InstanceRunTests.Session
	{
		protected override void Enter() { Game.EnterFirstBattle(); }
	}

	readonly InstanceRunTests.Game m_Game;

	public FirstBattleRunTests(NewPlayer session) { m_Game = session.Game; }

	[Fact]
	public void ANewCharacter_FightsTheFirstBattle_AndItsEndLandsInTown()
	{
		// Only the battle's own first group stands: the server sends none of the grouped NPCs.
		Assert.True(m_Game.Shows("FirstBattleGuidePanel", ""));
		Assert.Equal("Npc_2_2002", m_Game.Npcs());
		Assert.True(m_Game.Shows("MainPlayerHpPanel", "Player_Hp"));
		Assert.Equal("1000/1000", m_Game.Text("MainPlayerHpPanel", "Player_Hp"));
		// The battle's last step asks for the gift and the city: the town, with its NPCs.
		m_Game.EndFirstBattle();
		Assert.True(m_Game.InTown(), m_Game.Dump());
	}
}
