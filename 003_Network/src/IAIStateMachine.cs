/// <summary>
/// What an AIState sees of the machine that runs it: the NPC, the event input and the update
/// interval in milliseconds.
/// </summary>
public interface IAIStateMachine
{
    EntityNpcServerLogicComponent Entity { get; }

    int UpdateInterval { get; set; }

    void SendEvent(AIEventEnum evt);
}
