/// <summary>
/// Relive choices; Relive_Error is 0 and Relive_Num (6) counts the entries 0 to 5.
/// </summary>
public enum DeathReliveType
{
    Relive_Error = 0,
    Relive_Auto = 1,
    Relive_Origin = 2,
    Relive_Home = 3,
    Relive_Psyche = 4,
    Relive_Skill = 5,
    Relive_Num = 6,
}
