-- Guide 2 (first battle, normal attack): point at the attack button and wait for the player to
-- click it.
guide.LockClickableControl("FirstBattleGuidePanel", "Char_OKBtn_0", true)
