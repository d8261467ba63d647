/*
 * Drives the account sub-screens of the login panel: a start-login view, a register view and a
 * user-protocol view, shown one at a time by hiding all three before enabling one. Login and
 * registration read credentials from input fields, validate them, store them in PlayerPrefs under
 * LoginUserName and LoginPassword, and send a NewAccountRequestLoginClientCmd through
 * Network.Message once the LoginSystem singleton has a platform connection. Without a connection
 * or a server list, the handlers hand control back to LoginSystem to reconnect or re-request
 * instead of sending. The two protocol checkboxes share one change handler that keeps their values
 * equal.
 */
using System;
using UnityEngine;
using System.Security.Cryptography;
using MiniJSON;
using System.Text;
using Network;
using System.Text.RegularExpressions;
/// <summary>
/// 原始登陆面板
/// </summary>
public class LoginSubPanel_NonSdkStartLoginUI : SubPanelBase
{

    public RigisterData m_rigisterdata;

    /// <summary>
    /// Sub-view roots are looked up by name in Awake; every Show and Hide method below assumes all
    /// three were found.
    /// </summary>
    private GameObject StartLoginUI = null;
    private GameObject RegisterUI = null;
    private GameObject UserProtocolUI = null;
    private UIToggle m_ToggleProtocolAgree1 = null;
    private UIToggle m_ToggleProtocolAgree2 = null;
    /// <summary>
    /// 初始化节点
    /// </summary>
    public override void Awake()
    {
        base.Awake();

        StartLoginUI = CoreUtility.findGameObject(gameObject, "StartLoginUI");
        RegisterUI = CoreUtility.findGameObject(gameObject, "RegisterUI");
        UserProtocolUI = CoreUtility.findGameObject(gameObject, "UserProtocolUI");
        // Both checkboxes report to the same handler, so ticking agreement on either the register
        // view or the protocol view carries over to the other.
        m_ToggleProtocolAgree1 = CoreUtility.findGameObjectComponent<UIToggle>(RegisterUI, "CheckBox_Protocol");
        m_ToggleProtocolAgree1.onChange.Add(new EventDelegate(this, "OnUserProtocolAgreeChanged"));
        m_ToggleProtocolAgree2 = CoreUtility.findGameObjectComponent<UIToggle>(UserProtocolUI, "CheckBox_Protocol");
        m_ToggleProtocolAgree2.onChange.Add(new EventDelegate(this, "OnUserProtocolAgreeChanged"));
    }

    /// <summary>
    /// Callers run this before enabling a single view, so at most one of the three views is left
    /// active.
    /// </summary>
    private void HideAllSubLoginUI()
    {
        RegisterUI.SetActive(false);
        StartLoginUI.SetActive(false);
        UserProtocolUI.SetActive(false);
    }

    /// <summary>
    /// 显示注册界面
    /// </summary>
    public void ShowRegisterUI()
    {
        HideAllSubLoginUI();
        RegisterUI.SetActive(true);
        //清空数据
        UIControlUtil.SetInputText(RegisterUI, "Reg_AccountInput", "");
        UIControlUtil.SetInputText(RegisterUI, "Reg_PasswordInput", "");
        UIControlUtil.SetInputText(RegisterUI, "Reg_SurePasswordInput", "");
        UIControlUtil.SetInputText(RegisterUI, "Reg_AccountInput", "");
        UIControlUtil.SetLabelText(RegisterUI, "Reg_nameerror", "");
        UIControlUtil.SetLabelText(RegisterUI, "Reg_passworderror", "");
        UIControlUtil.SetLabelText(RegisterUI, "Reg_surepassworderror", "");
        // Agreement starts ticked each time the view opens; OnRigisterCreateAndLogin refuses to go
        // on while it is unticked.
        m_ToggleProtocolAgree1.value = true;
    }

