/// <summary>
/// Ids of the UIControlEnable rows that unlock the dragon soul buttons.
/// </summary>
public enum BTN_ID
{
    DRAGON_SOUL_SKILL_BIRTH = 110,
    DRAGON_SOUL_SKILL_DEATH = 111,
    DRAGON_SOUL_SKILL_BIG = 112,
    DRAGON_SOUL_INCRUSTATION_UNLOCK = 122,
}
