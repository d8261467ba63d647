-- Guide 3 (first battle, skill attack): the skill button appears, the guide points at it and
-- waits for the player to click it.
gameui.SetControlActive("FirstBattleGuidePanel", "Char_OKBtn_1", true)
guide.LockClickableControl("FirstBattleGuidePanel", "Char_OKBtn_1", true)
