/*
 * Drives two login screen buttons around the platform SDK: one starts SDK login and the other
 * sends the game's user login request. Both buttons start hidden in Awake. The LoginSystem
 * connection state and server list decide which one becomes visible.
 */
using UnityEngine;
using Platforms;

public class LoginSubPanel_PlatformSdkLoginUI : SubPanelBase
{
    private GameObject EnterGameBtnObj;
    private GameObject LoginGameBtnObj;

    override public void Awake()
    {
        base.Awake();
        EnterGameBtnObj = CoreUtility.findGameObject(this.gameObject, "EnterGameBtn");
        EnterGameBtnObj.SetActive(false);
        LoginGameBtnObj = CoreUtility.findGameObject(this.gameObject, "LoginGameBtn");
        LoginGameBtnObj.SetActive(false);
    }

    public void EnableLoginGameButton()
    {
        if (!this.gameObject.activeInHierarchy)
            this.gameObject.SetActive(true);
        if (EnterGameBtnObj)
            EnterGameBtnObj.SetActive(false);
        if (LoginGameBtnObj)
            LoginGameBtnObj.SetActive(true);
    }

    /// <summary>
    /// Login is requested only when the SDK is not already logged in, but the button is hidden
    /// either way.
    /// </summary>
    void OnLoginGameSdk()
    {
        if (!PlatformSdkMain.Sdk.logined)
            PlatformSdkMain.Sdk.login(LoginMethod.LoginMethod_0);
        if (LoginGameBtnObj)
            LoginGameBtnObj.SetActive(false);
    }

    /// <summary>
    /// Acts only when the platform server is connected. After the request is sent, the enter button
    /// is hidden and a waiting panel is shown. A three-second timer then restores the button and
    /// closes the waiting panel, whatever the reply.
    /// </summary>
    void OnEnterGameSdk()
    {
        if (TSingleton<LoginSystem>.Me.ConnectPlatformServer())
        {
            TSingleton<LoginSystem>.Me.SendUserLoginRequest();
            EnterGameBtnObj.SetActive(false);
            WaitingPanel.Me.ShowPanel();
            WaitingPanel.Me.SetWaitingText(Localization.Get("ServerConnecting"));
            if(TSingletonX<UtilGlobalTimer>.Me != null)
            {
                TSingletonX<UtilGlobalTimer>.Me.AddOnceTimer(3f, () =>
                {
                    EnterGameBtnObj.SetActive(true);
                    WaitingPanel.Me.ClosePanel();
                }, false);
            }
        }
    }

    public void EnableSdkEnterBtn()
    {
        if (!this.gameObject.activeInHierarchy)
            this.gameObject.SetActive(true);
        if (LoginGameBtnObj)
            LoginGameBtnObj.SetActive(false);
        EnterGameBtnObj.SetActive(true);
    }

    /// <summary>
    /// When connected with a server list, the enter button appears only if the SDK is already
    /// logged in. When connected without a list, it hides enter and starts requesting the list.
    /// When not connected, it starts connecting and then requests the list.
    /// </summary>
    public void ShowStartLoginUI()
    {
        if (TSingleton<LoginSystem>.Me.ConnectPlatformServer())
        {
            if (TSingleton<LoginSystem>.Me.AccessServerList.Count > 0)
            {
                if (PlatformSdkMain.Sdk.logined)
                    EnterGameBtnObj.SetActive(true);
            }
            else
            {
                EnterGameBtnObj.SetActive(false);
                TSingleton<LoginSystem>.Me.StartTryRequestServerList();
            }
        }
        else
        {
            TSingleton<LoginSystem>.Me.StartTryConnectPlatformAndRequestServer(false);
        }
    }
}
