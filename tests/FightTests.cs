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

	// Holding the attack button strikes again every quarter second, not only once: each slash gives
	// the player its battle fury, whose icon shows, and its effect binds to the player. The second
	// slot casts its twin cut.
	[Fact]
	public void HoldingTheAttackButton_StrikesRepeatedly_WithItsBuff_AndTheSecondSlotCasts()
	{
		m_Game.Enter(1, 201);
		m_Game.Press("FightingPanel", "FightRoot/Char_OKBtn_0", true);
		Assert.True(m_Game.Has("Main/UIRootPanel/UICameraRoot/InstancePanel(Clone)/BuffIcon/Buff/0"));
		float first = m_Game.LastCast(0);
		Assert.True(m_Game.Has("Entity/Player/MainPlayer/JianShiNan_slash(Clone)(Clone)"));
		m_Game.Waits(1.5f);
		float last = m_Game.LastCast(0);
		m_Game.Press("FightingPanel", "FightRoot/Char_OKBtn_0", false);
		Assert.True(first > 0f && last > first + 1f, first + " " + last);
		m_Game.Waits(0.5f);
		m_Game.Click("FightingPanel", "FightRoot/Char_OKBtn_1");
		Assert.True(m_Game.LastCast(1) > last);
		m_Game.Fight();
		m_Game.Click("InstanceResultPanel", "ReturnBotton");
	}

	// The HUD's skill button opens the skill screen: the learned whirl shows its level and the
	// next, its level-up with too few points opens the way to get them, and its equip button the
	// slot row, where slot 3 takes it.
	[Fact]
	public void TheSkillScreen_ShowsALearnedSkillsLevels_LevelsUp_AndEquipsIt()
	{
		m_Game.Click("HUDPanel", "HUD_Rest/GroupTween/GroupTweenScale/Function_1");
		Assert.True(m_Game.Shows("SkillPanel", "Role_Skill/Role_SkillList/Creategrid/SkillGrid_0"));
		Assert.Equal("Whirl", m_Game.Text("SkillPanel", "Role_Skill/Role_SkillList/Creategrid/SkillGrid_0/skillName"));
		m_Game.Click("SkillPanel", "Role_Skill/Role_SkillList/Creategrid/SkillGrid_0");
		Assert.Equal("1", m_Game.Text("SkillPanel", "Role_EquipSkill/SkillInfos/Current/CurLevel"));
		Assert.Equal("2", m_Game.Text("SkillPanel", "Role_EquipSkill/SkillInfos/Next/NextLevel"));
		m_Game.Click("SkillPanel", "Role_EquipSkill/SkillInfos/UpButton");
		Assert.True(m_Game.Shows("ItemFastGotPanel", ""));
		m_Game.Close("ItemFastGotPanel");
		m_Game.Click("SkillPanel", "Role_Skill/Role_SkillList/Creategrid/SkillGrid_0/EquipSkillButton");
		Assert.True(m_Game.Shows("SkillPanel", "Role_EquipSkill/Char_OKBtn/Char_OKBtn_3"));
		m_Game.Click("SkillPanel", "Role_EquipSkill/Char_OKBtn/Char_OKBtn_3");
		Assert.Equal("技能槽3", m_Game.Text("SkillPanel", "Role_Skill/Role_SkillList/Creategrid/SkillGrid_0/Right_Anchor/Label"));
		m_Game.Close("SkillPanel");
	}
}

public partial class InstanceRunTests
{
	public partial class Game
	{
		/// <summary>A touch pressing (or releasing) a button.</summary>
		public void Press(string panel, string path, bool pressed) { UICamera.Notify(UI(panel, path), "OnPress", pressed); }

		/// <summary>The last cast time of the skill on the shortcut slot.</summary>
		public float LastCast(int slot) { return MainPlayerSkillComponent.GetSkillData(EntityManager.Me.GetPlayerComponent<MainPlayerSkillComponent>().SkillShortcutKey[slot]).LastUseTime; }

		/// <summary>Steps up to three seconds until the object shows.</summary>
		public bool Has(string path) { return Until(() => GameObject.Find(path) != null, 3f); }

		/// <summary>A finger resting on the screen (or lifted): the player is not idle.</summary>
		public void Touch(bool down) { Input.SetTouches(down ? new[] { new Touch { phase = TouchPhase.Stationary } } : null); }

		public void Close(string panel) { PanelManager.GetPanel(panel).ClosePanel(); }
	}
}
