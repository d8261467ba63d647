/*
 * Drives the game's top-level state machine. One MonoBehaviour creates the login, load and run
 * handlers on its own GameObject and starts in login. It switches between them by calling OnLeave
 * on the old handler and then OnEnter on the new one. It also sends Escape to a quit through the
 * platform SDK and asks the network layer to check the connection when the app resumes.
 */
using UnityEngine;


public class HandlerManager : MonoBehaviour
{
	private static HandlerManager ms_instance = null;
	public static HandlerManager Me
	{
		get
		{
			return ms_instance;
		}
	}
	
	private HandlerType m_CurrentHandler = HandlerType.HandlerInvalid;
	public static HandlerType CurrentHandlerType
	{
		get
		{
			if( null == Me )
			{
				return HandlerType.HandlerInvalid;
			}
			else
			{
				return Me.m_CurrentHandler;
			}
		}
	}

	public void Awake()
	{
		ms_instance = this;
		
		// AddComponent on an active object runs each handler's Awake at once, so their Me
		// singletons are set before Start activates login.
		gameObject.AddComponent<LoginHandler>();
		gameObject.AddComponent<LoadHandler>();
		gameObject.AddComponent<RunHandler>();
	}
	
	public void Start()
	{		
		SetHandlerActive( HandlerType.LOGINHANDLER );
	}

	void _CheckEscapeKeyDown()
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			QuitGame();
		}
	}

	public void QuitGame()
	{
		// Quitting is ignored while the load handler is active.
		if( HandlerType.LOADHANDLER == m_CurrentHandler )
		{
			return;
		}
		
		PlatformSdkMain.Sdk.exitSdk();		
	}
	
	public void Update()
	{
		_CheckEscapeKeyDown();
	}
	
	/// <summary>
	/// Values at or past Num are ignored. Asking for the current handler again still runs its
	/// OnLeave and then its OnEnter.
	/// </summary>
	public void SetHandlerActive( HandlerType handler )
	{
		if( handler >= HandlerType.Num )
		{
			return;
		}
		
		if ( m_CurrentHandler != HandlerType.HandlerInvalid )
		{
			StateHandler oldHandler = GetHandler( m_CurrentHandler );
			oldHandler.OnLeave();
		}
		
		m_CurrentHandler = handler;
		
		StateHandler current = GetHandler( m_CurrentHandler );		
		current.OnEnter();
	}
	
	public StateHandler GetHandler( HandlerType handlerType )
	{
		StateHandler ret = null;
		switch( handlerType )
		{
		case HandlerType.LOGINHANDLER:
			{
				ret = LoginHandler.Me;
			}
			break;
		case HandlerType.LOADHANDLER:
			{
				ret = LoadHandler.Me;
			}
			break;
		case HandlerType.RUNHANDLER:
			{
				ret = RunHandler.Me;
			}
			break;
		default:
			break;
		}
		
		return ret;
	}

	void OnApplicationFocus(bool focusStatus)
    {
		UnityEngine.Debug.Log("on application focus( " + focusStatus + " )");
    }
	
	void OnApplicationPause(bool pauseStatus)
    {
		UnityEngine.Debug.Log("on application focus( " + pauseStatus + " )");
		
		// The connection is checked only on resume, when pauseStatus is false.
		if( false == pauseStatus )
		{
			if( null != NetworkManager.Me )
			{
				NetworkManager.Me.CheckDisconnect();
			}
		}
    }
}
