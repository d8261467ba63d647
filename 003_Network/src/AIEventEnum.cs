/// <summary>
/// Events an NPC's AI state machine reacts to. AIStateTable reads them by name (Enum.Parse) from
/// the transition tables, so the names must match the table text.
/// </summary>
public enum AIEventEnum
{
    AE_NONE = 0,
    AE_INTO_VIEW,
    AE_BE_ATTACKED,
    AE_ENEMY_INTO_RANGE,
    AE_ENEMY_LEAVE_RANGE,
    AE_LOSE_ENEMY,
    AE_MV_OUTOF_RANGE,
    AE_ARRIVED_HOME,
    AE_PATROL,
    AE_FIND_FOLLOW,
    AE_LOST_FOLLOW,
    AE_BEGIN_CALL_HELP,
    AE_END_CALL_HELP,
    AE_BEGIN_FLEE,
    AE_END_FLEE,
    AE_WEAK_UP,
    AE_DIE,
    AE_RELIVE,
}
