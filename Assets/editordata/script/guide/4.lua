-- Guide 4 (first battle, dragon soul): point at the fetched dragon soul's view and wait for the
-- player to click it, which changes the player into the dragon.
guide.LockClickableControl("FirstBattleGuidePanel", guide.FirstBattleUsingDragonPath(), true)
