/*
 * Connects the game's platform layer to the UC game SDK through UCGameSdk, configured from the
 * static values in UCConfig. initSdk publishes the wrapper through Me, attaches the callback
 * component to the MainCamera object and passes in the configuration before initialising. Login
 * results reach LoginSucceed, which stores the session id. When the SDK reports an account switch,
 * the wrapper logs out and logs in again, and the login handler is driven back into its reconnect
 * and re-login flow.
 */
using System;

using UnityEngine;
using Platforms.SdkWrapper;
using LitJson;

 
public class UCCallbackMessage : MonoBehaviour
{

	// 监听CallbackMessage
	public void UCOnLogoutSucc(string str) 
	{
		Debug.Log ("登出回调函数");

	}

	// UC SDK 账户切换事件
	public void UCAccountSwitch( string callbackInfo )
	{
		Debug.Log ("帐号切换回调,UCAccountSwitch->" + callbackInfo);

        if(UCSdkWrapper.Me!=null)
        {
            // The two steps are guarded separately, so the SDK is asked to log in again even
            // without a login handler, and the reverse also holds.
            UCSdkWrapper.Me.logout();
            UCSdkWrapper.Me.login();
        }

        if(LoginHandler.Me!=null)
        {
            // The connection is freed before the events fire, so the reset and the reconnect start
            // from a closed connection.
            LoginHandler.Me.FreeConn();
            LoginHandler.Me.TriggerEvent("ResetLoginData", null);
            LoginHandler.Me.TriggerEvent("StartReconnect", null); // 启动重连计时
            LoginHandler.Me.TriggerEvent("GotoLoginFaild", null); // 重登录
        }
	}

	public void UCLogoutSucc( string str )
	{
		Debug.Log( "UCLogoutSucc->" + str );
	}

}

public static class UCConfig
{
    /// <summary>
    /// cpid, gameid, serverid and servername are passed to initSDK, and serverid is also sent with
    /// each payment.
    /// </summary>
    public static int cpid = 0;
    public static int gameid = 0;
    public static int serverid = 0;
    public static string servername = "test1";
    public static bool debugMode = false;
    public static int logLevel = 2;
    public static int orientation = 1;
    public static bool enablePayHistory = false;
    public static bool enableLogout = false;
    public static bool inited = false;
    public static int initRetryTimes = 0;
    public static bool logined = false;
    public static int loginUISwitch = 1;

}

namespace Platforms.SdkWrapper
{
public class UCSdkWrapper : IPlatformSdkWrapper
{
    public static UCSdkWrapper Me;

    public override int PlatformID
    { get { return (int)PlatformsID.Uc; } }

    string m_Sid = "";

    public override void initSdk()
    {
        Me = this;

        // If no MainCamera object is found, no UCCallbackMessage is attached, and none of its
        // handlers will run.
        GameObject mainCamera = CoreUtility.findGameObject(MainObject.Me.gameObject, "MainCamera");
        if(null!=mainCamera)
        {
            mainCamera.AddComponent<UCCallbackMessage>();
        }

        UCGameSdk.setLogLevel(UCConfig.logLevel);
        UCGameSdk.setOrientation(UCConfig.orientation);
        UCGameSdk.setLoginUISwitch(UCConfig.loginUISwitch);
       
        UCGameSdk.initSDK(UCConfig.debugMode, UCConfig.logLevel, UCConfig.cpid, 
            UCConfig.gameid, UCConfig.serverid, UCConfig.servername,
            UCConfig.enablePayHistory, UCConfig.enableLogout);
    }

    public override void exitSdk()
    {
        // The exit call is made only on an Android runtime; on other platforms exitSdk does
        // nothing.
        if (Application.platform == RuntimePlatform.Android)
        {
            UCGameSdk.exitSDK();
        }
    }

    public override void pay(string orderId, uint stone_id)
    {
        Debug.LogError("uc pay start orderId = "+orderId);
        var stone = RCD.BuyStarStone(stone_id);
        if (null == stone)
        {
            return;
        }
        EntityBaseComponent ep = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
        if (null == ep)
        {
            return;
        }
        uint level = ep.GetValueT<uint>("Level");
        string name_str = ep.GetValueT<string>("EntityName");
        uint dbid = EntityUtil.GetEntityId(ep.EntityID);
        // Price is sent as a float, and the server id comes from UCConfig, not from the last
        // server chosen.
        UCGameSdk.pay(false, (float)stone.Price, UCConfig.serverid, dbid.ToString (),
            name_str, level.ToString(), orderId, PlatformInfo.PayNotifyUri);
    }

    public override void submit_extend_data()
    {
        // Uses Unity's object truth test, so a destroyed handler also stops the submit. For
        // example, level 30, charid 1001 and zone 2 with no last server give a JSON object with
        // those values and zoneName "<null>".
        if (!LoginHandler.Me || LoginHandler.Me.m_LoginPlayerData == null)
        {
            return;
        }
        SelectPlayerData player = LoginHandler.Me.m_LoginPlayerData;
        JsonData json = new JsonData();
        json["roleLevel"] = (int)player.level;
        json["roleId"] = (long)player.charid;
        json["roleName"] = player.name_str;
        json["zoneId"] = (int)LoginSystem.Me.LastZoneId;
       
        ServerListInfo siLast = LoginSystem.Me.GetLastServer();
        json["zoneName"] = (siLast==null?"<null>":siLast.ServerName);

        string jsonStr = json.ToJson();
        Debug.LogError("UCExtendData = " + jsonStr);
        UCGameSdk.submitExtendData("loginGameRole", jsonStr);
    }

    public override void login(LoginMethod method = LoginMethod.LoginMethod_0)
    {
        UCGameSdk.login(false, "");
    }

    public override void relogin()
    {
        // Unlike login, relogin clears the uid and the session id first, so logined and getSid
        // report no user until the next LoginSucceed.
        m_UID = 0;
        m_Sid = "";
        UCGameSdk.login(false, "");
    }

    public override bool logined
    {
        get { return 0 != m_UID; }
    }

    public override void logout()
    {
        UCGameSdk.logout();
    }

    public override string getSid()
    {
        return m_Sid;
    }

    public override void LoginSucceed(string sid, uint uid, byte[] token)
    {
        base.LoginSucceed(sid, uid, token);
        // Stored after the base call, so getSid returns the session id from the latest login.
        m_Sid = sid;
        if (LoginPanel.Me != null && LoginPanel.Me.SubPanelSdkLogin != null)
        {
            LoginPanel.Me.SubPanelSdkLogin.EnableSdkEnterBtn();
        }
    }
}
} // end of namespace Platforms.SdkWrapper
