/*
 * Runs the reconnect process after a disconnect as a state machine. The access server address,
 * account id and reconnect key must be set through the setters before OnDisConnect. Each
 * transition goes through SetNextReConnState, which defers ChangeReConnState by 0.1 s.
 * ChangeReConnState ignores the current state, stops the previous state's coroutine and starts the
 * new state's coroutine on BackgroundWorker. WaitNetSetup polls for Wi-Fi or mobile data.
 * TryReConnectAccessServer connects and sends a reconnect login. A failed connect or a network
 * wait that runs out leads to ReConnectFailed, which returns to login and resets to None.
 */
using System.Collections;

using Network;
using Network.MsgDataHolder;

public class ReConnectSystem : TSingleton<ReConnectSystem>
{
    private ReConnState m_ReConnState = ReConnState.None;

    private uint m_ReConnKey;
    private string m_AccessServerIP = "";
    private ushort m_AccessServerPort = 0;
    private uint m_AccessServerAccountID = 0;

    /// <summary>
    /// The running state coroutine, kept so that a change of state can stop it.
    /// </summary>
    private UnityEngine.Coroutine m_CurStateCoroutine = null;

    public void SetReConnKey(uint key)
    {
        m_ReConnKey = key;
    }

    public void SetAccessServerIPPort(string ip, ushort port)
    {
        m_AccessServerIP = ip;
        m_AccessServerPort = port;
    }

    public void SetAccessServerAccountID(uint acc_id)
    {
        m_AccessServerAccountID = acc_id;
    }

    public ReConnState ReConnState
    {
        get { return this.m_ReConnState; }
    }

    public void OnDisConnect()
    {
        SetNextReConnState(ReConnState.WaitNetSetup);
    }

    public void SetNextReConnState(ReConnState state)
    {
        // The change runs from a one-shot timer 0.1 s later, not inside the caller, so a coroutine
        // that calls this finishes before the next state starts.
        UtilGlobalTimer._AddOnceTimer(
            0.1f,
            delegate ()
            {
                ChangeReConnState(state);
            },
            false);
    }

    public void ChangeReConnState(ReConnState state)
    {
        // Repeating the current state is a no-op, so a second disconnect while already waiting
        // does not restart the 30 s wait.
        if (state == m_ReConnState)
        {
            return;
        }

        if (m_CurStateCoroutine != null)
        {
            BackgroundWorker.Me.StopCoroutine(m_CurStateCoroutine);
            m_CurStateCoroutine = null;
        }

        m_ReConnState = state;

        switch (m_ReConnState)
        {
            case ReConnState.WaitNetSetup:
                {
                    m_CurStateCoroutine = BackgroundWorker.Me.StartCoroutine(_doWaitNetSetup());
                }
                break;
            case ReConnState.TryReConnectAccessServer:
                {
                    m_CurStateCoroutine = BackgroundWorker.Me.StartCoroutine(_doTryReConnectAccessServer());
                }
                break;
            case ReConnState.RebuildGameState:
                {
                    m_CurStateCoroutine = BackgroundWorker.Me.StartCoroutine(_doRebuildGameState());
                }
                break;
            case ReConnState.ReConnectFailed:
                {
                    // Returns to login and then resets to None through the timer, so a later
                    // disconnect can start the process again.
                    NetworkManager.Me.NetworkErrorBackToLogin();
                    SetNextReConnState(ReConnState.None);
                }
                break;
            default:
                break;
        }
    }

    private IEnumerator _doWaitNetSetup()
    {
        float start_time = UnityEngine.Time.realtimeSinceStartup;
        ReConnState next_state = ReConnState.ReConnectFailed;

        // Wi-Fi and mobile data each count as a working network; either one moves the process on
        // to reconnecting.
        while (true)
        {
            if (NetworkUtil.isWifiNetConnect)
            {
                next_state = ReConnState.TryReConnectAccessServer;
                break;
            }

            if (NetworkUtil.isMobileNetConnect)
            {
                next_state = ReConnState.TryReConnectAccessServer;
                break;
            }

            // With 2 s waits the checks fall at about 0, 2 … 30 s. The first check past 30 s, near
            // 32 s, gives up and leaves next_state as ReConnectFailed.
            if (UnityEngine.Time.realtimeSinceStartup - start_time > 30.0f)
            {
                break;
            }

            yield return new UnityEngine.WaitForSeconds(2.0f);
        }

        SetNextReConnState(next_state);
    }

    private IEnumerator _doTryReConnectAccessServer()
    {
        if( !NetworkManager.Me.ConnectAccessServer(m_AccessServerIP, m_AccessServerPort) )
        {
            SetNextReConnState(ReConnState.ReConnectFailed);
        }
        else
        {
            // Sent only when the socket connects. The stored account id and key are paired with
            // the current SDK OAuth token.
            ReconnectLoginClientCmd reconn = new ReconnectLoginClientCmd();

            reconn.acc_id = m_AccessServerAccountID;
            reconn.check_key = m_ReConnKey;
            reconn.token = PlatformSdkMain.Sdk.GameServerOauthToken;

            Message.SendCommand(ClientCmdFirstNumber.LOGIN_CLIENTCMD, login_command.RECONNECT_LOGIN_PLAYERCMD_PARA_C, reconn);
        }

        // All the work happens in the first step, so the coroutine ends at once.
        yield break;
    }

    /// <summary>
    /// Moves straight back to None.
    /// </summary>
    private IEnumerator _doRebuildGameState()
    {
        SetNextReConnState(ReConnState.None);
        yield break;
    }
}
