using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The town HUD for the screens' tests, as the player has it on a rest map: its layout loaded by the
// panel, its function buttons filled from the shipped ActiveFunction rows for the player's level.
static class Hud
{
	public static void Show()
	{
		List<ActiveFunction> rows = new List<ActiveFunction>();
		Assert.Equal("", RecordCSV.ReadFromCsvFileList(Application.dataPath + "/editordata/csv/ActiveFunction.csv", rows, typeof(ActiveFunction), true, true));
		RCD.m_ActiveFunction.Clear();
		foreach (ActiveFunction row in rows)
			RCD.m_ActiveFunction[row.id] = row;
		RCD.m_UILayoutLoadConfig["HUDPanel"] = new UILayoutLoadConfig { id = "HUDPanel" };
		WorldMoveTests.InMap(101, MapFieldType.Rest);
		HUDPanel.Me.ShowPanel();
		Assert.True(SocialScreen.Until(() => HUDPanel.Me.visible));
	}

	// A click on a HUD button (a path under HUD_Rest), as the player's touch delivers it.
	public static void Click(string path)
	{
		SocialScreen.Click(HUDPanel.Me, "HUD_Rest/" + path);
	}

	public const string Functions = "GroupTween/GroupTweenScale/Function_";
}
