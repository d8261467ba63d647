-- Guide 9 (a weak guide): a marker on the free-potion switch of the auto-fight settings; nothing
-- waits for it.
guide.WeakGuide("AutoFightSetPanel", "HpFree")
