/// <summary>
/// States of an NPC's AI; the state tables (AIStateTable) name them as written here.
/// </summary>
public enum AIStateEnum
{
    AS_NULL,
    AS_NONE,
    AS_WAIT,
    AS_PATROL,
    AS_MOVE_RANDOM,
    AS_GUARD,
    AS_WAIT_FIGHT,
    AS_MV_ENEMY,
    AS_NORMAL_ATTACK,
    AS_USE_SKILL,
    AS_GO_HOME,
    AS_FLEE,
    AS_CALL_HELP,
    AS_MOVE_FOLLOW,
    AS_WAIT_FOLLOW,
    AS_ESCORT,
    AS_BACK_ESCORT,
    AS_SCRIPT_CTRL,
    AS_NPC_MUZZY,
    AS_DEATH,
}
