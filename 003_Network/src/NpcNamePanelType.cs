/// <summary>
/// The npc table's HasNamePanel: NONE shows no name panel.
/// </summary>
public enum NpcNamePanelType
{
    NONE = 0,
}
