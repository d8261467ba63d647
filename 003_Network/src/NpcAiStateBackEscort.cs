/*
 * State reporting AS_BACK_ESCORT; its enter, update and exit hooks do nothing.
 */
using UnityEngine;

public class NpcAiStateBackEscort : AIState
{
    public NpcAiStateBackEscort(IAIStateMachine machine)
        : base(machine)
    {
    }

    public override AIStateEnum GetStateType()
    {
        return AIStateEnum.AS_BACK_ESCORT;
    }
}
