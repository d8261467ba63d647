/*
 * Base class for machine states: the public EnterState, UpdateState and ExitState calls forward to
 * overridable hooks, and GetStateType reports AS_NULL unless a subclass overrides it.
 */
using UnityEngine;

public class AIState
{
    protected IAIStateMachine m_Machine = null;

    public AIState(IAIStateMachine machine)
    {
        m_Machine = machine;
    }

    public void EnterState()
    {
        this.OnEnter();
    }

    public void UpdateState()
    {
        this.OnUpdate();
    }

    public void ExitState()
    {
        this.OnExit();
    }

    public virtual AIStateEnum GetStateType()
    {
        return AIStateEnum.AS_NULL;
    }

    protected virtual void OnEnter()
    {

    }
    protected virtual void OnUpdate()
    {

    }
    protected virtual void OnExit()
    {

    }
}
