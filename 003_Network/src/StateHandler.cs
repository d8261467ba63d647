/*
 * Base class for HandlerManager's states: subclasses override HandlerType, Load, OnEnter and
 * OnLeave, and IsLoadComplete lets OnEnter keep calling Load until SetLoadComplete is called.
 */
using UnityEngine;

public class StateHandler : MonoBehaviour
{
	private bool m_bIsLoadComplete = false;
	protected HandlerType m_handlerType;

	public virtual HandlerType HandlerType
	{ 
		get
		{
			return HandlerType.HandlerInvalid;
		}
	}
	
	public virtual void Initialize()
	{
	}
	
	public virtual bool Load()
	{
		return true;
	}
	
	public virtual void Release()
	{
	}	
	
	public virtual bool IsLoadComplete()
	{
		return m_bIsLoadComplete;
	}
	
	public virtual void OnEnter()
	{
	}
	
	public virtual void OnLeave()
	{
	}

	protected void SetLoadComplete()
	{
		m_bIsLoadComplete = true;
	}
}