    /// <summary>
    /// 显示登陆界面
    /// </summary>
    public void ShowStartLoginUI()
    {
        // 找回父节点
        if (!this.gameObject.activeInHierarchy)
        {
            this.gameObject.SetActive(true);
        }
        HideAllSubLoginUI();
        StartLoginUI.SetActive(true);
        // 读取用户登陆账号信息并显示
        UIControlUtil.SetInputText(StartLoginUI, "Login_AccountInput", PlayerPrefs.GetString("LoginUserName"));
        // PlayerPrefs.GetString returns an empty string for a key that was never set, so a
        // first-time user sees empty fields.
        UIControlUtil.SetInputText(StartLoginUI, "Login_PasswordInput", PlayerPrefs.GetString("LoginPassword"));
    }    
    /// 点击登陆
    public void OnLoginButtonClick()
    {
        // The checks run in this order so a click first repairs the connection, then the server
        // list, and only then reads input; each early return means the user must click again once
        // the repair is done.
        if (NetworkManager.Me.Connected == false)
        {
            // 如果断开了连接，则回到登陆界面，发起连接平台服操作
            TSingleton<LoginSystem>.Me.StartTryConnectPlatformAndRequestServer(false);
            return;
        }
        if (TSingleton<LoginSystem>.Me.AccessServerList.Count <= 0)
        {
            // 如果没有服务器，则发起请求服务器列表操作
            TSingleton<LoginSystem>.Me.StartTryRequestServerList();
            return;
        }
        // 尝试登陆平台-如果没有账号，创建
        string szAccount = UIControlUtil.GetInputText(StartLoginUI, "Login_AccountInput");
        string szPassword = UIControlUtil.GetInputText(StartLoginUI, "Login_PasswordInput");

        // 处理错误情况
        if (String.IsNullOrEmpty(szAccount))
        {
            // Empty fields only post a broadcast line, and only when BroadcastPanel.Me exists;
            // nothing is sent.
            if (null != BroadcastPanel.Me)
            {
                BroadcastPanel.Me.AddBroadcastText("[C9AC80]" + ColorStringUtil.Red + Localization.Get("InputAccountTip"));
            }
            return;
        }
        if (String.IsNullOrEmpty(szPassword))
        {
            if (null != BroadcastPanel.Me)
            {
                BroadcastPanel.Me.AddBroadcastText("[C9AC80]" + Localization.Get("LoginErrorTip"));
            }
            return;
        }

        // 记下本地登陆账号信息
        PlayerPrefs.SetString("LoginUserName", szAccount);
        // Saving must come before SendUserLoginMessage, which reads the account and password back
        // from PlayerPrefs instead of from the input fields; in the other order the previously
        // stored credentials would be sent.
        PlayerPrefs.SetString("LoginPassword", szPassword);

        // 如果连接成功，则直接发送帐号密码过去，由平台服分配账号
        SendUserLoginMessage();

        // 等待服务器反馈消息
        WaitingPanel.Me.ShowPanel();
        // The waiting panel gets its text and a 5 second timeout after the send, while the reply
        // is pending.
        WaitingPanel.Me.SetWaitingText(Localization.Get("ServerConnecting"));
        WaitingPanel.Me.SetWaitingOutTime(5.0f);
    }

    /// 显示用户协议
    private void ShowUserProtocol()
    {
        // Swaps the register view for the protocol view without touching StartLoginUI;
        // HideUserProtocol does the reverse.
        UserProtocolUI.SetActive(true);
        RegisterUI.SetActive(false);
    }
    /// 隐藏用户协议界面
    private void HideUserProtocol()
    {
        UserProtocolUI.SetActive(false);
        RegisterUI.SetActive(true);
    }
    /// 注册并登陆
    public void OnRigisterCreateAndLogin()
    {
        if (m_ToggleProtocolAgree1.value == false)
        {
            if (null != BroadcastPanel.Me)
            {
                BroadcastPanel.Me.AddBroadcastText("[C9AC80]" + Localization.Get("PleaseReadUserProcotolFirst"));
            }
            return;
        }
        //  获取账号信息
        string szAccount = UIControlUtil.GetInputText(RegisterUI, "Reg_AccountInput");
        string szPassword = UIControlUtil.GetInputText(RegisterUI, "Reg_PasswordInput");
        string szSurePassword = UIControlUtil.GetInputText(RegisterUI, "Reg_SurePasswordInput");
        string szPhoneNumber = UIControlUtil.GetInputText(RegisterUI, "Reg_PhoneNumberInput");

        // 处理错误情况
        if (string.IsNullOrEmpty(szAccount))
        {
            // Validation stops at the first failure and shows one error label: each later check
            // blanks the labels of the checks before it, so only the current problem stays
            // visible.
            UIControlUtil.SetUILocalizeKey(RegisterUI, "Reg_nameerror", "InputAccountTip");
            return;
        }
        if (string.IsNullOrEmpty(szPassword))
        {
            UIControlUtil.SetLabelText(RegisterUI, "Reg_nameerror", "");
            UIControlUtil.SetUILocalizeKey(RegisterUI, "Reg_passworderror", "InputFailed");
            return;
        }
        // The confirmation must be non-empty and match exactly; string.Compare with ignoreCase
        // false treats "Abc" and "abc" as different.
        if (string.IsNullOrEmpty(szSurePassword) || string.Compare(szPassword, szSurePassword, false) != 0)
        {
            UIControlUtil.SetLabelText(RegisterUI, "Reg_nameerror", "");
            UIControlUtil.SetLabelText(RegisterUI, "Reg_passworderror", "");
            UIControlUtil.SetUILocalizeKey(RegisterUI, "Reg_surepassworderror", "SureInputPassword");
            return;
        }
        if (!string.IsNullOrEmpty(szPhoneNumber))
        {
            // The phone number is optional; when given it must start with 1, then one or more
            // digits from 3 to 8, then nine digits, so 13812345678 passes. The pattern has no end
            // anchor, so characters after a match are not checked.
            Regex r = new Regex("^[1][3-8]+\\d{9}");
            if (!r.IsMatch(szPhoneNumber))
            {
                if ((bool)BroadcastPanel.Me)
                {
                    BroadcastPanel.Me.AddBroadcastText("[C9AC80]" + Localization.Get("PhoneNumberError"));
                }
                return;
            }
        }

        // 记下本地登陆账号信息            
        PlayerPrefs.SetString("LoginUserName", szAccount);
        PlayerPrefs.SetString("LoginPassword", szPassword);

        TSingleton<LoginSystem>.Me.SelectServer(0, 0);       
       
        // The waiting panel is shown before ConnectPlatformServer so it is already up while the
        // connection is tried.
        WaitingPanel.Me.ShowPanel();
        WaitingPanel.Me.SetWaitingText(Localization.Get("ServerConnecting"));
        WaitingPanel.Me.SetWaitingOutTime(5.0f);
        if (TSingleton<LoginSystem>.Me.ConnectPlatformServer())
        {
            // 如果连接成功，则处理角色选择
            NewAccountRequestLoginClientCmd cmd = new NewAccountRequestLoginClientCmd();            
            Utf8Util.CopyStringToByteArray(szAccount, ref cmd.account);
            Utf8Util.CopyStringToByteArray(szPassword, ref cmd.password);
            // This command carries is_register = true, unlike the one built by
            // SendUserLoginMessage; without a connection LoginSystem restarts its
            // connect-and-request-server flow instead.
            cmd.is_register = true;
            Network.Message.SendCommand(ClientCmdFirstNumber.LOGIN_CLIENTCMD, 
                login_command.NEW_ACCOUNT_REQUEST_LOGIN_CLIENTCMD_C, cmd);
        }
        else
        {
            // 否则断开连接，进入登陆界面
            TSingleton<LoginSystem>.Me.StartTryConnectPlatformAndRequestServer(false);
        }
    }

