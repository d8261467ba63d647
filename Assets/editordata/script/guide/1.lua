-- Guide 1: once the auto-fight settings are open, point at their close button and wait for the
-- player to click it.
guide.WaitPanelShown("AutoFightSetPanel", false)
guide.LockClickableControl("AutoFightSetPanel", "CloseButton", true)
