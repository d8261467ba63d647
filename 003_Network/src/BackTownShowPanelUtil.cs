/*
 * Holds a one-shot request for which panel to open after returning to town, and carries it out
 * when ShowPanel is called. Callers set PanelType beforehand. ShowPanel reads the request, resets
 * it to None and then calls the matching panel singleton, so each request is handled at most once.
 * Three values share ArenaPanel and differ only by sub-page index 0, 1 or 2. If the target panel
 * instance is absent, nothing opens but the request is still cleared, so it is dropped rather than
 * retried.
 */
using UnityEngine;

public static class BackTownShowPanelUtil
{
    public static BackTownShowPanelType PanelType
    {
        get
        {
            return ms_PanelType;
        }

        set
        {
            ms_PanelType = value;
        }
    }


    /// <summary>
    /// Public as well, so it can be written directly without the property; it starts as None, which
    /// makes ShowPanel do nothing.
    /// </summary>
    public static BackTownShowPanelType ms_PanelType = BackTownShowPanelType.None;

    public static void ShowPanel()
    {
        BackTownShowPanelType type = PanelType;
        // Cleared before the switch, so a new request set by a panel's own ShowPanel survives for
        // the next call instead of being wiped afterward.
        PanelType = BackTownShowPanelType.None;
        switch (type)
        {
            case BackTownShowPanelType.WorldMapPanel:
                if (WorldMapPanel.Me)
                {
                    WorldMapPanel.Me.ShowPanel();
                }
                break;
            case BackTownShowPanelType.ArenaSinglePanel:
                if (ArenaPanel.Me)
                {
                    ArenaPanel.Me.ShowPanelSubPage(0);
                }
                break;
            case BackTownShowPanelType.AncientBattleFieldPanel:
                if (ArenaPanel.Me)
                {
                    ArenaPanel.Me.ShowPanelSubPage(1);
                }
                break;
            case BackTownShowPanelType.ArenaThreePanel:
                if (ArenaPanel.Me)
                {
                    ArenaPanel.Me.ShowPanelSubPage(2);
                }
                break;
            case BackTownShowPanelType.ArenaRobotPanel:
                if (ArenaRobotPanel.Me)
                {
                    ArenaRobotPanel.Me.ShowPanel();
                }
                break;
            case BackTownShowPanelType.GuildPanel:
                // The guild panel opens only once the player's guild info is loaded (non-null);
                // otherwise the request is dropped.
                if (GuildPanel.Me && TSingleton<GuildManager>.Me.MyGuildPlayerInfo != null)
                {
                    GuildPanel.Me.ShowPanel();
                }
                break;
            case BackTownShowPanelType.MulInstancePanel:
                if (MulPlayerPreparePanel.Me)
                {
                    MulPlayerPreparePanel.Me.ShowPanel();
                }
                break;
            case BackTownShowPanelType.MagicTowerPanel:
                if (MagicDragonTowerPanel.Me)
                {
                    MagicDragonTowerPanel.Me.WantToShowPanel();
                }
                break;
            case BackTownShowPanelType.AwardTaskPanel:
                if (AwardTaskPanel.Me)
                {
                    AwardTaskPanel.Me.ShowPanel();
                }
                break;
            default:
                break;
        }
    }
}