    /// 快速注册并登录
    public void OnFastRegisterAndLogin() {
        if (TSingleton<LoginSystem>.Me.ConnectPlatformServer())
        {
            // Fast registration reads no input fields: it sends a RequestNewAccountClientCmd with
            // no fields set.
            RequestNewAccountClientCmd cmd = new RequestNewAccountClientCmd();
            Network.Message.SendCommand(ClientCmdFirstNumber.LOGIN_CLIENTCMD,
            login_command.REQUEST_NEW_ACCOUNT_CLIENTCMD_C, cmd);
        }
        else
        {
            TSingleton<LoginSystem>.Me.StartTryConnectPlatformAndRequestServer(false);
        }
    }

    /// <summary>
    /// 切换账号
    /// </summary>
    private void SwitchAccountButtonClick()
    {
        // Disconnecting first means the next login click finds no connection and goes through
        // StartTryConnectPlatformAndRequestServer before any credentials are sent.
        NetworkManager.Me.Disconnect();
        this.ShowStartLoginUI();
    }

    // 发送用户登陆消息
    public void SendUserLoginMessage()
    {
        // 优先使用已经有的账号
        string szAccount = PlayerPrefs.GetString("LoginUserName");
        string szPassword = PlayerPrefs.GetString("LoginPassword");

        NewAccountRequestLoginClientCmd msg = new NewAccountRequestLoginClientCmd();        
        // Account and password are copied into the command's byte fields through Utf8Util;
        // is_register is not set here, so it keeps the command type's default.
        Utf8Util.CopyStringToByteArray(szAccount, ref msg.account);
        Utf8Util.CopyStringToByteArray(szPassword, ref msg.password);
        Network.Message.SendCommand(ClientCmdFirstNumber.LOGIN_CLIENTCMD, login_command.NEW_ACCOUNT_REQUEST_LOGIN_CLIENTCMD_C, msg);
    }

    private void OnUserProtocolAgreeChanged()
    {
        // Whichever checkbox sits on the visible view is the source and the hidden one copies it;
        // when neither view is active in the hierarchy nothing changes.
        if (m_ToggleProtocolAgree1.gameObject.activeInHierarchy)
        {
            m_ToggleProtocolAgree2.value = m_ToggleProtocolAgree1.value;
        }
        else if (m_ToggleProtocolAgree2.gameObject.activeInHierarchy)
        {
            m_ToggleProtocolAgree1.value = m_ToggleProtocolAgree2.value;
        }
    }
}
