using UnityEngine;
using Xunit;

// The fight in the world map's first instance as a player goes through it, in the session of
// InstanceRunTests (offline login, the town, the instance's own server): auto-fight, the skill
// buttons held or on other slots.
[Collection("Network")]
public class FightTests : IClassFixture<InstanceRunTests.Session>
{
	readonly InstanceRunTests.Game m_Game;

	public FightTests(InstanceRunTests.Session session)
	{
		m_Game = session.Game;
		Assert.True(m_Game.InTown(), m_Game.Dump());
	}

	// The map change into the instance holds the player only while the mask comes in: five idle
	// seconds later auto-fight starts and kills the den's goblins by itself.
	[Fact]
	public void AutoFight_AfterTheMapChange_KillsTheDensGoblinsByItself()
	{
		m_Game.Enter(1, 201);
		Assert.Equal("3005 3005", m_Game.Monsters());
		Assert.True(m_Game.Shows("InstanceResultPanel", "ReturnBotton"), m_Game.Dump());
		Assert.Equal("", m_Game.Monsters());
		m_Game.Click("InstanceResultPanel", "ReturnBotton");
	}

	// Holding the attack button strikes again every quarter second, not only once.
	[Fact]
	public void HoldingTheAttackButton_StrikesRepeatedly()
	{
		m_Game.Enter(1, 201);
		float[] casts = m_Game.Hold("FightingPanel", "FightRoot/Char_OKBtn_0", 0, 2f);
		Assert.True(casts[0] > 0f && casts[1] > casts[0], string.Join(" ", casts));
		m_Game.Fight();
		m_Game.Click("InstanceResultPanel", "ReturnBotton");
	}
}

public partial class InstanceRunTests
{
	public partial class Game
	{
		/// <summary>
		/// Holds a button down for the seconds (as a touch does: press, then release) and gives the
		/// last cast time of the skill on the shortcut slot at the hold's first and last frame.
		/// </summary>
		public float[] Hold(string panel, string path, int slot, float seconds)
		{
			GameObject button = UI(panel, path);
			System.Func<float> last = () => MainPlayerSkillComponent.GetSkillData(EntityManager.Me.GetPlayerComponent<MainPlayerSkillComponent>().SkillShortcutKey[slot]).LastUseTime;
			UICamera.Notify(button, "OnPress", true);
			Until(() => false, 0.3f);
			float first = last();
			Until(() => false, seconds);
			float end = last();
			UICamera.Notify(button, "OnPress", false);
			return new[] { first, end };
		}
	}
}
