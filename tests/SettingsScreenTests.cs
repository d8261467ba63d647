/*
 * Opens the auto-fight settings panel on a fresh screen with saved settings cleared, toggles the
 * HP potion switches and moves the HP slider, then checks that closing the panel writes those
 * choices to PlayerPrefs.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Settings as a player changes them on the game's screens.
/// </summary>
[Collection("Network")]
public class SettingsScreenTests
{
	[Fact]
	public void AutoFightPotions_StoneNeedsHp_AndTheChoiceIsKeptOnClose()
	{
		using (SocialScreen screen = new SocialScreen("AutoFightSetPanel", 30))
		{
			// Clearing saved settings makes every switch start at its Off label.
			PlayerPrefs.DeleteAll();
			PanelBase set = PanelManager.GetPanel("AutoFightSetPanel");
			set.ShowPanel();
			// The panel opens over an animation, so frames are stepped until it shows.
			Assert.True(SocialScreen.Until(() => set.visible));
			Assert.Equal(Localization.Get("AutoFight_Off"), SocialScreen.UI(set, "HpFreeLabel").GetComponent<UILabel>().text);

			// Stone potions are taken only along with the free ones.
			SocialScreen.Click(set, "HpStone");
			Assert.Equal(Localization.Get("AutoFight_Off"), SocialScreen.UI(set, "HpStoneLabel").GetComponent<UILabel>().text);
			SocialScreen.Click(set, "HpFree");
			SocialScreen.Click(set, "HpStone");
			Assert.Equal(Localization.Get("AutoFight_On"), SocialScreen.UI(set, "HpStoneLabel").GetComponent<UILabel>().text);
			SocialScreen.UI(set, "Background/Hp/Progress/Hp_progress").GetComponent<UISlider>().value = 0.45f;

			SocialScreen.Click(set, "CloseButton");
			Assert.Equal(1, PlayerPrefs.GetInt(AutoFightSetPanel.IsUseStoneHpStr, 0));
			// A slider value of 0.45 is saved as the whole number 45.
			Assert.Equal(45, PlayerPrefs.GetInt(AutoFightSetPanel.UseHpHpLimitStr, 0));
		}
	}
}
