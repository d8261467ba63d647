/// <summary>
/// Nine UI panel ids, 1 to 9, stored as uint between the UI_BEGIN (0) and UI_END (10) markers.
/// </summary>
public enum ClientEngityID : uint
{
    UI_BEGIN = 0,
    UI_PANEL_C_ID = 1,
    UI_PANEL_SKILL_DEMO = 2,
    UI_PANEL_DS_ID = 3,
    UI_PANEL_C_DS1 = 4,
    UI_PANEL_C_DS2 = 5,
    UI_PANEL_C_DS3 = 6,
    UI_PANEL_SUMMON_1 = 7,
    UI_PANEL_SUMMON_2 = 8,
    UI_PANEL_SUMMON_3 = 9,
    UI_END = 10,
}
