-- Guide 2 (first battle, normal attack): the attack button appears, the guide points at it and
-- waits for the player to click it.
gameui.SetControlActive("FirstBattleGuidePanel", "Char_OKBtn_0", true)
guide.LockClickableControl("FirstBattleGuidePanel", "Char_OKBtn_0", true)
