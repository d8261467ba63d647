/// <summary>
/// Arena dan (league) of a player. The name of each value is the localization key of its title.
/// </summary>
public enum ARENA_DAN
{
    ARENA_DAN_NONE = 0,
    ARENA_DAN_BRONZE = 1,
    ARENA_DAN_SILVER = 2,
    ARENA_DAN_GOLD = 3,
    ARENA_DAN_PLATINUM = 4,
    ARENA_DAN_DIAMOND = 5,
    ARENA_DAN_KING = 6,
}
