/// <summary>
/// The panel shown again when the player comes back to town from an instance.
/// </summary>
public enum BackTownShowPanelType
{
    None = 0,
    WorldMapPanel,
    MulInstancePanel,
    AwardTaskPanel,
    GuildPanel,
    ArenaSinglePanel,
    ArenaThreePanel,
    ArenaRobotPanel,
    AncientBattleFieldPanel,
    MagicTowerPanel,
}
