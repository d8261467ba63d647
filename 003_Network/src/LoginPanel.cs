/*
 * Drives the login screen: when attached it finds three child objects by name (server selection,
 * non-SDK login/register, platform SDK login), adds a controller component to each and hides them,
 * then starts a coroutine that writes the client resource version into a label. ShowPanel asks
 * LoginSystem to connect to the platform and request servers, fills the server list if one is
 * already known, and starts an SDK relogin or login. OnEnable shows the server selector only when
 * LoginSystem holds at least one access server, and OnDisable ends the login in LoginSystem.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;


internal class LoginPanel : PanelBase
{
    //选服务器界面设置
	#region 资源加载设置
    /// <summary>
    /// 账户名
    /// CacheKey
    /// </summary>
	public const string LoginUserName = "LoginUserName";
    public const string LoginPassword = "LoginPassword";
	#endregion
	/// <summary>
	/// Set in the constructor, so it always refers to the most recently constructed panel.
	/// </summary>
	public static LoginPanel Me;

	public GameObject m_SelectServerSubPanel=null;
	public GameObject m_NonSdkLoginRegisterUI=null;
    public GameObject m_PlatformSdkLoginUI = null;
    public LoginSubPanel_SelectServerUI SubPanelSelectServer = null;
	public LoginSubPanel_NonSdkStartLoginUI SubPanelNonSdkLogin = null;
    public LoginSubPanel_PlatformSdkLoginUI SubPanelSdkLogin = null;


    public UILabel objGameClientVersionInfo = null;

    public LoginPanel()
		: base()
	{
		Me = this;
	}


    public override LayoutClass LayoutClass
    {
        get
        {
            return LayoutClass.Login;
        }
    }


    /// <summary>
    /// Both display flags are set before the base attach so they are already in place while it
    /// runs. Each child lookup is used at once, so every one of the three named objects must exist
    /// under this panel.
    /// </summary>
    protected override void OnPanelAttach()
    {
        IsNeedShowPlayerCurrency = false;
        IsNeedShowPanelEffect = false;

        base.OnPanelAttach();

        ///----子面板（选服务器面板）绑定----///
        m_SelectServerSubPanel = CoreUtility.findGameObject(gameObject, "SelectServerSubPanel");
		m_SelectServerSubPanel.SetActive(false);
		SubPanelSelectServer = m_SelectServerSubPanel.AddComponent<LoginSubPanel_SelectServerUI>();

        ///----绑定非平台SDK登录面板----///
	    m_NonSdkLoginRegisterUI = CoreUtility.findGameObject(gameObject,"NonSdkLoginRegisterUI");
		SubPanelNonSdkLogin = m_NonSdkLoginRegisterUI.AddComponent<LoginSubPanel_NonSdkStartLoginUI>();
		m_NonSdkLoginRegisterUI.SetActive(false);

        ///----绑定平台SDK登录面板----///
        m_PlatformSdkLoginUI = CoreUtility.findGameObject(gameObject, "PlatformSdkLoginUI");
        SubPanelSdkLogin = m_PlatformSdkLoginUI.AddComponent<LoginSubPanel_PlatformSdkLoginUI>();
        m_PlatformSdkLoginUI.SetActive(false);

        ///----绑定版本号----///
        objGameClientVersionInfo = CoreUtility.findGameObjectComponent<UILabel>(gameObject, "GameClientVersionInfo");
        setGameClientVersionInfo();
    }

    private void setGameClientVersionInfo()
    {
        StartCoroutine(DoSetLocalVersion());
    }
    /// <summary>
    /// Reads the version check file twice, first from the packaged resource path through
    /// ResManager.WWW_Path and then from AndroidResPathRoot on local storage, and shows the larger
    /// of the two versions.
    /// </summary>
    private IEnumerator DoSetLocalVersion()
    {
        string VersionCheckFileName = "resource_version.chk";
        WWW wwwInApk = new WWW(ResManager.WWW_Path(VersionCheckFileName));
        yield return wwwInApk;

        uint verApk = 0;
        if (wwwInApk.error == null && wwwInApk.bytes != null)
        {
            verApk = ResourceVersionFile.PeekResourceVersion(wwwInApk.bytes);
        }
        wwwInApk.Dispose();

        WWW wwwInSdcard = new WWW("file://" + ResManager.AndroidResPathRoot + VersionCheckFileName);
        yield return wwwInSdcard;

        Debug.Log(wwwInSdcard.url);

        uint verSdcard = 0;
        if (wwwInSdcard.error == null && wwwInSdcard.bytes != null)
        {
            verSdcard = ResourceVersionFile.PeekResourceVersion(wwwInSdcard.bytes);
        }
        wwwInSdcard.Dispose();

        // A copy that fails to load or returns no bytes counts as 0, so the other copy wins. For
        // example, 1200 in the package and 1234 on storage gives 1234, which is shown as 1.234
        // after the 0.001 scaling and three-decimal format.
        uint ver = System.Math.Max(verApk, verSdcard);
        float fver = ((float)ver) * 0.001f;
        if (null != objGameClientVersionInfo)
        {
            objGameClientVersionInfo.text = "版本号: " +fver.ToString("F3");
        }
    }

    /// <summary>
    /// The connection attempt starts before the server list is checked. This means a list that is
    /// already cached fills the selector immediately, while an empty one is left alone. The SDK
    /// branch then runs on every show: relogin if the SDK reports a login, otherwise a login with
    /// LoginMethod_0.
    /// </summary>
    public override void ShowPanel()
    {
        base.ShowPanel();

        TSingleton<LoginSystem>.Me.StartTryConnectPlatformAndRequestServer(false);

        if (null == this.gameObject) return;
        if (TSingleton<LoginSystem>.Me.AccessServerList.Count > 0)
        {
            SubPanelSelectServer.FillAccessServerList();
        }

            if (PlatformSdkMain.Sdk.logined)
            {
                // 确定sdk是否已经登录了（onStart的时候如果已登录可以直接进游戏）
                PlatformSdkMain.Sdk.relogin();
            }
            else
            {
                PlatformSdkMain.Sdk.login(Platforms.LoginMethod.LoginMethod_0);
            }
    }

    ///<OnEnable  OnDisable>
    public override void OnEnable()
    {
        base.OnEnable();

        if (m_SelectServerSubPanel)
        {
            //判定AccessList数量，让选服服务器选项的框框设置是否可见。
            m_SelectServerSubPanel.SetActive(0 < TSingleton<LoginSystem>.Me.AccessServerList.Count);
        }
    }

    public override void OnDisable()
    {
        base.OnDisable();

        // This runs on every disable of the panel, whether or not a login actually completed.
        TSingleton<LoginSystem>.Me.FinishLogin();
    }
}
