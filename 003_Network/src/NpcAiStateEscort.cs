/*
 * State reporting AS_ESCORT; its enter, update and exit hooks do nothing.
 */
using UnityEngine;

public class NpcAiStateEscort : AIState
{
    public NpcAiStateEscort(IAIStateMachine machine)
        : base(machine)
    {
    }

    public override AIStateEnum GetStateType()
    {
        return AIStateEnum.AS_ESCORT;
    }
}
