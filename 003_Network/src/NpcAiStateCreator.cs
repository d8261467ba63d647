/*
 * Factory that turns an AIStateEnum value into a new state object bound to the given machine. Each
 * call constructs a fresh instance, so two calls for the same type return separate objects that
 * share only the machine reference passed in. Values without a case return null, so callers must
 * check the result before entering it.
 */
using UnityEngine;

public static class NpcAiStateCreator
{
    static public AIState CreateByType(IAIStateMachine machine,AIStateEnum type)
    {
        switch (type)
        {
            // AS_NULL still yields a state object, so a null return always means an unmapped type
            // rather than the null state.
            case AIStateEnum.AS_NULL:
                {
                    return new NpcAiStateNull(machine);
                }
            case AIStateEnum.AS_NONE:
                {
                    return new NpcAiStateNone(machine);
                }
            case AIStateEnum.AS_WAIT:
                {
                    return new NpcAiStateWait(machine);
                }
            case AIStateEnum.AS_MOVE_RANDOM:
                {
                    return new NpcAiStateMoveRandom(machine);
                }
            case AIStateEnum.AS_MV_ENEMY:
                {
                    return new NpcAiStateNormalMoveEnemy(machine);
                }
            case AIStateEnum.AS_NORMAL_ATTACK:
                {
                    return new NpcAiStateNormalAttack(machine);
                }
            case AIStateEnum.AS_GO_HOME:
                {
                    return new NpcAiStateGoHome(machine);
                }
            case AIStateEnum.AS_DEATH:
                {
                    return new NpcAiStateDeath(machine);
                }
            case AIStateEnum.AS_MOVE_FOLLOW:
                {
                    return new NpcAiStateMoveFollow(machine);
                }
            case AIStateEnum.AS_WAIT_FOLLOW:
                {
                    return new NpcAiStateWaitFollow(machine);
                }
            case AIStateEnum.AS_PATROL:
                {
                    return new NpcAiStatePatrol(machine);
                }
            case AIStateEnum.AS_GUARD:
                {
                    return new NpcAiStateGuard(machine);
                }
            case AIStateEnum.AS_CALL_HELP:
                {
                    return new NpcAiStateCallHelp(machine);
                }
            case AIStateEnum.AS_FLEE:
                {
                    return new NpcAiStateFlee(machine);
                }
            case AIStateEnum.AS_NPC_MUZZY:
                {
                    return new NpcAiStateMuzzy(machine);
                }
            case AIStateEnum.AS_SCRIPT_CTRL:
                {
                    return new NpcAiStateScriptControl(machine);
                }
            case AIStateEnum.AS_WAIT_FIGHT:
                {
                    return new NpcAiStateWaitFight(machine);
                }
            case AIStateEnum.AS_USE_SKILL:
                {
                    return new NpcAiStateUseSkill(machine);
                }
            // The two escort types map to classes that keep the base class's empty hooks, so
            // entering them leaves the update interval as the previous state set it.
            case AIStateEnum.AS_BACK_ESCORT:
                {
                    return new NpcAiStateBackEscort(machine);
                }
            case AIStateEnum.AS_ESCORT:
                {
                    return new NpcAiStateEscort(machine);
                }
            // Returning null is the only signal of an unmapped type; nothing is logged or thrown.
            default:
                {
                    return null;
                }
        }
    }
}
